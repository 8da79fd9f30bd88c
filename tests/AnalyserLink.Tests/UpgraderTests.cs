/*
 * Runs the static firmware-upgrade controller end to end against a Modbus responder on one end of
 * a pseudo-terminal pair. UpgraderLink is built once for all the tests here: it loads revision
 * registers for four board addresses into the responder, points the controller's port settings at
 * the other pty end and sets ProgramData to a temporary directory. A test first reads the primary
 * chassis boards. It may then build a zipped package holding a hex file and an ini index, load
 * that package and flash the main board, waiting on the controller's static status event. The
 * controller, responder and port are shared, so each test instance clears the responder's recorded
 * traffic first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;
using SyneTra;
using SyneTra.Controller;
using SyneTra.Model;
using SyviRix;
using Xunit;

namespace AnalyserLink.Tests
{
    /// <summary>
    /// The upgrader's controller is static and opens its port once, on first use, so the tests
    /// share one pty pair and one stand-in for the boards.
    /// </summary>
    public sealed class UpgraderLink : IDisposable
    {
        /// <summary>
        /// Board addresses the responder answers for; the chassis read expects all four to report,
        /// and the main board's address is the first byte of the request checked in the flashing
        /// test.
        /// </summary>
        public const byte MainPic = 0x15, Comms = 0x18, Detector1 = 0x25, Detector2 = 0x26;
        public const ushort UpgradeRegister = 30, UpgradeValue = 0x55AA;

        public readonly PtyPair Pty = new PtyPair();
        public readonly ModbusResponder.ModbusResponder Responder;
        /// <summary>
        /// A fresh GUID per run keeps parallel or leftover runs from sharing files; Dispose deletes
        /// the whole tree.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "upgrader_" + Guid.NewGuid().ToString("N"));

        public UpgraderLink()
        {
            Directory.CreateDirectory(Dir);
            // The responder answers on PortB while the controller is given PortA, so the two talk
            // through the pty pair.
            Responder = new ModbusResponder.ModbusResponder(Pty.PortB);
            // Main and comms boards keep their revisions at register 20, detectors at register 1;
            // the main board reports firmware B3 on PCA A1, which the package in the tests treats
            // as upgradable.
            SetRevisions(MainPic, 20, "B3", "A1");
            SetRevisions(Comms, 20, "C1", "A1");
            SetRevisions(Detector1, 1, "D1", "A1");
            SetRevisions(Detector2, 1, "D1", "A1");
            // Register 30 on the main board starts at 0, and the responder is told which register
            // carries the upgrade request.
            Responder.SetRegister(MainPic, UpgradeRegister, 0);
            Responder.UpgradeRegister = UpgradeRegister;
            Responder.Start();

            // Code under test that builds paths from the ProgramData variable then writes beneath
            // the temporary directory.
            Environment.SetEnvironmentVariable("ProgramData", Dir);
            ACA3700IniConfig.MainPICUpgradeRegister = UpgradeRegister;
            ACA3700IniConfig.MainPICUpgradeValue = UpgradeValue;
            App.InstrumentId = "1";
            // Both the instrument id and the settings use "1", so the controller's lookup by
            // App.InstrumentId finds this entry.
            App.PCSettings = new PCSettingsConfig { InstrumentID = "1", PortName = Pty.PortA, BaudRate = 9600 };
        }

        /// <summary>
        /// Packs two ASCII characters into one register, first character in the high byte: "B3"
        /// gives 0x42 &lt;&lt; 8 | 0x33 = 0x4233. The PCA revision goes in the register after the
        /// firmware one.
        /// </summary>
        void SetRevisions(byte board, ushort fwRegister, string fwRev, string pcaRev)
        {
            Responder.SetRegister(board, fwRegister, (ushort)(fwRev[0] << 8 | fwRev[1]));
            Responder.SetRegister(board, (ushort)(fwRegister + 1), (ushort)(pcaRev[0] << 8 | pcaRev[1]));
        }

        public void Dispose()
        {
            // The controller is cleaned up before the responder stops and the pty closes; a failed
            // directory delete is swallowed so teardown never fails a test.
            FWUpgradeController.Cleanup();
            Responder.Stop();
            Pty.Dispose();
            try { Directory.Delete(Dir, true); } catch { }
        }
    }

    public class UpgraderTests : IClassFixture<UpgraderLink>
    {
        /// <summary>
        /// Intel HEX records: two 4-byte data records at addresses 0 and 4, then the end-of-file
        /// record. Each checksum is the two's complement of the byte sum, e.g.
        /// 04+00+00+00+01+02+03+04 = 0x0E, giving 0xF2.
        /// </summary>
        static readonly string[] HexLines = { ":0400000001020304F2", ":0400040005060708DE", ":00000001FF" };

        readonly ModbusResponder.ModbusResponder m_responder;
        readonly string m_dir;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own package directory and
        /// starts with empty request and hex-line logs.
        /// </summary>
        public UpgraderTests(UpgraderLink link)
        {
            m_responder = link.Responder;
            m_dir = Path.Combine(link.Dir, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            m_responder.Requests.Clear();
            m_responder.HexLines.Clear();
        }

        /// <summary>
        /// The ini names firmware B4 for the main board with compatible PCA revisions A0 and A1, so
        /// a board reporting B3 on A1 is offered an upgrade.
        /// </summary>
        string MakePackage(string[] hexLines)
        {
            string content = Path.Combine(m_dir, "content");
            Directory.CreateDirectory(content);
            File.WriteAllLines(Path.Combine(content, "MainPIC_B4.hex"), hexLines);
            File.WriteAllText(Path.Combine(content, "3700Upgrade_B4.ini"),
                "[Version]\r\nName=Package B4\r\n[3700MainPIC]\r\nFW_Revision=B4\r\nCompatible_PCA_Revisions=A0, A1\r\nHexPath=MainPIC_B4.hex\r\n");
            ZipFile.CreateFromDirectory(content, Path.Combine(m_dir, "Upgrade_B4.pkg"));
            // the upgrader takes the package path as Windows gives it
            return m_dir + "\\Upgrade_B4.pkg";
        }

        /// <summary>Starts the upgrade of a board and waits for its final status.</summary>
        static UpgradeStatus Flash(PICInfo board)
        {
            string errMsg = "";
            UpgradeStatus finalStatus = UpgradeStatus.None;
            ManualResetEvent done = new ManualResetEvent(false);
            // Intermediate statuses are ignored; only Success or Failure records the result and
            // releases the wait.
            FWUpgradeController._OnUpgradeStatus handler = (sender, picInfo, status, data) =>
            {
                if (status == UpgradeStatus.Success || status == UpgradeStatus.Failure)
                {
                    finalStatus = status;
                    done.Set();
                }
            };
            // Subscribing before StartUpgrade means a final status raised quickly is not missed.
            FWUpgradeController.OnUpgradeStatus += handler;
            try
            {
                Assert.True(FWUpgradeController.StartUpgrade(board, ref errMsg));
                // The 60 s bound turns a hung upgrade into a failed assertion instead of a stuck
                // test run.
                Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            }
            finally
            {
                // Unsubscribing in finally keeps this handler off the static event for later tests
                // even when an assertion throws.
                FWUpgradeController.OnUpgradeStatus -= handler;
            }
            return finalStatus;
        }

        [Fact]
        public void UpgraderReadsBoardsUnpacksPackageAndFlashesMainBoard()
        {
            // connect: the boards of the primary chassis report their revisions
            Assert.True(FWUpgradeController.SetPicInfosForSelectedChasis(ChassisConfig.ChassisType.Primary));
            // The first entry of PicInfos is expected to be the main board.
            PICInfo main = FWUpgradeController.PicInfos[0];
            Assert.Equal(PICInfo.PICName_MainBoard, main.BoardName);
            Assert.Equal(new[] { true, true, true, true }, Array.ConvertAll(FWUpgradeController.PicInfos, p => p.PICConnected));
            Assert.Equal("B3", main.FwRevCurrent);
            Assert.Equal("A1", main.PCARev);

            // choose a package: unpacked and its index file read and checked against the board
            FWUpgradeController.PkgPath = MakePackage(HexLines);
            // The package index holds exactly one upgrade set, named from the ini's Version
            // section.
            UpgradeInfo upgrade = Assert.Single(FWUpgradeController.PackageInfo.UpgradeInfos);
            Assert.Equal("Package B4", upgrade.UpgradeRev);
            PICUpgradeInfo mainUpgrade = upgrade.FindPICUpgradeInfo(PICInfo.PICName_MainBoard);
            Assert.Equal(UpgradeType.Upgrade, mainUpgrade.UpgradeType);
            Assert.True(File.Exists(mainUpgrade.HexFilePath));

            // flash: upgrade request, hex lines answered by the board's loader, reboot, read again
            string errMsg = "";
            // Index 0 picks the single upgrade set read from the package.
            Assert.True(FWUpgradeController.LoadUpgrade(0, ref errMsg));
            Assert.Equal(UpgradeStatus.Success, Flash(main));
            // the upgrade request (function 06: register 30 = 0x55AA) reached the board
            Assert.Contains("1506001E55AAC8", m_responder.Requests);
            // Every line of the hex file reaches the board in order, recorded with its leading
            // colon replaced by a semicolon.
            Assert.Equal(Array.ConvertAll(HexLines, l => ";" + l.Substring(1)), m_responder.HexLines);
        }

        [Fact]
        public void UpgradeIsFailedWhenTheBoardNeverConfirmsCompletion()
        {
            Assert.True(FWUpgradeController.SetPicInfosForSelectedChasis(ChassisConfig.ChassisType.Primary));
            // a hex file without its end record: the board's loader never confirms completion
            FWUpgradeController.PkgPath = MakePackage(new[] { HexLines[0], HexLines[1] });
            string errMsg = "";
            Assert.True(FWUpgradeController.LoadUpgrade(0, ref errMsg));
            Assert.Equal(UpgradeStatus.Failure, Flash(FWUpgradeController.PicInfos[0]));
            // Only the two data records were sent before the wait for completion gave up.
            Assert.Equal(2, m_responder.HexLines.Count);
        }

        [Fact]
        public async Task RebootWaitEndsOnceEveryBoardAnswers()
        {
            Assert.True(FWUpgradeController.SetPicInfosForSelectedChasis(ChassisConfig.ChassisType.Primary));
            // WaitForFWReboot blocks, so it runs on a worker task that can be raced against a
            // timeout.
            Task<bool> wait = Task.Run(() => FWUpgradeController.WaitForFWReboot());
            // If the 30 s delay finishes first, Assert.Same fails instead of the test hanging.
            Assert.Same(wait, await Task.WhenAny(wait, Task.Delay(TimeSpan.FromSeconds(30))));
            Assert.True(await wait);
        }
    }
}
