/*
 * Shared bindable state for the frame-rate overlay. It holds the background brushes for horizontal
 * and vertical layouts, a separator image, a delay text, and orientation and location numbers.
 * Instance creates the single object on first read. Each setter stores the value and raises
 * PropertyChanged with a name read from a lambda, even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace GarriTra.Model
{
    /// <summary>
    /// 帧率监控显示位置数据
    /// </summary>
    public partial class PerformanceMonitoringModel : INotifyPropertyChanged
    {
        #region 单例

        /// <summary>
        /// Backing field for Instance; it stays null until the first read.
        /// </summary>
        static PerformanceMonitoringModel _instance;

        /// <summary>
        /// The lambda body must be a member access such as () =&gt; this.Location. Anything else
        /// fails the MemberExpression cast with InvalidCastException.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            MemberExpression body = (MemberExpression)action.Body;
            string propertyName = body.Member.Name;
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Gives the member name from the same kind of lambda without raising the event.
        /// </summary>
        static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            var body = (MemberExpression)action.Body;
            return body.Member.Name;
        }

        public void RaisePropertyChanged(string propertyName)
        {
            // Raises the event only when a handler is attached; otherwise calling it would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 单例
        /// </summary>
        public static PerformanceMonitoringModel Instance
        {
            get
            {
                // Lazily creates the instance; every later read returns that same object.
                if (_instance == null)
                    _instance = new PerformanceMonitoringModel();
                return _instance;
            }
        }
        #endregion

        #region 监控背景色
        /// <summary>
        /// 水平
        /// </summary>
        private Brush horizontalBackground;
        /// <summary>
        /// Brush used behind the overlay in horizontal layout; it is null until set.
        /// </summary>
        public Brush HorizontalBackground
        {
            get { return horizontalBackground; }
            set
            {
                horizontalBackground = value;
                this.RaisePropertyChanged(() => this.HorizontalBackground);
            }
        }

        /// <summary>
        /// 垂直
        /// </summary>
        private Brush verticalBackground;
        /// <summary>
        /// Brush used behind the overlay in vertical layout; it is null until set.
        /// </summary>
        public Brush VerticalBackground
        {
            get { return verticalBackground; }
            set
            {
                verticalBackground = value;
                this.RaisePropertyChanged(() => this.VerticalBackground);
            }
        }

        //--星星
        private ImageSource spliteBackground;
        /// <summary>
        /// Held as an ImageSource rather than a Brush, so it binds to an image and not to a
        /// background.
        /// </summary>
        public ImageSource SpliteBackground
        {
            get { return spliteBackground; }
            set
            {
                spliteBackground = value;
                this.RaisePropertyChanged(() => this.SpliteBackground);
            }
        }
        #endregion

        /// <summary>
        /// Delay value kept as text, so any unit or formatting stays part of the string.
        /// </summary>
        private string _PM_Data_Delay;
        /// <summary>
        /// 性能监控：Delay
        /// </summary>
        public string PM_Data_Delay
        {
            get { return _PM_Data_Delay; }
            set
            {
                _PM_Data_Delay = value;
                this.RaisePropertyChanged(() => this.PM_Data_Delay);
            }
        }

        /// <summary>
        /// Orientation number; it starts at 0 until assigned.
        /// </summary>
        private int orientation;
        /// <summary>
        /// 性能监控-方向 
        /// </summary>
        public int Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                this.RaisePropertyChanged(() => this.Orientation);
            }
        }

        /// <summary>
        /// Position number on the game screen; it starts at 0 until assigned.
        /// </summary>
        private int location;
        /// <summary>
        /// 性能监控-游戏界面位置
        /// </summary>
        public int Location
        {
            get { return location; }
            set
            {
                location = value;
                this.RaisePropertyChanged(() => this.Location);
            }
        }

    }
}
