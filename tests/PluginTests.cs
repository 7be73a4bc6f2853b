/*
 * Tests the three plugin singletons, PluginDll, PluginDlls and PluginGameSDKDll, when no native
 * library is present. Notify plays the native side by invoking each singleton's private callback
 * through reflection. The tests then check which events the callback raises and how it parses the
 * JSON. The singletons keep their event subscriptions for the whole test run, so every test
 * removes its handlers in a finally block.
 */
using GarriTra.Model;
using GarriTra.Plugin;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace GarriTra.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Calls the callback that the native library is handed, as the native side would.
        /// </summary>
        private static void Notify(object plugin, params object[] args)
        {
            // The callback is found by name and invoked with the given arguments. The arguments
            // must match its parameter count and types, or Invoke throws.
            plugin.GetType().GetMethod("PluginNotify_Callback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugin, args);
        }

        [Fact]
        public void WithoutNativeLibraries_CallsFailQuietlyAndQueriesFallBack()
        {
            string result = "";
            // With no native library the calls return false instead of throwing.
            Assert.False(PluginDll.Instance.InvokePlugin("GetMLSupport", "", ref result));
            Assert.False(PluginDlls.Instance.CallSpecialMethod("PluginProxyLZSpeeding", "GetLoginStatus", IntPtr.Zero, ""));
            // When the queries fail, the status falls back to Balance mode and no ML support.
            Assert.Equal(GameMode.Balance, GlobalCurrentStatus.CurrentGameMode);
            Assert.False(GlobalCurrentStatus.IsMLSupport);

            // The SDK library is not called at all, so no failed native call reaches the log.
            var logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GarriTra.log");
            string ReadLog() => File.Exists(logPath) ? File.ReadAllText(logPath) : "";
            // The current log length is taken first, so only text this call appends is checked,
            // not entries earlier tests wrote.
            var logged = ReadLog().Length;
            // The capacity is passed both as the StringBuilder size and by ref as the buffer
            // length.
            int length = 16;
            PluginGameSDKDll.Instance.PluginMethodCall("GA_LOGIN", "{}", new StringBuilder(length), ref length);
            Assert.DoesNotContain("[LZPluginMethodCall]", ReadLog().Substring(logged));
        }

        [Fact]
        public void CoreCallback_RaisesTypedEvents()
        {
            GameCleanMemoryCompletedReceivedData cleaned = null;
            GameMode? mode = null;
            PluginNotifyCategory? other = null;
            EventHandler<GameCleanMemoryCompletedReceivedData> onCleaned = (s, d) => cleaned = d;
            GameModeChangedDelegate onMode = (s, m, sender) => mode = m;
            Action<PluginNotifyCategory, string> onOther = (c, j) => other = c;
            PluginDll.Instance.GameCleanMemoryCompletedEvent += onCleaned;
            PluginDll.Instance.GameModeChangedEvent += onMode;
            PluginDll.Instance.PluginNotifyEvent += onOther;
            try
            {
                // The callback takes a category name and a JSON payload, whose field names match
                // the received-data classes.
                Notify(PluginDll.Instance, "GameCleanMemoryCompleted", "{\"clearMemorySize\":512,\"Dram\":40}");
                Notify(PluginDll.Instance, "GameModeChanged", "{\"SmartFanMode\":3,\"Executor\":0}");
                Notify(PluginDll.Instance, "GameStarted", "{\"ProcessId\":7}");

                Assert.Equal(512, cleaned.clearMemorySize);
                Assert.Equal(40, cleaned.Dram);
                // SmartFanMode 3 in the payload is expected to arrive as GameMode.Beast.
                Assert.Equal(GameMode.Beast, mode);
                // GameStarted has no typed event, so it reaches only the general PluginNotifyEvent
                // with its category.
                Assert.Equal(PluginNotifyCategory.GameStarted, other);
            }
            finally
            {
                // Handlers left on the singleton would keep firing in later tests.
                PluginDll.Instance.GameCleanMemoryCompletedEvent -= onCleaned;
                PluginDll.Instance.GameModeChangedEvent -= onMode;
                PluginDll.Instance.PluginNotifyEvent -= onOther;
            }
        }

        [Fact]
        public void CoreCallback_UnknownCategoryOrBrokenJson_RaisesNothing()
        {
            int raised = 0;
            EventHandler<GameCleanMemoryCompletedReceivedData> onCleaned = (s, d) => raised++;
            Action<PluginNotifyCategory, string> onOther = (c, j) => raised++;
            PluginDll.Instance.GameCleanMemoryCompletedEvent += onCleaned;
            PluginDll.Instance.PluginNotifyEvent += onOther;
            try
            {
                // Neither an unknown category nor malformed JSON may reach any event, including
                // the general one.
                Notify(PluginDll.Instance, "NoSuchCategory", "{}");
                Notify(PluginDll.Instance, "GameCleanMemoryCompleted", "{broken");

                Assert.Equal(0, raised);
            }
            finally
            {
                PluginDll.Instance.GameCleanMemoryCompletedEvent -= onCleaned;
                PluginDll.Instance.PluginNotifyEvent -= onOther;
            }
        }

        [Fact]
        public void PluginCallback_RaisesNamedCategoryOnly()
        {
            string received = null;
            PluginEventHandler handler = (name, category, json) => received = $"{name}:{category}:{json}";
            PluginDlls.Instance.PluginEventDelegate += handler;
            try
            {
                // The first argument names the plugin. A category the plugin does not know is
                // dropped.
                Notify(PluginDlls.Instance, "PluginProxyLZSpeeding", "Unknown", "{}");
                Assert.Null(received);

                Notify(PluginDlls.Instance, "PluginProxyLZSpeeding", "SpeedBall", "{\"progress\":5}");
                // Name, category and JSON are passed to the handler unchanged.
                Assert.Equal("PluginProxyLZSpeeding:SpeedBall:{\"progress\":5}", received);
            }
            finally
            {
                PluginDlls.Instance.PluginEventDelegate -= handler;
            }
        }

        [Fact]
        public void GameSDKCallback_RaisesParsedDataOnAnotherThread()
        {
            GameSDKReceivedData received = null;
            // The event is raised on another thread, so the test waits on a signal instead of
            // checking right after the call.
            var raised = new ManualResetEventSlim();
            GameSDKDelegate handler = (s, d) => { received = d; raised.Set(); };
            PluginGameSDKDll.Instance.GameSDKEvent += handler;
            try
            {
                Notify(PluginGameSDKDll.Instance, "GameSDK", "{broken");
                // Broken JSON must raise nothing. The short timeout keeps this negative check
                // quick.
                Assert.False(raised.Wait(500));

                Notify(PluginGameSDKDll.Instance, "GameSDK", "{\"TaskAction\":2,\"TaskActionStatus\":3,\"GameId\":\"g1\"}");
                // The longer timeout gives the background thread time to run.
                Assert.True(raised.Wait(5000));
                Assert.Equal(2, received.TaskAction);
                Assert.Equal(3, received.TaskActionStatus);
                Assert.Equal("g1", received.GameId);
            }
            finally
            {
                PluginGameSDKDll.Instance.GameSDKEvent -= handler;
            }
        }
    }
}
