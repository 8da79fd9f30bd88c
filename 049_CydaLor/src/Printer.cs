using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using SyviRix;


namespace CydaLor
{
    /// <summary>
    /// Helper class to print the data. Takes a object of PrinterExporterBase
    /// type containing the source data to be printed.
    /// </summary>
    public class Printer : PrinterExporterBase
    {
        PrintDocument m_printDoc;
        PrintPreviewDialog m_printPreviewDlg;
        PageSetupDialog m_pageSetupDlg;

        //set as member so it can be re-used in the printDoc_PrintPage
        //and PrintSection methods
        int m_currRow;
        int m_currSection;

        /// <summary>
        /// One width per column of the current section; filled by CalculateColumnWidths and indexed
        /// by column position in both headers and rows.
        /// </summary>
        double[] m_lstColWidths;
        //set when colWidths are calculated
        bool m_colWidthsCalculated;
        double m_columnGap = 5;
        /// <summary>
        /// Both line heights are taken from the most recent width calculation; m_normalLineHeight
        /// only grows, so it holds the tallest row text seen so far.
        /// </summary>
        double m_headerLineHeight;
        double m_normalLineHeight;

        //allow moving the printing cursor to an x,y location
        //so its easy to print anywhere in the document
        //if these are set the cursor should locate at this
        //location for further printing operations
        double m_printX;
        double m_printY;
        int m_pageCount;
        int m_pageNo;
        // to concentrate the starting and ending point of parsing
        double m_dPrintY_BodyStart;
        double m_dPrintY_BodyEnd;

        /// <summary>
        /// Shared by every DrawString call; each caller sets Alignment before drawing because the
        /// previous call leaves its own value behind.
        /// </summary>
        StringFormat m_stringFormat = new StringFormat();

        //repots related fonts
        Font reportTitleFont = new Font("Arial", 12, FontStyle.Bold);
        Font headerFont = new Font("Arial", 10);
        Font normalFont = new Font("Arial", 8);
        Font m_footerFont = new Font("Arial", 7.5F);

        //print related brush
        Brush m_printBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Printer()
        {
            m_printDoc = new PrintDocument();
            m_printDoc.BeginPrint += new PrintEventHandler(printDoc_BeginPrint);
            m_printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);
            m_printDoc.EndPrint += new PrintEventHandler(printDoc_EndPrint);


            m_pageSetupDlg = new PageSetupDialog();
            m_pageSetupDlg.Document = m_printDoc;

            m_printPreviewDlg = new PrintPreviewDialog();
            m_printPreviewDlg.Document = m_printDoc;
        }

        /// <summary>
        /// Override of the base class PrinterExporterBase::Print
        /// to print contents of the base class.
        /// Called to print the aggregated data.
        /// </summary>
        /// <param name="strErrMsg">String containing the error message on failure</param>
        /// <returns>One of the members of PrinterResult enum to signify the result.</returns>
        public override PrinterResult Print(ref string strErrMsg)
        {
            strErrMsg = string.Empty;

            try
            {
                // Margins are in hundredths of an inch, so 50 sets half an inch on the left and
                // right before the dialog lets the user change them.
                m_pageSetupDlg.Document.DefaultPageSettings.Margins.Left = 50;
                m_pageSetupDlg.Document.DefaultPageSettings.Margins.Right = 50;
                if (m_pageSetupDlg.ShowDialog() == DialogResult.OK)
                {
                    // Zero marks the counting pass; printDoc_PrintPage stores the final page
                    // number here when that pass ends.
                    m_pageCount = 0;
                    //calculate the no of pages
                    //set printcontroller to PreviewPrintController
                    //to prevent actual printing
                    try
                    {
                        PrintController printController = m_printDoc.PrintController;
                        // The preview controller renders pages to images without sending them to
                        // the printer, so this pass only fills m_pageCount.
                        m_printDoc.PrintController = new PreviewPrintController();
                        m_printDoc.Print();
                        m_printDoc.PrintController = printController;

                        // BeginPrint resets the row, section and page state, so this pass starts
                        // from page 1 with m_pageCount now known.
                        m_printDoc.Print();
                    }
                    catch
                    {
                        // If either pass throws, printing is retried once with the standard
                        // controller; by then m_pageCount may still be zero.
                        m_printDoc.PrintController = new StandardPrintController();
                        m_printDoc.Print();
                    }
                }
                else
                {
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_CANCEL");
                    return PrinterResult.Cancel;
                }
            }
            catch (Exception exp)
            {
                strErrMsg = exp.Message;
                return PrinterResult.Failure;   
            }
            return PrinterResult.Success;
        }

