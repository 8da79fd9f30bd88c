/*
 * Checks the Modbus hardware layer in demo mode and in online mode. After App.StartInstrument in
 * demo mode, a register write returns false, and a read leaves the result at UnknownError with an
 * empty list, so no port is needed. In online mode, Hardware is pointed at one end of a port pair,
 * and a Modbus responder on the other end records each request as hex text. Power-up is then
 * performed and the order of two writes is checked. Port name, app mode, the command dispatcher
 * and Hardware are static, so they are restored in finally.
 */
using System;
using System.Collections.Generic;
using AnalyserLink.Tests;
using ComCommunication;
using SyviRix;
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
                Assert.False(Hardware.WriteRegister(0x15, HardwareRegister.RegisterEnum.StatusMask3700, 1));

                var values = new List<ushort>();
                ComPort.Result result = ComPort.Result.UnknownError;
                Hardware.ReadRegister(0x15, 0, 2, ref values, ref result);
                Assert.Equal(ComPort.Result.UnknownError, result);
                Assert.Empty(values);
            }
            finally
            {
                App.StopInstrument();
            }
        }

        [Fact]
        public void PowerUpWritesTheStandbyMacroBeforeTheHeaterSettings()
        {
            // Saved so that the shared port name can be put back in finally.
            string portName = Hardware.PortName;
            using (var pty = new PtyPair())
            {
                var boards = new ModbusResponder.ModbusResponder(pty.PortB);
                boards.Start();
                Hardware.PortName = pty.PortA;
                Hardware.Start();
                App.AppMode = PCSettingsConfig.ApplicationMode.Online;
                try
                {
                    HardwareController.PerformPowerUp();

                    // The standby macro (2) to the macro register, and a heater enable bit.
                    string standby = String.Format("{0:X2}06{1:X4}0002", Hardware.ChassisAddresses[0], (int)HardwareRegister.RegisterEnum.SystemMacroCommand3700);
                    string heater = String.Format("05{0:X3}", (int)HardwareRegister.RegisterEnum.HeaterEnableDisableMask);
                    string[] requests = boards.Requests.ToArray();
                    int standbyIndex = Array.FindIndex(requests, r => r.StartsWith(standby, StringComparison.OrdinalIgnoreCase));
                    // Substring(2, 5) skips the two address digits, so a heater write from any
                    // chassis matches.
                    int heaterIndex = Array.FindIndex(requests, r => r.Substring(2, 5).Equals(heater, StringComparison.OrdinalIgnoreCase));
                    Assert.True(heaterIndex >= 0);
                    // The range 0 to heaterIndex - 1 requires the standby write to come first. It
                    // also fails when the standby write is missing, because FindIndex then gives
                    // -1.
                    Assert.InRange(standbyIndex, 0, heaterIndex - 1);
                }
                finally
                {
                    App.AppMode = PCSettingsConfig.ApplicationMode.Offline;
                    // The dispatcher and Hardware are stopped before the port name is restored and
                    // the responder is stopped.
                    HardwareCommandDispatcher.Cleanup();
                    Hardware.Stop();
                    Hardware.PortName = portName;
                    boards.Stop();
                }
            }
        }
    }
}
