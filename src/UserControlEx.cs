using GarriTra.Plugin.Model;
using System.Windows.Controls;

namespace GarriTra
{
    /// <summary>
    /// Base of the plug-in balloons: holds the pop-up data that each one shows.
    /// </summary>
    public class UserControlEx : UserControl
    {
        protected PopupData data;
    }
}
