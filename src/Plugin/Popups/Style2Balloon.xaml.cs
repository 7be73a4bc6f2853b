/*
 * Tray balloon that passes the user's choice to a named plugin. The close button sends a close
 * operation and the other button sends an ok operation, each as a JSON call built by Execute, and
 * then the balloon closes. The popup data is kept from construction and becomes the DataContext
 * once the balloon loads. Each visibility change is copied into the global tips-displaying flag.
 */
#nullable disable
using System;
using System.Windows;
using H.NotifyIcon;
using GarriTra.Plugin.Model;
using GarriTra.Plugin.Model.JsonData;
using GarriTra.Util;

namespace GarriTra.Plugin.Popups;

/// <summary>
///     Interaction logic for Style2Balloon.xaml
/// </summary>
public partial class Style2Balloon
{
    public Style2Balloon(PopupData data)
    {
        InitializeComponent();
        this.data = data;
        Loaded += Style2Balloon_Loaded;
        IsVisibleChanged += Style2Balloon_IsVisibleChanged;
    }

    private void Style2Balloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var isShow = (bool)e.NewValue;
            GlobalCurrentStatus.IsTipsDisplaying = isShow;
            LogHelper.Log($"[Style2Balloon] [Style2Balloon_IsVisibleChanged]  isShow = {isShow}");
        }
        catch (Exception ex)
        {
            LogHelper.Log("[Style2Balloon] [Style2Balloon_IsVisibleChanged]  ex = " + ex.Message);
        }
    }

    private void Style2Balloon_Loaded(object sender, RoutedEventArgs e)
    {
        DataContext = data;
    }

    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
        Execute(UserOperType.close);
        CloseBalloon();
    }

    private void CloseBalloon()
    {
        var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
        taskbarIcon?.CloseBalloon();
        Utils.CleanTrayMemory();
    }

    private void Btn_Click(object sender, RoutedEventArgs e)
    {
        Execute(UserOperType.ok);
        CloseBalloon();
    }

    private void Execute(UserOperType useroper)
    {
        // Nothing is sent when there is no data or no plugin name, but the calling handler still
        // closes the balloon.
        if (data != null && !string.IsNullOrEmpty(data.PluginName))
        {
            // Each call gets a fresh GUID id, and useroper is the enum member name, so
            // UserOperType.ok becomes "ok".
            var jsonData = new JsonCallMethodData
            {
                id = Guid.NewGuid().ToString(),
                method = data.Action,
                useroper = useroper.ToString()
            };
            var result = JsonHelper.ObjectToString(jsonData);
            if (!string.IsNullOrEmpty(result)) PluginDlls.Instance.Execute(data.PluginName, result);
        }
    }
}