        /// <summary>
        /// Previews the print object printDoc to the screen.
        /// The printDoc variable is a member variable setup in
        /// the constructor.
        /// </summary>
        /// <returns>True on success and false otherwise</returns>
        public bool Preview()
        {
            // The preview shares m_printDoc, so its page count is whatever the last Print call
            // left in m_pageCount.
            m_printPreviewDlg.ShowDialog();
            return true;
        }

        /// <summary>
        /// Called when the printing ends.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void printDoc_EndPrint(object sender, PrintEventArgs e)
        {

        }

        /// <summary>
        /// Prints after the printing begins at printDoc_BeginPrint call.
        /// The printing actual happens in this method by parsing the contents
        /// of the Sections and printing to the printDoc object.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Print event being sent.</param>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            m_printY = e.MarginBounds.Top;
            m_printX = e.MarginBounds.Left;

            // printing variable declaration
            SizeF size = new SizeF(0, 0);
            RectangleF printRect_SingleItem;
            string strPage_PrappedOn="";

            // printing

            if (FooterText != "")
            {
                strPage_PrappedOn = FooterText;

                size = e.Graphics.MeasureString(strPage_PrappedOn, m_footerFont);
            }

            // Reserves room at the bottom for one normal line, the 3-unit gap under the separator
            // and the footer text height. The line height is whatever the previous section
            // calculation left, and is zero on the very first page.
            m_dPrintY_BodyEnd = e.MarginBounds.Bottom - m_normalLineHeight - 3 - size.Height;

            if (Title != "")
            {
                Font titleFont;

                // Page 1 shows the title centred in the large font; later pages repeat it
                // left-aligned in the small footer font as a running header.
                if (m_pageNo == 1)
                {
                    titleFont = reportTitleFont;
                    m_stringFormat.Alignment = StringAlignment.Center;
                }
                // if not the first page use the small footer font
                else
                {
                    titleFont = m_footerFont;
                    m_stringFormat.Alignment = StringAlignment.Near;
                }

                string strTitle = Title;

                size = e.Graphics.MeasureString(strTitle, titleFont);
                printRect_SingleItem = new RectangleF(e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right - e.MarginBounds.Left, size.Height);
                e.Graphics.DrawString(strTitle, titleFont, m_printBrush, printRect_SingleItem, m_stringFormat);

                m_printY = m_printY + size.Height + 4;
                e.Graphics.DrawLine(new Pen(m_printBrush), e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right, (float)m_printY);
                m_printY += 10;
            }

            if (m_pageNo == 1)
            {
                string strReportInfo = ReportInfo;
                e.Graphics.DrawString(strReportInfo, headerFont, m_printBrush, (float)m_printX, (float)m_printY);

                size = e.Graphics.MeasureString( strReportInfo, headerFont);
                m_printY = m_printY + size.Height + 4;
            }
            // Sections start here; PrintSection uses this to decide whether a separator is needed
            // and where the 70% threshold lies.
            m_dPrintY_BodyStart = m_printY;

