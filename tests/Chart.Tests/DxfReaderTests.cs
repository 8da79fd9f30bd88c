/*
 * Checks that the DXF reader turns group-code/value line pairs into layers, blocks and entities. A
 * shape file with a layer table, one block and five drawing entities is written to a temporary
 * file and decoded, and each entity's geometry and resolved colour are compared. Further cases
 * decode from a string: a missing file, a bad group code in the middle of the entities, and a
 * layer name with accented letters.
 */
using System;
using System.IO;
using System.Linq;
using Ixmebex.UI;
using Xunit;

namespace Chart.Tests
{
    public class DxfReaderTests
    {
        // A layer table, one block (a circle) and the entities the chart's shape files use.
        static readonly string[] ShapeFile =
        {
            "0", "SECTION", "2", "TABLES",
            "0", "TABLE", "2", "LAYER", "70", "1",
            "0", "LAYER", "2", "HULL", "70", "0", "62", "3", "6", "CONTINUOUS",
            "0", "ENDTAB", "0", "ENDSEC",
            "0", "SECTION", "2", "BLOCKS",
            "0", "BLOCK", "8", "0", "2", "MAST", "70", "0", "10", "0.0", "20", "0.0", "30", "0.0",
            "0", "CIRCLE", "8", "0", "10", "1.0", "20", "2.0", "30", "0.0", "40", "0.5",
            "0", "ENDBLK", "0", "ENDSEC",
            "0", "SECTION", "2", "ENTITIES",
            "0", "LINE", "8", "HULL", "10", "0.0", "20", "0.0", "30", "0.0", "11", "10.0", "21", "-2.5", "31", "0.0",
            "0", "ARC", "8", "HULL", "62", "1", "10", "3.0", "20", "4.0", "30", "0.0", "40", "2.0", "50", "0.0", "51", "90.0",
            "0", "LWPOLYLINE", "8", "HULL", "90", "3", "70", "1", "10", "0.0", "20", "0.0", "10", "4.0", "20", "0.0", "10", "4.0", "20", "3.0", "42", "0.25",
            "0", "POLYLINE", "8", "HULL", "66", "1", "70", "0",
            "0", "VERTEX", "8", "HULL", "10", "1.0", "20", "1.0",
            "0", "VERTEX", "8", "HULL", "10", "2.0", "20", "3.0", "42", "0.5",
            "0", "SEQEND",
            "0", "INSERT", "8", "HULL", "2", "MAST", "10", "5.0", "20", "6.0",
            "0", "ENDSEC",
            "0", "EOF",
        };

