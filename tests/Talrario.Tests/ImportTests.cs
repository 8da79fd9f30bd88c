using System.Collections.Generic;
using System.Windows.Forms;
using TALRARIO.Common;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class ImportTests
    {
        public ImportTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void MarkedFileColumnsBecomeSampleRowsWithDefaultsForTheRest()
        {
            // The file as DialogImportSample shows it: row 0 holds the field each column is
            // marked as, then the file's rows, then the grid's new-row line.
            var input = new DataGridView();
            input.Columns.Add("c0", "c0");
            input.Columns.Add("c1", "c1");
            input.Columns.Add("c2", "c2");
            input.Rows.Add("Cup", "Sample Name", "Rep #");
            input.Rows.Add("105", "River A", "2");
            input.Rows.Add("", "River B", "");

            List<SequenceRow> rows = new SampleImportHelper(input).GetSampleListToImport();

            Assert.Equal(2, rows.Count);
            Assert.Equal(105, rows[0].VialPosition);
            Assert.Equal("River A", rows[0].SampleName);
            Assert.Equal(2, rows[0].NumReps);
            // A blank cup follows on from the one above; a blank replicate count is 1.
            Assert.Equal(106, rows[1].VialPosition);
            Assert.Equal(1, rows[1].NumReps);
            Assert.Equal(RSTReader.SampleType.SPL, rows[1].SampleType);

            var sequence = new Sequence();
            foreach (SequenceRow row in rows)
                sequence.AddNewImportedRow(row);
            Assert.Equal(new[] { 1, 2 }, new[] { sequence.Rows[0].RowId, sequence.Rows[1].RowId });
        }

        [Fact]
        public void ALineWithoutACupFieldFollowsOnFromTheCupAbove()
        {
            // A line shorter than the others leaves its last cells null, not empty text.
            var input = new DataGridView();
            input.Columns.Add("c0", "c0");
            input.Columns.Add("c1", "c1");
            input.Rows.Add("Sample Name", "Cup");
            input.Rows.Add("River A", "105");
            input.Rows.Add("River B");
            input.Rows.Add("River C", "110");

            List<SequenceRow> rows = new SampleImportHelper(input).GetSampleListToImport();

            Assert.Equal(new[] { 105, 106, 110 }, rows.ConvertAll(r => r.VialPosition).ToArray());
        }
    }
}
