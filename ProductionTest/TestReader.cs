/*
 * Reads a comma-separated test script into a queue of operators and runs that queue on a
 * BackgroundWorker, reporting progress, status and a pass or fail result. LoadTest parses each
 * line through LoadOp, unrolls LOOP blocks into repeated copies, gathers WHILE blocks until END
 * into one operator, and splits long waits into chunks. StartTest reloads the file and starts the
 * worker, whose DoWork hands each dequeued operator to RunOp. RunOp lists data-reading operators
 * in myDataRequested, and StoreValue, fed with device values, moves matching entries into
 * myDataReceived and updates the active poller. Report items then look up that received data in
 * GetReportData, and any missing or failing value turns the run's result to FAIL.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using EnumExtensions;

using ProductionTest.classes;

namespace ProductionTest
{
    public class TestReader
    {
        /// <summary>
        /// Nothing is read from the file here. The script is loaded lazily by the TargetName or
        /// TestName getters, or by StartTest. A progress of -1 marks a test that has not run.
        /// </summary>
        public TestReader(string fileName, ProtocolEventHandler protHandler)
        {
            enabled = false;
            myFileName = fileName;
            myTestName = null;
            myTargetName = null;
            myTest = null;
            myWorker = null;
            myInstrCount = 0;
            myProgress = -1;
            myStatus = TestStatusTypes.NOT_RUN;
            myDataStatus = TestStatusTypes.NOT_RUN;
            isPaused = false;

            myLog = new CommonForms.LogRequestor();
            myTerm = new TermRequestor();
            myReport = new ReportRequestor();

            myProtHandler = protHandler;
            myNodeName = null;
            myPoller = null;
        }
        /// <summary>
        /// StopTest does nothing unless a worker exists and progress lies between 0 and 99, so this
        /// only cancels a run that is still going.
        /// </summary>
        ~TestReader()
        {
            StopTest();
        }

        #region Error Codes
        /// <summary>
        /// LoadTest turns every parse or read failure into FILE_READ. FILE_DNE comes from a missing
        /// file, or from StartTest when a failed load has already cleared the file name.
        /// </summary>
        public enum Errors
        {
            [EnumDescription("No Errors")]
            NONE,
            [EnumDescription("File does not exist.")]
            FILE_DNE,
            [EnumDescription("File read error.")]
            FILE_READ,
            [EnumDescription("Invalid Field.")]
            INVALID_FIELD
        }
        #endregion
        
        /// <summary>
        /// Status goes from NOT_RUN to IN_PROGRESS when a run starts, then to PASS, FAIL or ABORTED
        /// when the worker completes or StopTest is called.
        /// </summary>
        public enum TestStatusTypes
        {
            [EnumDescription("Not Run")]
            NOT_RUN,
            [EnumDescription("In Progress")]
            IN_PROGRESS,
            [EnumDescription("Passed")]
            PASS,
            [EnumDescription("Failed")]
            FAIL,
            [EnumDescription("Aborted")]
            ABORTED
        }

        #region Public members
        /// <summary>
        /// Each of these events forwards subscriptions to a requestor object, so handlers attached
        /// here receive whatever this reader writes to the log, the terminal or the report.
        /// </summary>
        public event CommonForms.LogRequestor.LogEventHandler LogHandler
        {
            add { myLog.WriteEvent += value; }
            remove { myLog.WriteEvent -= value; }
        }
        public event TermRequestor.EventHandler TermHandler
        {
            add { myTerm.WriteEvent += value; }
            remove { myTerm.WriteEvent -= value; }
        }
        public event ReportRequestor.EventHandler ReportHandler
        {
            add { myReport.WriteEvent += value; }
            remove { myReport.WriteEvent -= value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public string TargetName
        {
            get
            {
                // Once a test has started, StartTest has read the file, so reading the name never
                // reloads the queue under a running test.
                if (myTargetName != null || myWorker != null)
                    return myTargetName;
                else
                {
                    // Loading here replaces myTest with a fresh queue. On failure it also clears
                    // myFileName, so a later StartTest returns FILE_DNE.
                    if (LoadTest() == Errors.NONE)
                        return myTargetName;
                    return null;
                }
            }
            // A value set here only lasts until the next load that reads a TARGET_NAME line.
            set { myTargetName = value; }
        }
        
        public string TestName
        {
            get
            {
                // Same caching rule as TargetName. There is no setter, so only a TEST_NAME line in
                // the script gives this a value, and a failed load clears it.
                if (myTestName != null || myWorker != null)
                    return myTestName;
                else
                {
                    if (LoadTest() == Errors.NONE)
                        return myTestName;
                    return null;
                }
            }
        }

        public string NodeName
        {
            get { return myNodeName; }
            set { myNodeName = value; }
        }

        public string FileName
        {
            get { return myFileName; }
        }

        /// <summary>
        /// Holds -1 before a run and after a cancellation, and 0 to 100 while running, as copied
        /// from the worker's progress reports.
        /// </summary>
        public int Progress
        {
            get { return myProgress; }
        }

        public DateTime StartTime
        {
            get { return myStartTime; }
        }
        public DateTime StopTime
        {
            get { return myStopTime; }
        }
        public float TestDuration
        {
            get
            {
                // Ticks of zero means the test was never started. A stop time of zero means it is
                // still running, so the duration is measured up to now.
                DateTime stop = myStopTime;
                if (myStartTime.Ticks == 0)
                    return 0;
                else if (myStopTime.Ticks == 0)
                    stop = DateTime.Now;

                System.TimeSpan ts = stop - myStartTime;

                // A negative span, for example when the clock moved back during the run, is
                // reported as zero. A start at 10:00:00 and a stop at 10:01:30 give 1.5.
                if (ts.TotalMinutes < 0)
                    return 0;

                return (float)ts.TotalMinutes;
            }
        }

        public TestStatusTypes Status
        {
            get { return myStatus; }
        }

        public bool Paused
        {
            get { return isPaused; }
        }

        #endregion

        #region Input methods
        /// <summary>
        /// A LOOP line opens a block that fills until its Operators count reaches that list's
        /// capacity. The block is then unrolled LoopCnt times into the queue. A WHILE line collects
        /// operators until END and is queued as a single entry. Other operators are queued in file
        /// order.
        /// </summary>
        public Errors LoadTest()
        {
            Errors ret = Errors.NONE;
            string errMsg = null;
            // Counts physical lines, blank ones included, so an error message names the real line
            // in the script.
            int line = 1;

            if (!File.Exists(myFileName))
                return Errors.FILE_DNE;
 
            // Every load starts from an empty queue, so operators from an earlier load are
            // dropped.
            myTest = new Queue<TestOperator>();

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(myFileName);

                string[] fields;
                string strLine;
                TestOperator theOp;

                TestOpLoop loop = null;
                TestOpWhile wloop = null;

                int inReport = 0;

                while (sr.EndOfStream == false && errMsg == null)
                {
                    // A line holding only whitespace trims to length zero and is skipped, though
                    // its line number is still counted.
                    strLine = sr.ReadLine().Trim();
                    fields = strLine.Split(',');

                    if (strLine.Length == 0 || fields.Length == 0)
                    {
                        line++;
                        continue;
                    }

                    theOp = null;
                    // LoadOp returns either an error text or null. On success theOp may still be
                    // null, for header and non-executed lines, and those lines add nothing to the
                    // queue.
                    errMsg = LoadOp(fields, out theOp);
                    if (errMsg != null)
                    {
                        errMsg = errMsg.Trim() + " Line " + line.ToString();
                        break;
                    }

                    if (theOp != null)
                    {
                        // A LOOP or WHILE line is itself never queued here. It becomes the open
                        // block only if no block of that kind is already open; otherwise the line
                        // is dropped. The loop branch is tested before the while branch, so an
                        // open loop takes following lines first.
                        if (loop == null && theOp.OpType == OperatorTypes.LOOP)
                            loop = (TestOpLoop)theOp;
                        else if (wloop == null && theOp.OpType == OperatorTypes.WHILE)
                            wloop = (TestOpWhile)theOp;

                        // The block closes by count rather than by an END line. An END inside a
                        // loop block is stored and later queued like any other operator.
                        if (loop != null && theOp.OpType != OperatorTypes.LOOP && theOp.OpType != OperatorTypes.WHILE)
                        {
                            if (loop.Operators.Count < loop.Operators.Capacity)
                            {
                                // inReport counts the report items in one pass of the loop body,
                                // so each copy can shift its ids past the previous pass.
                                if (loop.IncReport && theOp.OpType == OperatorTypes.REPORT_ITEM)
                                    inReport += 1;

                                loop.Operators.Add(theOp);
                            }

                            if (loop.Operators.Count == loop.Operators.Capacity)
                            {
                                // Example: LoopCnt 3 with two report items gives id offsets of 0,
                                // 2 and 4, so every copy has distinct ids. Each pass gets a fresh
                                // report object, while other operators are queued as the same
                                // instance on every pass.
                                for (int i = 0; i < loop.LoopCnt; i++)
                                {
                                    foreach (TestOperator tfer in loop.Operators)
                                    {
                                        if (loop.IncReport && tfer.OpType == OperatorTypes.REPORT_ITEM)
                                        {
                                            TestOpReportItem tempOp = new TestOpReportItem((TestOpReportItem)tfer);
                                            tempOp.IncrementId(i * inReport);
                                            myTest.Enqueue(tempOp);
                                        }
                                        else if (tfer.OpType == OperatorTypes.WAIT)
                                            LoadWait(tfer);
                                        else
                                            myTest.Enqueue(tfer);
                                    }   // end foreach
                                }   // end for

                                // Clearing the block lets the next LOOP line open a new one and
                                // starts the report count over.
                                inReport = 0;
                                loop = null;
                            }   // end if
                        }   // end if
                        else if (wloop != null && theOp.OpType != OperatorTypes.LOOP && theOp.OpType != OperatorTypes.WHILE)
                        {
                            // The whole WHILE goes into the queue as one entry, so myInstrCount
                            // counts it once however many passes it runs.
                            if (theOp.OpType != OperatorTypes.END)
                            {
                                if (theOp.OpType != OperatorTypes.WAIT)
                                    wloop.Operators.Add(theOp);
                                else
                                    LoadWait(theOp, ref wloop);
                            }
                            else
                            {
                                myTest.Enqueue(wloop);
                                wloop = null;
                            }
                        }
                        else if (theOp.OpType == OperatorTypes.WAIT)
                            LoadWait(theOp);
                        else if (theOp.OpType != OperatorTypes.LOOP && theOp.OpType != OperatorTypes.WHILE && theOp.OpType != OperatorTypes.END)
                            myTest.Enqueue(theOp);
                    }

                    line++;
                }   // end while

                // myInstrCount becomes the divisor for progress in DoWork. A LOOP or WHILE block
                // still open at the end of the file is never queued.
                myInstrCount = myTest.Count;
            }
            catch (System.Exception e)
            {
                errMsg = "TestReader.Load:Read Exception:" + e.Message + " - Line " + line.ToString();
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }

            // On any error the queue, the test name and the file name are cleared. The message is
            // logged at ERROR level, and the caller gets FILE_READ whether parsing or reading
            // failed.
            if (errMsg != null)
            {
                myFileName = null;
                myTest = null;
                myTestName = null;

                myLog.Write(new CommonForms.DebugLog.LogMsg(CommonForms.DebugLogLevel.ERROR, errMsg));
                ret = Errors.FILE_READ;
            }
            return ret;
        }

        /// <summary>
        /// Parsing is done by TestOperator.CreateOp, then this filters the result. TEST_NAME and
        /// TARGET_NAME store their name and yield no operator, and PROCEDURE, COMMENT, EQUIPMENT,
        /// FILE and ILLEGAL yield none either. A failed cast in the switch is caught and returned
        /// as an error text. Otherwise errMsg is still null here, so success returns null.
        /// </summary>
        private string LoadOp(string[] fields, out TestOperator theOp)
        {
            theOp = null;

            if (fields == null)
                return "TestReader.LoadOp:Read_Error: empty line";

            string errMsg = TestOperator.CreateOp(fields, out theOp);
            if (errMsg != null)
            {
                theOp = null;
                return errMsg;
            }

            try
            {
                switch (theOp.OpType)
                {
                    case OperatorTypes.TEST_NAME:
                        myTestName = ((TestOpName)theOp).Name;
                        theOp = null;
                        break;
                    case OperatorTypes.TARGET_NAME:
                        myTargetName = ((TestOpName)theOp).Name;
                        theOp = null;
                        break;

                    // not executed
                    case OperatorTypes.PROCEDURE:
                    case OperatorTypes.COMMENT:
                    case OperatorTypes.EQUIPMENT:
                    case OperatorTypes.FILE:
                    case OperatorTypes.ILLEGAL:
                        theOp = null;
                        break;
                }
            }
            catch (System.Exception e)
            {
                theOp = null;
                errMsg = "TestReader.Load: " + e.Message;
            }
            return errMsg;
        }

        /// <summary>
        /// Splits a wait longer than 5000 into chunks of at most 5000, queued one after another.
        /// For example, 12000 leaves 7000 after the first 5000 chunk, then 2000 after the second,
        /// then queues 2000. The loop ends when the remainder drops to -3000.
        /// </summary>
        private void LoadWait(TestOperator theOp)
        {
            int maxWait = 5000; // 5 seconds

            TestOpWait tmpWait = (TestOpWait)theOp;
            int waitTime = tmpWait.WaitTime;

            if (waitTime > maxWait)
            {
                int x = 0;
                string[] wrds = new string[2];

                while (waitTime > 0)
                {
                    if (waitTime - maxWait > 0)
                        x = maxWait;
                    else
                        x = waitTime;
                    waitTime -= maxWait;

                    // Each new wait operator is built from a two-word array with the chunk length
                    // as its second word.
                    wrds[1] = x.ToString();
                    myTest.Enqueue(new TestOpWait(wrds));
                }
            }
            else
                myTest.Enqueue(tmpWait);
        }
        /// <summary>
        /// Same splitting as the other overload, but the chunks go into the WHILE block's body
        /// instead of the main queue.
        /// </summary>
        private void LoadWait(TestOperator theOp, ref TestOpWhile wLoop)
        {
            int maxWait = 5000; // 5 seconds

            TestOpWait tmpWait = (TestOpWait)theOp;
            int waitTime = tmpWait.WaitTime;

            if (waitTime > maxWait)
            {
                int x = 0;
                string[] wrds = new string[2];

                while (waitTime > 0)
                {
                    if (waitTime - maxWait > 0)
                        x = maxWait;
                    else
                        x = waitTime;
                    waitTime -= maxWait;

                    wrds[1] = x.ToString();
                    wLoop.Operators.Add(new TestOpWait(wrds));
                }
            }
            else
                wLoop.Operators.Add(tmpWait);
        }
        #endregion

        #region Test runners
        /// <summary>
        /// The script is reloaded on every start, so each run begins with a fresh queue and freshly
        /// read names.
        /// </summary>
        public Errors StartTest()
        {
            Errors ret = Errors.NONE;

            if (myFileName == null)
                return Errors.FILE_DNE;

            myProgress = 0;
            myStatus = TestStatusTypes.NOT_RUN;
            myDataStatus = TestStatusTypes.FAIL;

            ret = LoadTest();
            if (ret == Errors.NONE)
            {
                myDataReceived = new List<TestOperator>();
                myDataRequested = new List<TestOperator>();

                // myDataStatus starts at PASS and is only ever lowered to FAIL, by a failing or
                // missing report value or by an exception during the run.
                myStatus = TestStatusTypes.IN_PROGRESS;
                myDataStatus = TestStatusTypes.PASS;
                
                myWorker = new BackgroundWorker();

                myWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(myWorker_RunWorkerCompleted);
                myWorker.DoWork += new DoWorkEventHandler(myWorker_DoWork);
                myWorker.ProgressChanged += new ProgressChangedEventHandler(myWorker_ProgressChanged);
                myWorker.WorkerReportsProgress = true;
                myWorker.WorkerSupportsCancellation = true;
                
                // A stop time with zero ticks marks the test as running, so TestDuration measures
                // up to the current time.
                myStopTime = new DateTime(0);
                myStartTime = System.DateTime.Now;

                // myWorker is already set at this point, so TestName returns the name just loaded
                // without loading again, even when that name is null.
                string s = "Starting Test: " + TestName + " at " + myStartTime.ToLongTimeString();
                myTerm.Write(s);

                myWorker.RunWorkerAsync();
            }
          
            return ret;
        }
        /// <summary>
        /// Only requests cancellation. The worker notices it between operators, or inside WHILE and
        /// POLL loops. Status and stop time change at once, and the completion handler later writes
        /// the stop time again.
        /// </summary>
        public Errors StopTest()
        {
            Errors ret = Errors.NONE;

            if (myWorker == null)
                return ret;

            if (Progress <= -1 || Progress >= 100)
                return ret;

            myStopTime = System.DateTime.Now;
            myStatus = TestStatusTypes.ABORTED;

            myWorker.CancelAsync();
            return ret;
        }
        #endregion

        #region input response methods
        /// <summary>
        ///  Notifies the report operators of device data. This happens after the device recieves a poll request
        /// or a report requests data.
        /// </summary>
        public Errors StoreValue(TestDevices dev, int addr, int data)
        {
            Errors err = Errors.NONE;

            // The active poller receives the value whether or not a request matches.
            if (myPoller != null && dev == myPoller.TargetDevice && addr == myPoller.RegisterAddress)
                myPoller.U16Data = (ushort)data;

            // Only the first pending request with the same device and address, and a type that
            // takes integer data, is filled and moved to myDataReceived. Breaking right after
            // RemoveAt keeps the index valid. INPUT_BOOL is not accepted by this overload. The
            // value is cast to ushort, so in the default unchecked context 70000 becomes 4464.
            for (int i = 0; i < myDataRequested.Count; i++)
            {
                if (dev == myDataRequested[i].TargetDevice && addr == myDataRequested[i].RegisterAddress)
                {
                    if (myDataRequested[i].OpType == OperatorTypes.CHECK_REG || 
                        myDataRequested[i].OpType == OperatorTypes.READ_REG ||
                        myDataRequested[i].OpType == OperatorTypes.INPUT_BOX)
                    {
                        ((TestOpReg)myDataRequested[i]).U16Data = (ushort)data;
                        myDataReceived.Add(myDataRequested[i]);
                        myDataRequested.RemoveAt(i);
                        break;
                    }
                }
            }

            return err;
        }
        /// <summary>
        /// Same matching as the integer overload, but it also fills INPUT_BOOL requests and sets
        /// Value instead of U16Data.
        /// </summary>
        public Errors StoreValue(TestDevices dev, int addr, float data)
        {
            Errors err = Errors.NONE;

            if (myPoller != null && dev == myPoller.TargetDevice && addr == myPoller.RegisterAddress)
                  myPoller.Value = data;

            for (int i = 0; i < myDataRequested.Count; i++)
            {
                if (dev == myDataRequested[i].TargetDevice && addr == myDataRequested[i].RegisterAddress)
                {
                    if (myDataRequested[i].OpType == OperatorTypes.CHECK_REG || 
                        myDataRequested[i].OpType == OperatorTypes.READ_REG ||
                        myDataRequested[i].OpType == OperatorTypes.INPUT_BOX ||
                        myDataRequested[i].OpType == OperatorTypes.INPUT_BOOL)
                    {
                        ((TestOpReg)myDataRequested[i]).Value = data;
                        myDataReceived.Add(myDataRequested[i]);
                        myDataRequested.RemoveAt(i);
                        break;
                    }
                }
            }

            return err;
        }

        /// <summary>
        /// Looks up received data up to four times, 250 ms apart, for a CHECK_REG, INPUT_BOX or
        /// INPUT_BOOL entry with the report item's device and address. READ_REG results are never
        /// matched here. A match copies the limits and the value into the report item, writes it,
        /// and removes the entry so each value is reported once.
        /// </summary>
        private void GetReportData(TestOperator theOp)
        {
            int cnt;
            int maxCnt = 4;
            for (cnt = 0; cnt < maxCnt; cnt++)
            {
                for (int i = 0; i < myDataReceived.Count; i++)
                {
                    if (myDataReceived[i].OpType == OperatorTypes.CHECK_REG || 
                        myDataReceived[i].OpType == OperatorTypes.INPUT_BOX ||
                        myDataReceived[i].OpType == OperatorTypes.INPUT_BOOL)
                    {
                        if (theOp.TargetDevice == myDataReceived[i].TargetDevice && theOp.RegisterAddress == myDataReceived[i].RegisterAddress)
                        {
                            ((TestOpReportItem)theOp).MaxValue = ((TestOpCheck)myDataReceived[i]).MaxValue;
                            ((TestOpReportItem)theOp).MinValue = ((TestOpCheck)myDataReceived[i]).MinValue;
                            ((TestOpReportItem)theOp).ActualValue = ((TestOpCheck)myDataReceived[i]).Value;

                            myReport.Write(theOp);

                            if (myDataStatus != TestStatusTypes.FAIL && ((TestOpReportItem)theOp).IsValid == TestOpReportItem.ReportStatus.FAIL)
                                myDataStatus = TestStatusTypes.FAIL;

                            myDataReceived.RemoveAt(i);
                            return;
                        }
                    }   // end if
                }   // end for

                System.Threading.Thread.Sleep(250);
            }

            // failed to report
            if (cnt >= maxCnt && theOp.OpType == OperatorTypes.REPORT_ITEM)
            {
                ((TestOpReportItem)theOp).MaxValue = 1;
                ((TestOpReportItem)theOp).MinValue = 1;
                ((TestOpReportItem)theOp).ActualValue = 0F;
                myReport.Write(theOp);
                myDataStatus = TestStatusTypes.FAIL;
            }

            return;
        }
        #endregion

        #region Test Tester (for parsing communications requests and test responses)
        /// <summary>
        /// Runs on the worker thread. After each operator the poller and the paused flag are
        /// cleared. Progress is the share of loaded entries done: with 8 entries, the third reports
        /// (int)(100 * 3 / 8) = 37. An exception thrown by an operator ends this method and reaches
        /// the completion handler as e.Error.
        /// </summary>
        private void myWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            int taskCnt = 0;

            while (myTest.Count > 0 && !myWorker.CancellationPending)
            {
                RunOp(myTest.Dequeue());
            
                myPoller = null;
                isPaused = false;
            
                taskCnt++;
                ((BackgroundWorker)sender).ReportProgress((int)(100.0 * ((float)taskCnt / (float)myInstrCount)));
            }

            // A cancelled run reports -1, which ProgressChanged copies into myProgress.
            if (myWorker.CancellationPending)
                myWorker.ReportProgress(-1);
        }

        private void myWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            myProgress = e.ProgressPercentage;
        }

        /// <summary>
        /// An ABORTED status, whether set by StopTest or just above, takes precedence over the data
        /// result. Otherwise myDataStatus decides between PASS and FAIL.
        /// </summary>
        private void myWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled)
            {
                myProgress = -1;
                myStatus = TestStatusTypes.ABORTED;
                myTest.Clear();
            }
            else
                myProgress = 100;

            // An operator that threw ended the run early, so the test fails.
            if (e.Error != null)
                myDataStatus = TestStatusTypes.FAIL;

            myStopTime = System.DateTime.Now;

            // The worker is still set, so TestName returns the cached name without reloading the
            // file.
            string s = TestName;
            if (myStatus == TestStatusTypes.ABORTED)
                s += " stopped by user";
            else if (myDataStatus == TestStatusTypes.PASS)
            {
                s += " PASSED";
                myStatus = TestStatusTypes.PASS;
            }
            else if (myDataStatus == TestStatusTypes.FAIL)
            {
                s += " FAILED";
                myStatus = TestStatusTypes.FAIL;
            }
            else
                s += " completed";

            s += " at " + myStopTime.ToLongTimeString();

            myTerm.Write(s);
        }

        /// <summary>
        /// Sends each operator type down its own path. Data-reading operators are listed in
        /// myDataRequested before they run, so a StoreValue call arriving during Run can find them.
        /// PROMPT_BOX and INPUT_BOX set isPaused, and DoWork clears it after the operator returns.
        /// Every operator that runs gets the protocol handler first, and report items are not run
        /// but resolved through GetReportData.
        /// </summary>
        private void RunOp(TestOperator theOp)
        {
            if (theOp.OpType == OperatorTypes.PROMPT_BOX || theOp.OpType == OperatorTypes.INPUT_BOX)
                isPaused = true;

            if (theOp.OpType == OperatorTypes.READ_REG || theOp.OpType == OperatorTypes.CHECK_REG || 
                theOp.OpType == OperatorTypes.INPUT_BOX || theOp.OpType == OperatorTypes.INPUT_BOOL)
                myDataRequested.Add(theOp);

            if (theOp.OpType == OperatorTypes.WHILE)
            {
                // Each pass of a WHILE runs its poller first and leaves the loop once the poller
                // is valid. Otherwise it runs the body, then the WHILE operator itself, and stops
                // when LoopCnt is no longer positive or cancellation is pending.
                theOp.SetProtocol(myProtHandler, null); // there is no generic requestor

                while (((TestOpWhile)theOp).LoopCnt > 0 && !myWorker.CancellationPending)
                {
                    RunOp(((TestOpWhile)theOp).Poller);
                    // myPoller is read here as it was set by the nested RunOp call on the poller.
                    if (myPoller.IsValid)
                        break;
                    
                    if (myWorker.CancellationPending)
                        return;
                    
                    // Clearing myPoller stops StoreValue from feeding the poller while the body
                    // runs. The poller's timer is reset before the next pass polls again.
                    myPoller = null;
                    ((TestOpWhile)theOp).Poller.ResetTimer();

                    foreach (TestOperator tfer in ((TestOpWhile)theOp).Operators)
                    {
                        // A fresh copy of each report item is run on every pass, so each pass
                        // writes its own report entry.
                        if (tfer.OpType == OperatorTypes.REPORT_ITEM)
                            RunOp(new TestOpReportItem((TestOpReportItem)tfer));
                        else
                            RunOp(tfer);
                    }
                    
                    theOp.Run(this);
                }
            }
            else if (theOp.OpType == OperatorTypes.POLL)
            {
                theOp.SetProtocol(myProtHandler, null); // there is no generic requestor

                // myPoller is set before polling, so values arriving through StoreValue during Run
                // reach it. Polling repeats until the poller is valid, times out, or the run is
                // cancelled.
                myPoller = (TestOpPoll)theOp;
                while (!myPoller.IsValid && !myPoller.IsTimeout && !myWorker.CancellationPending)
                    myPoller.Run(this);
            }
            else if (theOp.OpType != OperatorTypes.REPORT_ITEM)
            {
                theOp.SetProtocol(myProtHandler, null); // there is no generic requestor
                // PRINT operators write their output through this reader's terminal requestor.
                if (theOp.OpType == OperatorTypes.PRINT)
                    ((TestOpPrint)theOp).Terminal = myTerm;

                theOp.Run(this);
            }
            else
                GetReportData(theOp);
        }
        #endregion

        #region Private members
        private string myFileName;
        private string myTargetName;
        private string myTestName;
        private string myNodeName;

        /// <summary>
        /// Number of queued entries when loading finished, used as the divisor for progress.
        /// </summary>
        private int myInstrCount;
        private int myProgress;

        private TestStatusTypes myStatus;
        /// <summary>
        /// Result of the data checks, kept apart from myStatus until completion combines the two.
        /// </summary>
        private TestStatusTypes myDataStatus;

        private BackgroundWorker myWorker;
        private DateTime myStartTime;
        private DateTime myStopTime;

        /// <summary>
        /// The queue is emptied by DoWork. Requests wait in myDataRequested until StoreValue moves
        /// them to myDataReceived, where report items consume them.
        /// </summary>
        private Queue <TestOperator> myTest;
        private List<TestOperator> myDataRequested;
        private List<TestOperator> myDataReceived;
        private bool isPaused;

        private bool enabled;

        private CommonForms.LogRequestor myLog;
        private TermRequestor myTerm;
        private ReportRequestor myReport;
        private ProtocolEventHandler myProtHandler;
        /// <summary>
        /// The POLL operator currently being run, if any. It is cleared after each top-level
        /// operator and between WHILE passes.
        /// </summary>
        private TestOpPoll myPoller;
        #endregion
    }
}