        [Fact]
        public void DecodeFile_ReadsShapesLayersAndBlocks()
        {
            // A GUID in the name keeps concurrent runs apart; the finally block removes the file.
            string path = Path.Combine(Path.GetTempPath(), "chart-tests-" + Guid.NewGuid().ToString("N") + ".dxf");
            File.WriteAllLines(path, ShapeFile);
            try
            {
                DxfModel model = new DxfEngine().DecodeFile(path);

                Assert.NotNull(model);
                // The layer is stored as "HULL" but found as "hull", so the layer lookup ignores
                // case; group 62 gave it colour 3.
                Assert.Equal(3u, model.LayerContainer.Find("hull").Attributes.Color);

                var entities = model.EntityContainer;
                // Five entries, not six: the POLYLINE with its VERTEX records and SEQEND becomes
                // one polyline, and the block's CIRCLE stays inside the block.
                Assert.Equal(new[] { typeof(DL_LineData), typeof(DL_ArcData), typeof(DL_PolylineData), typeof(DL_PolylineData), typeof(DL_InsertData) },
                             entities.Select(e => e.GetType()).ToArray());

                var line = (DL_LineData)entities[0];
                // Groups 10/20 give the start point and 11/21 the end point.
                Assert.Equal(new[] { 0.0, 0.0, 10.0, -2.5 }, new[] { line.X1, line.Y1, line.X2, line.Y2 });
                // No colour of its own (256, by layer): the layer's colour is taken.
                Assert.Equal(3u, line.Attributes.Color);

                var arc = (DL_ArcData)entities[1];
                Assert.Equal(new[] { 3.0, 4.0, 2.0, 0.0, 90.0 }, new[] { arc.CentreX, arc.CentreY, arc.Radius, arc.StartAngleDegrees, arc.EndAngleDegrees });
                // Group 62 gives the arc its own colour 1, which overrides the layer's 3.
                Assert.Equal(1u, arc.Attributes.Color);

                var lw = (DL_PolylineData)entities[2];
                // Group 70 = 1 marks the lightweight polyline closed; group 90 declares its three
                // vertices.
                Assert.Equal(1, lw.Flags);
                Assert.Equal(new[] { 0.0, 0.0, 4.0, 0.0, 4.0, 3.0 }, lw.Vertices.SelectMany(v => new[] { v.X, v.Y }).ToArray());
                // A bulge (group 42) belongs to the vertex it follows, here the third one.
                Assert.Equal(0.25, lw.Vertices[2].Bulge);

                var poly = (DL_PolylineData)entities[3];
                Assert.Equal(new[] { 1.0, 1.0, 2.0, 3.0 }, poly.Vertices.SelectMany(v => new[] { v.X, v.Y }).ToArray());
                // In the old-style polyline the bulge sits on the second VERTEX record.
                Assert.Equal(0.5, poly.Vertices[1].Bulge);

                var insert = (DL_InsertData)entities[4];
                Assert.Equal(5.0, insert.InsertLocationX);
                Assert.Equal(6.0, insert.InsertLocationY);
                // The INSERT carries no scale group, so the X scale is 1.
                Assert.Equal(1.0, insert.ScaleX);
                // The insert is linked to the block object itself, looked up by name, not to a
                // copy.
                Assert.Same(model.BlockContainer.Find("MAST"), insert.Block);
                // Entities between BLOCK and ENDBLK go into the block, not into the drawing.
                var circle = Assert.IsType<DL_CircleData>(Assert.Single(insert.Block.EntityContainer));
                Assert.Equal(new[] { 1.0, 2.0, 0.5 }, new[] { circle.CentreX, circle.CentreY, circle.Radius });
                // Layer "0" is not in the table, so the by-layer colour falls back to 7.
                Assert.Equal(7u, circle.Attributes.Color);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DecodeFile_MissingFileGivesNull()
        {
            // A missing file gives null instead of throwing.
            Assert.Null(new DxfEngine().DecodeFile(Path.Combine(Path.GetTempPath(), "chart-tests-missing-" + Guid.NewGuid().ToString("N") + ".dxf")));
        }

        [Fact]
        public void DecodeString_SkipsBadGroupCodeAndKeepsReading()
        {
            string content = string.Join("\n", new[]
            {
                "0", "SECTION", "2", "ENTITIES",
                "0", "CIRCLE", "10", "1.0", "20", "1.0", "40", "2.0",
                // Not a group code: this pair and the line after it are dropped.
                "X", "junk", "junk",
                "0", "LINE", "10", "1.0", "20", "2.0", "11", "3.0", "21", "4.0",
                "0", "ENDSEC", "0", "EOF",
            });

            DxfModel model = new DxfEngine().DecodeString(content);

            // The circle before the bad pair and the line after it are both read, so reading picks
            // up again at the next valid group code.
            Assert.Equal(new[] { typeof(DL_CircleData), typeof(DL_LineData) }, model.EntityContainer.Select(e => e.GetType()).ToArray());
            // Group 21 sets the line's end Y.
            Assert.Equal(4.0, ((DL_LineData)model.EntityContainer[1]).Y2);
        }

        [Fact]
        public void DecodeString_KeepsNonAsciiLayerNames()
        {
            string content = string.Join("\n", new[]
            {
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "Épave Nord", "10", "1.0", "20", "2.0", "11", "3.0", "21", "4.0",
                "0", "ENDSEC", "0", "EOF",
            });

            DxfModel model = new DxfEngine().DecodeString(content);

            // Encoding.ASCII is not involved here; the string is decoded directly, so "É" comes
            // through unchanged.
            Assert.Equal("Épave Nord", Assert.Single(model.EntityContainer).Attributes.Layer);
        }
    }
}
