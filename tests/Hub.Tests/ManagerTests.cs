using System.Reflection;
using System.Threading;
using Ixmebex.HubCore;
using Ixmebex.HubHelper;
using Xunit;

namespace Hub.Tests
{
    /// <summary>
    /// 037 Manager called in this process, for a command no management mnemonic reaches.
    /// </summary>
    public class ManagerTests
    {
        // The status of all ports is built under one HubStatus root and sent; "" tells Send that
        // the answer went out through the pipes.
        [Fact]
        public void GetStatus_AllPorts_BuildsOneRoot()
        {
            Assert.Equal("", Manager.GetManager().GetStatus());
        }

        // An alarm raised while no "_SprintAlarms" port is configured is dropped, not thrown at
        // the caller.
        [Fact]
        public void SendAlarm_WithoutAlarmPort_IsDropped()
        {
            Assert.Null(Record.Exception(() => Manager.GetManager().SendAlarm(new Telegram())));
        }

        // MNHB switches the one-second hub reports: on keeps reporting after the first tick, off
        // stays off.
        [Fact]
        public void MonitorHub_OnKeepsReporting_OffStaysOff()
        {
            Manager manager = Manager.GetManager();
            var timer = (System.Timers.Timer)typeof(Manager).GetField("m_tmHubReport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            Assert.Equal("<HubMonitoring Status=\"True\" />", manager.MonitorHub(true));
            Thread.Sleep(2500);
            Assert.True(timer.Enabled);
            Assert.Equal("<HubMonitoring Status=\"False\" />", manager.MonitorHub(false));
            Thread.Sleep(1500);
            Assert.False(timer.Enabled);
        }
    }
}
