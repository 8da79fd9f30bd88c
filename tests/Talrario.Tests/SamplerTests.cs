/*
 * Checks that the primary autosampler reads its needle row, column, depth and tray size, each from
 * its own register on its board. A Modbus responder on one end of a port pair is loaded with
 * values at registers 0 to 4 for the sampler's board address. Hardware is pointed at the other end
 * in online mode, and each getter must return true along with its register's value. The shared
 * port name and app mode are put back afterwards.
 */
using AnalyserLink.Tests;
using SyviRix;
using TALRARIO;
using TALRARIO.Model;
using Xunit;

namespace Talrario.Tests
{
    public class SamplerTests
    {
        public SamplerTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void NeedlePositionAndTraySizeAreReadFromTheirOwnRegisters()
        {
            ACA3700AutoSampler sampler = ACA3700AutoSampler.InstancePrimary;
            string portName = Hardware.PortName;
            using (var pty = new PtyPair())
            {
                // The sampler board: status mask, row, column, depth, tray size at 0 to 4.
                var board = new ModbusResponder.ModbusResponder(pty.PortB);
                // Each register holds a different value, so a getter that reads the wrong register
                // shows up as a wrong number rather than passing by chance.
                ushort[] registers = { 0x0003, 7, 9, 40, 2 };
                for (int i = 0; i < registers.Length; i++)
                    board.SetRegister(sampler.BoardAddress, (ushort)i, registers[i]);
                board.Start();
                Hardware.PortName = pty.PortA;
                Hardware.Start();
                App.AppMode = PCSettingsConfig.ApplicationMode.Online;
                try
                {
                    ushort row = 0, column = 0, depth = 0, traySize = 0;
                    Assert.True(sampler.GetRow(ref row));
                    Assert.True(sampler.GetColumn(ref column));
                    Assert.True(sampler.GetDepth(ref depth));
                    Assert.True(sampler.GetTraySize(ref traySize));
                    Assert.Equal(new ushort[] { 7, 9, 40, 2 }, new[] { row, column, depth, traySize });
                }
                finally
                {
                    App.AppMode = PCSettingsConfig.ApplicationMode.Offline;
                    Hardware.Stop();
                    Hardware.PortName = portName;
                    board.Stop();
                }
            }
        }
    }
}
