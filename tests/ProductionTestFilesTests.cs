/*
 * Tests the production tester's file readers and its PDF writer. Each test gets its own folder
 * from TempFolder, and Write creates files in it. TestReader loads a script, and its private queue
 * myTest is read by reflection to check what was queued. DutReader is checked for scripts resolved
 * relative to the .dut, for save and reload, and for bad lines. ReportWriter's PDF is checked by
 * pulling the drawn strings out of the page content with iTextSharp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using ProductionTest;
using ProductionTest.classes;
using Xunit;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// The production test's files: .test scripts, .dut files and the PDF report.
    /// </summary>
    public class ProductionTestFilesTests : TempFolder
    {
        static List<OperatorTypes> Queued(TestReader reader)
        {
            // This reads the private field by name, so renaming myTest breaks the helper.
            // Enumerating the queue does not dequeue anything.
            object queue = typeof(TestReader).GetField("myTest", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(reader);
            List<OperatorTypes> types = new List<OperatorTypes>();
            foreach (TestOperator op in (Queue<TestOperator>)queue)
            {
                types.Add(op.OpType);
            }
            return types;
        }

        [Fact]
        public void ScriptIsQueuedWithLoopsUnrolledAndLongWaitsSplit()
        {
            // The second argument is passed as null here.
            TestReader reader = new TestReader(Write("a.test",
                "NAME,Output check",
                "# comment",
                "PRINT,Starting",
                "WRITE,1,16,1,5",
                "LOOP,2,2,1",
                "READ,2,4096,1",
                "REPORT,2,4096,1.1,Voltage,V",
                "WAIT,12000",
                "CHECK,1,16,1,4,6"), null);

            Assert.Equal(TestReader.Errors.NONE, reader.LoadTest());
            Assert.Equal("Output check", reader.TestName);
            // NAME, the comment and LOOP add nothing to the queue. LOOP,2,2,1 repeats the READ and
            // REPORT lines twice, and WAIT,12000 is queued as three WAIT entries.
            Assert.Equal(new[] {
                OperatorTypes.PRINT, OperatorTypes.WRITE_REG,
                OperatorTypes.READ_REG, OperatorTypes.REPORT_ITEM, OperatorTypes.READ_REG, OperatorTypes.REPORT_ITEM,
                OperatorTypes.WAIT, OperatorTypes.WAIT, OperatorTypes.WAIT, OperatorTypes.CHECK_REG }, Queued(reader).ToArray());
        }

        [Fact]
        public void BadScriptLineIsReportedWithItsLineNumber()
        {
            // The word "low" stands where a number is expected in the CHECK line.
            TestReader reader = new TestReader(Write("bad.test", "NAME,Bad", "PRINT,ok", "CHECK,1,16,1,low,6"), null);
            string logged = null;
            // The message arrives as the event's sender, cast to LogMsg, and the test keeps only
            // its text.
            reader.LogHandler += (sender, e) => logged = ((CommonForms.DebugLog.LogMsg)sender).Message;

            Assert.Equal(TestReader.Errors.FILE_READ, reader.LoadTest());
            Assert.EndsWith("Line 3", logged);
            // TestName stays null after a failed load, even though the NAME line came before the
            // bad line.
            Assert.Null(reader.TestName);

            // The file can be written again after the load; a PRINT of only quotes has no message.
            reader = new TestReader(Write("bad.test", "NAME,Bad", "PRINT,\"\""), null);
            // Writing bad.test again requires the first reader to have released the file.
            reader.LogHandler += (sender, e) => logged = ((CommonForms.DebugLog.LogMsg)sender).Message;
            Assert.Equal(TestReader.Errors.FILE_READ, reader.LoadTest());
            Assert.EndsWith("Line 2", logged);
        }

        [Fact]
        public void DutFileLoadsTestsRelativeToItselfAndSavesBack()
        {
            // Scripts beside the .dut, in a folder under it and in a sibling folder.
            Directory.CreateDirectory(Path.Combine(dir, "dut", "sub"));
            Directory.CreateDirectory(Path.Combine(dir, "other"));
            // Write returns Path.Combine paths, and the first load must give back exactly these
            // paths.
            string[] scripts = { Write("dut/a.test", "NAME,A"), Write("dut/sub/b.test", "NAME,B"), Write("other/c.test", "NAME,C") };
            // The FILE entries are relative to the .dut's own folder: one beside it, one below it,
            // and one in a sibling folder through "..".
            string dutFile = Write("dut/board.dut",
                "DUT,SCR1000",
                "PROCEDURE,TP-100",
                "EQUIP,DMM-1,123",
                "PATH," + dir,
                "FILE,Test A,.\\a.test",
                "FILE,Test B,.\\sub\\b.test",
                "FILE,Test C,..\\other\\c.test");

            // The file is parsed in the constructor. A log of null is allowed.
            DutReader dut = new DutReader(dutFile, null);
            Assert.Equal("SCR1000", dut.DutName);
            Assert.Equal("TP-100", dut.ProcedureNumber);
            Assert.Equal(scripts, dut.TestScripts.Select(t => t.FilePath));
            Assert.Equal("123", dut.Equipment[0].SerialNumber);

            // Save writes back to the same .dut file.
            Assert.Equal(DutReader.Errors.NONE, dut.Save());
            DutReader again = new DutReader(dutFile, null);
            // After the reload only the full paths are compared, so the saved entries may be
            // written in another form.
            Assert.Equal(scripts, again.TestScripts.Select(t => Path.GetFullPath(t.FilePath)));
            Assert.Equal(new[] { dir }, again.Paths);
            Assert.Equal("DMM-1", again.Equipment[0].PartNumber);

            // A bad line is reported with its line number, blank lines counted.
            string logged = null;
            CommonForms.LogRequestor log = new CommonForms.LogRequestor();
            log.WriteEvent += (sender, e) => logged = ((CommonForms.DebugLog.LogMsg)sender).Message;
            Assert.Throws<Exception>(() => new DutReader(Write("bad.dut", "DUT,Bad", "", "BOGUS,1"), log));
            Assert.EndsWith("Line 3", logged);
        }

        [Fact]
        public void ReportHoldsTheEquipmentAndMarksAFailedRow()
        {
            ReportWriter.TestData data = new ReportWriter.TestData();
            data.dutPartNumber = "SCR1000";
            data.dutSerialNumber = "SN42";
            data.testerName = "Tester";
            data.procedureName = "TP-100";
            data.testEquipment = new List<TestOpEquipment> { new TestOpEquipment(new[] { "EQUIP", "DMM-1", "123" }) };
            data.paths = new List<string>();
            string pdf = Path.Combine(dir, "report.pdf");

            ReportWriter report = new ReportWriter(pdf, "Report", data);
            // The fields follow the script's REPORT line: target 2, register 4096, 1.1, name and
            // units.
            TestOpReportItem item = new TestOpReportItem(new[] { "REPORT", "2", "4096", "1.1", "Voltage", "V" });
            item.MinValue = 10;
            item.MaxValue = 20;
            // An actual value of 25 is outside the range 10 to 20, so the row must be marked
            // FAILED.
            item.ActualValue = 25;
            report.WriteResult(item);
            report.WriteLine("Checked by Tester");
            // CloseReport returns 0 when the PDF is written.
            Assert.Equal(0, report.CloseReport());

            List<string> text = PdfStrings(pdf);
            Assert.Contains("DMM-1", text);
            Assert.Contains("Voltage", text);
            Assert.Contains("FAILED", text);
            // The title keeps 14 pt and a line the report's 10 pt font after the header.
            string page = Encoding.ASCII.GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            // The font size operator must come right before the string, which checks that the
            // title keeps 14 pt and that a later line is back at 10 pt.
            Assert.Matches(@" 14 Tf\s*\(FINAL TEST REPORT\)", page);
            Assert.Matches(@" 10 Tf\s*\(Checked by Tester\)", page);

            // A report that cannot be written out (a full disk) is not reported as closed.
            Assert.Equal(1, new ReportWriter("/dev/full", "Report", data).CloseReport());
        }
    }

    /// <summary>A folder of its own for each test, deleted afterwards.</summary>
    public abstract class TempFolder : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no dashes, so the folder names never clash.
        /// </summary>
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "scr_test_" + Guid.NewGuid().ToString("N"));

        protected TempFolder()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The recursive delete also removes any subfolders a test created.
            Directory.Delete(dir, true);
        }

        protected string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            // Any existing file is overwritten, but subfolders in the name must already exist.
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>The text shown by a PDF report, in page order.</summary>
        protected static List<string> PdfStrings(string path)
        {
            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(path);
            List<string> strings = new List<string>();
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                // Only literal strings drawn with the Tj operator are collected, in page order.
                foreach (Match m in Regex.Matches(Encoding.ASCII.GetString(reader.GetPageContent(page)), @"\((.*?)\)\s*Tj"))
                {
                    strings.Add(m.Groups[1].Value);
                }
            }
            return strings;
        }
    }
}
