/*
 * Observable row model for a process list. Each notifying property raises PropertyChanged only
 * when its value actually changes. Setting Memory also rewrites DisplayMemory, which sends its own
 * notification, so one assignment refreshes both the number and its formatted text. CompareTo
 * orders instances by Memory in ascending order, so a sorted list puts the smallest processes
 * first.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GarriTra.Model
{
    public class ProcessInfo : INotifyPropertyChanged, IComparable<ProcessInfo>
    {
        private bool isSelected;
        private System.Windows.Media.ImageSource iconSource;
        private string name;
        /// <summary>
        /// SetDisplayMemory treats this value as megabytes.
        /// </summary>
        private int memory;
        private string displayMemory;
        private string proportion;
        private string executablePath;
        /// <summary>
        /// Id, MainTitle and ProcessStartInfo are plain auto-properties that raise no notification,
        /// so bound UI does not refresh when they change.
        /// </summary>
        public int Id { get; set; }
        public string MainTitle { get; set; }
        public System.Diagnostics.ProcessStartInfo ProcessStartInfo { get; set; }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (value != isSelected)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }
        public System.Windows.Media.ImageSource IconSource
        {
            get { return iconSource; }
            set 
            {
                // ImageSource is compared by reference, so assigning a different instance with the
                // same picture still notifies.
                if (value != iconSource)
                {
                    iconSource = value;
                    OnPropertyChanged("IconSource");
                }
            }
        }
        public string Name
        {
            get { return name; }
            set
            {
                if (value != name)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        public int Memory
        {
            get { return memory; }
            set
            {
                if (value != memory)
                {
                    memory = value;
                    OnPropertyChanged("Memory");
                    // This runs after the Memory notification; DisplayMemory notifies only if the
                    // formatted text differs.
                    SetDisplayMemory(memory);
                }
            }
        }
        public string DisplayMemory
        {
            get { return displayMemory; }
            set
            {
                if (value!= displayMemory)
                {
                    displayMemory = value;
                    OnPropertyChanged("DisplayMemory");
                }
            }
        }
        public string Proportion
        {
            get { return proportion; }
            set
            {
                if (value != proportion)
                {
                    proportion = value;
                    OnPropertyChanged("Proportion");
                }
            }
        }
        public string ExecutablePath
        {
            get { return executablePath; }
            set
            {
                if (value != executablePath)
                {
                    executablePath = value;
                    OnPropertyChanged("ExecutablePath");
                }
            }
        }
        private void SetDisplayMemory(int tempMemory)
        {
            // Example: 512 gives "512 MB"; 1024 and above switch to gigabytes.
            if (tempMemory < 1024)
            {
                this.DisplayMemory = tempMemory.ToString() + " MB";
            }
            else
            {
                // The format string is built by formatting 0 with "F". With a '.' decimal
                // separator and two default digits this gives "0.00", so 1536 becomes 1.5 and
                // shows as "1.50 GB".
                this.DisplayMemory = ((double)tempMemory / 1024).ToString(String.Format("{0:F}", 0)) + " GB";
            }
        }

        private void SetProportion(int tempMemory)
        {
            // Thresholds: 200 or more is high, 100 to 199 is medium and below 100 is low, e.g. 150
            // gives "占用：中".
            if (tempMemory >= 200)
            {
                this.Proportion = "占用：高";
            }
            else if (tempMemory >= 100 && tempMemory < 200)
            {
                this.Proportion = "占用：中";
            }
            else
            {
                this.Proportion = "占用：低";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller here passes the property name as a literal, so renaming a property means
        /// updating its string too.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call does nothing when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int CompareTo(ProcessInfo other)
        {
            // A null other throws; for example, 300 against 500 gives a negative result, so 300
            // sorts first.
            return Memory.CompareTo(other.Memory);
        }
    }
}
