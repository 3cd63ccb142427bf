using System;
using System.Collections.Generic;
using System.Linq;
using EnumExtensions;
using System.IO;
using CommonForms;
using ProductionTest.classes;
using System.ComponentModel;
using System.Windows.Forms;


namespace ProductionTest
{
    public class DutReader
    {

        /// <summary>
        /// Initialize a DutReader object from a file
        /// </summary>
        /// <param name="fileName">The name of the file</param>
        /// <param name="logReq">Log requestor - could be null</param>
        public DutReader(string fileName,LogRequestor logReq)
        {
            InitClass(fileName, null,null, logReq);
        }

        /// <summary>
        /// Initialize a DutReader object from parameters passed in
        /// </summary>
        /// <param name="dutName">Name of DUT</param>
        /// <param name="procNum">Name of procedure</param>
        /// <param name="fileName">The name of the file</param>
        public DutReader(string dutName, string procNum, string fileName)
        {
            InitClass(fileName, dutName, procNum,null);
        }

        /////Error messages associated with load and save
        public enum Errors
        {
            [EnumDescription("No Errors")]
            NONE,
            [EnumDescription("File does not exist.")]
            FILE_DNE,
            [EnumDescription("File read error.")]
            FILE_READ,
            [EnumDescription("File save error.")]
            FILE_SAVE,
            [EnumDescription("Invalid Field.")]
            INVALID_FIELD
        };

        #region Members
        private string myFileName;
        private string myDutName;
        private string myProcedure;
        private string mySerialNumber;
        private List<TestOpFile> myTests;
        private List<TestOpEquipment> myEquip;
        private LogRequestor myLog;
        private List<string> myReportDirs;
        #endregion

        #region Properties
        /// <summary>
        /// File name associated with this DUT.  Could be null
        /// </summary>
        public string FileName
        {
            get 
            {
                return myFileName; 
            }
        }

        /// <summary>
        /// Name of the DUT
        /// </summary>
        public string DutName
        {
            get { return myDutName; }
        }

        /// <summary>
        /// List of test scripts
        /// </summary>
        public List<TestOpFile> TestScripts 
        {
            get { return myTests; }
        }
        /// <summary>
        /// list of equipment to run the procedure
        /// </summary>
        public List<TestOpEquipment> Equipment
        {
            // The setter replaces the list that Save writes. Setting it to null makes Save fail
            // with FILE_SAVE.
            get { return myEquip; }
            set { myEquip = value; }
        }

        /// <summary>
        /// Procedure being performed on this DUT.  Number could indicate revision or test procedure
        /// </summary>
        public string ProcedureNumber
        {
            get { return myProcedure; }
        }

        /// <summary>
        /// Serial Number to be assigned for this test cycle
        /// </summary>
        public string SerialNumber
        {
            // The serial number is never read from or written to the definition file.
            get { return mySerialNumber; }
            set 
            {
                mySerialNumber = value;
            }
        }

        /// <summary>
        /// Log some debug data
        /// </summary>
        public event CommonForms.LogRequestor.LogEventHandler LogHandler
        { 
            // Handlers are attached to the shared log requestor, so a requestor passed in by the
            // caller also receives them.
            add { myLog.WriteEvent += value; }
            remove { myLog.WriteEvent -= value; }

        }

        /// <summary>
        /// List of directories to be used for output.  The first one is the primary one
        /// </summary>
        public List<string> Paths
        {
            // The first entry is taken as the primary report folder. The list is exposed directly,
            // so callers can change it before Save.
            get { return myReportDirs; }
            set { myReportDirs = value; }
        }
        #endregion

