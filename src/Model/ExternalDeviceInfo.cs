/*
 * Builds a device record from a Device and an action, then names it from the preset device list.
 * Create copies pid, vid, status and a non-null colorType. It fills the three names with a
 * placeholder text and sets the type to Unknow before it calls SetName. A device whose PID and VID
 * match no preset entry is dropped, and Create returns null. So a non-null result always carries a
 * preset name and type.
 */
using System;
using System.Linq;

namespace GarriTra.Model
{
    public class ExternalDeviceInfo
    {
        public string DisplayName
        {
            get; set;
        }
        public string Name
        {
            get; set;
        }
        public string Model
        {
            get; set;
        }
        public ExternalDeviceType Type
        {
            get; set;
        }
        public string TypeName
        {
            get; set;
        }

        public string TypeColor
        {
            get;set;

        }

        public string PID
        {
            get;set;
        }
        public string VID
        {
            get;set;
        }

        public ExternalDeviceStatus Status
        {
            get;set;
        }

        /// <summary>
        /// Returns null for a null device and also for a device unknown to the presets, so callers
        /// must check for null in both cases.
        /// </summary>
        public static ExternalDeviceInfo Create(Device device,ExternalDeviceAction action)
        {
            if (device == null)
            {
                return null;
            }

            ExternalDeviceInfo dinfo = new ExternalDeviceInfo()
            {
                DisplayName = "未知设备",
                Name = "未知设备",
                Model = "未知设备",
                Type = ExternalDeviceType.Unknow,
                PID = device.pid,
                VID = device.vid,
                Status = device.status,
                Action = action,
                IsNotified =false
            };
            // When colorType is null, TypeColor stays null and is not replaced by a default.
            if(device.colorType != null)
            {
                dinfo.TypeColor = device.colorType;
            }
            if (dinfo.SetName() == true)
            {
                return dinfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Create sets this to false, so a new record counts as not yet notified.
        /// </summary>
        public bool IsNotified
        {
            get;set;
        }

        public ExternalDeviceAction Action
        {
            get;set;
        }

        /// <summary>
        /// Compares PID and VID with the preset entries after upper-casing both sides, so "1a2b"
        /// matches "1A2B". The first match wins. On a match it copies DisplayName, Name, Model,
        /// Type and TypeName, but never TypeColor. It returns false and leaves the fields as they
        /// were when nothing matches.
        /// </summary>
        public bool SetName()
        {
            var device = PresetExternalDeviceSet.PresetExternalDevice.FirstOrDefault(p => p.PID.ToUpper() == this.PID.ToUpper() && p.VID.ToUpper() == this.VID.ToUpper());
            if (device != null)
            {
                this.DisplayName = device.DisplayName;
                this.Name = device.Name;
                this.Model = device.Model;
                this.Type = device.Type;
                this.TypeName = device.TypeName;
                return true;
            }
            return false;
        }
    }
}
