/*
 * Memory-clean result data holding two plain int values.
 */
namespace GarriTra.Model
{
    public class GameCleanMemoryCompletedReceivedData
    {
        public int clearMemorySize { get; set; }
        public int Dram { get; set; }
    }
}
