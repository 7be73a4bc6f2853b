/*
 * Plain data shapes for received game notifications and device records; Device serves both
 * device-change notifications and ExternalDeviceData when saving.
 */
using System.Collections.Generic;

namespace GarriTra.Model
{
    public class KeyValue
    {
        public string clickType{ get; set; }
    }

    public class GameSupportedGameModeReceivedData
    {
        public List<int> SupportThermalMode { get; set; }
    }

    public class GameExternalDeviceChangedReceivedData
    {
        public ExternalDeviceAction action { get; set; }
        public List<Device> EnumLZPeripheralDev { get; set; }
    }

    public class Device
    {
        public string pid { get; set; }
        public string vid { get; set; }
        public string colorType { get; set; }
        /// <summary>
        /// ConvertToExternalDeviceData always writes Unknow here, and
        /// AddItemsFromExternalDeviceData does not read this value back.
        /// </summary>
        public ExternalDeviceStatus status { get; set; }
    }
}
