/*
 * Fills an Exporter and a Printer with the same small results table through their shared
 * PrinterExporterBase members, then checks the output. The exporter must write a UTF-16 delimited
 * file and must fail without creating one when the folder is missing. The printer's pages are
 * produced by calling its private print handlers directly with a bitmap's Graphics, and the pages
 * are counted.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using CydaLor;
using Xunit;

namespace Analyser.Tests
{
    public class PrintExportTests
    {
        public PrintExportTests()
        {
            Assert.NotNull(TestData.Root);
        }

        private static void AddResults(PrinterExporterBase document)
        {
            document.Title = "Results";
            document.ReportInfo = "Tray A";
            document.FooterText = "";
            document.Headers.Add(new ColumnInfo("Sample"));
            document.Headers.Add(new ColumnInfo("Conc"));
            document.AddLine("S1", "1.5");
            document.AddLine("S2", "2.25");
        }

        [Fact]
        public void ResultsAreExportedToADelimitedFile()
        {
            string path = Path.Combine(TestData.Root, "results.csv");
            var exporter = new Exporter(path, ExportDelimeter.Tab);
            AddResults(exporter);

            string error = null;
            Assert.Equal(PrinterResult.Success, exporter.Print(ref error));

            // The file is read as UTF-16 (Encoding.Unicode) and split on CRLF. The title and
            // report info take the first two lines, and each header or data row ends with a
            // trailing delimiter.
            string[] lines = File.ReadAllText(path, Encoding.Unicode).Split(new[] { "\r\n" }, System.StringSplitOptions.None);
            Assert.Equal("Results", lines[0]);
            Assert.Equal("Tray A", lines[1]);
            Assert.Contains("Sample\tConc\t", lines);
            Assert.Contains("S1\t1.5\t", lines);
            Assert.Contains("S2\t2.25\t", lines);
        }

        [Fact]
        public void ExportToAMissingFolderFails()
        {
            var exporter = new Exporter(Path.Combine(TestData.Root, "no such folder", "results.csv"), ExportDelimeter.Comma);
            AddResults(exporter);

            string error = null;
            // A missing folder gives Failure, and no file is left behind.
            Assert.Equal(PrinterResult.Failure, exporter.Print(ref error));
            Assert.False(File.Exists(Path.Combine(TestData.Root, "no such folder", "results.csv")));
        }

        [Fact]
        public void PrintDocumentIsBuiltPageByPage()
        {
            var printer = new Printer();
            AddResults(printer);
            // Two hundred extra rows make the table longer than one page.
            for (int i = 0; i < 200; i++)
            {
                printer.AddLine("Row" + i, i.ToString());
            }

            // The pages of the document the print dialogs use, drawn on a bitmap as a printer
            // driver would (Mono refuses PrintDocument.Print with no printer installed).
            var document = (PrintDocument)typeof(Printer).GetField("m_printDoc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(printer);
            // The handlers are found by name through reflection, so renaming the private members
            // of Printer breaks this test.
            MethodInfo beginPrint = typeof(Printer).GetMethod("printDoc_BeginPrint", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo printPage = typeof(Printer).GetMethod("printDoc_PrintPage", BindingFlags.NonPublic | BindingFlags.Instance);
            // BeginPrint runs once before the first page, as the print system would call it.
            beginPrint.Invoke(printer, new object[] { document, new PrintEventArgs() });

            int pages = 0;
            using (var bitmap = new Bitmap(850, 1100))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                PrintPageEventArgs page;
                do
                {
                    // Each page gets fresh event args, because the handler reports HasMorePages
                    // through the args it is given. The margins run from 50 to 800 across and 50
                    // to 1050 down the 850 by 1100 page.
                    page = new PrintPageEventArgs(graphics, new Rectangle(50, 50, 750, 1000), new Rectangle(0, 0, 850, 1100), null);
                    printPage.Invoke(printer, new object[] { document, page });
                    pages++;
                } while (page.HasMorePages && pages < 50);
            }

            // The loop stops at 50 pages at most, so a count from 2 to 49 shows the document ended
            // by itself and needed more than one page.
            Assert.InRange(pages, 2, 49);
        }
    }
}
