/*
 * Holds one graphics-card reading: load percentage, clock and fan speed each as current and
 * maximum values, and temperature. CurFreq is a double while MaxFreq is an int.
 */
namespace GarriTra.LOE.Model
{
    public class GPUInfo
    {
        public int LoadPercent
        {
            get; set;
        }
        public double CurFreq
        {
            get; set;
        }
        public int MaxFreq
        {
            get; set;
        }
        public int CurFanSpeed
        {
            get; set;
        }
        public int MaxFanSpeed
        {
            get; set;
        }
        public int Temperature
        {
            get; set;
        }
    }
}
