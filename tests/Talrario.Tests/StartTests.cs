using TALRARIO;
using TALRARIO.Model.Sequence;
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

        [Fact]
        public void ShippedTextsAndDefaultDatabaseLoadAsTheProgramsReadThem()
        {
            Assert.NotNull(TestInstrument.Root);
            // The launcher's texts, and the sample type names that QC rows are read back with.
            Assert.Equal("Add", LocalizedStrings.GetLocalizedString("IDS_ADD"));
            Assert.Equal("STD12", LocalizedStrings.GetLocalizedCoMboBox("STD12"));

            // A new instrument's database is a copy of Default, whose active sample table loads empty.
            Sequence active;
            string errMsg = "";
            Assert.True(Sequence.Load(ACA3700DatabasePath.DefaultDatabasePath + "\\Sequence\\ActiveSequence.aseq", out active, ref errMsg), errMsg);
            Assert.Empty(active.Rows);
        }
    }
}
