/*
 * Bindable data for the speed ball. Each property setter goes through Set, which raises
 * PropertyChanged so that bound views refresh.
 */
using System.ComponentModel;

namespace GarriTra.Plugin.Model
{
    /// <summary>
    /// 加速球显示数据
    /// </summary>
    public class SpeedBallData : INotifyPropertyChanged
    {
        private string title;
        private string delay;
        private string drop;
        private string flowsum;
        private int progress;

        public string Title { get => title; set => Set(ref title, value, "Title"); }
        public string Delay { get => delay; set => Set(ref delay, value, "Delay"); }
        public string Drop { get => drop; set => Set(ref drop, value, "Drop"); }
        public string Flowsum { get => flowsum; set => Set(ref flowsum, value, "Flowsum"); }
        public int Progress { get => progress; set => Set(ref progress, value, "Progress"); }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Compares with object.Equals and raises the event only on a change. Setting Progress from
        /// 40 to 40 raises nothing; setting it from 40 to 41 raises one event named Progress.
        /// </summary>
        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
