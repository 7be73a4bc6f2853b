/*
 * SpeedBalloon deserializes plugin JSON into this type: status picks the branch of its switch, and
 * progress plus the four strings are copied onto its SpeedBallData.
 */
using GarriTra.Plugin.Model.JsonData;

namespace GarriTra.Plugin.Model.JsonData
{
    public class JsonSpeedBallReceivedData
    {
        public SpeedBallStauts status { get; set; }
        public int progress { get; set; }
        public string title { get; set; }
        public string delay { get; set; }
        public string drop { get; set; }
        public string flowsum { get; set; }
    }
}
