using System.Collections.Generic;
using RSTReader;
using TALRARIO;
using TALRARIO.Controller;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class DilutionTests
    {
        public DilutionTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        /// <summary>
        /// The stock cup goes into DilFactor and the factor into ManualDilution.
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
            // Volumes are in µl. Factor 10 needs 2000 µl of the 25000 µl of stock, but factor 0.5
            // needs 40000 µl.
            settings.DilVolume30ml = 20000;
            settings.STOKVolume30ml = 25000;
            settings.DilFactorMin = 1;
            settings.DilFactorMax = 100;
            // The settings are copied into the active config before Init, and Init reads them from
            // there.
            OnlineActiveConfig.ConfigData.MethodAutoDilutor.CopyFrom(settings);
            DilutorController.Instance.Init();
            Assert.True(DilutorController.Instance.Config.IsEnabled);

            var sequence = new Sequence();
            SequenceRow diluted = AddDilutionRow(sequence, "901", "10");
            // 20000 µl of diluted sample at factor 0.5 needs 40000 µl of stock: impossible.
            AddDilutionRow(sequence, "902", "0.5");
            // A third row with no dilution at all.
            sequence.AddNewRow();
            string errMsg = "";
            Assert.True(ActiveSequence.SetSequenceAsActive(sequence, ref errMsg));

            var states = new List<DilutorController.RunState>();
            _OnDilutionStatusChanged onChanged = (sender, state) => states.Add(state);
            DilutorController.OnDilutionStatusChanged += onChanged;
            try
            {
                DilutorController.Instance.StartRunSequence(true);
                // Blocks until the run ends, so the asserts below see its final state.
                DilutorController.Instance.WaitForDilution();
            }
            finally
            {
                // The event is static, so the handler is removed even when the run throws;
                // otherwise later tests would keep adding to this list.
                DilutorController.OnDilutionStatusChanged -= onChanged;
            }

            // One Running and one Idle for the whole run, even though one row could not be
            // diluted.
            Assert.Equal(new[] { DilutorController.RunState.Running, DilutorController.RunState.Idle }, states.ToArray());
            Assert.False(DilutorController.Instance.IsDilutionRunning);
            Assert.False(DilutorController.Instance.IsAnyDilutionPending());
            // The last job done is the first row: rows after it may still be changed.
            Assert.Equal(diluted.RowId + 1, DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence());
            // The controller is a shared singleton that later tests use too.
            DilutorController.Instance.Cleanup();
        }
    }
}
