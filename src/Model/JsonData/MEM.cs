/*
 * Holds the memory clock and usage as integers, with no logic.
 */
namespace GarriTra.Model.JsonData
{
    public class MEM
    {
        public int Clock { get; set; }
        public int Usage { get; set; }
    }
}