        #region Loading
        /// <summary>
        /// Load settings from a file. 
        /// </summary>
        private Errors LoadDut()
        {
            Errors result = Errors.NONE;
            string ans = null;
            int cnt = 1;

            // A missing file returns before any lists are reset. The constructor then throws.
            if (!System.IO.File.Exists(myFileName))
                return Errors.FILE_DNE;

            //housekeeping
            myEquip = new List<TestOpEquipment>();
            myTests = new List<TestOpFile>();
            myProcedure = null;
            myDutName = null;
            myReportDirs = new List<string>();

            //load it
            try
            {
                //open it.
                using (StreamReader reader = new StreamReader(myFileName))
                {
                    // Reading stops at the first line that fails to parse. Lines after it are not
                    // loaded.
                    while (!reader.EndOfStream && ans == null)
                    {
                        //read a line and split it into strings
                        string line = reader.ReadLine();
                        string[] split = line.Split(new char[] { ',' });

                        // Split always returns at least one element, so the length of the raw line
                        // is what actually detects an empty line.
                        if ((split.Length == 0) || (line.Length == 0))
                        {
                            cnt++;
                            continue;       //empty line skip...
                        }

                        //add the file name to file tests so we can use it as a relative path
                        if (split[0].ToLower().Trim() == OperatorTypes.FILE.ToDescription().ToLower().Trim()) 
                        {
                            // The definition file's own path is appended as an extra last field,
                            // so a test script line can be resolved relative to the file it came
                            // from.
                            string [] temp = new string[split.Length+1];
                            split.CopyTo(temp, 0);
                            temp[split.Length] = myFileName;
                            split = temp;

                        }

                        //process the line
                        ans = LoadOp(split);
                        if (ans != null)
                        {
                            ans = ans.Trim() + " Line " + cnt.ToString();
                            break;
                        }
                        // The counter is advanced after each line that parses and each empty line,
                        // so the line number in an error message is the line's number in the file.
                        cnt++;
                    }
                }
            }
            catch (Exception e)
            {
                // The line counter is included so an exception from the reader or parser can be
                // traced to the line being processed.
                ans = "DutReader.Load:Read Exception:" + e.Message + " - Line " + cnt.ToString();
            }

            //Error if assigned..
            if (ans != null)
            {
                // On a read failure the file name, DUT name and procedure are cleared. Lists
                // filled before the bad line keep their entries.
                myFileName = null;
                myDutName = null;
                myProcedure = null;
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.Error, ans));
                result = Errors.FILE_READ;
            }
            return result;
        }

        /// <summary>
        /// Parse an operator and add to the lists
        /// </summary>
        /// <param name="fields">string array of fields</param>
        /// <returns>error messages - null if none</returns>
        private string LoadOp(string[] fields)
        {
            if (fields == null)
                return "DutReader.LoadOp:Read_Error: empty line";

            //try to add the line
            TestOperator op;
            string ans = TestOperator.CreateOp(fields, out op);
            if (ans != null)
                return ans;

            //should be no errors
            switch (op.OpType)
            {
                case OperatorTypes.TARGET_NAME:
                    // This relies on CreateOp returning without an error only for lines it
                    // accepted, so fields[1] is expected to exist here.
                    myDutName = fields[1].Trim();
                    break;
                case OperatorTypes.EQUIPMENT:
                    myEquip.Add((TestOpEquipment)op);
                    break;
                case OperatorTypes.PROCEDURE:
                    myProcedure = fields[1].Trim();
                    break;
                case OperatorTypes.FILE:
                    myTests.Add((TestOpFile)op);
                    break;
                case OperatorTypes.PATH:
                    // A PATH line with no value is accepted but adds nothing.
                    if (fields.Length > 1) //make sure a path was supplied
                        myReportDirs.Add(fields[1].Trim());
                    break;
                // Comment and print lines are accepted but not stored, so Save does not write them
                // back.
                case OperatorTypes.COMMENT:
                    break;
                case OperatorTypes.PRINT:
                    break;
            } //switch
            return ans;
        } //load op
        #endregion Loading

        /// <summary>
        /// Save settings to the file
        /// </summary>
        /// <returns>errors</returns>
        public Errors Save()
        {
            Errors result = Errors.NONE;
            string ans = null;

            try
            {
                //if its read only, then just skip...
                if (File.Exists(myFileName) && (File.GetAttributes(myFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    return result;

                // The lines are built in memory and written at the end, so a failure on the way
                // leaves the file as it was and holds no file open.
                StringWriter writer = new StringWriter();

                //write the name and test stand...
                writer.WriteLine(OperatorTypes.TARGET_NAME.ToDescription() + "," + myDutName);
                writer.WriteLine(OperatorTypes.PROCEDURE.ToDescription() + "," + myProcedure);


                //write the equipment list
                foreach (TestOpEquipment eq in myEquip)
                    writer.WriteLine(OperatorTypes.EQUIPMENT.ToDescription()
                        + "," + eq.PartNumber + "," + eq.SerialNumber);

                //output paths
                foreach (string path in myReportDirs)
                    writer.WriteLine(OperatorTypes.PATH.ToDescription() + "," + path);

                //write the test list
                foreach (TestOpFile file in myTests)
                {
                    //check and see if this is a rooted path
                    string path = file.FilePath;                
                    // Paths that are already relative are written back unchanged.
                    if (Path.IsPathRooted(file.FilePath))
                    {
                        //create a relative path to the csv file..
                        //find the relative root path to this DUT
                        // \\local machine\test\serial number\csv 
                        // \\local machine\tests\serial number\...   <-- runs
                        // \\network\tests\serial number   <-- run on a different machine...
                        //must get the fully qualified path name
                        string relRoot = ".";                            //relative root to this file
                        // Both paths are made absolute before comparing, so a relative definition
                        // file name still matches its scripts' folders.
                        string dutRoot = Path.GetFullPath(myFileName);   //csv path
                        string testPath = Path.GetFullPath(file.FilePath);      //full path of test file....

                        // Folders are compared without regard to case, as Windows paths are.
                        if (String.Compare(Path.GetDirectoryName(dutRoot), Path.GetDirectoryName(testPath), true) == 0)
                        {
                            //same directory
                            path = relRoot + Path.DirectorySeparatorChar + Path.GetFileName(testPath);
                        }
                        else if (String.Compare(Path.GetPathRoot(dutRoot), Path.GetPathRoot(testPath), true) != 0)
                        {
                            // On another drive there is no relative path, so the full path is kept.
                            path = testPath;
                        }
                        else
                        {
                            // A root folder is trimmed here as in the loop, so the walk stops at it.
                            dutRoot = Path.GetDirectoryName(dutRoot).TrimEnd(Path.DirectorySeparatorChar);   //project leve;
                            // Walk up from the definition file's folder, adding one "\.." per
                            // level, until the test path lies under it. For example,
                            // C:\a\b\dut.csv and C:\a\c\t.txt give ".\..", then a root of C:\a.
                            while (!testPath.StartsWith(dutRoot + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                            {
                                relRoot = relRoot + Path.DirectorySeparatorChar + "..";
                                dutRoot = Path.GetDirectoryName(dutRoot);
                                // A root comes back with a trailing separator. It is trimmed so the
                                // separator added in the loop test is not doubled.
                                if (dutRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                    dutRoot = dutRoot.Substring(0, dutRoot.Length - 1);
                            }
                            // Continuing the example, the remainder of the test path gives
                            // ".\..\c\t.txt".
                            relRoot = relRoot + testPath.Substring(dutRoot.Length);
                            // Drops the leading ".\", so the stored path is "..\c\t.txt".
                            path = relRoot.Substring(2, relRoot.Length-2);
                        }
                    }
                    // Each test line is written as the keyword, the test name, then the path,
                    // which is relative when the path was rooted on the definition file's drive.
                    writer.WriteLine(OperatorTypes.FILE.ToDescription()
                        + "," + file.Name + "," + path);
                }

                File.WriteAllText(myFileName, writer.ToString());

            }
            catch (Exception e)
            {
                // Any save failure is logged and reported as FILE_SAVE.
                ans = "DutReader.Load:Save Exception:" + e.Message;
            }

            if (ans != null)
            {
                myLog.Write(new DebugLog.LogMsg(DebugLogLevel.Error, ans));
                result = Errors.FILE_SAVE;
            }

            return result;
        }

        #region Constructor Helper
        /// <summary>
        /// Initialize the class and load the file - called by the various constructors
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="dutName">DUT name</param>
        /// <param name="procNum">procedure number</param>
        /// <param name="logReq">log requestor - could be null</param>
        private void InitClass(string fileName, string dutName, string procNum, LogRequestor logReq) 
        {

            // A default log requestor is created so that Write and the LogHandler accessors always
            // have an instance.
            if (logReq == null)
                myLog = new LogRequestor();
            else
                myLog = logReq;

            myFileName = fileName;
            myDutName = dutName;
            myProcedure = procNum;
            myTests = new List<TestOpFile>();
            myEquip = new List<TestOpEquipment>();
            myReportDirs = new List<string>();

            // A DUT given by name starts empty and is written by Save. Otherwise any load error
            // makes the constructor throw with the error's description, so an object is only
            // created from a file that loaded.
            if (dutName != null)
                return;
            Errors e = LoadDut();
            if (e != Errors.NONE)
                throw new Exception(e.ToDescription());

        }
        #endregion

    }//CLASS
}
