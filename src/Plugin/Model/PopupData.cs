/*
 * Bindable popup model: DownloadExitBalloon sets an instance as its DataContext, so XAML bindings
 * read these properties and refresh when PropertyChanged fires. Almost every property is a private
 * backing field plus a setter that compares the new value with the stored one and, only when they
 * differ, stores it and calls OnPropertyChanged with the property's name. Setting the same value
 * twice therefore raises one event, not two. PluginName and isScenePush are plain auto-properties
 * and raise no event, so a binding to them will not see later changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using GarriTra.Model;

namespace GarriTra.Plugin.Model
{
    public class PopupData : INotifyPropertyChanged
    {
        /// <summary>
        /// Both flags start true, so IsInner and IsShowSetting read true until a setter changes
        /// them, and assigning true to either first raises no event.
        /// </summary>
        private bool isInner= true;
        private bool isShowSetting = true;


        private int duration;

        /// <summary>
        /// Every notifying property follows this pattern: setting Duration from 0 to 5 stores 5 and
        /// raises PropertyChanged for "Duration", and setting 5 again does nothing; assigning 0 to
        /// a new instance raises nothing either, since 0 is the default.
        /// </summary>
        public int Duration {
            get { return duration; }
            set {
                if (value != duration)
                {
                    duration = value;
                    OnPropertyChanged("Duration");
                }
            }
        }
        private int id;

        public int Id
        {
            get { return id; }
            set
            {
                if (value != id)
                {
                    id = value;
                    OnPropertyChanged("Id");
                }
            }
        }
        private string softId;

        public string SoftId
        {
            get { return softId; }
            set
            {
                if (value != softId)
                {
                    softId = value;
                    OnPropertyChanged("SoftId");
                }
            }
        }
        private PopupStyleType styleId;

        public PopupStyleType StyleId
        {
            get { return styleId; }
            set
            {
                if (value != styleId)
                {
                    styleId = value;
                    OnPropertyChanged("StyleId");
                }
            }
        }
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                // For strings != compares text, so a new string with the same characters as the
                // stored title raises no event.
                if (value != title)
                {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        private Showlist showlist;

        public Showlist Showlist
        {
            get { return showlist; }
            set
            {
                // Casting both sides to object makes this a reference comparison whatever ==
                // Showlist defines, so a different instance with equal contents still raises the
                // event.
                if ((object)value != (object)showlist)
                {
                    showlist = value;
                    OnPropertyChanged("Showlist");
                }
            }
        }
        private string content;

        public string Content
        {
            get { return content; }
            set
            {
                if (value != content)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }
        private ImageSource logo;

        public ImageSource Logo
        {
            get { return logo; }
            set
            {
                if (value != logo)
                {
                    logo = value;
                    OnPropertyChanged("Logo");
                }
            }
        }

        private string subtitle;

        public string Subtitle
        {
            get { return subtitle; }
            set
            {
                if (value != subtitle)
                {
                    subtitle = value;
                    OnPropertyChanged("Subtitle");
                }
            }
        }

        private string userName;

        public string UserName
        {
            get { return userName; }
            set
            {
                if (value != userName)
                {
                    userName = value;
                    OnPropertyChanged("UserName");
                }
            }
        }
        private ImageSource coverImage;

        public ImageSource CoverImage
        {
            get { return coverImage; }
            set
            {
                if (value != coverImage)
                {
                    coverImage = value;
                    OnPropertyChanged("CoverImage");
                }
            }
        }
        private ImageSource gameBackground;

        public ImageSource GameBackground
        {
            get {
                return gameBackground; }
            set
            {
                if (value != gameBackground)
                {
                    gameBackground = value;
                    OnPropertyChanged("GameBackground");
                }
            }
        }

        private ImageSource scoreBackground;

        public ImageSource ScoreBackground
        {
            get { return scoreBackground; }
            set
            {
                if (value != scoreBackground)
                {
                    scoreBackground = value;
                    OnPropertyChanged("ScoreBackground");
                }
            }
        }

        private string percentage;

        public string Percentage
        {
            get { return percentage; }
            set
            {
                if (value != percentage)
                {
                    percentage = value;
                    OnPropertyChanged("Percentage");
                }
            }
        }
        private string action;

        public string Action
        {
            get { return action; }
            set
            {
                if (value != action)
                {
                    action = value;
                    OnPropertyChanged("Action");
                }
            }
        }
        private string buttonText;

        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                if (value != buttonText)
                {
                    buttonText = value;
                    OnPropertyChanged("ButtonText");
                }
            }
        }
        // 额外字段：记录判定是否是内部弹窗
        public bool IsInner
        {
            get { return isInner; }
            set
            {
                if (value != isInner)
                {
                    isInner = value;
                    OnPropertyChanged("IsInner");
                }
            }
        }
        // 额外字段：是否需要显示设置选项
        public bool IsShowSetting
        {
            get { return isShowSetting; }
            set
            {
                if (value != isShowSetting)
                {
                    isShowSetting = value;
                    OnPropertyChanged("IsShowSetting");
                }
            }
        }

        private string strategyTitle;

        public string StrategyTitle
        {
            get { return strategyTitle; }
            set {
                if (value != strategyTitle)
                {
                    strategyTitle = value;
                    OnPropertyChanged("StrategyTitle");
                }
            }
        }

        
        /// <summary>
        /// Auto-property with no change notification; a binding reads it once and misses later
        /// assignments.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// Like PluginName, this raises no PropertyChanged when it is assigned.
        /// </summary>
        public bool isScenePush { get; set; }//是否场景弹框

        /// <summary>
        /// Raised by OnPropertyChanged; WPF bindings subscribe to it through
        /// INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The CallerMemberName default applies only when no name is passed, and every setter here
        /// passes a literal, so a renamed property needs its literal updated or its bindings stop
        /// refreshing; the null-conditional call makes raising with no subscribers a no-op.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
