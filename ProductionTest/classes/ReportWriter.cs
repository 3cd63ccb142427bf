using System;
using System.Collections.Generic;
using iTextSharp;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;
using ProductionTest.Properties;


namespace ProductionTest.classes
{
    /// <summary>
    /// ReportWriter
    /// </summary>
    ///
    /// Functions -
    ///     contains the document header which is printed on each page
    ///     contains the results which are printed sequentially
    ///
    public class ReportWriter
    {
        /// <summary>
        /// Values printed in the report header and equipment table; the struct is copied into the
        /// header handler when the report opens, so later changes to a caller's copy do not reach
        /// the printed header.
        /// </summary>
        public struct TestData
        {
            public string dutPartNumber, dutSerialNumber;
            public List<TestOpEquipment> testEquipment;
            public string testerName, procedureName;
            public List<string> paths;
        }

        private Document myDoc;
        private iTextSharp.text.Font myFont;       //!< default font
        private PdfPTable myResults;            //!< the report table
        private string myFileName;              //!< the report name
        private FileStream myStream;            //!< the report file
        private TestData myTestData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">the file name to be written to</param>
        public ReportWriter(string fileName)
        {
            // The single-argument form leaves every header field null, so the header cells for
            // procedure, part, operator and serial are built from null text.
            myTestData.dutSerialNumber  = null;
            myTestData.dutPartNumber    = null;
            myTestData.testerName       = null;
            myTestData.testEquipment    = null;
            myTestData.procedureName    = null;
            // Only the path list is allocated here, so SaveDirectories is never null for this
            // constructor.
            myTestData.paths            = new List<string>();
            OpenReport(fileName, null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fileName">the file name to be written to</param>
        /// <param name="title">report title</param>
        /// <param name="testData">data printed in the report header</param>
        public ReportWriter(string fileName, string title, TestData testData)
        {
            // Copied before OpenReport because the header handler takes its own copy of this data
            // while the document is being opened.
            myTestData = testData;
            OpenReport(fileName, title);
        }

        /// <summary>
        /// assist in opening file and setting metadata
        /// </summary>
        /// <param name="fileName">file path</param>
        /// <param name="title">file title</param>
        private void OpenReport(string fileName, string title)
        {
            myDoc = null;
            if (fileName == null)
                throw new System.Exception("ReportWriter() expects a file name");

            // Stays null until the document opens without error, so FilePath reads null after a
            // failed open.
            myFileName = null;
            myStream = null;
            try
            {
                myDoc = new Document(PageSize.Letter);
                myFont = new iTextSharp.text.Font(iTextSharp.text.Font.TIMES_ROMAN, 10);

                // setup the event handlers
                myStream = new FileStream(fileName, FileMode.Create);
                PdfWriter writer = PdfWriter.GetInstance(myDoc, myStream);
                HeaderEvent header = new HeaderEvent();
                header.ProcedureNum = myTestData.procedureName;
                header.TestData = myTestData;
                header.Font = myFont;
                // The first page opening starts the results table, so this subscription must exist
                // before Open is called.
                header.OnNewPage += new HeaderEvent.EventHandler(writer_OnNewPage);
                // Page events fire once the document opens, and the handler writes the header on
                // every new page.
                writer.PageEvent = header; // the over-ride in the header handles the output

                // metadata
                if (title != null)
                    myDoc.AddTitle(title);

                if (myTestData.testerName != null)
                    myDoc.AddAuthor(myTestData.testerName);

                myDoc.AddCreationDate();
                // Metadata has to be added before Open; the document ignores it afterwards.
                myDoc.AddCreator("Example Labs ECM Tester");

                // Opening starts page one, which fires OnStartPage and so builds the header, the
                // equipment list and the results table.
                myDoc.Open(); // start the document
            }
            catch (System.Exception ex)
            {
                // The file is released before the error goes on.
                if (myStream != null)
                    myStream.Close();
                // Rewrapping keeps only the message; the original exception type and stack trace
                // are lost.
                throw new System.Exception("ReportWriter(): " + ex.Message);
            }

            myFileName = fileName;
        }

        /// <summary>
        /// Starts the results table when the first page is opened.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void writer_OnNewPage(object sender, EventArgs e)
        {
            // Raised only from the first page's start event, so a single results table holds every
            // result of the report.
            StartResultsTable(sender as Document);
        }

        /// <summary>
        /// Deconstructor
        /// </summary>
        ~ReportWriter()
        {
            // Runs on the finalizer thread; CloseReport swallows every exception so the finalizer
            // never throws.
            CloseReport(); // if for some reason the object is brutally collected.
        }

        /// <summary>
        /// closes the report document
        /// </summary>
        /// <returns>0, or 1 when the table could not be added or the document not closed</returns>
        public int CloseReport()
        {
            int ret = 0;
            try
            {
                // The document field is not cleared after closing, so a second call tries to add
                // the table and close again; that failure is caught and returns 1.
                if (myDoc != null)
                {
                    // The table is added to the document only here, so rows written by WriteResult
                    // stay in memory until the report is closed.
                    EndResultsTable(myDoc);
                    myDoc.Close();
                    myFileName = null;
                }
            }
            catch
            {
                // The file is released even when its last bytes cannot be written.
                ret = 1;
                try { myStream.Close(); } catch { }
            }
            return ret;
        }

        /// <summary>
        /// getter for the file path
        /// </summary>
        public string FilePath
        {
            get { return myFileName; }
        }

        public List<string> SaveDirectories
        {
            get { return myTestData.paths; }
        }

        /// <summary>
        /// setter or getter for the current font
        /// </summary>
        public iTextSharp.text.Font FontType
        {
            set { myFont = value; }
            get { return myFont; }
        }

        public string ProcedureNumber
        {
            get { return myTestData.procedureName; }
            set { myTestData.procedureName = value; }
        }

        /// <summary>
        /// writes the result into a pdf table
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public int WriteResult(TestOpReportItem result)
        {
            int ret = 0;
            if (myResults != null)
            {
                // The item builds its Items strings during Run, so they are read only after this
                // call.
                result.Run(this); // let the operator build its output
                // Returns 1 when no table exists yet or the item produced no output; 0 means the
                // cells were queued.
                if (result.Items == null)
                    return 1;
                PdfPCell cell = new PdfPCell();
                cell.Border = Rectangle.BOX;
                cell.Padding = 5;
                cell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
                cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                cell.BorderWidth = 1;

                PdfPCell newCell;
                Font font = new Font(myFont);
                font.Size = 6;
                // Each string fills one cell of the six-column table, so six items make one row;
                // other counts spill into the next row.
                for (int jj = 0; jj < result.Items.Length; ++jj)    // for each bit of test output
                {
                    // handle the color, too crazy with it
                    if (result.IsValid == TestOpReportItem.ReportStatus.FAIL)
                        font.SetColor(255, 0, 0);
                    else
                        font.SetColor(0, 0, 0);
                    // A fresh copy of the template cell per entry, so changing the phrase does not
                    // alter earlier cells.
                    newCell = new PdfPCell(cell);
                    newCell.Phrase = new Phrase(result.Items[jj], font);
                    myResults.AddCell(newCell);
                }
            }
            else
                ret = 1;
                
            return ret;
        }

        /// <summary>
        /// starts the results table
        /// </summary>
        /// <param name="myDoc"></param>
        private void StartResultsTable(Document myDoc)
        {
            // big ass table
            myResults = new PdfPTable(6);
            myResults.HorizontalAlignment = Element.ALIGN_CENTER;
            myResults.WidthPercentage = 100;
            // Relative widths that sum to 100, so the step column takes 10% and the test name 30%.
            int[] widths = { 10, 30, 15, 15, 15, 15 };
            myResults.SetWidths(widths);

            myResults.DefaultCell.Border = Rectangle.NO_BORDER;
            myResults.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
        
            // do header
            PdfPCell cell = new PdfPCell();
            cell.Border = Rectangle.BOX;
            cell.Padding = 5;
            cell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
            cell.BorderWidth = 1;
            cell.BorderWidthBottom = 2;
            cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;

            Font font = new Font(myFont);
            font.SetStyle(Font.BOLD);
            font.Size = 6;

            // add headers
            PdfPCell newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("STEP", font);
            myResults.AddCell(newCell);
            newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("TEST/PROCEDURE", font);
            myResults.AddCell(newCell);
            newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("UNIT", font);
            myResults.AddCell(newCell);
            newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("EXPECTED", font);
            myResults.AddCell(newCell);
            newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("ACTUAL", font);
            myResults.AddCell(newCell);
            newCell = new PdfPCell(cell);
            newCell.Phrase = new Phrase("RESULT", font);
            myResults.AddCell(newCell);

            // reset this row everytime!
            myResults.HeaderRows = 1;
        }

        private void EndResultsTable(Document myDoc)
        {
            // Null when the document never opened a first page, so there is nothing to flush.
            if (myResults != null)
                myDoc.Add(myResults);
        }

        /// <summary>
        /// writes a string line
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public int WriteLine(string line)
        {
            int ret = 0;
            if (myDoc != null)
            {
                Paragraph myPara = new Paragraph(line, myFont);
                myDoc.Add(myPara);
            }
            else
                ret = 1;
            return ret;
        }


        /// <summary>
        /// HeaderEvent
        /// </summary>
        ///
        /// Functions -
        ///     contains the event for writing the doc header
        ///
        private class HeaderEvent : PdfPageEventHelper
        {
            private iTextSharp.text.Font myFont;
            private TestData myTestData;
            public delegate void EventHandler(object sender, EventArgs e);
            protected EventHandler startResultsDelegate;
            protected EventHandler endResultsDelegate;

            /// <summary>
            /// construct the header on each page open
            /// </summary>
            /// <param name="writer"></param>
            /// <param name="document"></param>
            public override void OnStartPage(PdfWriter writer, Document document)
            {
                base.OnStartPage(writer, document);
                AddHeader(document);
                // PageNumber is 1 while the first page is starting, so the equipment list and the
                // table start happen only once.
                if (document.PageNumber <= 1) // only write on the 1st page
                {
                    WriteTestEquipment(document);
                    if (startResultsDelegate != null)
                        startResultsDelegate(document, null);
                }
            }

            /// <summary>
            /// No handler is subscribed to OnPageDone in this file, so this only calls the base
            /// method.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);
                if (endResultsDelegate != null)
                    endResultsDelegate(document, null);
            }

            public event EventHandler OnNewPage
            {
                add { startResultsDelegate += value; }
                remove { startResultsDelegate -= value; }
            }

            public event EventHandler OnPageDone
            {
                add { endResultsDelegate += value; }
                remove { endResultsDelegate -= value; }
            }

            /// <summary>
            /// setter/getter for the font display
            /// </summary>
            public iTextSharp.text.Font Font
            {
                // A copy, so the header's font sizes do not change the writer's default font.
                set { myFont = new iTextSharp.text.Font(value); }
                get { return myFont; }
            }

            public string ProcedureNum
            {
                get { return myTestData.procedureName; }
                set { myTestData.procedureName = value; }
            }

            public TestData TestData
            {
                set { myTestData = value; }
                get { return myTestData; }
            }

            /// <summary>
            /// dump the standard report header
            /// </summary>
            /// <param name="myDoc"></param>
            private void AddHeader(Document myDoc)
            {
                // The logo is converted to a PDF image on every page because the header is rebuilt
                // for each one.
                System.Drawing.Image picture = Resources.logo_tagline;
                MemoryStream png = new MemoryStream();
                picture.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                picture.Dispose();
                Image pdfImg = Image.GetInstance(png.ToArray());
                // Scaled to 1% of its native size to fit the header cell.
                pdfImg.ScalePercent(1F);

                // single table to hold all the columns
                PdfPTable results = new PdfPTable(5);
                results.HorizontalAlignment = Element.ALIGN_CENTER;
                results.WidthPercentage = 100;
                // Relative widths that sum to 80, so the logo column gets a quarter of the page
                // width.
                int[] widths = {20, 19, 19,12,10 };
                results.SetWidths(widths);
                results.DefaultCell.Border = Rectangle.NO_BORDER;
                results.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);

                // boring defaults
                PdfPCell cell = new PdfPCell();
                cell.Border = Rectangle.NO_BORDER;
                cell.Padding = 2;
                cell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
                cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;

                // the logo
                PdfPCell LogoCell = new PdfPCell(cell);
                LogoCell.Image = pdfImg;
                LogoCell.Rowspan = 4;
                LogoCell.Colspan = 1;
                LogoCell.Border = Rectangle.BOX;
                LogoCell.Padding = 1;
                results.AddCell(LogoCell);

                // the title cell
                myFont.Size = 14;
                LogoCell = new PdfPCell(cell);
                // A copy keeps 14 pt, as the font is set to 8 below before the table is drawn.
                LogoCell.Phrase = new Phrase("FINAL TEST REPORT", new iTextSharp.text.Font(myFont));
                LogoCell.Rowspan = 2;
                LogoCell.Colspan = 2;
                LogoCell.Border = Rectangle.BOX;

                results.AddCell(LogoCell);

                // spec number and page counter
                myFont.Size = 8;
                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Procedure #", myFont);
                LogoCell.Border = Rectangle.TOP_BORDER|Rectangle.LEFT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);
                
                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase(myTestData.procedureName, myFont);
                LogoCell.Border = Rectangle.TOP_BORDER|Rectangle.RIGHT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Test Date", myFont);
                LogoCell.Border = Rectangle.LEFT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase(DateTime.Now.ToShortDateString(),myFont);
                LogoCell.Border = Rectangle.RIGHT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                results.AddCell(LogoCell);


                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Part Number:", myFont);
                LogoCell.Border = Rectangle.LEFT_BORDER | Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase(myTestData.dutPartNumber, myFont);
                LogoCell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Operator", myFont);
                LogoCell.Border = Rectangle.LEFT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase(myTestData.testerName, myFont);
                LogoCell.Border = Rectangle.RIGHT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Serial Number:", myFont);
                LogoCell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase(myTestData.dutSerialNumber, myFont);
                LogoCell.Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                LogoCell.Phrase = new Phrase("Page",myFont);
                LogoCell.Border = Rectangle.BOTTOM_BORDER | Rectangle.LEFT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                results.AddCell(LogoCell);

                LogoCell = new PdfPCell(cell);
                // Taken at page start, so each page shows its own number; there is no total page
                // count.
                LogoCell.Phrase = new Phrase(myDoc.PageNumber.ToString(), myFont);
                LogoCell.Border = Rectangle.BOTTOM_BORDER | Rectangle.RIGHT_BORDER;
                LogoCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                results.AddCell(LogoCell);

                // print the header table
                myDoc.Add(results);
                
                // space the table
                myDoc.Add(new Paragraph("\n", myFont));
            }

