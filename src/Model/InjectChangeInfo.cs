/*
 * Holds a data-isolation notice for a game process: id, process name, game name, a
 * performance-monitor value and the IsShow flag that decides whether a popup appears.
 */
namespace GarriTra.Model
{
    /// <summary>
    /// 数据隔离提示
    /// 返回包体见文档 加速器提供的领航员能力及外部唤起文档
    /// </summary>
    public class InjectChangeInfo
    {
        public int ProcessId
        {
            get; set;
        }
        public string ProcessName
        {
            get; set;
        }
        public string GameName
        {
            get; set;
        }
        public int PerformanceMonitor
        {
            get; set;
        }

        /// <summary>
        /// 0： 收到数据隔离提示信息后，不弹出 弹窗
        /// 1： 收到数据隔离提示信息后，弹出 弹窗
        /// </summary>
        public int IsShow
        {
            get; set;
        }
    }
}
