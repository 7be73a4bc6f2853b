/*
 * Small text-only balloon placed at the bottom-right of the work area. ShowBalloon displays it and
 * schedules HideBalloon after five seconds. Every change to hidden is reported as a feedback
 * disappearance with click type 2, and each visibility change updates the global tips flag.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Windows;
using GarriTra.Util;

namespace GarriTra.Plugin.Popups;

/// <summary>
///     Interaction logic for StyleCharactersBalloon.xaml
/// </summary>
public partial class StyleCharactersBalloon
{
    public StyleCharactersBalloon(string content)
    {
        InitializeComponent();
        IsVisibleChanged += StyleCharactersBalloon_IsVisibleChanged;
        this.content.Text = content;
        var textLength =  Utils.GetTextLength(content);
        // Texts of length 28 or less get a width fitted to them, so a length of 20 gives 20 × 7.14
        // + 30 = 172.8; longer texts keep the XAML width.
        if (textLength <= 28)
        {
            this.Width = textLength * 7.14  + 30;
        }
       
        // The position uses the width just computed, leaving a gap of 1 from the right and bottom
        // edges of the work area.
        Left = SystemParameters.WorkArea.Width - this.Width - 1;
        Top = SystemParameters.WorkArea.Height - this.Height - 1;
    }

    public void ShowBalloon()
    {
        Show();
        Utils.DelayWork(() =>
        {
            HideBalloon();
        }, 1000 * 5);
    }

    public void HideBalloon()
    {
        Hide();
    }

    private void StyleCharactersBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var isShow = (bool)e.NewValue;
            GlobalCurrentStatus.IsTipsDisplaying = isShow;
            LogHelper.Log($"[Style1Balloon] [Style1Balloon_IsVisibleChanged]  isShow = {isShow}");
            if (!isShow)
            {
                LogHelper.Log($"[StylStyleCharactersBalloone1Balloon] 消失大数据上报");
                var BasicsDic = new Dictionary<string, string>
            {
                { "feedbackPopupClickType", "2" },
            };
                EvvirioHelper.TrackEvent("LZ_feedback", "LZ_fbPopupClick", "click", BasicsDic);
            }
        }
        catch (Exception ex)
        {
            LogHelper.Log("[StyleCharactersBalloon] [StyleCharactersBalloon_IsVisibleChanged]  ex = " + ex.Message);
        }
    }
}
