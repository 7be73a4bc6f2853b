/*
 * Holds the bindable state for game acceleration features: toggles, mode numbers, icon images,
 * power mode and hotkey texts. Each settable property stores a private backing field and calls
 * OnPropertyChanged only when the new value differs from the stored one, and CallerMemberName
 * supplies the property name. The three collections are created along with the object. Only
 * LZToolkitHotkey can be replaced, and it reports the swap. GameSnapshotHotkey and ListProcessInfo
 * keep one instance for the object's lifetime, so changes to them reach bindings only through the
 * collections' own change events.
 */
using GarriTra.Common;
using System.ComponentModel;
using GarriTra.Model;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace GarriTra.Model
{
    public class GameAccelerate : INotifyPropertyChanged
    {
        /// <summary>
        /// Created eagerly so LZToolkitHotkey is never null unless a caller assigns null through
        /// its setter.
        /// </summary>
        private ObservableCollection<string> lzToolkitHotkey = new ObservableCollection<string>(); // 乐控工具箱集合
        /// <summary>
        /// Exposed read-only by GameSnapshotHotkey, so this reference never changes after
        /// construction.
        /// </summary>
        private ObservableCollection<string> gameSnapshotHotkey = new ObservableCollection<string>(); // 游戏截图热键集合
        /// <summary>
        /// ListProcessInfo returns this same instance, so callers add and remove ProcessInfo items
        /// in place rather than swapping the list.
        /// </summary>
        private ObservableCollection<ProcessInfo> listProcessInfo = new ObservableCollection<ProcessInfo>(); // 纪录进程列表需要限制或解除限制的程序集合

        /// <summary>
        /// Backing fields start at false, 0 or null, so assigning that default to a fresh object
        /// raises nothing. For example, IsGamingBoost = false is silent until the property has
        /// first been set to true.
        /// </summary>
        public bool IsGamingBoost
        {
            get => isGamingBoost;
            set
            {
                // The equality check keeps repeated assignments silent: setting true, true, false
                // in a row raises two notifications, not three.
                if (value != this.isGamingBoost)
                {
                    this.isGamingBoost = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isGamingBoost;

        public bool IsPerformOCMode
        {
            get => isPerformOCMode;
            set
            {
                if (value != this.isPerformOCMode)
                {
                    this.isPerformOCMode = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isPerformOCMode;

        public bool IsPerformMode
        {
            get => isPerformMode;
            set
            {
                if (value != this.isPerformMode)
                {
                    this.isPerformMode = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isPerformMode;

        /// <summary>
        /// A plain int with no range check here; any value is stored and announced if it differs
        /// from the current one.
        /// </summary>
        public int CurrentPerformMode
        {
            get => currentPerformMode;
            set
            {
                if (value != this.currentPerformMode)
                {
                    this.currentPerformMode = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private int currentPerformMode;

        public bool IsSystemServiceOptimize
        {
            get => isSystemServiceOptimize;
            set
            {
                if (value != this.isSystemServiceOptimize)
                {
                    this.isSystemServiceOptimize = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isSystemServiceOptimize;

        public bool IsClearMemory
        {
            get => isClearMemory;
            set
            {
                if (value != this.isClearMemory)
                {
                    this.isClearMemory = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isClearMemory;

        public bool IsPerformMonitor
        {
            get => isPerformMonitor;
            set
            {
                if (value != this.isPerformMonitor)
                {
                    this.isPerformMonitor = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isPerformMonitor;

        /// <summary>
        /// Same change-only pattern, so a binding that needs a refresh without a value change gets
        /// none from this setter.
        /// </summary>
        public bool IsMisTouch
        {
            get => isMisTouch;
            set
            {
                if (value != this.isMisTouch)
                {
                    this.isMisTouch = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isMisTouch;

        public bool IsSupportInject
        {
            get => isSupportInject;
            set
            {
                if (value != this.isSupportInject)
                {
                    this.isSupportInject = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isSupportInject;

        /// <summary>
        /// Like CurrentPerformMode, an unchecked int whose meaning is decided by the code that
        /// assigns it.
        /// </summary>
        public int AIGameType
        {
            get => aiGameType;
            set
            {
                if (value != this.aiGameType)
                {
                    this.aiGameType = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private int aiGameType;

        /// <summary>
        /// For ImageSource properties, != compares references. Assigning a different object that
        /// holds the same picture still raises PropertyChanged, while reassigning the same instance
        /// does not.
        /// </summary>
        public ImageSource ImageSourceCleanMemory
        {
            get => imageSourceCleanMemory;
            set
            {
                if (value != this.imageSourceCleanMemory)
                {
                    this.imageSourceCleanMemory = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imageSourceCleanMemory;

        public ImageSource ImageSourceCloseService
        {
            get => imageSourceCloseService;
            set
            {
                if (value != this.imageSourceCloseService)
                {
                    this.imageSourceCloseService = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imageSourceCloseService;

        public bool IsSupportBeast
        {
            get => isSupportBeast;
            set
            {
                if (value != this.isSupportBeast)
                {
                    this.isSupportBeast = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isSupportBeast;

        public bool IsChangeToPerformance
        {
            get => isChangeToPerformance;
            set
            {
                if (value != this.isChangeToPerformance)
                {
                    this.isChangeToPerformance = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private bool isChangeToPerformance;

        public ImageSource ImageAiGame
        {
            get => imageAiGame;
            set
            {
                if (value != this.imageAiGame)
                {
                    this.imageAiGame = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imageAiGame;

        public ImageSource ImagePerformMode
        {
            get => imagePerformMode;
            set
            {
                if (value != this.imagePerformMode)
                {
                    this.imagePerformMode = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imagePerformMode;

        public ImageSource ImagePerformMonitoring
        {
            get => imagePerformMonitoring;
            set
            {
                if (value != this.imagePerformMonitoring)
                {
                    this.imagePerformMonitoring = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imagePerformMonitoring;

        public ImageSource ImageMistouch
        {
            get => imageMistouch;
            set
            {
                if (value != this.imageMistouch)
                {
                    this.imageMistouch = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ImageSource imageMistouch;


        public PowerMode PowerMode
        {
            get => this.powerMode;
            set
            {
                if (value != this.powerMode)
                {
                    this.powerMode = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private PowerMode powerMode;

        /// <summary>
        /// Strings compare by value, so assigning an equal but separate string raises nothing; null
        /// and an empty string count as different values.
        /// </summary>
        public string LZToolkitHotkey1
        {
            get => this.lzToolkitHotkey1;
            set
            {
                if (value != this.lzToolkitHotkey1)
                {
                    this.lzToolkitHotkey1 = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private string lzToolkitHotkey1;

        /// <summary>
        /// The three hotkey strings are independent of the LZToolkitHotkey collection, and nothing
        /// in this class copies values between them.
        /// </summary>
        public string LZToolkitHotkey2
        {
            get => this.lzToolkitHotkey2;
            set
            {
                if (value != this.lzToolkitHotkey2)
                {
                    this.lzToolkitHotkey2 = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private string lzToolkitHotkey2;

        public string LZToolkitHotkey3
        {
            get => this.lzToolkitHotkey3;
            set
            {
                if (value != this.lzToolkitHotkey3)
                {
                    this.lzToolkitHotkey3 = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private string lzToolkitHotkey3;


        public ObservableCollection<string> LZToolkitHotkey
        {
            get => this.lzToolkitHotkey;
            set
            {
                // Replacing the collection raises PropertyChanged for LZToolkitHotkey so bindings
                // move to the new instance. Items added to the old instance after the swap are no
                // longer visible through this property.
                if (value != this.lzToolkitHotkey)
                {
                    this.lzToolkitHotkey = value;
                    this.OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// A getter with no setter, so the collection itself cannot be replaced; content changes
        /// are signalled by ObservableCollection's CollectionChanged rather than by
        /// PropertyChanged.
        /// </summary>
        public ObservableCollection<string> GameSnapshotHotkey => this.gameSnapshotHotkey;

        public ObservableCollection<ProcessInfo> ListProcessInfo => this.listProcessInfo;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, for example "IsMisTouch" from
        /// that setter, and ?. skips the call when no handler is attached. Every call here comes
        /// from a setter without an argument, so the empty default is never used.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
