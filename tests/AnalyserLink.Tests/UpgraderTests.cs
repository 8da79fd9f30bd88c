using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Threading;
using SyneTra;
using SyneTra.Controller;
using SyneTra.Model;
using SyviRix;
using Xunit;

namespace AnalyserLink.Tests
{
    public class UpgraderTests : IDisposable
    {
        const byte MainPic = 0x15, Comms = 0x18, Detector1 = 0x25, Detector2 = 0x26;
        const ushort UpgradeRegister = 30, UpgradeValue = 0x55AA;
        static readonly string[] HexLines = { ":0400000001020304F2", ":0400040005060708DE", ":00000001FF" };

        readonly PtyPair m_pty = new PtyPair();
        readonly ModbusResponder.ModbusResponder m_responder;
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "upgrader_" + Guid.NewGuid().ToString("N"));

        public UpgraderTests()
        {
            Directory.CreateDirectory(m_dir);
            m_responder = new ModbusResponder.ModbusResponder(m_pty.PortB);
            SetRevisions(MainPic, 20, "B3", "A1");
            SetRevisions(Comms, 20, "C1", "A1");
            SetRevisions(Detector1, 1, "D1", "A1");
            SetRevisions(Detector2, 1, "D1", "A1");
            m_responder.SetRegister(MainPic, UpgradeRegister, 0);
            m_responder.UpgradeRegister = UpgradeRegister;
            m_responder.Start();
        }

        void SetRevisions(byte board, ushort fwRegister, string fwRev, string pcaRev)
        {
            m_responder.SetRegister(board, fwRegister, (ushort)(fwRev[0] << 8 | fwRev[1]));
            m_responder.SetRegister(board, (ushort)(fwRegister + 1), (ushort)(pcaRev[0] << 8 | pcaRev[1]));
        }

        public void Dispose()
        {
            FWUpgradeController.Cleanup();
            m_responder.Stop();
            m_pty.Dispose();
            try { Directory.Delete(m_dir, true); } catch { }
        }

        string MakePackage()
        {
            string content = Path.Combine(m_dir, "content");
            Directory.CreateDirectory(content);
            File.WriteAllLines(Path.Combine(content, "MainPIC_B4.hex"), HexLines);
            File.WriteAllText(Path.Combine(content, "3700Upgrade_B4.ini"),
                "[Version]\r\nName=Package B4\r\n[3700MainPIC]\r\nFW_Revision=B4\r\nCompatible_PCA_Revisions=A0, A1\r\nHexPath=MainPIC_B4.hex\r\n");
            ZipFile.CreateFromDirectory(content, Path.Combine(m_dir, "Upgrade_B4.pkg"));
            // the upgrader takes the package path as Windows gives it
            return m_dir + "\\Upgrade_B4.pkg";
        }

        [Fact]
        public void UpgraderReadsBoardsUnpacksPackageAndFlashesMainBoard()
        {
            Environment.SetEnvironmentVariable("ProgramData", m_dir);
            ACA3700IniConfig.MainPICUpgradeRegister = UpgradeRegister;
            ACA3700IniConfig.MainPICUpgradeValue = UpgradeValue;
            App.InstrumentId = "1";
            App.PCSettings = new PCSettingsConfig { InstrumentID = "1", PortName = m_pty.PortA, BaudRate = 9600 };

            // connect: the boards of the primary chassis report their revisions
            Assert.True(FWUpgradeController.SetPicInfosForSelectedChasis(ChassisConfig.ChassisType.Primary));
            PICInfo main = FWUpgradeController.PicInfos[0];
            Assert.Equal(PICInfo.PICName_MainBoard, main.BoardName);
            Assert.Equal(new[] { true, true, true, true }, Array.ConvertAll(FWUpgradeController.PicInfos, p => p.PICConnected));
            Assert.Equal("B3", main.FwRevCurrent);
            Assert.Equal("A1", main.PCARev);

            // choose a package: unpacked and its index file read and checked against the board
            FWUpgradeController.PkgPath = MakePackage();
            UpgradeInfo upgrade = Assert.Single(FWUpgradeController.PackageInfo.UpgradeInfos);
            Assert.Equal("Package B4", upgrade.UpgradeRev);
            PICUpgradeInfo mainUpgrade = upgrade.FindPICUpgradeInfo(PICInfo.PICName_MainBoard);
            Assert.Equal(UpgradeType.Upgrade, mainUpgrade.UpgradeType);
            Assert.True(File.Exists(mainUpgrade.HexFilePath));

            // flash: upgrade request, hex lines answered by the board's loader, reboot, read again
            string errMsg = "";
            Assert.True(FWUpgradeController.LoadUpgrade(0, ref errMsg));
            UpgradeStatus finalStatus = UpgradeStatus.None;
            ManualResetEvent done = new ManualResetEvent(false);
            FWUpgradeController.OnUpgradeStatus += (sender, picInfo, status, data) =>
            {
                if (status == UpgradeStatus.Success || status == UpgradeStatus.Failure)
                {
                    finalStatus = status;
                    done.Set();
                }
            };
            Assert.True(FWUpgradeController.StartUpgrade(main, ref errMsg));
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)));
            Assert.Equal(UpgradeStatus.Success, finalStatus);
            // the upgrade request (function 06: register 30 = 0x55AA) reached the board
            Assert.Contains("1506001E55AAC8", m_responder.Requests);
            Assert.Equal(Array.ConvertAll(HexLines, l => ";" + l.Substring(1)), m_responder.HexLines);
        }
    }
}
