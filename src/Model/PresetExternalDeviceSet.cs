/*
 * Built once as a static list of known mice, and every entry shares one VID.
 */
using System.Collections.Generic;

namespace GarriTra.Model
{
    /// <summary>
    /// 已知外设的预置信息，按 PID 和 VID 匹配
    /// </summary>
    public static class PresetExternalDeviceSet
    {
        public static readonly List<ExternalDeviceInfo> PresetExternalDevice = new List<ExternalDeviceInfo>
        {
            Mouse("6166", "游戏鼠标"),
            Mouse("6168", "游戏鼠标"),
            Mouse("617D", "M5"),
            Mouse("617E", "M5"),
            Mouse("618A", "M5 Pro"),
            Mouse("618B", "M5 Pro"),
        };

        private static ExternalDeviceInfo Mouse(string pid, string name)
        {
            // Name, DisplayName and Model all take the same text. In the list above, each model
            // name is shared by two PIDs.
            return new ExternalDeviceInfo() { DisplayName = name, Name = name, Model = name, Type = ExternalDeviceType.Mouse, TypeName = "鼠标", PID = pid, VID = "17EF" };
        }
    }
}
