/*
 * Carries a notice about a game process: game name, process name and id, plus two 0/1 flags for
 * performance monitoring and for showing the data-isolation popup.
 */
namespace GarriTra.Model
{
    public class GameNotifyInjectChangeReceivedData
    {
        public string GameName
        {
            get;set;
        }
        public string ProcessName
        {
            get;set;
        }
        public int ProcessId
        {
            get;set;
        }
        /// <summary>
        /// 游戏性能监控开关状态：
        /// 1表示打开
        /// 0表示关闭
        /// </summary>
        public int PerformanceMonitor
        {
            get;set;
        }
        /// <summary>
        /// 游戏是否弹出数据隔离弹窗
        /// 1 表示弹出
        /// 0 表示不弹出
        /// </summary>
        public int IsShow
        {
            get;set;
        }
    }
}
