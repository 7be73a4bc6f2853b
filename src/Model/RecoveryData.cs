/*
 * Groups two progress flags, a list of ServiceStatus entries and an original GameMode; the list
 * starts null and the flags start false until assigned.
 */
using GarriTra.Common;
using System.Collections.Generic;

namespace GarriTra.Model
{
    public class RecoveryData
    {
        public bool InGameAccelerating
        {
            get;
            set;
        }

        public bool InGameModeChanging
        {
            get;
            set;
        }

        public List<ServiceStatus> ServiceStatusCollection
        {
            get;
            set;
        }

        public GameMode OriginalGameMode
        {
            get;
            set;
        }
    }
}
