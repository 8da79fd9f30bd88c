using System.Collections.Generic;
using ComCommunication;
using TALRARIO;
using TALRARIO.Controller;
using Xunit;

namespace Talrario.Tests
{
    public class HardwareTests
    {
        public HardwareTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void DemoModeStartRunsWithoutThePortAndSendsNothing()
        {
            App.StartInstrument();
            try
            {
                Assert.NotNull(OnlineActiveConfig.ConfigData);
                // No port is open in this mode, so the write reports failure.
                Assert.False(Hardware.WriteRegister(0x15, HardwareRegister.RegisterEnum.StatusMask3700, 1));

                var values = new List<ushort>();
                // Preset so the assert shows that ReadRegister leaves the result untouched when
                // nothing is sent.
                ComPort.Result result = ComPort.Result.UnknownError;
                Hardware.ReadRegister(0x15, 0, 2, ref values, ref result);
                Assert.Equal(ComPort.Result.UnknownError, result);
                Assert.Empty(values);
            }
            finally
            {
                // Stopped in finally so that a failing assert does not leave the instrument
                // started for other tests.
                App.StopInstrument();
            }
        }
    }
}
