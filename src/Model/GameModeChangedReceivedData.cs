/*
 * Mode-change notification data: the new GameMode and who triggered it.
 */
using GarriTra.Common;

namespace GarriTra.Model
{
    public class GameModeChangedReceivedData
    {
        public GameMode SmartFanMode { get; set; }
        public ChangeModeSenderType Executor { get; set; }
    }
}
