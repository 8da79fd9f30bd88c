/*
 * Covers the instrument list file kept by GenConfigFile, chassis address checks in
 * PCSettingsConfig, per-instrument database folders, INI tuning values and localized strings. The
 * constructor reads TestData.Root so that the redirected ProgramData folder, with its seeded INI
 * and language table, exists before any configuration class is first used. The de-DE locale and
 * the German strings expected below come from those seeded files. The folder and GenConfigFile's
 * static file path are shared by every test in the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SyviRix;
using Xunit;

namespace Analyser.Tests
{
    public class InstrumentConfigTests
    {
        public InstrumentConfigTests()
        {
            // Reading Root runs TestData.Create the first time; the assertion only forces that
            // evaluation.
            Assert.NotNull(TestData.Root);
        }

        [Fact]
        public void InstrumentListIsSavedLoadedUpdatedAndRemoved()
        {
            // Port, baud rate, mode and chassis 1's Enable are all set to specific values, so the
            // assertions after loading show which fields survive the save and load.
            var first = new PCSettingsConfig { InstrumentID = "A1", PortName = "/dev/ttyS7", BaudRate = 19200, AppMode = PCSettingsConfig.ApplicationMode.Offline };
            first.ChassisConfigs[1].Enable = true;
            var second = new PCSettingsConfig { InstrumentID = "B2" };
            Assert.True(GenConfigFile.SaveToFile(new List<PCSettingsConfig> { first, second }));

            List<PCSettingsConfig> loaded;
            GenConfigFile.LoadFromFile(out loaded);
            // Both instruments come back, in the order they were saved.
            Assert.Equal(new[] { "A1", "B2" }, loaded.ConvertAll(c => c.InstrumentID).ToArray());

            PCSettingsConfig found = GenConfigFile.GetInstrument("A1");
            Assert.Equal("/dev/ttyS7", found.PortName);
            // Loading always forces the instrument baud rate.
            Assert.Equal(57600, found.BaudRate);
            Assert.Equal(PCSettingsConfig.ApplicationMode.Offline, found.AppMode);
            Assert.True(found.ChassisConfigs[1].Enable);
            // The detector address is never set in this test, so this checks that a preset value
            // comes back through the file.
            Assert.Equal(0x27, found.ChassisConfigs[1].DetectorAddresses[0]);

            second.PortName = "COM9";
            // second still carries InstrumentID B2, and the new port is read back under that ID.
            Assert.True(GenConfigFile.UpdateInstrument(second));
            Assert.Equal("COM9", GenConfigFile.GetInstrument("B2").PortName);

            // Removing A1 must leave B2 in the list.
            Assert.True(GenConfigFile.RemoveInstrument(first));
            Assert.Null(GenConfigFile.GetInstrument("A1"));
            Assert.NotNull(GenConfigFile.GetInstrument("B2"));
        }

        [Fact]
        public void UnreadableInstrumentListIsNotOverwritten()
        {
            // Overwrites the shared list file with text that is not an instrument list.
            // AddInstrument must then report failure and leave the file's text exactly as it was.
            File.WriteAllText(GenConfigFile.m_filePath, "not an instrument list");

            Assert.False(GenConfigFile.AddInstrument(new PCSettingsConfig { InstrumentID = "C3" }));
            Assert.Equal("not an instrument list", File.ReadAllText(GenConfigFile.m_filePath));
        }

        [Fact]
        public void ChassisAddressClashMakesTheConfigInvalid()
        {
            var config = new PCSettingsConfig();
            Assert.True(config.IsValidChassisConfigs());
            config.ChassisConfigs[1].Enable = true;
            // A fresh config passes the check, so the only change, chassis 1's CommAddress
            // equalling chassis 0's MainPicAddress while chassis 1 is enabled, is what makes it
            // fail.
            config.ChassisConfigs[1].CommAddress = config.ChassisConfigs[0].MainPicAddress;
            Assert.False(config.IsValidChassisConfigs());
        }

        [Fact]
        public void NewInstrumentDatabaseIsCopiedFromTheDefaultFolder()
        {
            // Puts a marker file with the content "default" in the default database's Config
            // folder so the copy can be recognised.
            Directory.CreateDirectory(ACA3700DatabasePath.DefaultDatabasePath + "\\Config");
            File.WriteAllText(ACA3700DatabasePath.DefaultDatabasePath + "\\Config\\ActiveConfig.cnfg", "default");

            ACA3700DatabasePath.CreateDefaultInstrumentDatabase("77");

            string copied = ACA3700DatabasePath.GetInstrumentDatabasePath("77") + "\\Config\\ActiveConfig.cnfg";
            Assert.Equal("default", File.ReadAllText(copied));
            // The new instrument's folder is named from the ID and sits under the redirected
            // ProgramData root.
            Assert.True(Directory.Exists(Path.Combine(TestData.Root, "SynoRio", "FlowView", "Database", "Instrument_77", "Config")));
        }

        [Fact]
        public void TuningValuesComeFromTheIniBesideTheProgram()
        {
            // TestData seeds only a LOCALE section, so these expected numbers depend on the INI
            // placed beside the test program.
            Assert.Equal(450, ACA3700IniConfig.CoZeroVial);
            Assert.Equal(62.5, ACA3700IniConfig.MaxAllowedHeaterSetPoint);
            Assert.Equal(120, ACA3700IniConfig.MainPICUpgradeRegister);
            Assert.True(ACA3700IniConfig.EnableDebugLogDefault);
            // A missing key keeps the built-in value; a scale factor below 1 becomes 1, a missing one 2.
            Assert.Equal(2, ACA3700IniConfig.D1V_K);
            Assert.Equal(new[] { 3, 1, 2, 2, 2, 2 }, ACA3700IniConfig.ScaleFactor);
        }

        [Fact]
        public void LocalizedStringsAreReadForTheLocaleInTheIni()
        {
            // de-DE is the LANGUAGE value that TestData writes into the seeded AppACA3700.ini.
            Assert.Equal("de-DE", LocalizedStrings.GetLastSelectedLocale());
            Assert.NotNull(LocalizedStrings.GetLocalizedHashTableData());
            Assert.Equal("Fehler", LocalizedStrings.GetLocalizedString("IDS_ERROR"));
            // The table stores a literal backslash-n, which comes back as Environment.NewLine.
            Assert.Equal("x" + Environment.NewLine + "y", LocalizedStrings.GetLocalizedString("MSG_TWO_LINES"));
            // An unknown key gives an empty string, not null and not the key itself.
            Assert.Equal("", LocalizedStrings.GetLocalizedString("IDS_UNKNOWN"));

            // Writing LANGUAGES must leave LANGUAGE in the same section unchanged. A missing key
            // returns the default that is passed in.
            LocalizedStrings.IniWriteValue("LOCALE", "LANGUAGES", "de-DE:Deutsch");
            Assert.Equal("de-DE:Deutsch", LocalizedStrings.IniReadString("LOCALE", "LANGUAGES", ""));
            Assert.Equal("de-DE", LocalizedStrings.IniReadString("LOCALE", "LANGUAGE", ""));
            Assert.Equal("fallback", LocalizedStrings.IniReadString("LOCALE", "MISSING", "fallback"));
        }
    }
}
