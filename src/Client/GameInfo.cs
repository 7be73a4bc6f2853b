/*
 * Plain record of one running game. App fills it when the game starts and removes it by ProcessId
 * when that process ends.
 */
namespace GarriTra.Client
{
    /// <summary>
    /// 已启动的游戏
    /// </summary>
    public class GameInfo
    {
        public string ProcessName { get; set; }
        public string GameName { get; set; }
        public int ProcessId { get; set; }
        public int PerformanceMonitor { get; set; }
        public int Avoidtouch { get; set; }
    }
}
