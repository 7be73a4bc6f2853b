/*
 * Data shapes for game start and end notifications and for a nested per-game configuration.
 * GameStartedAndEndedReceivedData carries flat values, mostly ints. Gamecfg groups performance
 * mode, volume and brightness, monitor overlay layout, touch-avoidance keys and LX settings into
 * child objects.
 */
namespace GarriTra.Model
{
    public class GameStartedAndEndedReceivedData
    {
        public string ProcessName { get; set; }
        public string GameName { get; set; }
        public int ProcessId { get; set; }
        /// <summary>
        /// Fields such as IsProcess64 and IsFirstProcess are ints rather than bools, so callers
        /// decide how to read their values.
        /// </summary>
        public int IsProcess64 { get; set; }
        public int ShowAssistant { get; set; }
        public int SupportInjected { get; set; }
        public int SupportFPS { get; set; }
        public int ChangeToPerformance { get; set; }
        /// <summary>
        /// This int is unrelated to the PerformanceMode class below, which Gamecfg uses for its
        /// performanceMode.
        /// </summary>
        public int PerformanceMode { get; set; }
        public int SystemServiceOptimize { get; set; }
        public int ClearMemory { get; set; }
        public int PerformanceMonitor { get; set; }
        /// <summary>
        /// An int here as well, whereas the Avoidtouch class below is an object wrapping a Value.
        /// </summary>
        public int Avoidtouch { get; set; }
        public int ChangeThermalSuc { get; set; }
        public string CustomModeName { get; set; }
        public int IsFirstProcess { get; set; }
        public int over_drive { get; set;}
        public int sound_light { get; set;}
        public int game_boost { get; set;}
    }

    public class Gamecfg
    {
        public PerformanceMode performanceMode { get; set; }
        /// <summary>
        /// In Gamecfg, systemServiceOptimize, overDrive and clearMemory are strings, although the
        /// matching fields of GameStartedAndEndedReceivedData are ints.
        /// </summary>
        public string systemServiceOptimize { get; set; }
        public VolumeBrightness volumeBrightness { get; set; }
        public string overDrive { get; set; }
        public string clearMemory { get; set; }
        public PerformanceMonitor performanceMonitor { get; set; }
        public Avoidtouch avoidtouch { get; set; }
        public LX lx { get; set; }
    }

    public class PerformanceMode
    {
        public string mode { get; set; }
        /// <summary>
        /// isSubMode and customModeID are strings too, so this type does no number or flag parsing.
        /// </summary>
        public string isSubMode { get; set; }
        public string customModeID { get; set; }
    }

    public class VolumeBrightness
    {
        public string custom { get; set; }
        public string volume { get; set; }
        public string brightness { get; set; }
    }

    public class PerformanceMonitor
    {
        /// <summary>
        /// Counters and layout settings are plain ints with no range rules; the nested GPU, CPU and
        /// MEM stay null until assigned.
        /// </summary>
        public int FPS { get; set; }
        public GPU GPU { get; set; }
        public CPU CPU { get; set; }
        public MEM MEM { get; set; }
        public int Orientation { get; set; }
        public int Location { get; set; }
        public int FontSize { get; set; }
    }

    public class GPU
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
        public int Temperature { get; set; }
        public int FanSpeed { get; set; }
        public int Power { get; set; }
        public int Mem_Usage { get; set; }
    }

    public class CPU
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
        public int Temperature { get; set; }
        public int FanSpeed { get; set; }
        public int Power { get; set; }
    }

    public class MEM
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
    }

    public class Avoidtouch
    {
        /// <summary>
        /// The single Value property holds one int per key combination, such as shiftAddspace, and
        /// each starts at 0.
        /// </summary>
        public Value Value { get; set; }
    }

    public class Value
    {
        public int touchpad { get; set; }
        public int win { get; set; }
        public int winAddspace { get; set; }
        public int shift { get; set; }
        public int shiftAddspace { get; set; }
        public int shiftAddalt { get; set; }
        public int shiftAddcaps { get; set; }
        public int ctrlAddshift { get; set; }
        public int altAddAdd { get; set; }
        public int shift5 { get; set; }
    }

    public class LX
    {
        public string connectIp { get; set; }
        /// <summary>
        /// connectPort is a string, so conversion to a port number is left to whoever reads it.
        /// </summary>
        public string connectPort { get; set; }
        public string lxId { get; set; }
        public string lxMode { get; set; }
        public string lastChooseServer { get; set; }
        public string lastChooseServerId { get; set; }
        public string platform { get; set; }
        public string runCode { get; set; }
    }
}
