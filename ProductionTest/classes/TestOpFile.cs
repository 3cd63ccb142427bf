using System;
using System.Collections.Generic;
using System.Linq;
using EnumExtensions;
using System.IO;

namespace ProductionTest.classes
{
    /// <summary>
    /// This Test Operator extracts the FILE information from the FILE line of the test data.
    /// </summary>
    public class TestOpFile : TestOperator
    {
        /// <summary>
        /// Name comes from field [1]; FilePath is set only after the file is confirmed to exist.
        /// </summary>
        private String myName;  //Name of the file (Used as column headers in XLS files)
        private String myFile;  //Absolute path of the file to open/create.

        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpFile"/> class.
        /// </summary>
        /// <param name="data">Raw data constructing the operator.</param>
        /// <exception cref="Exception">An exception occurs if a problem is found with the raw data.</exception>
        public TestOpFile( String[] data)
        {
            myType = OperatorTypes.FILE;
            String retStr = Load(data);

            if( retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Gets the file name assigned to this operator.
        /// </summary>
        /// <value>Null if not assigned, or defined by the send parameters defined in the test script.  Or the actual name if assigned.</value>
        public String Name
        {
            get { return myName; }
        }

        /// <summary>
        /// Provides the full file path to be used to create/open the file.
        /// </summary>
        /// <value>Absolute path of the file to create/open.</value>
        public String FilePath
        {
            get { return myFile; }
        }

        /// <summary>
        /// Load the FILE tag line from the test script with the ability to parse 
        /// the relative path specification.
        /// </summary>
        /// <param name="data">String array of the expected file formatted datas.</param>
        /// <returns>Null if no errors are encountered, otherwise a string describing the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] name, [2] path, [3] reference file. A relative path is resolved against
            // the folder of the reference file.
            if (data.Length < 4)
            {
                errStr = "LoadFile: insufficient data fields.";
            }
            else
            {
                String path = data[2].Trim();
                // Only the folder of the reference file is used as the base for relative paths.
                String refFile = Path.GetDirectoryName(data[3].Trim());

                //Consider the passed file to be relative to the location of the 
                //test sequence file parsed as the last item in the data array.
                if (!Path.IsPathRooted(path))
                {
                    //Strip off any trailing "\" from the relative path so that we 
                    //can see if the "." only text is available.  This is an 
                    //indication that the file name given is in the same folder as
                    //the reference file.
                    String tmpPath = path;
                    // A trailing backslash is dropped so that ".\" compares equal to ".".
                    if (tmpPath.EndsWith("\\"))
                    {
                        tmpPath = tmpPath.Substring(0, tmpPath.Length - 1);
                    }

                    //First check to see if the only folder marker is ".".  If so, then just
                    //use the reference path with the filename from the desired file marker
                    //'path'.
                    if (tmpPath == ".")
                    {
                        path = Path.Combine(refFile, Path.GetFileName(path));
                    }
                    else
                    {
                        // A leading ".\" adds nothing to the base folder and is skipped.
                        if( tmpPath.StartsWith(".\\"))
                        {
                            tmpPath = tmpPath.Substring(2); //Skip over the period and slash.
                        }

                        //Simplify the path with consecutive backslashes (i.e. replace .\ with\)
                        //this allows us to hack the relative paths into the reference path.
                        tmpPath = tmpPath.Replace( "\\.\\", "\\");

                        if (tmpPath.EndsWith("\\") == false)
                        {
                            // A trailing backslash guarantees that every pass of the loop below
                            // finds a separator.
                            tmpPath += "\\";
                        }
                    
                        String composite = refFile;
                        while (String.IsNullOrEmpty(tmpPath) == false)
                        {
                            // Each pass takes one segment. For example, with base C:\t\seq,
                            // "..\data\x.csv\" goes to C:\t, then C:\t\data, then C:\t\data\x.csv.
                            int idx = tmpPath.IndexOf("\\") + 1;
                            String next = tmpPath.Substring(0, idx-1);
                            tmpPath = tmpPath.Remove(0, idx);
                            
                            if (next == "..")
                            {
                                // ".." moves the result up one folder.
                                composite = Path.GetDirectoryName(composite);
                            }
                            else
                            {
                                //Recursively add in the next column with concenating the previously
                                //merged data.  This will allow us to change context to whatever
                                //level of containing folder is desired.
                                composite = Path.Combine(composite, next);
                            }
                        }
                        path = composite;
                    }
                }

                // The file must already exist; a path to a file that is not there fails the load.
                if (File.Exists(path) == false)
                {
                    errStr = "LoadFile: invalid path: " + path;
                }
                else
                {
                    // Name and path are stored only when the file exists.
                    myFile = path;
                    myName = data[1].Trim();
                }
            }
            return errStr;
        }

        public override void Run(object sender)
        {
            //No run required at this point.
        }
    }
}
