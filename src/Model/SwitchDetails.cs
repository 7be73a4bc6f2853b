/*
 * Holds eight switch settings, selfStart through InteractMessages. Each one is typed as a string
 * rather than a bool, so its value is not limited to true or false, and a reader must interpret
 * the text to decide on or off.
 */
namespace GarriTra.Model
{
    public class SwitchDetails
    {
        public string selfStart
        {
            get;set;
        }
        public string ftPushSwitchStatus
        {
            get;set;
        }
        public string addGame
        {
            get;set;
        }
        public string gameAccStart
        {
            get;set;
        }
        public string inviteEvalua
        {
            get;set;
        }
        public string gameReserva
        {
            get;set;
        }
        public string gameClosedBeta
        {
            get;set;
        }
        public string InteractMessages
        {
            get;set;
        }
    }
}
