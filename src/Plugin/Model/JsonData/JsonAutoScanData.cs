/*
 * Plain data holder carrying an integer count and a content string.
 */
namespace GarriTra.Plugin.Model.JsonData
{
    public class JsonAutoScanData
    {
        public int count { get; set; }
        public string content { get; set; }
    }
}
