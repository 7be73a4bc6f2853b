/*
 * Tray balloon content that shows a bindable text and closes itself through the tray icon hosting
 * it.
 */
using H.NotifyIcon;
using System.Windows;
using System.Windows.Controls;

namespace GarriTra.Balloons
{
    /// <summary>
    /// KillProcessReleaseMemoryBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class KillProcessReleaseMemoryBalloon : UserControl
    {
        /// <summary>
        /// Backing property for BalloonText; the text reads as empty until a value is set.
        /// </summary>
        public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register(nameof(BalloonText), typeof(string), typeof(KillProcessReleaseMemoryBalloon), new FrameworkPropertyMetadata(string.Empty));
        public string BalloonText
        {
            get { return (string)GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public KillProcessReleaseMemoryBalloon()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The hosting tray icon is looked up from this control, and if none is found the click
            // does nothing.
            var parentIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            parentIcon?.CloseBalloon();
        }
    }
}
