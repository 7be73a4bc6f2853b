/*
 * Holds a memory reading as two ints, load percentage and current frequency.
 */
namespace GarriTra.LOE.Model
{
    public class MEMInfo
    {
        public int LoadPercent
        {
            get;set;
        }
        public int CurFreq
        {
            get;set;
        }
    }
}
