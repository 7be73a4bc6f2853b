/*
 * Describes one Windows service by name, existence, type, start mode and two
 * ServiceControllerStatus values. It also keeps a static list shared by all code in the process,
 * seeded with four service names marked as not existing.
 */
using System.Collections.Generic;
using System.ServiceProcess;

namespace GarriTra.Model
{
    public class ServiceStatus
    {
        private static List<ServiceStatus> serviceStatusCollection = new List<ServiceStatus>() 
        {
            new ServiceStatus() {ServiceName = "diagsvc", IsExist = false } ,
            new ServiceStatus() {ServiceName = "diagtrack", IsExist = false },
            new ServiceStatus() {ServiceName = "wsearch", IsExist = false },
            new ServiceStatus() {ServiceName = "wuauserv", IsExist = false }
        };

        /// <summary>
        /// The setter replaces the shared list for every reader at once; null can be stored and is
        /// then returned.
        /// </summary>
        public static List<ServiceStatus> ServiceStatusCollection
        {
            get => serviceStatusCollection;
            set => serviceStatusCollection = value;
        }

        public bool IsExist
        {
            get;
            set;
        }

        public string ServiceName
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public ServiceType ServiceType
        {
            get;
            set;
        }

        public ServiceStartMode StartType
        {
            get;
            set;
        }

        /// <summary>
        /// OriginalStatus and CurrentStatus are separate snapshots; neither is filled for the
        /// seeded entries, so both hold 0 until assigned.
        /// </summary>
        public ServiceControllerStatus OriginalStatus
        {
            get;
            set;
        }

        public ServiceControllerStatus CurrentStatus
        {
            get;
            set;
        }
    }
}
