/*
 * Holds a launch request: game id and source as strings, task action and confirmation status as
 * ints.
 */
namespace GarriTra.Model
{
    public class LaunchData
    {
        public string GameID { get; set; }
        public string From { get; set; }
        public int TaskAction { get; set; }
        public int ConfirmStatus { get; set; }
    }
}
