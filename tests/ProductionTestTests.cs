using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ProductionTest;
using ProductionTest.classes;
using Xunit;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// Tools › Production Test: scripts run through MainForm's send path to the CAN IO tester and
    /// their REPORT rows end up in the PDF report.
    /// </summary>
    public class ProductionTestTests : TempFolder
    {
        [Fact]
        public void RunWritesAPassedAndAFailedRowToTheReport()
        {
            string dutName = "Board " + Guid.NewGuid().ToString("N").Substring(0, 8);
            string serial = "SN" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Write("range.test",
                "NAME,Range check",
                "WRITE,1,121,1,50",
                "WRITE,1,122,1,3",
                "CHECK,1,121,1,40,60",
                "REPORT,1,121,1.1,In range,V",
                "CHECK,1,122,1,5,9",
                "REPORT,1,122,1.2,Out of range,V",
                // A wait repeated by a loop and a poll with no update period both end.
                "LOOP,3,1,0",
                "WAIT,1",
                "POLL,1,121,1,100,200,0,300");
            // A wait below zero throws inside the run, and that script is not passed.
            Write("crash.test", "NAME,Crash", "WAIT,-2");
            string dutFile = Write("board.dut", "DUT," + dutName, "PROCEDURE,TP-1", "EQUIP,DMM-1,123", "PATH," + dir, "FILE,Range check,range.test", "FILE,Crash,crash.test");
            string otherFile = Write("other.dut", "DUT,Other " + dutName, "PROCEDURE,TP-1");

            MainForm main = ProgramFixture.Start(false);
            // Answers every dialog the run opens (equipment serials, messages) with Cancel and
            // keeps their titles.
            List<string> titles = new List<string>();
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) { titles.Add(f.Text); f.DialogResult = DialogResult.Cancel; } };
            try
            {
                ProgramFixture.Call(main, "mnuViewTest_Click", null, EventArgs.Empty);
                TestForm tester = (TestForm)ProgramFixture.Field(ProgramFixture.Field(main, "myTester"), "tester");
                tester.ReportDirectory = dir;
                Assert.Equal(0, ProgramFixture.Call(tester, "DutAdd", otherFile));
                ProgramFixture.Call(tester, "DutSave", otherFile);
                Assert.Equal(0, ProgramFixture.Call(tester, "DutAdd", dutFile));
                TreeView tree = (TreeView)ProgramFixture.Field(tester, "tvTests");
                TreeNode node = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == dutName);
                Button start = (Button)ProgramFixture.Field(tester, "bTests");

                // After Select None, checking the DUT checks its test and enables Start again.
                ProgramFixture.Call(tester, "mnuSetTestsNon_Click", null, EventArgs.Empty);
                node.Checked = true;
                ProgramFixture.Call(tester, "tvTests_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.X + 1, node.Bounds.Y + 1));
                Assert.True(node.Nodes[0].Checked);
                Assert.True(start.Enabled);

                // Removing the DUT listed above it keeps the serial going to the chosen DUT.
                tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Text == "Other " + dutName);
                ProgramFixture.Call(tester, "cxRemove_Click", null, EventArgs.Empty);
                ((TextBox)ProgramFixture.Field(tester, "txtSn")).Text = serial;

                // A cleared loop count takes the count typed next.
                TextBox loops = (TextBox)ProgramFixture.Field(tester, "txtLoops");
                loops.Text = "";
                loops.SelectedText = "1";
                Assert.Equal("1", loops.Text);
                closer.Start();

                // Without a user name the run is refused and nothing is written.
                ProgramFixture.Call(tester, "TestsStart");
                Assert.False(tester.InProgress);

                // Settings › Tests › Run starts the checked tests.
                ((TextBox)ProgramFixture.Field(tester, "txtUser")).Text = "Tester";
                ProgramFixture.Call(tester, "mnuSetTestsRun_Click", null, EventArgs.Empty);
                Assert.True(tester.InProgress);
                Assert.True(ProgramFixture.Pump(() => !tester.InProgress, 20000));
                Assert.Equal(System.Drawing.Color.Red, node.Nodes[1].BackColor);

                // The report name is the serial and a time stamp, written into the report folder.
                string pdf = Directory.GetFiles(dir, "*" + serial + "*.pdf").Concat(
                    Directory.GetFiles(Path.GetTempPath(), "*" + serial + "*.pdf")).Single();
                List<string> text = PdfStrings(pdf);
                File.Delete(pdf);
                Assert.Equal(new[] { "1.1", "In range", "V", "40 - 60", "50", "PASSED" }, text.Skip(text.IndexOf("1.1")).Take(6));
                Assert.Equal(new[] { "1.2", "Out of range", "V", "5 - 9", "3", "FAILED" }, text.Skip(text.IndexOf("1.2")).Take(6));
                Assert.Contains("DMM-1", text);
                // The program's own folder, offered to save a report to, is a folder.
                Assert.True(Directory.Exists((string)ProgramFixture.Field(tester, "myExecPath")));

                // Run from the menu of the test node, with the report folder gone and Select None
                // picked during the run: the run ends without a report, and not with the old one.
                tester.ReportDirectory = Path.Combine(dir, "gone", "reports");
                tree.SelectedNode = node.Nodes[0];
                titles.Clear();
                ProgramFixture.Call(tester, "cxRun_Click", null, EventArgs.Empty);
                Assert.True(tester.InProgress);
                ProgramFixture.Call(tester, "mnuSetTestsNon_Click", null, EventArgs.Empty);
                Assert.True(ProgramFixture.Pump(() => !tester.InProgress, 20000));
                Assert.Contains("Report Error", titles);
                Assert.DoesNotContain("Test Failed", titles);
                Assert.Equal(Color.Red, node.BackColor);
            }
            finally
            {
                closer.Stop();
                ProgramFixture.Stop(main);
            }
        }

        [Fact]
        public void NewDutIsWrittenToAFileThatLoadsBack()
        {
            string path = Path.Combine(dir, "new.dut");
            DutReader dut = new DutReader("New board", "TP-2", path);
            dut.Equipment.Add(new TestOpEquipment(new[] { "EQUIP", "PSU-1", "77" }));

            Assert.Equal(DutReader.Errors.NONE, dut.Save());
            DutReader again = new DutReader(path, null);
            Assert.Equal("New board", again.DutName);
            Assert.Equal("77", again.Equipment[0].SerialNumber);
        }

        [Fact]
        public void EnteredValueIsKeptScaledAndStoredRaw()
        {
            // An INPUT with scale 0.1 stores what the operator typed as its Value, as Run does.
            TestOpInput input = new TestOpInput(new[] { "INPUT", "2", "200", "0.1", "0", "10", "Entry", "Enter a value" });
            input.Value = 7.5f;

            Assert.Equal(75, input.U16Data);
            Assert.Equal(7.5f, input.Value);

            // Cancelling the entry leaves it at once, without a value; a later entry is answered OK.
            int shown = 0;
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) f.DialogResult = shown++ == 0 ? DialogResult.Cancel : DialogResult.OK; };
            answer.Start();
            try
            {
                input.Run(null);
            }
            finally
            {
                answer.Stop();
            }
            Assert.Equal(1, shown);
        }
    }
}
