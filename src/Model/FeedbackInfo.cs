/*
 * Holds one feedback item: detail text, icon, a long id, topic and a read-state number.
 */
namespace GarriTra.Model
{
    public class FeedbackInfo
    {
        /// <summary>
        /// 详情
        /// </summary>
        public string Detail
        {
            get; set;
        }
        /// <summary>
        /// 图标
        /// </summary>
        public string Icon
        {
            get; set;
        }
        /// <summary>
        /// Stored as a long, so ids past the int range fit.
        /// </summary>
        public long Id
        {
            get; set;
        }
        /// <summary>
        /// Topic text of the feedback item.
        /// </summary>
        public string Topic
        {
            get; set;
        }
        /// <summary>
        /// 0：未读
        /// 1：已读
        /// </summary>
        public int Unread
        {
            get; set;
        }
    }
}
