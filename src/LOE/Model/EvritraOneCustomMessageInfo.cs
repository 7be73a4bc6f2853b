namespace GarriTra.LOE.Model
{
    /// <summary>
    /// Envelope whose extra payload type T is picked by the reader, such as ModeChangedExtraData or
    /// CustomExtraData. System.Text.Json binds by exact property name by default, so renaming these
    /// members changes which keys are read.
    /// </summary>
    public class EvritraOneCustomMessageInfo<T>
    {
        /// <summary>
        /// 事件类型 
        /// 事件业务
        /// </summary>
        public string type
        {
            get;set;
        }
        /// <summary>
        /// 动作标识
        /// 触发事件
        /// </summary>
        public string action
        {
            get; set;
        }
        /// <summary>
        /// 数据体
        /// 自定义数据内容
        /// </summary>
        public T extra
        {
            get; set;
        }
    }

    /// <summary>
    /// 智能模式变化
    /// 常规模式切换到智能模式
    /// 智能模式各模式之间切换
    /// </summary>
    public class ModeChangedExtraData
    {
        /// <summary>
        /// 1=》智能模式
        /// 其他=》常规模式
        /// </summary>
        public int smart_mode
        {
            get;set;
        }
    }

    /// <summary>
    /// 自定义消息
    /// </summary>
    public class CustomExtraData
    {
        public string message
        {
            get;set;
        }
    }
}
