/*
 * Exit confirmation dialog: OK sets DialogResult to true, while Cancel and the close button set it
 * to false, so the caller of ShowDialog sees the choice. Each handler calls Utils.CleanTrayMemory
 * before closing, and OK and Cancel also send a tracking event, which the close button does not.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GarriTra.Util;

namespace GarriTra
{
    /// <summary>
    /// WindowExitConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class WindowExitConfirm : Window
    {
        public WindowExitConfirm()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Utils.CleanTrayMemory();
            EvvirioHelper.TrackEvent("LZ_tray", "LZ_exitPopupOkButtonClick", "click", null);
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Utils.CleanTrayMemory();
            EvvirioHelper.TrackEvent("LZ_tray", "LZ_exitPopupCancelButtonClick", "click", null);
            this.DialogResult = false;
            this.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Utils.CleanTrayMemory();
            this.DialogResult = false;
            this.Close();
        }
    }
}
