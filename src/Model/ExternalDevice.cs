/*
 * Keeps a list of external device entries that is persisted through ExternalDeviceData.
 * AddItemsFromExternalDeviceData turns stored Device records into ExternalDeviceInfo entries.
 * SaveExternalDeviceData goes the other way: ConvertToExternalDeviceData turns the current entries
 * into Device records and the result is passed to ExternalDeviceDataOperation.Save.
 * ExternalDeviceInfoList implements IList by delegating to a private List, except that Contains
 * matches by PID and VID and the indexer setter ignores out-of-range writes.
 */
using GarriTra.Common;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;

namespace GarriTra.Model
{
    public class ExternalDeviceInfoList : IList<ExternalDeviceInfo>
    {
        bool initialized;
        List<ExternalDeviceInfo> list;

        public ExternalDeviceInfoList()
        {
            list = new List<ExternalDeviceInfo>();
        }

        /// <summary>
        /// The setter writes only when index &lt; Count, so assigning list[5] on a 3-item list is
        /// silently dropped instead of throwing; a negative index still reaches List and throws.
        /// </summary>
        public ExternalDeviceInfo this[int index] { get => list[index]; set { if (index < this.Count) list[index] = value; } }

        public int Count => list.Count;

        public bool IsReadOnly => false;
        /// <summary>
        /// A caller-managed flag: no method in this class sets or checks it, so loading and saving
        /// behave the same whether it is true or false.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return initialized;
            }
            set
            {
                this.initialized = value;
            }
        }

        public void Add(ExternalDeviceInfo item)
        {
            list.Add(item);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(ExternalDeviceInfo item)
        {
            if (item == null)
                return false;
            // Matches on PID and VID rather than on the reference, so a different instance
            // describing the same device counts as contained; IndexOf and Remove below use List's
            // own equality for the type instead.
            return list.FirstOrDefault(p => p.PID == item.PID && p.VID == item.VID) != null;
        }

        public void CopyTo(ExternalDeviceInfo[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public IEnumerator<ExternalDeviceInfo> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public int IndexOf(ExternalDeviceInfo item)
        {
            return list.IndexOf(item);
        }

        public void Insert(int index, ExternalDeviceInfo item)
        {
            list.Insert(index, item);
        }

        public bool Remove(ExternalDeviceInfo item)
        {
            return list.Remove(item);
        }

        public void RemoveAt(int index)
        {
            list.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public void AddItemsFromExternalDeviceData(ExternalDeviceData data)
        {
            // A null data object or a null DeviceInfos adds nothing. Existing entries are kept and
            // no duplicate check is made, so loading the same data twice doubles the list.
            if (data != null && data.DeviceInfos != null)
            {
                foreach (var dev in data.DeviceInfos)
                {
                    ExternalDeviceInfo model;
                    // TypeColor is assigned only when colorType is non-null, otherwise the entry
                    // keeps the ExternalDeviceInfo default. Every loaded entry is marked Local,
                    // notified and Unknow regardless of the stored status.
                    if (dev.colorType != null)
                        model = new ExternalDeviceInfo() { TypeColor = dev.colorType, PID = dev.pid, VID = dev.vid, Action = ExternalDeviceAction.Local, IsNotified = true, Status = ExternalDeviceStatus.Unknow };
                    else
                        model = new ExternalDeviceInfo() { PID = dev.pid, VID = dev.vid, Action = ExternalDeviceAction.Local, IsNotified = true, Status = ExternalDeviceStatus.Unknow };

                    model.SetName();
                    list.Add(model);
                }
            }
        }

        public ExternalDeviceData ConvertToExternalDeviceData()
        {
            // An empty list yields null rather than an empty ExternalDeviceData, and
            // SaveExternalDeviceData relies on this to skip saving.
            if (this.Count <= 0)
                return null;

            var data = new ExternalDeviceData();
            data.DeviceInfos = new List<Device>();
            foreach(var info in this.list)
            {
                // Only colorType, pid and vid are carried over; status is always written as
                // Unknow, and Action and IsNotified are not persisted.
                if (info.TypeColor != null)
                    data.DeviceInfos.Add(new Device() { colorType = info.TypeColor, pid = info.PID, vid= info.VID, status = ExternalDeviceStatus.Unknow});
                else
                    data.DeviceInfos.Add(new Device() {pid = info.PID, vid = info.VID, status = ExternalDeviceStatus.Unknow });
            }

            return data;
        }

        public void SaveExternalDeviceData()
        {
            var data = ConvertToExternalDeviceData();
            // With no entries, Save is not called at all.
            if (data != null)
                ExternalDeviceDataOperation.Save(data);
        }
    }

    /// <summary>
    /// Container for the persisted device records; DeviceInfos may be null, which
    /// AddItemsFromExternalDeviceData treats as nothing to load.
    /// </summary>
    public class ExternalDeviceData
    {
        public List<Device> DeviceInfos { get; set; }
    }
}
