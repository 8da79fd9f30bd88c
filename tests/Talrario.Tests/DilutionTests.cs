/*
 * Checks the auto-dilutor in two ways: the controller running a sequence in demo mode, and the
 * dilutor driver talking over a serial link. The first test writes dilution settings into the
 * online active config and re-initialises the controller. It then makes a three-row sequence
 * active, runs it and records every status event it raises. The second test puts a scripted device
 * on one end of a port pair and reads the firmware version through the driver on the other end.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using AnalyserLink.Tests;
using RSTReader;
using TALRARIO;
using TALRARIO.Controller;
using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class DilutionTests
    {
        /// <summary>
        /// Reading Root builds the shared temporary instrument on first use, so App is loaded
        /// before any test in this class runs.
        /// </summary>
        public DilutionTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        /// <summary>
        /// Appends a row and sets its DilFactor to the stock cup text and its ManualDilution to the
        /// factor text, both as strings. The row is returned so a test can read its RowId after the
        /// run.
        /// </summary>
        private static SequenceRow AddDilutionRow(Sequence sequence, string stockCup, string factor)
        {
            SequenceRow row = sequence.AddNewRow();
            row.DilFactor = stockCup;
            row.ManualDilution = factor;
            return row;
        }

        [Fact]
        public void DemoModeDilutesThePossibleRowsAndFailsTheImpossibleOne()
        {
            var settings = new RSTMethodAutoDilutor();
            settings.IsEnabled = true;
            // With 20000 µl to make and 25000 µl of stock, a factor of 10 takes 20000 / 10 = 2000
            // µl of stock and fits.
            settings.DilVolume30ml = 20000;
            settings.STOKVolume30ml = 25000;
            settings.DilFactorMin = 1;
            settings.DilFactorMax = 100;
            // The settings reach the controller through the shared config, and Init re-reads them,
            // so Config shows IsEnabled only after this pair of calls.
            OnlineActiveConfig.ConfigData.MethodAutoDilutor.CopyFrom(settings);
            DilutorController.Instance.Init();
            Assert.True(DilutorController.Instance.Config.IsEnabled);

            var sequence = new Sequence();
            SequenceRow diluted = AddDilutionRow(sequence, "901", "10");
            // 20000 µl of diluted sample at factor 0.5 needs 40000 µl of stock: impossible.
            AddDilutionRow(sequence, "902", "0.5");
            // A row with no dilution fields, so the sequence holds more than the dilution rows.
            sequence.AddNewRow();
            string errMsg = "";
            // StartRunSequence takes no sequence argument, so making this sequence active is what
            // hands its rows to the run.
            Assert.True(ActiveSequence.SetSequenceAsActive(sequence, ref errMsg));

            var states = new List<DilutorController.RunState>();
            // The event is static, so the handler is removed in finally; otherwise it would keep
            // adding to this list during later tests.
            _OnDilutionStatusChanged onChanged = (sender, state) => states.Add(state);
            DilutorController.OnDilutionStatusChanged += onChanged;
            try
            {
                DilutorController.Instance.StartRunSequence(true);
                // WaitForDilution blocks until the run is over, so the state list is complete
                // before the handler is removed.
                DilutorController.Instance.WaitForDilution();
            }
            finally
            {
                DilutorController.OnDilutionStatusChanged -= onChanged;
            }

            // Exactly two events for the whole run, which includes the impossible 0.5 row: that
            // row adds no state of its own and does not end the run early.
            Assert.Equal(new[] { DilutorController.RunState.Running, DilutorController.RunState.Idle }, states.ToArray());
            Assert.False(DilutorController.Instance.IsDilutionRunning);
            Assert.False(DilutorController.Instance.IsAnyDilutionPending());
            // The last job done is the first row: rows after it may still be changed.
            Assert.Equal(diluted.RowId + 1, DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence());
            // Cleanup releases the controller's state before the next test uses the same
            // singleton.
            DilutorController.Instance.Cleanup();
        }

        [Fact]
        public void FirmwareVersionIsTheReplyToTheVersionQuery()
        {
            using (var pty = new PtyPair())
            using (var device = new SerialPort(pty.PortB, 9600, Parity.Odd, 7, StopBits.One))
            {
                // The driver opens PortA, and the scripted device uses PortB with 9600 baud, odd
                // parity, 7 data bits and one stop bit.
                var dilutor = new ACA3700AutoDilutor(pty.PortA);
                // The dilutor answers each command with ACK and its reply: the busy flag for
                // the timer busy query, its version text for the version query.
                var replies = new Dictionary<string, string> { { "aT2R", "\x06`\r" }, { "aUR", "\x06XL3000 V12" } };
                // With a 2 s read timeout, the device thread ends quietly if no command arrives.
                device.ReadTimeout = 2000;
                device.Open();
                // The device thread answers one command. It reads up to the carriage return and
                // writes the matching reply, or a single \x15 byte for any command not in the
                // table.
                var thread = new Thread(() =>
                {
                    try
                    {
                        string command = device.ReadTo("\r");
                        device.Write(replies.ContainsKey(command) ? replies[command] : "\x15");
                    }
                    catch (System.TimeoutException) { }
                });
                // The thread is started before the driver, so the device is already reading when
                // the first command is sent.
                thread.Start();
                Assert.True(dilutor.Start());
                try
                {
                    Assert.Equal("XL3000 V12", dilutor.GetFirmwareVer());
                }
                finally
                {
                    // Stop releases PortA. Join then waits for the device thread, which ends after
                    // its one reply or after its read timeout.
                    dilutor.Stop();
                    thread.Join();
                }
            }
        }
    }
}
