/*
 * Battery notification data: remaining charge as an int and a PowerMode.
 */
using GarriTra.Common;

namespace GarriTra.Model
{
    public class GameBatteryModeChangedReceivedData
    {
        public int BatteryRemaining { get; set; }
        public PowerMode PowerMode { get; set; }
    }
}