            //m_currRow and m_currSection are member vars to keep track of
            //from where the printing should start from. Fresh printing
            //should start at row 0, and section 0
            // print each section
            while (m_currSection < Sections.Count)
            {
                PrinterExporterSection section = Sections[m_currSection];

                // Print the SectionHeader which contains the Image Fields
                if (PrintSection(m_currSection, e))
                {
                    //once the section has finished printing then reset the printing
                    //parameters like the row and section to 0 and increment to next section
                    if (m_currRow >= section.Lines.Count)
                    {
                        m_currRow = 0;
                        m_currSection++;
                        m_colWidthsCalculated = false;

                        //if this check is not provided a new page will be generated
                        //even if there is enough space
                        if (m_printY + m_normalLineHeight < m_dPrintY_BodyEnd)
                        {
                            continue;
                        }                        
                    }
                }
                // Has more pages only when the section has more line to print or more section to print
                e.HasMorePages = (m_currSection < Sections.Count);
                break;
            }

            //set the cursor to the end of the body and print the separator line
            m_printX = e.MarginBounds.Left;
            // The separator and footer sit at the fixed body end, not right under the last printed
            // row, so they line up on every page.
            m_printY = m_dPrintY_BodyEnd;
            e.Graphics.DrawLine(new Pen(m_printBrush), e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right, (float)m_printY);
            m_printY += 3;


