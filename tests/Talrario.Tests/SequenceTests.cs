using TALRARIO;
using TALRARIO.Controller.StateMachine;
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
            Assert.Equal(102, second.VialPosition);

            string errMsg = "";
            Assert.True(ActiveSequence.SetSequenceAsActive(sequence, ref errMsg));
            ActiveSequence.Initialize();
            // The active sequence runs its own copy of the rows.
            var rows = ActiveSequence.Sequence.Rows;
            Assert.Equal(2, rows.Count);

            Assert.True(ActiveSequence.Advance());
            Assert.Equal(0, ActiveSequence.CurrentRowIndex);
            Assert.Equal(1, ActiveSequence.CurrentReplicate);
            Assert.True(ActiveSequence.Advance());
            Assert.Equal(0, ActiveSequence.CurrentRowIndex);
            Assert.Equal(2, ActiveSequence.CurrentReplicate);
            Assert.False(SequenceHandler.IsLastSampleInSequence());

            Assert.True(ActiveSequence.Advance());
            Assert.Equal(1, ActiveSequence.CurrentRowIndex);
            Assert.Equal(SequenceRow.RowStatus.Processed, rows[0].Status);
            Assert.Equal(SequenceRow.RowStatus.Processing, rows[1].Status);
            Assert.True(SequenceHandler.IsLastSampleInSequence());

            Assert.False(ActiveSequence.Advance());
            Assert.True(SequenceHandler.IsAllSamplesProcessed());
        }
    }
}
