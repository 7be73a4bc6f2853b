/*
 * Holds one set of CPU readings as plain integers; no units are fixed here.
 */
namespace GarriTra.Model.JsonData
{
    public class CPU
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
        public int Temperature { get; set; }
        public int FanSpeed { get; set; }
        public int Power { get; set; }
    }
}
