/*
 * Holds two strings for a report: a performance-mode status and a status.
 */
namespace GarriTra.Model
{
    public class ReportAutotData
    {
        public string performanceModeStatus
        {
            get;set;
        }
        public string status
        {
            get;set;
        }
    }
}