            if (strPage_PrappedOn != "")
            {
                strPage_PrappedOn = FooterText;
                size = e.Graphics.MeasureString(strPage_PrappedOn, m_footerFont);
                m_stringFormat.Alignment = StringAlignment.Near;
                printRect_SingleItem = new RectangleF(e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right - e.MarginBounds.Left, size.Height);
                e.Graphics.DrawString(strPage_PrappedOn, m_footerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
                if (IncludeOperator == true)
                {
                    // Operator: __________
                    m_stringFormat.Alignment = StringAlignment.Far;
                    e.Graphics.DrawString(LocalizedStrings.GetLocalizedString("IDS_PRINT_OPERATOR") + " __________ ", m_footerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
                }
                m_printY = m_printY + printRect_SingleItem.Height;             
            }

            // This text is built but not drawn; the page line below is assembled from separate
            // parts.
            string strPage = LocalizedStrings.GetLocalizedString("IDS_PAGE") + " " + m_pageNo.ToString() + " " + LocalizedStrings.GetLocalizedString("IDS_PRINTED_ON") + " " + System.DateTime.Now.ToString("yyyy/MM/dd   ") + System.DateTime.Now.ToShortTimeString();

            size = e.Graphics.MeasureString(strPage, m_footerFont);

            printRect_SingleItem = new RectangleF(e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right - e.MarginBounds.Left, size.Height);
            if (!string.IsNullOrEmpty(SupportingInfo))
            {
                m_stringFormat.Alignment = StringAlignment.Near;
                e.Graphics.DrawString(SupportingInfo, m_footerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
            }
            m_stringFormat.Alignment = StringAlignment.Far;
            e.Graphics.DrawString(" " + LocalizedStrings.GetLocalizedString("IDS_PRINTED_ON") + " " + System.DateTime.Now.ToString("yyyy/MM/dd"), m_footerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
            m_stringFormat.Alignment = StringAlignment.Center;
            // On the counting pass m_pageCount is still zero, so this reads "of 0"; only the
            // second pass shows the real total.
            e.Graphics.DrawString(LocalizedStrings.GetLocalizedString("IDS_PAGE") + " " + m_pageNo.ToString() + " " + LocalizedStrings.GetLocalizedString("IDS_OF") + " " + m_pageCount.ToString(), m_footerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
            m_printY += m_headerLineHeight;

            if (e.HasMorePages)
            {
                m_pageNo++;

            }
            else
            {
                // setting the m_pageCount variable. Printing will only be done once somewhere after this block.
                // so that all the page number in footer can be displayed correctly. 

                if (m_pageCount == 0)
                {
                    m_pageCount = m_pageNo;
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Core method to do the actual printing of the data
        /// being sent to it in the param sectionIndex.
        /// </summary>
        /// <param name="sectionIndex">Int containing the section to print</param>
        /// <param name="e">Object containg the print event arguments</param>
        /// <returns>True on success and false otherwise</returns>
        private bool PrintSection(int sectionIndex, PrintPageEventArgs e)
         {
            // from given index, get the section
            PrinterExporterSection section = Sections[sectionIndex];

            // calculate the height of print which consists of the header and the remaining lines.
            var dHeight = m_headerLineHeight + 
                (m_normalLineHeight * (section.Lines.Count - m_currRow));

            // Threshold at 70% of the body height. Below it, a section starts even if it must be
            // split; above it, the section waits for the next page unless all its remaining rows
            // fit, and a section that has not started never begins there.
            double dBorderLine = m_dPrintY_BodyStart + (m_dPrintY_BodyEnd - m_dPrintY_BodyStart) * 0.7;
            if (((m_printY > dBorderLine) && (m_dPrintY_BodyEnd < m_printY + dHeight)) || (m_currRow <= 0 && m_printY > dBorderLine))
            {
                return false;
            }

            // print the line between sections
            if (sectionIndex > 0 && m_printY > m_dPrintY_BodyStart)
            {
                m_printX = e.MarginBounds.Left;
                e.Graphics.DrawLine(new Pen(m_printBrush), e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right, (float)m_printY);
                m_printY += 5;
            }

            m_printX = e.MarginBounds.Left;
            // index for header - compare with m_lstColwidth
            int index = 0;

            //print the header
            if (section.SectionHeader != "" && !m_colWidthsCalculated)
            {
                m_stringFormat.Alignment = StringAlignment.Near;
                string headerStr = section.SectionHeader;
                var size = e.Graphics.MeasureString(headerStr, headerFont);
                var printRect_SingleItem = new RectangleF(e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right - e.MarginBounds.Left, size.Height);
                e.Graphics.DrawString(headerStr, headerFont, m_printBrush, printRect_SingleItem, m_stringFormat);
                m_printY = m_printY + size.Height + 4;
                if (section.ImageFields.Count > 0 || section.Headers.Count > 0 || section.Lines.Count > 0)
                {
                    e.Graphics.DrawLine(new Pen(m_printBrush), e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right, (float)m_printY);
                    m_printY += 10;
                }
                else
                {
                    // A header-only section counts as fully printed, because it has no rows left
                    // to print.
                    return true;
                }
            }

            if (!m_colWidthsCalculated)
            {
                CalculateColumnWidths(section, e);

              }

              ////////////////////////////////////////////////////////////////
              // Print images

            for (int imageIndex = 0; imageIndex < section.ImageFields.Count; imageIndex++)
              {
                ImageField field = section.ImageFields[imageIndex];

                // Works on a copy so rotation does not alter the caller's bitmap.
                Bitmap bitmap = (Bitmap)field.Bitmap.Clone();

                // AutoFit rotates by 270 degrees when the image's shape (wider or taller) does not
                // match the shape of the space left on the page, so the image uses more of that
                // space.
                if (field.Orientation == ImageOrientation.AutoFit)
                {
                    if (((double)bitmap.Width / (double)bitmap.Height >= 1) &&
                        ((((double)e.MarginBounds.Right - (double)e.MarginBounds.Left - 5) / 
                        (e.MarginBounds.Bottom - 3 * m_normalLineHeight - 5 - m_printY)) < 1)
                        ||
                        ((((double)bitmap.Width / (double)bitmap.Height) < 1) &&
                        (((double)e.MarginBounds.Right - (double)e.MarginBounds.Left - 5) /
                        (e.MarginBounds.Bottom - 3 * m_normalLineHeight - 5 - m_printY)) >= 1))
                    {
                        // if image size is landscape mode
                        bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
                    }
                }

                // An image already drawn on an earlier page is skipped when the section continues,
                // so it is not printed twice.
                if (field.Processed == false)
                {
                  float width = bitmap.Width;
                  float height = bitmap.Height;
                  // Scale to the margin width less 5 first. If the result is too tall for the
                  // space above three reserved lines, scale to that height instead. Example: a
                  // 1000x500 image on a 700-wide area gives ratio 0.695 and a height of about 347.
                  float RatioHeight = (float)(e.MarginBounds.Right - e.MarginBounds.Left - 5) / (float)bitmap.Width;
                  width = e.MarginBounds.Right - e.MarginBounds.Left - 5;
                  height = bitmap.Height * RatioHeight;
                  var RemainHeight = e.MarginBounds.Bottom - 3 * m_normalLineHeight - 5 - m_printY;
                  if (height > RemainHeight)
                  {
                      height = (float)RemainHeight;
                      RatioHeight = height / bitmap.Height;
                      width = bitmap.Width * RatioHeight;
                  }

                // Centres the image within the margin bounds, starting from MarginBounds.Left.
                float x = e.MarginBounds.Left + (e.MarginBounds.Right - e.MarginBounds.Left) / 2 - width / 2;

                  RectangleF rectImage = new RectangleF(0, 0, bitmap.Width, bitmap.Height);
                  RectangleF rectPrint = new RectangleF(x, (float)m_printY, width, height);
                    //Check Page Bottom
                  if (rectPrint.Bottom > (e.PageBounds.Bottom - 3 * m_normalLineHeight - 5))
                  {
                      return false;
                  }
                  else
                  {
                    e.Graphics.DrawImage(bitmap, rectPrint, rectImage, System.Drawing.GraphicsUnit.Pixel);

                      m_printY = m_printY + height + 2;

                      // print subNote
                      if (field.SubNote != "" )
                      {
                        var sizeSubnote = e.Graphics.MeasureString(field.SubNote, m_footerFont);
                        var rectString = new RectangleF(e.MarginBounds.Left, (float)m_printY, e.MarginBounds.Right - e.MarginBounds.Left, sizeSubnote.Height);
                        m_stringFormat.Alignment = StringAlignment.Center;
                        e.Graphics.DrawString(field.SubNote, m_footerFont, m_printBrush, rectString, m_stringFormat);
                        m_printY = m_printY + sizeSubnote.Height + 2;
                      }

                      // The last image is followed by a 10-unit gap. Earlier images get 350 units
                      // when they are the first or the page is landscape, and 70 units otherwise,
                      // on top of their own height.
                      if (imageIndex == section.ImageFields.Count - 1)
                      {
                          m_printY += 10;
                      }
                      else if (imageIndex == 0 || e.PageSettings.Landscape)
                      {
                          m_printY += 350;
                      }
                      else
                      {
                          m_printY += 70;
                      }

                      field.Processed = true;
                  }
                }

                // if (m_printY (remained 'm_Y' height) > height of first paper(e.PageBounds.Top + e.PageBounds.Bottom) * 0.7)
                // and height of paper - (normalHeight(the height of line which will be printed with text inside) * 3 + 10) is less than printY + m_headerLineHeight(height of line under which text will be printed) + m_normalLineHeight * (row * column)
                if (m_printY > (e.PageBounds.Top + e.PageBounds.Bottom) * 0.7)
                {
                    if (e.PageBounds.Bottom - 3 * m_normalLineHeight - 10 < m_printY + m_headerLineHeight + m_normalLineHeight * (section.Lines.Count - m_currRow))
                    {
                        return false;
                    }
                }
              }

            if (m_printY > (e.PageBounds.Top + e.PageBounds.Bottom) * 0.7)
            {
                if (e.PageBounds.Bottom - 3 * m_normalLineHeight - 10 < m_printY + m_headerLineHeight + m_normalLineHeight * (section.Lines.Count - m_currRow))
                {
                    return false;
                }
            }

            // end of printing images

            ////////////////////////////////////////////////////////////////
            


            // print column header
            if (section.Headers.Count > 0)
            {
              bool hasHeader = false;
              foreach (ColumnInfo column in section.Headers)
              {
                if (column.Header != "")
                {
                  e.Graphics.DrawString(column.Header, headerFont, m_printBrush, (float)m_printX, (float)m_printY);
                  hasHeader = true;
                }

                // Columns advance even for an empty caption, so positions stay aligned with the
                // row cells.
                m_printX += m_columnGap + m_lstColWidths[index++];
              }
              m_printY += m_headerLineHeight; 

              // draw header underline
              if (hasHeader && section.Lines.Count > 0)
              {
                e.Graphics.DrawLine(new Pen(m_printBrush), (float)e.MarginBounds.Left, (float)m_printY, (float)e.MarginBounds.Right, (float)m_printY);
                m_printY = m_printY + 3;
              }
            }

            // Rows stop one line earlier than the bottom margin minus three lines, leaving room
            // for the footer block; m_currRow records where the next page resumes.
            while (((m_printY + m_normalLineHeight) < (e.MarginBounds.Bottom - 3 * m_normalLineHeight - 3)) &&
         (m_currRow < section.Lines.Count))
            {
                List<string> values = section.Lines[m_currRow];
                m_printX = e.MarginBounds.Left;

                for (int i = 0; i < values.Count; i++)
                {
                    string strPrintData = values[i];
                    m_stringFormat.Alignment = StringAlignment.Near;
                    // Cells beyond the defined headers are left-aligned; widths still come from
                    // m_lstColWidths, which covers the widest row.
                    if (i < section.Headers.Count)
                    {
                      m_stringFormat.Alignment = section.Headers[i].Alignment;
                    }
                    RectangleF printRect = new RectangleF((float)m_printX, (float)m_printY, (float)m_lstColWidths[i], (float)m_normalLineHeight);
                    e.Graphics.DrawString(strPrintData, normalFont, m_printBrush, printRect, m_stringFormat);
                    m_printX += m_columnGap + m_lstColWidths[i];
                }

                // Reset to zero, not to the margin; the next row sets the left margin again before
                // drawing.
                m_printX = 0;
                m_printY += m_normalLineHeight;
                 //incrementing the member variable to keep track of
                 //the current row
                  m_currRow++;
            }

            return true;
        }

        /// <summary>
        /// Initializes the print.
        /// Called just before when the printing begins.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Print event being sent.</param>
        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            m_currRow = 0;
            m_currSection = 0;
            m_colWidthsCalculated = false;
            m_printX = 0;
            m_printY = 0;
            m_pageNo = 1;

            for (int i = 0; i < Sections.Count; i++)
            {
                for (int j = 0; j < Sections[i].ImageFields.Count; j++)
                {
                    // Clears the drawn flags left by an earlier pass so every image prints again
                    // in this job.
                    Sections[i].ImageFields[j].Processed = false;
                }
            }

        }

        /// <summary>
        /// Calculates the width of the columns. Uses the string values in
        /// ColumnInfo::Header to calculate the column widths.
        /// </summary>
        /// <param name="section">Section containing the header and linese data</param>
        /// <param name="e">Object containing the PrintPageEventArgs</param>
        private void CalculateColumnWidths(PrinterExporterSection section, PrintPageEventArgs e)
        {
            string stringData = "";
            double temp = 0;
            int tempCount = 0;
            int columnCount = section.Headers.Count;
            foreach (List<string> items in section.Lines)
            {
                columnCount = Math.Max(columnCount, items.Count);
            }
            m_lstColWidths = new double[columnCount];

            foreach (ColumnInfo header in section.Headers)
            {
                var sizeHeader = e.Graphics.MeasureString(header.Header, headerFont);

                temp = sizeHeader.Width;
                // Takes the header height from the last caption measured; with no headers, the
                // value from the previous section is kept.
                m_headerLineHeight = sizeHeader.Height;
                m_lstColWidths[tempCount] = temp;

                tempCount++;
            }
            foreach (List<string> items in section.Lines)
            {
                for (int j = 0; j < items.Count; j++)
                {
                    stringData = items[j];

                    var sizeEach = e.Graphics.MeasureString(stringData, normalFont);
                    temp = sizeEach.Width;
                    if (temp > m_lstColWidths[j])
                        m_lstColWidths[j] = temp;
                    if (m_normalLineHeight < sizeEach.Height)
                    {
                        m_normalLineHeight = sizeEach.Height;
                    }
                }
            }
            m_colWidthsCalculated = true;
        }
    }
}