            /// <summary>
            /// writes the pdf for displaying test equipment on the report
            /// </summary>
            /// <param name="myDoc"></param>
            private void WriteTestEquipment(Document myDoc)
            {
                // No equipment means no table and no spacer paragraph.
                if (myTestData.testEquipment == null || myTestData.testEquipment.Count == 0)
                    return;

                PdfPTable tools = new PdfPTable(2);
                tools.HorizontalAlignment = Element.ALIGN_CENTER;
                // Uses only 20% of the page width, so long part or serial numbers wrap inside
                // their cells.
                tools.WidthPercentage = 20;
                tools.DefaultCell.Border = Rectangle.NO_BORDER;
                tools.DefaultCell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);

                PdfPCell cell = new PdfPCell();
                cell.Border = Rectangle.NO_BORDER;
                cell.Padding = 1;
                cell.BorderColor = new iTextSharp.text.BaseColor(0, 0, 0);
                cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                cell.Border = Rectangle.BOX;
                Font myFont1 = new Font(myFont);
                myFont1.SetStyle(Font.BOLD);
                myFont1.Size = 6;
                Font myFont2 = new Font(myFont);
                myFont2.Size = 6;

                // table headers
                PdfPCell newCell = new PdfPCell(cell);
                newCell.Phrase = new Phrase("TEST EQUIPMENT", myFont1);
                newCell.Colspan = 2;
                tools.AddCell(newCell);

                // write the headers
                newCell = new PdfPCell(cell);
                newCell.Phrase = new Phrase("Part Number", myFont1);
                tools.AddCell(newCell);
                newCell = new PdfPCell(cell);
                newCell.Phrase = new Phrase("Serial Number", myFont1);
                tools.AddCell(newCell);

                // now for each operator write the information
                foreach (TestOpEquipment eq in myTestData.testEquipment)
                {
                    newCell = new PdfPCell(cell);
                    // Trim is called on each value, so a null part or serial number throws while
                    // the page is starting.
                    newCell.Phrase = new Phrase(eq.PartNumber.Trim(),myFont2);
                    tools.AddCell(newCell);
                    newCell = new PdfPCell(cell);
                    newCell.Phrase = new Phrase(eq.SerialNumber.Trim(), myFont2);
                    tools.AddCell(newCell);
                }

                myDoc.Add(tools);

                // space the table
                myDoc.Add(new Paragraph("\n", myFont));
            }
        }// HeaderEvent
    }// ReportWriter
}
