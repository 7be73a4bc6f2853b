namespace GarriTra.Model
{
    /// <summary>
    /// 游戏是否支持智能温控
    /// </summary>
    public class GameSupportSmartFanReceivedData
    {

        /// <summary>
        /// 游戏是否智能温控
        /// 值为1智能温控开
        /// 值为0智能温控关
        /// </summary>
        public SmartFanMode IsSupportSmartFan
        {
            get;set;
        }
        /// <summary>
        /// 存在MType字段则是获取模式状态
        /// 存在MType字段则是获取配置状态
        /// </summary>
        public MType MType
        {
            // The property and its type share the name MType, which C# allows and resolves by
            // context.
            get;set;
        }
    }
}
