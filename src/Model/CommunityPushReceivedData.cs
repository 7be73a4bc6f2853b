namespace GarriTra.Model
{
    /// <summary>
    /// Community push notice. Pirurl and the other names bind to message keys by exact name, so
    /// renaming one leaves it unset without an error.
    /// </summary>
    public class CommunityPushReceivedData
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
        public string UserName
        {
            get;set;
        }
        /// <summary>
        /// 发帖详情ID
        /// </summary>
        public string Id
        {
            get;set;
        }
        /// <summary>
        /// 触发内容
        /// </summary>
        public string Message
        {
            get;set;
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get;set;
        }
    }
}
