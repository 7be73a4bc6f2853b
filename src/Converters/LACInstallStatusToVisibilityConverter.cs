/*
 * Drives a whole install panel from one status value, and each bound element passes its own name
 * as the parameter. The binding's target type chooses the kind of result. A Visibility target
 * decides which titles, contents and buttons show. A bool target decides whether the install
 * button is enabled. An object target supplies the install button's caption. Unmatched
 * combinations and exceptions return null, and exceptions are logged. ConvertBack returns null.
 */
using GarriTra.Util;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace GarriTra.Converters
{
    public class LACInstallStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                LACInstallStatus installStatus = (LACInstallStatus)value;
                string parameterString = parameter.ToString();

                // Target types are compared for exact equality, so each branch only serves
                // bindings whose target property has exactly that type.
                if (targetType == typeof(Visibility))
                {
                    switch (installStatus)
                    {
                        // Any element name not listed for a status gets Collapsed, so a new
                        // element must be added to every status under which it should appear.
                        case LACInstallStatus.Notify:
                            if (parameterString == "NotifyTitle" ||
                                parameterString == "NotifyContent" ||
                                parameterString == "BtnClose" ||
                                parameterString == "CheckBoxTitle" ||
                                parameterString == "CheckBoxContent")
                            {
                                return Visibility.Visible;
                            }
                            else
                            {
                                return Visibility.Collapsed;
                            }
                        case LACInstallStatus.Installing:
                            if (parameterString == "NotifyTitle" ||
                                parameterString == "InstallingContent")
                            {
                                return Visibility.Visible;
                            }
                            else
                            {
                                return Visibility.Collapsed;
                            }
                        case LACInstallStatus.Complete:
                            if (parameterString == "CompleteTitle" ||
                                parameterString == "CompleteContent" ||
                                parameterString == "BtnClose")
                            {
                                return Visibility.Visible;
                            }
                            else
                            {
                                return Visibility.Collapsed;
                            }
                        // Installed reuses the Notify title but shows its own content line.
                        case LACInstallStatus.Installed:
                            if (parameterString == "NotifyTitle" ||
                                parameterString == "InstalledContent" ||
                                parameterString == "BtnClose")
                            {
                                return Visibility.Visible;
                            }
                            else
                            {
                                return Visibility.Collapsed;
                            }
                        // Status values without a case break out here and end at the null return.
                        default:
                            break;
                    }
                } 
                else if (targetType == typeof(bool))
                {
                    // Only the "BtnInstallIsEnable" parameter is handled for bool targets; any
                    // other name returns null.
                    if (parameterString == "BtnInstallIsEnable")
                    {
                        // Installing is the only status that disables the button, because the
                        // final else also returns true for unlisted values.
                        if (installStatus == LACInstallStatus.Notify ||
                            installStatus == LACInstallStatus.Complete ||
                            installStatus == LACInstallStatus.Installed)
                        {
                            return true;
                        }
                        else if (installStatus == LACInstallStatus.Installing)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else if (targetType == typeof(Object))
                {
                    if (parameterString == "BtnInstallContent")
                    {
                        // Notify gives the install caption; Installing, Complete and Installed all
                        // give the same "open" caption.
                        switch (installStatus)
                        {
                            case LACInstallStatus.Notify:
                                return "立即安装";
                            case LACInstallStatus.Installing:
                                return "立即打开";
                            case LACInstallStatus.Complete:
                            case LACInstallStatus.Installed:
                                return "立即打开";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An invalid cast of value or a null parameter ends here with a log entry.
                LogHelper.Log("[LACInstallStatusToVisibilityConverter] [Convert] 转换 LAC 安装状态异常：ex = " + ex.Message);
            }
            return null;
        }

        

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
