/*
 * Identifies one notice by its long id and its int type number.
 */
namespace GarriTra.Model
{
    public class ReportServerInfo
    {
        /// <summary>
        /// 服务端提供的唯一标识
        /// </summary>
        public long noticeId
        {
            get; set;
        }
        public int noticeType
        {
            get; set;
        }
    }
}
