using TALRARIO;
using SyviRix;
using Xunit;

namespace Talrario.Tests
{
    public class StartTests
    {
        [Fact]
        public void InstrumentIdArgumentLoadsTheInstrumentInItsMode()
        {
            Assert.NotNull(TestInstrument.Root);
            Assert.Equal(TestInstrument.Id, App.InstrumentId);
            Assert.Equal(PCSettingsConfig.ApplicationMode.Offline, App.AppMode);
            Assert.Equal(3, App.PCSettings.ChassisConfigs.Count);

            string errorMessage;
            Assert.False(App.LoadInstrument(new string[0], out errorMessage));
            Assert.False(App.LoadInstrument(new[] { "NoSuchInstrument" }, out errorMessage));
            Assert.Equal(TestInstrument.Id, App.InstrumentId);
        }
    }
}
