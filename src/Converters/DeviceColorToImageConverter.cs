/*
 * Picks a mouse background image from a colour code and a product id supplied by a two-value
 * multi-binding. The id is lower-cased before matching. For the first id pair the colour code
 * chooses between two images, and each other known id pair maps to one fixed image. Wrong input
 * counts, unknown ids, unknown colours and exceptions all end with the black mouse image.
 * Exceptions are logged.
 */
using GarriTra.Util;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace GarriTra.Converters
{
    public class DeviceColorToImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array or a count other than two returns the default image without logging.
            if ((values == null) || (values.Length != 2))
            {
                return new BitmapImage(new Uri("pack://application:,,,/images/bg_mouse_black.png"));
            }

            try
            {
                string deviceColor = values[0].ToString();
                // Lower-casing lets "617D" match "617d"; deviceColor is not normalised but is only
                // compared with plain integer text.
                string pid = values[1].ToString().ToLower();
                LogHelper.Log("\t [App]  pid = " + pid);

                // Example: pid "6166" with colour "92" matches neither inner branch and falls
                // through to the black default at the end.
                if ("6166".Equals(pid) || "6168".Equals(pid))
                {
                    if (deviceColor.Equals((90).ToString()))
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/images/bg_mouse_write.png"));
                    }
                    else if (deviceColor.Equals((91).ToString()))
                    {
                        return new BitmapImage(new Uri("pack://application:,,,/images/bg_mouse_black.png"));
                    }
                }
                else if ("617d".Equals(pid) || "617e".Equals(pid))//M5
                {
                    return new BitmapImage(new Uri("pack://application:,,,/images/bg_m5_mouse.png"));
                }
                else if ("618a".Equals(pid) || "618b".Equals(pid))//M5 Pro
                {
                    return new BitmapImage(new Uri("pack://application:,,,/images/bg_m5pro_mouse.png"));
                }
            }
            catch (Exception ex)
            {
                // A null entry in values throws a NullReferenceException on ToString and is logged
                // here before the default is returned.
                LogHelper.Log("[DevicePIDVIDToImageConverter] [Convert] 异常：ex = " + ex.Message);
            }
            
            return new BitmapImage(new Uri("pack://application:,,,/images/bg_mouse_black.png"));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
