/*
 * Groups one snapshot: an FPS count, nested GPU, CPU and MEM readings, and three integer display
 * settings. The nested objects stay null until assigned.
 */
namespace GarriTra.Model.JsonData
{
    public class PerformMonitorData
    {
        public int FPS { get; set; }
        public GPU GPU { get; set; }
        public CPU CPU { get; set; }
        public MEM MEM { get; set; }
        public int Orientation { get; set; }
        public int Location { get; set; }
        public int FontSize { get; set; }
    }
}
