namespace GarriTra.Model
{
    /// <summary>
    /// Feature state. antimistouch and perf_monitor are kept as raw strings, so embedded JSON such
    /// as antimistouch must be parsed separately. The rest are integer codes.
    /// </summary>
    public class DetailsInfo
    {
        /// <summary>
        /// AI模式能力支持
        /// </summary>
        public int support_model
        {
            get;set;
        }
        /// <summary>
        /// 当前模式：智能模式用这个字段判断
        /// </summary>
        public int perf_model
        {
            get;set;
        }
        public int game_boost
        {
            get;set;
        }
        public string perf_monitor
        {
            get;set;
        }
        /// <summary>
        /// 防误触开关的值 “{\”IsClick\”:true}”
        /// </summary>
        public string antimistouch
        {
            get;set;
        }
        /// <summary>
        /// 单键超频值{\”od_on\”:true，\”od_status\”:1}
        /// </summary>
        public int over_drive
        {
            get;set;
        }
        /// <summary>
        /// 游戏灯效{“is_on”:false, “game_mode”:0, “color_value”:today_color} today_color 取当天的色值
        /// </summary>
        public int sound_light
        {
            get;set;
        }
        /// <summary>
        /// AI能力内存激活状态
        /// </summary>
        public int mem_major
        {
            get;set;
        }
        public int sys_major
        {
            get;set;
        }
    }
}
