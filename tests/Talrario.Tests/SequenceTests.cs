/*
 * Covers the life of a sample sequence. Rows added to a Sequence get consecutive cups.
 * ActiveSequence.SetSequenceAsActive and Initialize must be called before Advance steps through
 * each row's replicates, marking statuses and reporting the end. A further test writes a tray
 * definition file and checks that a sequence using tray cups passes CanRunSequence and resolves a
 * cup to the file's coordinates. A file of another kind is refused by Sequence.Load.
 */
using System.IO;
using FileDbHandler;
using RSTReader;
using TALRARIO;
using TALRARIO.Controller.Results;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class SequenceTests
    {
        public SequenceTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void ActiveSequenceRunsEachRowForItsReplicatesThenStops()
        {
            var sequence = new Sequence();
            sequence.AddNewRow().NumReps = 2;
            SequenceRow second = sequence.AddNewRow();
            second.NumReps = 1;
            // The second row follows on from the cup above it, so its cup is 102.
            Assert.Equal(102, second.VialPosition);

            string errMsg = "";
            Assert.True(ActiveSequence.SetSequenceAsActive(sequence, ref errMsg));
            // Initialize follows SetSequenceAsActive, and the assertions read from
            // ActiveSequence.Sequence, not from the sequence built above.
            ActiveSequence.Initialize();
            // The active sequence runs its own copy of the rows.
            var rows = ActiveSequence.Sequence.Rows;
            Assert.Equal(2, rows.Count);

            // Each Advance moves one replicate. The first call lands on row 0, replicate 1.
            Assert.True(ActiveSequence.Advance());
            Assert.Equal(0, ActiveSequence.CurrentRowIndex);
            Assert.Equal(1, ActiveSequence.CurrentReplicate);
            Assert.True(ActiveSequence.Advance());
            Assert.Equal(0, ActiveSequence.CurrentRowIndex);
            Assert.Equal(2, ActiveSequence.CurrentReplicate);
            Assert.False(SequenceHandler.IsLastSampleInSequence());

            // Moving past row 0's last replicate marks it Processed and starts row 1.
            Assert.True(ActiveSequence.Advance());
            Assert.Equal(1, ActiveSequence.CurrentRowIndex);
            Assert.Equal(SequenceRow.RowStatus.Processed, rows[0].Status);
            Assert.Equal(SequenceRow.RowStatus.Processing, rows[1].Status);
            Assert.True(SequenceHandler.IsLastSampleInSequence());

            // Advance returns false once the last replicate of the last row has run.
            Assert.False(ActiveSequence.Advance());
            Assert.True(SequenceHandler.IsAllSamplesProcessed());
        }

        [Fact]
        public void SequenceWithTrayCupsRunsOnTheSamplerWhoseTrayFileIsRead()
        {
            MethodPrimary sampler = OnlineActiveConfig.ConfigData.SamplerSettings;
            sampler.SamplerType = SamplerTypes.Sampler3360;
            // Tray slot 2 is the third tray, which the [Sample90-3] section below describes.
            sampler.TraySamplerOption[2] = TraySamplePositions.Standard90pos;
            File.WriteAllLines(TestInstrument.DatabasePath + "\\Tray\\oi3360.ini",
                new[] { "[WashRack]", "NeedleDepth=100", "Pos0=5,5", "[Sample90-3]", "NeedleDepth=150", "Pos12=120,45" });
            var sequence = new Sequence();
            // Cup 312 is read as position 12 on the third tray, which the file places at X = 120.
            sequence.AddNewRow().VialPosition = 312;
            string errMsg = "";
            Assert.True(ActiveSequence.SetSequenceAsActive(sequence, ref errMsg));
            OnlineResultsHandler.Instance.ResultFileName = "TrayRun";
            OnlineResultsHandler.Instance.OperatorID = "op";
            try
            {
                Assert.True(SequenceHandler.CanRunSequence(ref errMsg), errMsg);
                XYZPosition cup = ACA3700AutoSampler.InstancePrimary.TrayDefinitions.GetPosition(sampler.SamplerType, sampler.TraySamplerOption, sampler.StandardPosition3360, 312);
                Assert.Equal(120, cup.XPos);
            }
            finally
            {
                // The result file name is cleared in finally, so later tests do not inherit this
                // run's name.
                OnlineResultsHandler.Instance.ResultFileName = "";
            }
        }

        [Fact]
        public void FileHoldingNoSequenceIsNotLoadedAsOne()
        {
            // A tray offset file picked as a sample table.
            string path = Path.Combine(TestInstrument.Root, "TrayOffsets.seq");
            string errMsg = "";
            // The file written here holds a TrayOffsetConfig, not a sequence, although it has the
            // .seq extension.
            Assert.True(new BinaryData(path, new TrayOffsetConfig()).Save(ref errMsg), errMsg);

            Sequence sequence;
            Assert.False(Sequence.Load(path, out sequence, ref errMsg));
            // On failure, Load leaves the out value null and returns false.
            Assert.Null(sequence);
        }
    }
}
