/*
 * Shows a small icon balloon whose user actions are forwarded to a plugin as JSON and also tracked
 * as events. A show event is tracked on Loaded. The close button, action button and blank area
 * each call CloseBalloon, then NotifySDK with an action name, then ReportData with a click type.
 * CloseBalloon sets isClickBtnClose before hiding, so the visibility handler sends "close" and
 * type 2 only for hides that follow no user action. All tracking here uses policy type 7 and an
 * empty id.
 */
using H.NotifyIcon;
using GarriTra.Plugin.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Input;

namespace GarriTra.Plugin.Popups
{
    /// <summary>
    /// 小图标带功能性气泡
    /// </summary>
    public partial class StyleSmallIconBallon : UserControlEx
    {
        /// <summary>
        /// JSON object text supplied by the caller, which NotifySDK extends with an action field;
        /// when it is empty, NotifySDK sends nothing.
        /// </summary>
        private string mNotify_value = "";
        private bool isClickBtnClose = false;
        public StyleSmallIconBallon(PopupData data, string notify_value)
        {
            InitializeComponent();
            this.data = data;
            this.Loaded += StyleIconBalloon_Loaded;

            this.IsVisibleChanged += StyleIconBalloon_IsVisibleChanged;
            // DataContext is set here and again on Loaded, so bindings have data before the
            // control is loaded.
            this.DataContext = data;
            this.mNotify_value = notify_value;
        }
        private void StyleIconBalloon_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var isShow = (bool)e.NewValue;
                GlobalCurrentStatus.IsTipsDisplaying = isShow;
                // A hide without a user action still notifies the plugin with "close" and reports
                // type 2.
                if (!isShow && !isClickBtnClose)
                {
                    NotifySDK("close");

                    //上报大数据
                    ReportData("2");
                }
                LogHelper.Log($"[{nameof(StyleSmallIconBallon)}] [{nameof(StyleIconBalloon_IsVisibleChanged)}]  isShow = {isShow}");
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleSmallIconBallon)}] [{nameof(StyleIconBalloon_IsVisibleChanged)}]  ex = {ex.Message}");
            }
        }
        private void StyleIconBalloon_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = data;
            //大数据气泡展示 pv
            try
            {
                // Show event, using the popup title as the policy name rather than a strategy
                // title.
                var dicption = new Dictionary<string, string> { { "id", $"" }, { "featurePushPolicyname", $"{data.Title}" ?? "" }, { "featurePushPolicytype", $"7" }, { "softID", "" } };
                EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupShow", "pv", dicption);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(StyleSmallIconBallon)}] [{nameof(StyleIconBalloon_IsVisibleChanged)}]  ex = {ex.Message}");
            }
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            CloseBalloon();
            // The order is close, then notify, then report; each user action repeats this pattern
            // with its own action name and click type.
            NotifySDK("close");
            //上报大数据
            ReportData("1");
        }
        private void CloseBalloon()
        {
            isClickBtnClose = true;
            TaskbarIcon.GetParentTaskbarIcon(this)?.CloseBalloon();
            //气泡关闭的时候，回收记忆
            Utils.CleanTrayMemory();
        }
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            LogHelper.Log($"[{nameof(Btn_Click)}] SendNotifyToDouDou mNotify_value = {mNotify_value}");

            CloseBalloon();
            // An action-button click is reported as type 6 and a blank-area click as type 7, so
            // the two stay distinguishable.
            NotifySDK("click_button");

            //上报大数据
            ReportData("6");
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CloseBalloon();
            NotifySDK("click_blank");

            //上报大数据
            ReportData("7");
        }

        /// <summary>
        /// The result of InvokePlugin only affects logging; a failed or throwing call never
        /// prevents the balloon from closing.
        /// </summary>
        void NotifySDK(string newData)
        {
            try
            {
                if (!string.IsNullOrEmpty(mNotify_value))
                {
                    var OutRetStr = "";

                    // notify_value is taken to be a JSON object; dropping its first character (the
                    // opening brace) and prefixing an action field merges the two. E.g.
                    // "{\"k\":1}" with "close" becomes "{\"action\":\"close\",\"k\":1}", and "{}" gives
                    // "{\"action\":\"close\"}".
                    var jsonData = "{\"action\":\"" + newData + "\"" + (mNotify_value.Substring(1).Trim() == "}" ? "" : ",") + $"{mNotify_value.Substring(1)}";
                    LogHelper.Log($"[{nameof(NotifySDK)}] jsonData : {jsonData}");
                    if (PluginDll.Instance.InvokePlugin("SendNotifyToDouDou", jsonData, ref OutRetStr))
                    {
                        LogHelper.Log($"[{nameof(NotifySDK)}] SendNotifyToDouDou is suc : {OutRetStr}");
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[{nameof(NotifySDK)}] SendNotifyToDouDou is fail : {ex.Message}");
            }
        }

        /// <summary>
        /// Same click event as the other balloons, but with a fixed policy type of 7, an empty id
        /// and the popup title; errors are caught and logged.
        /// </summary>
        private void ReportData(string type)//1 关闭  2 自己关闭   3 跳转  4 设置   5圆圈   6 气泡按钮    7 气泡空白处
        {
            try
            {
                var title = "";
                if (data != null)
                {
                    title = data.Title;
                }
                var strategyCode = $"7";
                LogHelper.Log($"[StyleSmallIconBallon] 大数据上报 ReportData type = {type }, featurePushPolicytype = {strategyCode}");
                var dicption = new Dictionary<string, string> { { "id", $"" }, { "featurePushPopupClickType", type }, { "featurePushPolicyname", title }, { "featurePushPolicytype", strategyCode }, { "softID", "" } };
                EvvirioHelper.TrackEvent("LZ_appBasicAbility", "LZ_featurePushPopupClick", "click", dicption);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[StyleSmallIconBallon] ex = {ex.Message}");

            }

        }
    }
}
