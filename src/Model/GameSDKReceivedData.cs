namespace GarriTra.Model
{
    /// <summary>
    /// SDK or launcher message. From, TaskAction and TaskActionStatus are plain ints, so any
    /// integer code deserializes and unknown codes reach the reader.
    /// </summary>
    public class GameSDKReceivedData
    {
        /// <summary>
        /// 1表示开始，0表示结束
        /// </summary>
        public int TaskAction
        {
            get;set;
        }
        /// <summary>
        /// 任务执行状态
        ///-1： 等待
        /// 0： 开始
        /// 1： 结束
        /// 2： 进行中
        /// </summary>
        public int TaskActionStatus
        {
            get;set;
        }
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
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
        ///游戏ID
        public string GameId
        {
            get;set;
        }
        /// <summary>
        /// 1 表示小程序
        ///0 表示启动器
        /// </summary>
        public int From
        {
            get;set;
        }
    }
}
