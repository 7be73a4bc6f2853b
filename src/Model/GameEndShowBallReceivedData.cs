namespace GarriTra.Model
{
    /// <summary>
    /// Shares UserType and Pirurl with CommunityPushReceivedData. Id and MonitorId are both kept as
    /// strings.
    /// </summary>
    public class GameEndShowBallReceivedData
    {
        /// <summary>
        /// 0是玩家 1是技师 2是官方
        /// </summary>
        public int UserType
        {
            get;set;
        }
        /// <summary>
        /// 触发页面超链接页面
        /// </summary>
        public string Pirurl
        {
            get;set;
        }
        /// <summary>
        /// 触发用户
        /// </summary>
        public string GameName
        {
            get;set;
        }
        /// <summary>
        /// 游戏ID
        /// </summary>
        public string Id
        {
            get;set;
        }
        /// <summary>
        /// 云监控ID
        /// </summary>
        public string MonitorId
        {
            get;set;
        }
        /// <summary>
        /// 游戏里面日志
        /// </summary>
        public string GameHelperLevel
        {
            get;set;
        }
    }
}
