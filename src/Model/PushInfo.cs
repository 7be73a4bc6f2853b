/*
 * Wraps a push in two optional parts, a FuncPush notice and a SoftNotice notice, plus a ShowType
 * number. Both parts start null, so a reader must check which one is set. Within FuncPush, inner
 * starts as true, and every other member starts at null, zero or false.
 */
namespace GarriTra.Model
{
    public class PushInfo
    {
        public FuncPush funcPush
        {
            get; set;
        }
        public SoftNotice softNotice
        {
            get; set;
        }
        public int ShowType
        {
            get; set;
        }

        /// <summary>
        /// Notice with picture, text, a target address, a report type, a duration and a source
        /// number.
        /// </summary>
        public class FuncPush
        {
            public bool inner
            {
                // The initializer runs on construction, so a new FuncPush keeps inner true unless
                // it is assigned false.
                get; set;
            } = true;
            public string pictureUrl
            {
                get; set;
            }
            public int id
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
            /// <summary>
            /// 目标页外链地址
            /// </summary>
            public string location
            {
                get; set;
            }
            /// <summary>
            /// 跳转上报提醒类型
            /// </summary>
            public string strategyTitle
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
            public int source
            {
                get; set;
            }
        }

        /// <summary>
        /// Software notice. Its noticeId (long) and noticeType (int) have the same names and types
        /// as the two fields of ReportServerInfo.
        /// </summary>
        public class SoftNotice
        {
            public string strategyTitle
            {
                get; set;
            }
            public int id
            {
                get; set;
            }
            public string softId
            {
                get; set;
            }
            public string description
            {
                get; set;
            }
            public int noticeType
            {
                get; set;
            }
            public string title
            {
                get; set;
            }
            public int showDuration
            {
                get; set;
            }
            /// <summary>
            /// A long, unlike the int id above, so large server ids fit.
            /// </summary>
            public long noticeId
            {
                get; set;
            }
            /// <summary>
            /// 是否需要上报 true 需要上报 false 不需要上报 mac端上报服务端
            /// </summary>
            public bool report
            {
                get; set;
            }
            /// <summary>
            /// 跳转页面外链地址
            /// </summary>
            public string location
            {
                get; set;
            }
        }
    }
}
