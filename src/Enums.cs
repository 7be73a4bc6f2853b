/*
 * Enumerations whose names or numbers cross the boundary to native plugins and to the main
 * program. Some are parsed from names and some are matched by number, so renaming or renumbering a
 * member changes what is exchanged.
 */
namespace GarriTra
{
    /// <summary>
    /// 性能模式，值为插件上报的模式代码
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// These numbers are the codes the plugin reports, so they must stay as written.
        /// </summary>
        Quiet = 1,
        Balance = 2,
        Beast = 3,
        Customize = 4,
        Extreme = 224
    }

    /// <summary>
    /// 电源模式，值由插件按数字上报
    /// </summary>
    public enum PowerMode
    {
    }

    /// <summary>
    /// 智能温控，值由插件按数字上报
    /// </summary>
    public enum SmartFanMode
    {
    }

    /// <summary>
    /// 智能温控消息类型，值由插件按数字上报
    /// </summary>
    public enum MType
    {
    }

    /// <summary>
    /// 切换性能模式的发起方
    /// </summary>
    public enum ChangeModeSenderType
    {
        Tray
    }

    /// <summary>
    /// 外设助手安装提示的状态
    /// </summary>
    public enum LACInstallStatus
    {
        Notify,
        Installing,
        Complete,
        Installed
    }

    public enum ExternalDeviceAction
    {
        Local
    }

    public enum ExternalDeviceStatus
    {
        Unknow
    }

    public enum ExternalDeviceType
    {
        Unknow,
        Mouse,
        Keyboard
    }

    /// <summary>
    /// 用户对弹窗的操作，按名称上报
    /// </summary>
    public enum UserOperType
    {
        /// <summary>
        /// The lowercase spelling is exactly what gets reported.
        /// </summary>
        ok,
        close
    }

    /// <summary>
    /// 插件上报的加速球状态
    /// </summary>
    public enum SpeedBallStauts
    {
        Speeding,
        Completed,
        Close
    }

    /// <summary>
    /// 加速球控件的显示状态
    /// </summary>
    public enum SpeedBallStatue
    {
        Unknow,
        Progress,
        Completed
    }

    /// <summary>
    /// 弹窗图标，值由插件按数字上报
    /// </summary>
    public enum PopupLogoType
    {
    }

    /// <summary>
    /// 弹窗样式
    /// </summary>
    public enum PopupStyleType
    {
        /// <summary>
        /// Members after FeedBack continue counting from 3: Style1 is 4, Style2 is 5,
        /// StyleCharacters is 6 and DownloadExit is 7.
        /// </summary>
        AutoScanGame = 1,
        FeedBack = 3,
        Style1,
        Style2,
        StyleCharacters,
        DownloadExit
    }

    /// <summary>
    /// 插件通知的分类，按名称传递
    /// </summary>
    public enum PluginNotifyCategory
    {
        /// <summary>
        /// Parsed with Enum.TryParse, which is case-sensitive by default, so a sent name must match
        /// exactly. A numeric string is also accepted.
        /// </summary>
        GameStarted,
        GameEnded,
        GameCleanMemoryCompleted,
        GameModeChanged,
        ExternalDeviceChanged,
        GameEndShowBall,
        FuncPush,
        SoftNotice,
        PushDouDou,
        Feedback,
        Openvino,
        Popup,
        AutoScan,
        SpeedBall
    }

    /// <summary>
    /// 启动主程序的来源，按名称作为 --from 参数传递
    /// </summary>
    public enum LegionZoneFromType
    {
        /// <summary>
        /// Each name is sent as the --from value, so renaming a member changes what the main
        /// program receives.
        /// </summary>
        unknow,
        tray,
        fBackPopup,
        ftPushPopup,
        ftPushPopup_setting,
        ftPushPopup_scene,
        perfMPopup,
        perfMPopup_setting,
        startGameFail,
        addgamePopup,
        autoScanPopup_setting,
        gameClosedBeta,
        gameReserva,
        inviteEvalua,
        InteractMessages,
        ScenePushPopup,
        WishList
    }
}
