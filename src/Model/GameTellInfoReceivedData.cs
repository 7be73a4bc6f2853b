namespace GarriTra.Model
{
    /// <summary>
    /// 游戏信息上报数据  MLSupport
    /// </summary>
    public class GameTellInfoReceivedData
    {
        /// <summary>
        /// 游戏是否支持游戏云 
        /// 1 支持
        /// 0 不支持
        /// </summary>
        public int MLSupport
        {
            // An int flag, 1 or 0, rather than a bool.
            get;set;
        }
    }
}
