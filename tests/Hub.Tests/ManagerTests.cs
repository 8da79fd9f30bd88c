using Ixmebex.HubCore;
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
    }
}
