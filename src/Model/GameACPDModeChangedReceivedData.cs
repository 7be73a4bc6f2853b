namespace GarriTra.Model
{
    /// <summary>
    /// PowerMode codes are not contiguous: 0, 1, 2, then 16 and 32. Range checks will not fit.
    /// </summary>
    public class GameACPDModeChangedReceivedData
    {
        /// <summary>
        /// 官方·平衡模式 = 0 普通模式
        ///官方·安静模式 = 1 安静模式
        ///官方·极速模式 = 2 极速模式
        ///Turbo 模式 = 16 Turbo模式
        ///第三方加速模式 = 32
        /// </summary>

        public int PowerMode
        {
            get;set;
        }
        /// <summary>
        /// 1 开启模式
        ///0 关闭模式
        /// </summary>
        public int Status
        {
            get;set;
        }
    }
}
