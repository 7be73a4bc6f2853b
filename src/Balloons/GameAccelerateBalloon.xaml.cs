/*
 * A WPF balloon, shown from the tray icon when a game starts, lists the boost steps in progress
 * and the processes using the most memory, which the user can tick and close. On Loaded it builds
 * a view model from global switches and the current game's settings and starts one "in progress"
 * storyboard for each enabled step. It then runs memory cleaning and service stopping one after
 * the other. Completion events from the plugin and optimizer singletons, plus timed callbacks,
 * stop each storyboard, swap in a check icon and scroll the tips box by one row. An auto-close
 * timer closes the balloon; it pauses while the mouse is inside and restarts only once the
 * automatic steps have finished, while a background scan fills the process list and reads icons
 * through WMI executable paths.
 */
using GarriTra.Client;
using GarriTra.Model;
using GarriTra.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace GarriTra.Balloons
{
	public partial class GameAccelerateBalloon : UserControl
	{
		/// <summary>
		/// Raised after the one-tap close, with a null sender and the count returned by
		/// Optimize.Instance.KillProcesses.
		/// </summary>
		public event EventHandler<int> KillProcessReleaseMemoryCompletedEvent;

		private bool isTwoTips = true;

		/// <summary>
		/// View model created fresh in InitDataSource and set as rootGrid's DataContext; every step
		/// flag and bound image that the handlers read lives here.
		/// </summary>
		private GameAccelerate gameAccelerateDataSource;

		/// <summary>
		/// This field and the storyboard fields below each hold one step's running "in progress"
		/// animation. The matching Close method stops the storyboard, drops the reference and sets
		/// that step's bound image to the check icon.
		/// </summary>
		private Storyboard storyboardCleanMemory;

		private Storyboard storyboardCloseService;

		private Storyboard storyboardChangeGameMode;

		private Storyboard storyboardPerformMode;

		private Storyboard storyboardAIGame;

		private Storyboard storyboardPerformMonitoring;

		private Storyboard storyboardMistouch;

		/// <summary>
		/// 记录当前鼠标是否在气泡里面，用于判断当游戏启动加速完成之后是否开始10s自动关闭倒计时。
		/// </summary>
		private bool isMouseInside = false;

		/// <summary>
		/// 当前游戏加速是否完成（启动系统服务优化、清理内存、性能监控）
		/// </summary>
		private bool isAccelerateComplete = false;


		/// <summary>
		/// Games already running; RemoveAnyProcessInfo reads their ProcessId values to keep those
		/// processes out of the closable list, so it is expected to be set before the control
		/// loads.
		/// </summary>
		public List< GameInfo>ListStartedGame { get; set; }

		/// <summary>
		/// Its ProcessName selects the AI game type, its PerformanceMonitor and Avoidtouch values
		/// (only 1 means on) enable two steps, and its GameName goes into the show event. A null
		/// value leaves those steps off.
		/// </summary>
		private GameInfo currentGameInfo=null;

		/// <summary>
		/// 游戏加速气泡提示
		/// </summary>
		public GameInfo CurrentGameInfo
		{ 
			get{return currentGameInfo;} 
			set { currentGameInfo = value; }
		}


		/// <summary>
		/// Auto-close timer created in the Loaded handler: 3 s when gaming boost is off, 10 s when
		/// it is on; each tick stops it and closes the balloon.
		/// </summary>
		private DispatcherTimer timer = null;

		private DispatcherTimer smartFunTimer = null;

		/// <summary>
		/// Hooking Loaded and Unloaded here ties the singleton event subscriptions to the control's
		/// time in the visual tree rather than to its construction.
		/// </summary>
		public GameAccelerateBalloon()
		{
			InitializeComponent();
			this.Loaded += GameAccelerateBalloon_Loaded;
			this.Unloaded += GameAccelerateBalloon_Unloaded;
		}

		/// <summary>
		/// InitDataSource is async void, so it returns at its first await (the process list) only
		/// after every step flag has been set synchronously. The checks below rely on that, while
		/// the process list and icons fill in later.
		/// </summary>
		private async void GameAccelerateBalloon_Loaded(object sender, RoutedEventArgs e)
		{
			InitDataSource();

			if (this.gameAccelerateDataSource == null)
			{
				LogHelper.Log($"[GameAccelerateBalloon_Loaded] gameAccelerateDataSource is null");
				return;
			}

			// The two flags map to four show types: both on gives "1", both off "2", boost only
			// "3", OC mode only "4".
			string showType = "0";
			if (this.gameAccelerateDataSource.IsGamingBoost && this.gameAccelerateDataSource.IsPerformOCMode)
			{
				showType = "1";
			}
			else if (!this.gameAccelerateDataSource.IsGamingBoost && !this.gameAccelerateDataSource.IsPerformOCMode)
			{
				showType = "2";
			}
			else if (this.gameAccelerateDataSource.IsGamingBoost && !this.gameAccelerateDataSource.IsPerformOCMode)
			{
				showType = "3";
			}
			else if (!this.gameAccelerateDataSource.IsGamingBoost && this.gameAccelerateDataSource.IsPerformOCMode)
			{
				showType = "4";
			}

			// AIGameType 1 or 2 is reported as is; 0 or any other value is reported as 3, so a
			// game without AI support gives ZAI "3".
			int ZAI = 3;
			if (gameAccelerateDataSource.AIGameType == 1)
			{
				ZAI = 1;
			}
			else if (gameAccelerateDataSource.AIGameType == 2)
			{
				ZAI = 2;
			}

			Dictionary<string, string> properties = new Dictionary<string, string>
			{
				{"showType", showType},
				{"gameName", this.currentGameInfo?.GameName},
				{"ZAI", ZAI+""}
			};
			EvvirioHelper.TrackEvent("LZ_gameAssistant", "LZ_gameStartingPopShow", "pv", properties);

			timer = new DispatcherTimer();
			if (!this.gameAccelerateDataSource.IsGamingBoost)
			{
				timer.Interval = TimeSpan.FromSeconds(3);
			}
			else
			{
				timer.Interval = TimeSpan.FromSeconds(10);
			}
			// Both mouse handlers touch the timer, so they are attached only after it exists.
			this.MouseEnter += GameAccelerateBalloon_MouseEnter;
			this.MouseLeave += GameAccelerateBalloon_MouseLeave;
			timer.Tick += Timer_Tick;
			timer.Start();

			// Subscribed before AutoAccelerate starts the work, so completions raised while it
			// runs reach the handlers below.
			PluginDll.Instance.GameCleanMemoryCompletedEvent += Instance_CleanMemoryCompletedEvent;
			PluginDll.Instance.GameModeChangedEvent += Instance_GameModeChangedEvent;

			Optimize.Instance.CloseServiceCompletedEvent += Instance_CloseServiceCompletedEvent;

			// Once both awaited operations finish, isAccelerateComplete becomes true and the
			// auto-close timer restarts unless the mouse is inside. From then on, MouseLeave and
			// the clean-memory handler restart it too.
			await AutoAccelerate();
		}

		/// <summary>
		/// Undoes each event subscription made in Loaded so the singletons no longer call into a
		/// balloon that has left the tree.
		/// </summary>
		private void GameAccelerateBalloon_Unloaded(object sender, RoutedEventArgs e)
		{
			this.MouseEnter -= GameAccelerateBalloon_MouseEnter;
			this.MouseLeave -= GameAccelerateBalloon_MouseLeave;

			PluginDll.Instance.GameCleanMemoryCompletedEvent -= Instance_CleanMemoryCompletedEvent;
			PluginDll.Instance.GameModeChangedEvent -= Instance_GameModeChangedEvent;

			Optimize.Instance.CloseServiceCompletedEvent -= Instance_CloseServiceCompletedEvent;
		}

		/// <summary>
		/// The countdown restarts here only after the automatic steps are done; before that,
		/// AutoAccelerate starts it when it finishes.
		/// </summary>
		private void GameAccelerateBalloon_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.isMouseInside = false;
			if (this.isAccelerateComplete)
			{
				timer.Start();
				LogHelper.Log($"[GameAccelerateBalloon] [GameAccelerateBalloon_MouseLeave] 光标离开了泡泡，并且自动优化已完成，开始自动关闭泡泡 10s 倒计时。");
			}
		}

		/// <summary>
		/// Entering always pauses the countdown, whatever stage the steps have reached.
		/// </summary>
		private void GameAccelerateBalloon_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			this.isMouseInside = true;
			timer.Stop();
			LogHelper.Log($"[GameAccelerateBalloon] [GameAccelerateBalloon_MouseEnter] 光标进入到泡泡，停止自动关闭泡泡 10s 倒计时。");
		}

		/// <summary>
		/// Stopping first makes the tick one-shot; only the mouse-leave, clean-memory and
		/// AutoAccelerate paths start the timer again.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			timer.Stop();
			CloseBalloon();
		}

		/// <summary>
		/// Only mode changes whose sender is the tray mark the mode-change icon as done; values
		/// outside the enum are logged and ignored.
		/// </summary>
		private void Instance_GameModeChangedEvent(object sender, GameMode newMode, ChangeModeSenderType senderType)
		{
			if (Enum.IsDefined(typeof(GameMode), newMode))
			{
				if (senderType == ChangeModeSenderType.Tray)
				{
					// The work is marshalled to the image's dispatcher before the storyboard and
					// Source are touched; unlike the other steps, this sets the Image control
					// directly rather than a view-model property.
					this.imageChangeGameMode.Dispatcher.Invoke(() =>
					{
						if (storyboardChangeGameMode != null)
						{
							if (storyboardChangeGameMode.GetCurrentState() != ClockState.Stopped)
							{
								storyboardChangeGameMode.Stop();
							}
						}
						this.imageChangeGameMode.Source = new BitmapImage(new Uri("pack://application:,,,/images/icon_ok_36.png"));
					});
				}
			}
			else
			{
				LogHelper.Log($"[GameAccelerateBalloon] [Instance_GameModeChangedEvent] 收到的模式更改通知中的新模式不在枚举值中：newMode = {newMode}");
			}
		}

		/// <summary>
		/// Checks the service item at 10 ms and scrolls the tips one row at 300 ms. It also
		/// completes monitoring and misclick items when service optimization is on: every
		/// single-item and both-item case when memory cleaning is off, but only the both-item case
		/// when it is on, because the clean-memory handler covers the single-item ones. Branch
		/// pairs that differ only in CurrentPerformMode schedule identical work.
		/// </summary>
		private void Instance_CloseServiceCompletedEvent(object sender, EventArgs e)
		{
			// 系统服务优化加速完成，启动动画 关闭 系统服务
			Utils.DelayWork(CloseServiceAnimation, millisecond: 10);
			Utils.DelayWork(ShowNextTips, millisecond: 300);

			// With service on, memory off, monitoring on and misclick off, the service icon checks
			// at 10 ms, the tips scroll at 300 ms and monitoring checks at 500 ms.
			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == false)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
			}

			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == false
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
			}

			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == false)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
			}

			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == false
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
			}



			// With both items on, monitoring completes at 500 ms and misclick protection at 1000
			// ms, so they tick off one after the other.
			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1000);
			}
			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1000);
			}

			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1000);
			}
			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize
				&& gameAccelerateDataSource.IsClearMemory
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1000);
			}
		}

		/// <summary>
		/// The icon work runs on the UI thread through Dispatcher.Invoke. The memory item gets its
		/// check icon whether or not its storyboard was still running.
		/// </summary>
		private void Instance_CleanMemoryCompletedEvent(object sender, GameCleanMemoryCompletedReceivedData clearMemory)
		{
			this.Dispatcher.Invoke(() =>
			{
				// 清理进程内存占用完成，启动动画 关闭 清理进程内存占用
				if (storyboardCleanMemory != null)
				{
					if (storyboardCleanMemory.GetCurrentState() != ClockState.Stopped)
					{
						storyboardCleanMemory.Stop();
						storyboardCleanMemory = null;
					}
				}
				this.gameAccelerateDataSource.ImageSourceCleanMemory = new BitmapImage(new Uri($"pack://application:,,,/images/icon_ok_36.png"));

				// 当清理内存优化完成之后，检查其他优化，没有在优化的就强制关闭。
				if (gameAccelerateDataSource.CurrentPerformMode == 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == false)
				{
					// These branches cover memory cleaning on with service stopping off, in both
					// CurrentPerformMode cases, plus service on with a single monitoring or
					// misclick item. For example, with only memory cleaning and monitoring
					// enabled, monitoring checks 500 ms after this event.
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				}
				if (gameAccelerateDataSource.CurrentPerformMode == 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == false
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
				}

				if (gameAccelerateDataSource.CurrentPerformMode != 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == false)
				{
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				}
				if (gameAccelerateDataSource.CurrentPerformMode != 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == false
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
				}


				if (gameAccelerateDataSource.CurrentPerformMode == 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == false)
				{
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				}

				if (gameAccelerateDataSource.CurrentPerformMode == 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == false
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
				}

				if (gameAccelerateDataSource.CurrentPerformMode == 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 1000);
				}

				if (gameAccelerateDataSource.CurrentPerformMode != 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == false)
				{
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
				}

				if (gameAccelerateDataSource.CurrentPerformMode != 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == false
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
				}

				// With perform mode on, service off and both items on, the delays are 300 ms and
				// 700 ms instead of the 500 ms and 1000 ms used by the mode-off branch.
				if (gameAccelerateDataSource.CurrentPerformMode != 0
					&& gameAccelerateDataSource.IsSystemServiceOptimize == false
					&& gameAccelerateDataSource.IsClearMemory
					&& gameAccelerateDataSource.IsPerformMonitor == true
					&& gameAccelerateDataSource.IsMisTouch == true)
				{
					Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 300);
					Utils.DelayWork(CloseMistouchAnimation, millisecond: 700);
				}
			});

			// If the automatic steps are not yet complete, nothing starts here, and AutoAccelerate
			// starts the timer when it finishes.
			if (isAccelerateComplete && isMouseInside == false)
			{
				timer.Start();
				LogHelper.Log($"[GameAccelerateBalloon] [Instance_CleanMemoryCompletedEvent] 自动优化完成，并且光标不在泡泡上，开始自动关闭泡泡 10s 倒计时。");
			}
		}

		/// <summary>
		/// 切换提示
		/// </summary>
		private void ShowNextTips()
		{
			// Each tip row is 40 px tall (the box is 40 or 80 px for one or two rows), so moving
			// the offset down by 40 brings the next tip into view.
			var offset = this.tips.VerticalOffset;
			this.tips.ScrollToVerticalOffset(offset + 40);
		}

		/// <summary>
		/// 禁用鼠标滚轮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ScrollViewer_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			// Replaces default wheel scrolling with a row-sized step. e.Delta is divided by 3 in
			// integer arithmetic before Abs, so a standard notch of 120 moves 40 px. The target is
			// clamped to 0..ScrollableHeight, and the event is marked handled only when the offset
			// actually changes, so at either end the wheel event keeps bubbling.
			var scroll = tips;
			if (scroll == null) return;
			double scrollvalue = Math.Abs(e.Delta / 3);
			double finalValue = 0;
			if (e.Delta > 0)
				finalValue = Math.Max(0, scroll.VerticalOffset - scrollvalue);
			else
				finalValue = Math.Min(scroll.ScrollableHeight, scroll.VerticalOffset + scrollvalue);
			if (finalValue != scroll.VerticalOffset)
			{
				scroll.ScrollToVerticalOffset(finalValue);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Closes the balloon first, then reports a click tracking event with no properties.
		/// </summary>
		private void BtnClose_Click(object sender, RoutedEventArgs e)
		{
			this.CloseBalloon();

			EvvirioHelper.TrackEvent("LZ_gameAssistant", "LZ_gameStartingPopClick ", "click", null);
		}

		/// <summary>
		/// Does nothing when no process is ticked. Otherwise it awaits the kill, raises
		/// KillProcessReleaseMemoryCompletedEvent with the returned count, and reports every
		/// selected name as a JSON array.
		/// </summary>
		private async void BtnAutoCloseApp_Click(object sender, RoutedEventArgs e)
		{
			var selectedItems = gameAccelerateDataSource.ListProcessInfo.Where(p => p.IsSelected).ToList();
			if (selectedItems.Count() <= 0) return;

			// 一键关闭用户在启动时选择的进程
			var count = await Optimize.Instance.KillProcesses(selectedItems);
			this.KillProcessReleaseMemoryCompletedEvent?.Invoke(null, count);

			string closeAppName = "";
			var lstName = new List<string>();
			foreach (var item in selectedItems)
			{
				lstName.Add(item.Name);
			}
			closeAppName = JsonHelper.ObjectToString(lstName);
			Dictionary<string, string> properties = new Dictionary<string, string>
			{
				{"closeAppName", closeAppName}
			};
			EvvirioHelper.TrackEvent("LZ_gameAssistant", "LZ_OneTapCloseClick", "click", properties);
		}

		/// <summary>
		/// The one-tap button is enabled exactly while at least one listed process is ticked.
		/// </summary>
		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			if (gameAccelerateDataSource.ListProcessInfo.Count(p => p.IsSelected) > 0)
				this.btnAutoCloseApp.IsEnabled = true;
			else
				this.btnAutoCloseApp.IsEnabled = false;
		}

		/// <summary>
		/// Starts the process scan first so it overlaps the rest. It then sets the AI, perform
		/// mode, service, memory, monitoring and misclick flags in that order, starting their
		/// storyboards, sizes the tips box and loads hotkeys. Only then does it await the scan.
		/// Everything before that await runs synchronously inside the Loaded handler.
		/// </summary>
		private async void InitDataSource()
		{
			this.gameAccelerateDataSource = new GameAccelerate();
			this.rootGrid.DataContext = gameAccelerateDataSource;

			var task1 = LoadProcessesInfo();

			gameAccelerateDataSource.AIGameType = 0;//1 cs2.exe；2 明日之后


			if (CurrentGameInfo != null)
			{
				// _useNPC is true only for the first of the two process names and is passed to
				// Utils.IsSupportAIGameMonitor. Either name gets AIGameType 1 or 2 only if that
				// check passes; otherwise the type stays 0.
				bool _useNPC = false;

				//（CS2）需要的联合优化：锁定电源配置、优化显卡调度、关闭Game Bar（屏幕捕获）、AI游戏自动驾驶
				//（明日之后）锁定电源配置、优化显卡调度、关闭Game Bar、AI游戏自动驾驶
				if ("cs2.exe".Equals(CurrentGameInfo.ProcessName) ||"MCPlayer.exe".Equals(CurrentGameInfo.ProcessName))

				{
					if ("cs2.exe".Equals(CurrentGameInfo.ProcessName))
					{
						_useNPC = true;
					}
					bool isSupportAIGameMonitor = Utils.IsSupportAIGameMonitor(_useNPC);
					LogHelper.Log($"[GameAccelerateBalloon] [InitDataSource] AI isSupport = {isSupportAIGameMonitor}");
					if (isSupportAIGameMonitor)
					{
						// 支持 _useNPC 为true 时支持cs2；为false的时候支持其他游戏（使用文字识别X、Y轴）
						if ("cs2.exe".Equals(CurrentGameInfo.ProcessName))
						{
							gameAccelerateDataSource.AIGameType = 1;
						} else if("MCPlayer.exe".Equals(CurrentGameInfo.ProcessName)) 
						{
							gameAccelerateDataSource.AIGameType = 2;
						}
						else
						{
							gameAccelerateDataSource.AIGameType = 0;
						}


						if (gameAccelerateDataSource.AIGameType>0)
						{
							gameAccelerateDataSource.ImageAiGame = new BitmapImage(new Uri($"pack://application:,,,/images/ai_anim_normal.png"));
							// The AI item has no completion event in this control, so a timed
							// callback 1000 ms later always finishes its animation.
							storyboardAIGame = (Storyboard)FindResource("StoryboardAIGame");
							if (storyboardAIGame != null)
							{
								storyboardAIGame.Begin();

								Utils.DelayWork(CloseAIGameAnimation, millisecond: 1000);
							}
						}
					}
				}
			}

			// A non-zero perform mode counts as a step: its icon checks at 700 ms and the tips
			// scroll one row at 1000 ms.
			gameAccelerateDataSource.CurrentPerformMode = GlobalCurrentStatus.PerformanceMode;
			if (gameAccelerateDataSource.CurrentPerformMode != 0)
			{
				LogHelper.Log($"[InitDataSource] CurrentPerformMode = {GlobalCurrentStatus.PerformanceMode} \t ");

				gameAccelerateDataSource.ImagePerformMode = new BitmapImage(new Uri($"pack://application:,,,/images/icon_progress_36.png"));
				storyboardPerformMode = (Storyboard)FindResource("StoryboardPerformMode");
				if (storyboardPerformMode != null)
				{
					storyboardPerformMode.Begin();
				}
				Utils.DelayWork(ClosePerformModeAnimation, millisecond: 700);
				Utils.DelayWork(ShowNextTips, millisecond: 1000);
			}

			gameAccelerateDataSource.IsSystemServiceOptimize = GlobalCurrentStatus.SystemServiceOptimize;
			if (gameAccelerateDataSource.IsSystemServiceOptimize)
			{
				// The service and memory items keep animating until their completion events arrive
				// in the handlers above.
				gameAccelerateDataSource.ImageSourceCloseService = new BitmapImage(new Uri($"pack://application:,,,/images/icon_progress_36.png"));
				storyboardCloseService = (Storyboard)FindResource("StoryboardCloseService");
				if (storyboardCloseService != null)
				{
					storyboardCloseService.Begin();
				}
			}

			gameAccelerateDataSource.IsClearMemory = GlobalCurrentStatus.MemoryOptimizeSwitch;
			// IsGamingBoost mirrors the same memory switch as IsClearMemory, so that switch also
			// decides the timer interval, the show type and whether the process list is filled.
			gameAccelerateDataSource.IsGamingBoost = GlobalCurrentStatus.MemoryOptimizeSwitch;
			if (gameAccelerateDataSource.IsClearMemory)
			{
				gameAccelerateDataSource.ImageSourceCleanMemory = new BitmapImage(new Uri($"pack://application:,,,/images/icon_progress_36.png"));
				storyboardCleanMemory = (Storyboard)FindResource("StoryboardCleanMemory");
				if (storyboardCleanMemory != null)
				{
					storyboardCleanMemory.Begin();
				}
			}

			// 从工具助手的页面设置中获取到的信息
			gameAccelerateDataSource.IsPerformMonitor = CurrentGameInfo?.PerformanceMonitor == 1 ? true : false;
			// A null CurrentGameInfo leaves both the monitoring and misclick items off, because
			// the comparison with 1 fails.
			if (gameAccelerateDataSource.IsPerformMonitor)
			{
				gameAccelerateDataSource.ImagePerformMonitoring = new BitmapImage(new Uri($"pack://application:,,,/images/icon_progress_36.png"));
				storyboardPerformMonitoring = (Storyboard)FindResource("StoryboardPerformMonitoring");
				if (storyboardPerformMonitoring != null)
				{
					storyboardPerformMonitoring.Begin();
				}
			}

			gameAccelerateDataSource.IsMisTouch = CurrentGameInfo?.Avoidtouch == 1 ? true : false;
			if (gameAccelerateDataSource.IsMisTouch)
			{
				gameAccelerateDataSource.ImageMistouch = new BitmapImage(new Uri($"pack://application:,,,/images/icon_progress_36.png"));
				storyboardMistouch = (Storyboard)FindResource("StoryboardMistouch");
				if (storyboardMistouch != null)
				{
					storyboardMistouch.Begin();
				}
			}

			// Must run after all five flags are set, since it picks its timed completions from
			// them.
			DoSpecialAnimation();

			// One step gives a height of 40, two give 80, and three or more give 116; with no
			// steps the height is left unchanged. For example, perform mode plus memory cleaning
			// counts 2, which gives 80.
			var count = GetShowTipsCount();
			if (count == 1)
			{
				this.tips.Height = 40;
			}
			else if (count == 2)
			{
				this.tips.Height = 80;
			}
			else if (count > 2)
			{
				this.tips.Height = 116;
			}

			// 游戏截图快捷键
			var gameHotkey = RegistryHelper.Instance.GetGameSnapshotHotkey();
			// Every snapshot hotkey entry is copied into the view model's collection.
			foreach (var key in gameHotkey)
			{
				gameAccelerateDataSource.GameSnapshotHotkey.Add(key);
			}

			// 轻竹工具箱快捷键
			var lzToolkitHotkey = RegistryHelper.Instance.GetLZToolkitHotkey();
			// Up to three toolkit hotkeys fill the three slots in order; extra entries are ignored
			// and missing ones leave their slots untouched.
			if (lzToolkitHotkey.Count >= 1)
			{
				gameAccelerateDataSource.LZToolkitHotkey1 = lzToolkitHotkey[0];
			}
			if (lzToolkitHotkey.Count >= 2)
			{
				gameAccelerateDataSource.LZToolkitHotkey2 = lzToolkitHotkey[1];
			}
			if (lzToolkitHotkey.Count >= 3)
			{
				gameAccelerateDataSource.LZToolkitHotkey3 = lzToolkitHotkey[2];
			}

			LogHelper.Log($"[GameAccelerateBalloon] [InitDataSource] 加载注册表项数据完成：IsGamingBoost = {gameAccelerateDataSource.IsGamingBoost} \t IsPerformOCMode = {gameAccelerateDataSource.IsPerformOCMode}");

			// Only with gaming boost on is the scan awaited and shown. The scan is sorted largest
			// first, so this takes the top ten, or fewer if fewer exist. Each row gets a
			// placeholder icon so it appears at once, then GetIcon replaces the icons in the
			// background.
			if (gameAccelerateDataSource.IsGamingBoost)
			{
				var tempListProcessInfo = await task1;
				var count1 = tempListProcessInfo.Count > 10 ? 10 : tempListProcessInfo.Count;
				for (int i = 0; i < count1; i++)
				{
					tempListProcessInfo[i].IconSource = new BitmapImage(new Uri($"pack://application:,,,/images/icon_app_default_48.png"));
					gameAccelerateDataSource.ListProcessInfo.Add(tempListProcessInfo[i]);
				}

				await GetIcon();
			}
		}

		/// <summary>
		/// Handles the cases where neither service stopping nor memory cleaning runs, so no
		/// completion event will close the monitoring and misclick items; they are completed on
		/// timers only. With perform mode off, a single item checks at 500 ms. With it on, the
		/// delay is 1200 ms, or 700 and 1200 ms for both, so they follow the perform-mode check at
		/// 700 ms.
		/// </summary>
		private void DoSpecialAnimation()
		{
			//只有性能监控，一闪而过
			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == false)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 500);
			}

			//只有误触防护，一闪而过
			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == false
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 500);
			}

			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == false)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 1200);
			}

			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == false
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1200);
			}

			if (gameAccelerateDataSource.CurrentPerformMode == 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 700);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1200);
			}

			if (gameAccelerateDataSource.CurrentPerformMode != 0
				&& gameAccelerateDataSource.IsSystemServiceOptimize == false
				&& gameAccelerateDataSource.IsClearMemory == false
				&& gameAccelerateDataSource.IsPerformMonitor == true
				&& gameAccelerateDataSource.IsMisTouch == true)
			{
				Utils.DelayWork(ClosePerformOptimizeAnimation, millisecond: 700);
				Utils.DelayWork(CloseMistouchAnimation, millisecond: 1200);
			}
		}

		/// <summary>
		/// Counts the enabled steps, at most five; the AI and mode-change items are not counted.
		/// </summary>
		private int GetShowTipsCount()
		{
			int count = 0;
			if (gameAccelerateDataSource.CurrentPerformMode != 0)
			{
				count++;
			}
			if (gameAccelerateDataSource.IsSystemServiceOptimize)
			{
				count++;
			}
			if (gameAccelerateDataSource.IsClearMemory)
			{
				count++;
			}
			if (gameAccelerateDataSource.IsPerformMonitor)
			{
				count++;
			}
			if (gameAccelerateDataSource.IsMisTouch)
			{
				count++;
			}

			LogHelper.Log($"[GameAccelerateBalloon] [GetShowTipsCount] count = {count}");
			return count;
		}

		/// <summary>
		/// The storyboard is stopped and released only if it is not already stopped, but the check
		/// icon is set either way, so a repeated call just sets the icon again.
		/// </summary>
		private void ClosePerformModeAnimation()
		{
			if (storyboardPerformMode != null)
			{
				if (storyboardPerformMode.GetCurrentState() != ClockState.Stopped)
				{
					storyboardPerformMode.Stop();
					storyboardPerformMode = null;
				}
			}
			gameAccelerateDataSource.ImagePerformMode = new BitmapImage(new Uri($"pack://application:,,,/images/icon_ok_36.png"));
		}

		/// <summary>
		/// Same pattern as the other Close methods, except the AI item uses its own finished image.
		/// </summary>
		private void CloseAIGameAnimation()
		{
			if (storyboardAIGame != null)
			{
				if (storyboardAIGame.GetCurrentState() != ClockState.Stopped)
				{
					storyboardAIGame.Stop();
					storyboardAIGame = null;
				}
			}
			gameAccelerateDataSource.ImageAiGame = new BitmapImage(new Uri($"pack://application:,,,/images/ai_anim_ok.png"));
		}

		private void ClosePerformOptimizeAnimation()
		{
			if (storyboardPerformMonitoring != null)
			{
				if (storyboardPerformMonitoring.GetCurrentState() != ClockState.Stopped)
				{
					storyboardPerformMonitoring.Stop();
					storyboardPerformMonitoring = null;
				}
			}
			gameAccelerateDataSource.ImagePerformMonitoring = new BitmapImage(new Uri($"pack://application:,,,/images/icon_ok_36.png"));
		}

		private void CloseServiceAnimation()
		{
			if (storyboardCloseService != null)
			{
				if (storyboardCloseService.GetCurrentState() != ClockState.Stopped)
				{
					storyboardCloseService.Stop();
					storyboardCloseService = null;
				}
			}
			gameAccelerateDataSource.ImageSourceCloseService = new BitmapImage(new Uri($"pack://application:,,,/images/icon_ok_36.png"));
		}

		private void CloseMistouchAnimation()
		{
			if (storyboardMistouch != null)
			{
				if (storyboardMistouch.GetCurrentState() != ClockState.Stopped)
				{
					storyboardMistouch.Stop();
					storyboardMistouch = null;
				}
			}
			gameAccelerateDataSource.ImageMistouch = new BitmapImage(new Uri($"pack://application:,,,/images/icon_ok_36.png"));
		}

		/// <summary>
		/// Runs on a pool thread. It first fills ExecutablePath for each listed process, then
		/// extracts each file's associated icon. The BitmapSource is created inside
		/// Dispatcher.Invoke so it belongs to the UI thread. Because Invoke is synchronous, the
		/// Icon disposed by using is still alive while its handle is read. A failure for one
		/// process is logged and the loop moves on.
		/// </summary>
		public async Task GetIcon()
		{
			await Task.Run(() =>
			{
				GetExecutablePath();

				foreach (var processInfo in gameAccelerateDataSource.ListProcessInfo)
				{
					try
					{
						// 在 C# 中，带有默认链接的图标可以使用 System.Drawing.Icon.ExtractAssociatedIcon()
						if (string.IsNullOrEmpty(processInfo.ExecutablePath))
							continue;

						// Rows skipped above for a null or empty ExecutablePath keep their
						// placeholder icon.
						using var icon = System.Drawing.Icon.ExtractAssociatedIcon(processInfo.ExecutablePath);
						this.Dispatcher.Invoke(() =>
						{
							var bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, new Int32Rect(0, 0, icon.Width, icon.Height), BitmapSizeOptions.FromEmptyOptions());
							if (bitmapSource != null)
							{
								processInfo.IconSource = bitmapSource;
							}
						});
					}
					catch (Exception ex)
					{
						LogHelper.Log($"[GameAccelerateBalloon] [GetIcon] 读取应用程序图标异常：ex = {ex.Message}");
					}
				}
			});
		}

		/// <summary>
		/// Queries all processes once, then matches each listed process by id; the WMI ProcessId is
		/// a uint, cast to int to compare with ProcessInfo.Id. SingleOrDefault gives null when no
		/// row matches, and an exception for one process is logged without stopping the rest.
		/// </summary>
		private void GetExecutablePath()
		{
			using (var searcher = new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process"))
			using (var results = searcher.Get())
			{
				foreach (var processInfo in gameAccelerateDataSource.ListProcessInfo)
				{
					try
					{
						var path = results.Cast<ManagementObject>()
									.Where(mo => (int)(uint)mo["ProcessId"] == processInfo.Id)
									.Select(mo => (string)mo["ExecutablePath"])
									.SingleOrDefault();

						processInfo.ExecutablePath = path;
					}
					catch (Exception ex)
					{
						LogHelper.Log($"[GameAccelerateBalloon] [GetExecutablePath] 获取进程可执行文件路径异常：process_id = {processInfo.Id} \t process_name = {processInfo.Name} \t ex = {ex.Message}");
					}
				}
			}
		}

		/// <summary>
		/// Frees memory through the Utils helper and asks the TaskbarIcon that owns this control to
		/// close its balloon; if there is no parent TaskbarIcon, nothing is closed. It then clears
		/// the step images on the view model.
		/// </summary>
		private void CloseBalloon()
		{
			Utils.CleanTrayMemory();

			var taskBarIcon = H.NotifyIcon.TaskbarIcon.GetParentTaskbarIcon(this);
			taskBarIcon?.CloseBalloon();

			if (this.gameAccelerateDataSource != null)
			{
				this.gameAccelerateDataSource.ImageMistouch = null;
				this.gameAccelerateDataSource.ImagePerformMode = null;
				this.gameAccelerateDataSource.ImagePerformMonitoring = null;
				this.gameAccelerateDataSource.ImageSourceCleanMemory = null;
				this.gameAccelerateDataSource.ImageSourceCloseService = null;
			}
		}

		/// <summary>
		/// Memory cleaning is awaited in full before services are stopped, and each runs only if
		/// its global switch is on.
		/// </summary>
		private async Task AutoAccelerate()

		{
			isAccelerateComplete = false;
			// 游戏启动自动触发清理内存和停止系统服务时，如果用户选择标注对应的快捷操作
			if (GlobalCurrentStatus.MemoryOptimizeSwitch)
			{
				await Optimize.Instance.CleanMemory();
			}

			if (GlobalCurrentStatus.SystemServiceOptimize)
			{
				await Optimize.Instance.StopServices();
			}
			isAccelerateComplete = true;
			if (isMouseInside == false)
			{
				timer.Start();
			}
		}

		/// <summary>
		/// Scans all processes on a pool thread and converts each working set to whole MB by
		/// integer division, so 157,286,400 bytes gives 150. A process that throws while being
		/// read, for example one that has exited, is skipped. After filtering, the list is sorted
		/// by memory in descending order.
		/// </summary>
		private async Task<List<ProcessInfo>> LoadProcessesInfo()
		{
			List<ProcessInfo> tempListProcessInfo = new List<ProcessInfo>();

			await Task.Run(() =>
			{
				foreach (var process in Process.GetProcesses())
				{
					try
					{
						long memorySize = process.WorkingSet64 / 1024 / 1024;
						tempListProcessInfo.Add(new ProcessInfo { Id = process.Id, Name = process.ProcessName, MainTitle = process.MainWindowTitle, IsSelected = false, Memory = (int)memorySize, ProcessStartInfo = process.StartInfo });
					}
					catch (Exception)
					{

					}
				}

				RemoveAnyProcessInfo(tempListProcessInfo);
				tempListProcessInfo.Sort((p1, p2) => { return p2.Memory.CompareTo(p1.Memory); });
			});

			return tempListProcessInfo;
		}

		/// <summary>
		/// 从进程占用内存列表展示中移除限制的进程
		/// </summary>
		/// <param name="tempListProcessInfo"></param>
		private void RemoveAnyProcessInfo(List<ProcessInfo> tempListProcessInfo)
		{
			// Each entry is compared with ProcessName in lower case, which carries no .exe
			// extension.
			var removeNames = new List<string>
			{
				"memory compression",
				"msmpeng",
				"legionzone",
				"explorer",
				"lzservice",
				"wegame",
				"steam",
				"steamwebhelper",
				"upc",
				"origin",
				"battle.net",
				"garritra"
			};
			// Any exception in this block is swallowed, leaving whatever had not yet been removed;
			// for example, a null ListStartedGame ends filtering at the running-games step.
			try
			{
				LogHelper.Log($"[GameAccelerateBalloon] [RemoveAnyProcessInfo] 从进程列表中移除以下进程:");
				// The app's own process is removed by id, whatever its name.
				var pGarriTra = tempListProcessInfo.FirstOrDefault(p => p.Id == Process.GetCurrentProcess().Id);
				if (pGarriTra != null)
				{
					tempListProcessInfo.Remove(pGarriTra);
					LogHelper.Log($"\t\t [GameAccelerateBalloon] [RemoveAnyProcessInfo] process_id = {pGarriTra.Id} \t name = {pGarriTra.Name} \t main_title = {pGarriTra.MainTitle}");
				}

				// The count logged on every name's line is the total removed across all names, not
				// a per-name figure.
				var count = tempListProcessInfo.RemoveAll(p => removeNames.Contains(p.Name.ToLower()));
				foreach (var name in removeNames)
				{
					LogHelper.Log($"\t\t [GameAccelerateBalloon] [RemoveAnyProcessInfo] Remove process by name：name = {name} \t count = {count}");
				}

				// 当前启动器外游戏已启动的话，移除对应进程
				foreach (var runningId in ListStartedGame.Select(v=>v.ProcessId))
				{
					var processInfo = tempListProcessInfo.FirstOrDefault(p => p.Id == runningId);
					if (processInfo != null)
					{
						tempListProcessInfo.Remove(processInfo);
						LogHelper.Log($"\t\t [GameAccelerateBalloon] [RemoveAnyProcessInfo] process_id = {processInfo.Id} \t name = {processInfo.Name} \t main_title = {processInfo.MainTitle}");
					}
				}

			}
			catch (Exception)
			{
			}
		}
	}

}
