/*
 * Bindable state for the accessory-software install balloon: install status, the never-notify
 * choice and the progress text, plus the device record and device list it concerns. The three
 * bindable setters raise PropertyChanged only when the value actually changes, so assigning the
 * same value twice gives one notification. ExternalDeviceInfo and ListExternalDevice are plain
 * properties and raise nothing when replaced.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
namespace GarriTra.Model
{
    public class LACInstallBalloonDataSource : INotifyPropertyChanged
    {
        /// <summary>
        /// This text is shown until a new value is assigned.
        /// </summary>
        private string installingProgressText = "正在安装 Legion Accessory Central 请稍候";
        /// <summary>
        /// Starts at the enum's zero value until Status is set.
        /// </summary>
        private LACInstallStatus status;
        private bool isLACNeverNotify = false;
        public ExternalDeviceInfo ExternalDeviceInfo
        {
            get;set;
        }
        public ExternalDeviceInfoList ListExternalDevice
        {
            get;set;
        }

        public LACInstallStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                // Skipping equal values avoids redundant refreshes in bound views.
                if(value != status)
                {
                    status = value;
                    OnPropertyChanged("Status");
                }
            }
        }

        public bool IsLACNeverNotify
        {
            get
            {
                return isLACNeverNotify;
            }
            set
            {
                if(value != isLACNeverNotify)
                {
                    isLACNeverNotify = value;
                    OnPropertyChanged("IsLACNeverNotify");
                }
            }
        }

        public string InstallingProgressText
        {
            get
            {
                return installingProgressText;
            }
            set
            {
                if(value != installingProgressText)
                {
                    installingProgressText = value;
                    OnPropertyChanged("InstallingProgressText");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would fill in the name when it is omitted, but each setter here passes
        /// its name explicitly.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
