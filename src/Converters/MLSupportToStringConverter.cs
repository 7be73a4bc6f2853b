/*
 * Maps an integer mode code to a status message. Codes 1 and 2 always report success. Codes 3, 4
 * and 224 read GlobalCurrentStatus.IsChangeThermalSuc when the conversion runs and return a shared
 * failure message if it is not true. Code 4 appends GlobalCurrentStatus.CustomModeName. Null, 0
 * and any other code give the configuration-error text, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarriTra.Converters
{
    public class MLSupportToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The unboxing needs a boxed int; it is not wrapped in a try block.
                int mlSupport = (int)value;
                switch (mlSupport)
                {
                    // Zero is handled like an unknown code and reaches the error text at the end.
                    case 0:
                        break;
                    case 1:
                        return "已切换至安静模式";
                    case 2:
                        return "已切换至均衡模式";
                    case 3:
                        // The flag is read only when the binding re-converts, so the text follows
                        // the flag's value at the moment the mode value last changed.
                        if (GlobalCurrentStatus.IsChangeThermalSuc == true)
                        {
                            return "已切换至野兽模式";
                        }
                        else
                        {
                            return "切换失败，插入原装适配器";
                        }

                    case 4:
                        if (GlobalCurrentStatus.IsChangeThermalSuc == true)
                        {
                            // Example: with CustomModeName "X" the result is "已切换至X".
                            return "已切换至" + GlobalCurrentStatus.CustomModeName;
                        }
                        else
                        {
                            return "切换失败，插入原装适配器";
                        }
                    case 224:
                        if (GlobalCurrentStatus.IsChangeThermalSuc == true)
                        {
                            return "已切换至超能模式";
                        }
                        else
                        {
                            return "切换失败，插入原装适配器";
                        }
                }
            }
            return "模式配置错误";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
