/*
 * Holds one push message: icon and picture addresses, title, description, a fun string, a
 * Showlist, an untyped notify_val and a display duration.
 */
namespace GarriTra.Model
{
    /// <summary>
    /// 豆豆科技推送实体类
    /// </summary>
    public class PushDouDouInfo
    {
        public string iconUrl
        {
            get; set;
        }
        public string pictureUrl
        {
            get; set;
        }
        public string title
        {
            get; set;
        }
        public string description
        {
            get; set;
        }
        public string fun
        {
            get; set;
        }
        public Showlist showlist
        {
            get; set;
        }
        /// <summary>
        /// Typed as object, so it takes any value shape, and a reader must check its runtime type
        /// before use.
        /// </summary>
        public object notify_val
        {
            get; set;
        }
        /// <summary>
        /// Duration as an int.
        /// </summary>
        public int showDuration
        {
            get; set;
        }
    }

    /// <summary>
    /// Groups three strings: gole, diamond and other.
    /// </summary>
    public class Showlist
    {
        public string gole
        {
            get; set;
        }
        public string diamond
        {
            get; set;
        }
        public string other
        {
            get; set;
        }
    }

}
