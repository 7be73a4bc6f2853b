/*
 * These tests exercise ExternalDeviceInfo.Create and the saved device list. A known pid/vid pair
 * yields its preset name and type, while an unknown pair or a null device yields null. A list that
 * is saved and read back has its preset names restored.
 */
using GarriTra.Model;
using GarriTra.Util;
using Xunit;

namespace GarriTra.Tests
{
    public class ExternalDeviceTests
    {
        [Fact]
        public void Create_KnownDevice_TakesPresetNameAndTypeInEitherCase()
        {
            var lower = ExternalDeviceInfo.Create(new Device { pid = "617d", vid = "17ef" }, ExternalDeviceAction.Local);
            // The lower-case and upper-case hex ids both resolve, so matching does not depend on
            // case.
            var upper = ExternalDeviceInfo.Create(new Device { pid = "618A", vid = "17EF" }, ExternalDeviceAction.Local);

            Assert.Equal("M5", lower.DisplayName);
            Assert.Equal(ExternalDeviceType.Mouse, lower.Type);
            Assert.Equal("M5 Pro", upper.DisplayName);
        }

        [Fact]
        public void Create_UnknownDeviceOrNull_GivesNull()
        {
            Assert.Null(ExternalDeviceInfo.Create(new Device { pid = "0001", vid = "17EF" }, ExternalDeviceAction.Local));
            Assert.Null(ExternalDeviceInfo.Create(null, ExternalDeviceAction.Local));
        }

        [Fact]
        public void SavedDeviceList_ComesBackWithPresetNames()
        {
            var list = new ExternalDeviceInfoList();
            list.Add(ExternalDeviceInfo.Create(new Device { pid = "618B", vid = "17EF", colorType = "90" }, ExternalDeviceAction.Local));
            // This writes the list to the persisted store that ExternalDeviceDataOperation.Read
            // reads back.
            list.SaveExternalDeviceData();

            var read = new ExternalDeviceInfoList();
            read.AddItemsFromExternalDeviceData(ExternalDeviceDataOperation.Read());
            // This removes the saved data so the store is left empty for other runs.
            ExternalDeviceDataOperation.Delete();

            var device = Assert.Single(read);
            Assert.Equal("M5 Pro", device.DisplayName);
            Assert.Equal("90", device.TypeColor);
            Assert.True(read.Contains(list[0]));
        }
    }
}
