/*
 * Multi-binding converter that turns two integer inputs and a "Title" or "Text" parameter into one
 * of a fixed set of Chinese message strings. values[0] picks a group: 1 uses the AC constants,
 * which only cover modes 2 and 3, and 3 uses the PD constants, which cover modes 1 to 3. values[1]
 * then picks the entry within that group. Any unmatched combination, and any exception while
 * reading the inputs, yields "NA". ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarriTra.Converters
{
    public class ACPDModeToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// Several constants share text: PDText1, PDText2 and ACText2 are identical, ACTitle3
        /// equals PDTitle3, and ACText3 equals PDText3, so modes 1 and 2 differ only in their
        /// titles.
        /// </summary>
        private const string PDTitle1 = "Lenovo验证的USB-C充电器";
        private const string PDTitle2 = "兼容的USB-C充电器";
        private const string PDTitle3 = "不兼容的充电器";
        private const string PDText1 = "将根据电源功率自动调整整机运行功耗";
        private const string PDText2 = "将根据电源功率自动调整整机运行功耗";
        private const string PDText3 = "请使用设备自带的电源适配器";
        private const string ACTitle2 = "兼容的电源适配器";
        private const string ACTitle3 = "不兼容的充电器";
        private const string ACText2 = "将根据电源功率自动调整整机运行功耗";
        private const string ACText3 = "请使用设备自带的电源适配器";
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Both casts unbox directly, so a null or non-int entry, or fewer than two values,
                // throws and ends in the catch that returns "NA".
                int power_state = (int)values[0];
                int mode = (int)values[1];
                // A null parameter throws here and also yields "NA"; the later comparisons are
                // case-sensitive, so "title" matches nothing.
                string currentType = parameter.ToString();

                // Example: power_state 1 with mode 1 has no case, leaves the switch and returns
                // "NA".
                if (power_state == 1)
                {
                    switch (mode)
                    {
                        case 2:
                            if (currentType == "Title")
                            {
                                return ACTitle2;
                            }
                            else if (currentType == "Text")
                            {
                                return ACText2;
                            }
                            // A parameter other than "Title" or "Text" breaks out here and ends at
                            // the "NA" return.
                            break;
                        case 3:
                            if (currentType == "Title")
                            {
                                return ACTitle3;
                            }
                            else if (currentType == "Text")
                            {
                                return ACText3;
                            }
                            break;
                    }
                }
                else if (power_state == 3)
                {
                    switch (mode)
                    {
                        case 1:
                            if (currentType == "Title")
                            {
                                return PDTitle1;
                            }
                            else if (currentType == "Text")
                            {
                                return PDText1;
                            }
                            break;
                        case 2:
                            if (currentType == "Title")
                            {
                                return PDTitle2;
                            }
                            else if (currentType == "Text")
                            {
                                return PDText2;
                            }
                            break;
                        case 3:
                            if (currentType == "Title")
                            {
                                return PDTitle3;
                            }
                            else if (currentType == "Text")
                            {
                                return PDText3;
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Shared fallback, e.g. power_state 3 with mode 4 reaches it through the default
                // case.
                return "NA";
            }
            catch
            {
                // Every exception is swallowed without logging, so a bad binding shows "NA" rather
                // than failing.
                return "NA";
            }


        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
