/*
 * Chooses a 180-pixel image for an external device from three bound values: PID, VID and an
 * install status. A Complete status short-circuits to the install-complete image before any
 * lookup. Otherwise the code looks up the first preset device whose PID and VID match, ignoring
 * case. It returns a keyboard image for keyboards and the mouse image for every other type. A
 * missing match or an exception is logged and also gives the mouse image.
 */
using GarriTra.Model;
using GarriTra.Util;
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace GarriTra.Converters
{
    public class DevicePIDVIDToImageConverterForLAC : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if ((values == null) || (values.Length != 3))
            {
                return new BitmapImage(new Uri("pack://application:,,,/images/external_device_mouse_180.png"));
            }

            try
            {
                string pid = values[0].ToString();
                string vid = values[1].ToString();
                // values[2] must be a boxed LACInstallStatus; anything else throws and is caught.
                // Checking this first means a completed install shows the same image whatever the
                // PID and VID are.
                if ((LACInstallStatus)values[2] == LACInstallStatus.Complete)
                {
                    return new BitmapImage(new Uri("pack://application:,,,/images/lac_install_complete_180.png"));
                }


                // Both sides are upper-cased, so pid "abcd" matches a preset "ABCD"; a preset
                // entry with a null PID or VID throws here and lands in the catch.
                ExternalDeviceInfo deviceInfo = PresetExternalDeviceSet.PresetExternalDevice.FirstOrDefault(p => p.PID.ToUpper() == pid.ToUpper() && p.VID.ToUpper() == vid.ToUpper());
                if (deviceInfo != null)
                {
                    switch (deviceInfo.Type)
                    {
                        case ExternalDeviceType.Mouse:
                            return new BitmapImage(new Uri("pack://application:,,,/images/external_device_mouse_180.png"));
                        case ExternalDeviceType.Keyboard:
                            return new BitmapImage(new Uri("pack://application:,,,/images/external_device_keyboard_180.png"));
                        // Any type other than Mouse or Keyboard falls back to the mouse image.
                        default:
                            return new BitmapImage(new Uri("pack://application:,,,/images/external_device_mouse_180.png"));
                    }
                }
                else
                {
                    // A missing match is logged with both ids, then control reaches the
                    // mouse-image return below.
                    LogHelper.Log("[DevicePIDVIDToImageConverter] [Convert] 使用 PID 和 VID 匹配外设类型时，未匹配到外设设备：pid = " + pid + ", vid = " + vid);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log("[DevicePIDVIDToImageConverter] [Convert] 使用 PID 和 VID 匹配外设类型时异常，将返回默认鼠标图：ex = " + ex.Message);
            }

            return new BitmapImage(new Uri("pack://application:,,,/images/external_device_mouse_180.png"));

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
