using System;
using System.Collections.Generic;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This class represents the operator needed to interact with the target via a read 
    /// of a register domain and update the operator meembers with the data.
    /// </summary>
    public class TestOpReportItem : TestOpReg
    {
        /// <summary>
        /// This enumeration is used to determine if a test result is valid or not.
        /// </summary>
        public enum ReportStatus
        {
            /// <summary>
            /// The description strings are what ToDescription puts in the status column of a report
            /// row.
            /// </summary>
            [EnumDescription("N/A")]
            NOT_AVAIL = 0,
            [EnumDescription("PASSED")]
            PASS,           /*Overall test result is pass.*/
            [EnumDescription("FAILED")]
            FAIL            /*Overall test result is fail.*/
        };
        private String myId;
        private String myDesc;
        private String myUnits;
        private float myActValue;
        private float myMin;
        private float myMax;
        /// <summary>
        /// These flags record which values have been assigned since the last Load; IsValid uses
        /// them to tell "no data" apart from a real failure.
        /// </summary>
        private bool isActSet;
        private bool isMinSet;
        private bool isMaxSet;
        /// <summary>
        /// Items stays null until Run has been called at least once.
        /// </summary>
        private String[] myItems;


        /// <summary>
        /// Initializes a new instance of the <see cref="TestOpReportItem"/> class.
        /// </summary>
        /// <param name="data">Raw data to construct the operator endpoint.</param>
        /// <exception cref="Exception">Thrown if there are issues with the text script.</exception>
        public TestOpReportItem( String[] data)
        {
            myType = OperatorTypes.REPORT_ITEM;
            String retStr = Load(data);

            if (retStr != null)
            {
                throw new Exception(retStr);
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        public TestOpReportItem( TestOpReportItem rep)
        {
            myType = OperatorTypes.REPORT_ITEM;
            myId = rep.myId;
            myDesc = rep.myDesc;
            myUnits = rep.myUnits;
            myActValue = rep.myActValue;
            myMin = rep.myMin;
            myMax = rep.myMax;
            isActSet = rep.isActSet;
            isMinSet = rep.isMinSet;
            isMaxSet = rep.isMaxSet;

            // The items array is copied, so a copy made for a loop pass does not share its row
            // with the source.
            if (rep.myItems != null)
            {
                myItems = new String[rep.myItems.Length];
                rep.myItems.CopyTo(myItems, 0);
            }
            else
            {
                myItems = null;
            }

            // Device, protocol and address come from the base class and are copied so the copy
            // reads the same register.
            myDevice = rep.myDevice;
            myProtocol = rep.myProtocol;
            myAddress =  rep.myAddress;
        }


        /// <summary>
        /// Get or set the minimum value expected for the target register location.
        /// </summary>
        /// <value>The minimum value expected.</value>
        public float MinValue
        {
            get { return myMin; }
            set 
            { 
                myMin = value;
                // Assigning a limit marks it as set, even when the value equals the default.
                isMinSet = true;
            }
        }

        /// <summary>
        /// Get or set the Maximum value expected for the target register locaton.  
        /// </summary>
        /// <value>The maximum value expected.</value>
        public float MaxValue
        {
            get { return myMax; }
            set 
            { 
                myMax = value;
                isMaxSet = true;
            }
        }

        /// <summary>
        /// Gets or sets the actual value loaded from the target register address.
        /// </summary>
        /// <value>The actual value.</value>
        public float ActualValue
        {
            get { return myActValue; }
            set 
            { 
                myActValue = value;
                isActSet = true;
            }
        }

        /// <summary>
        /// Gets the value valid indicator, which will aggregate the actual value,
        /// as well as the min/max limits and return the result.
        /// </summary>
        /// <value>The valid setting.</value>
        public ReportStatus IsValid
        {
            get
            {
                // NOT_AVAIL is returned only when none of the three values has been set. If only
                // some are set, unset limits still compare using their stored values, which are 0
                // on a fresh instance.
                if (!isActSet && !isMaxSet && !isMinSet)
                {
                    return ReportStatus.NOT_AVAIL;
                }
                else if (ActualValue >= MinValue &&
                    ActualValue <= MaxValue)
                {
                    return ReportStatus.PASS;
                }
                else
                {
                    return ReportStatus.FAIL;
                }
            }
        }

        /// <summary>
        /// Get the loaded array of report item data.
        /// </summary>
        /// <value>Array of loaded report item data (Null if not yet processed.).</value>
        public String[] Items
        {
            get { return myItems; }
        }

        /// <summary>
        /// This method increments the ID of the report in the case that the report
        /// has been loaded from a loop.  The incremented ID will be incremented by
        /// number of loops to allow all items to be unique.
        /// </summary>
        /// <param name="incSize">Number of loops used to determine the incremental size.</param>
        public void IncrementId(int incSize)
        {
            if (myId != null)
            {
                // Only the last dot-separated segment is advanced. For example, "3.2.5" with
                // incSize 4 becomes "3.2.9". A non-numeric last segment leaves the id unchanged.
                String[] ids = myId.Trim().Split('.');

                int val;

                if (ids.Length > 0 && int.TryParse(ids[ids.Length-1], out val))
                {
                    val += incSize;
                    ids[ids.Length - 1] = val.ToString();
                    myId = "";
                    foreach(String s in ids)
                    {
                        myId += s + ".";
                    }

                    // This removes the dot appended after the last segment; leading dots from an
                    // empty first segment are removed too.
                    myId = myId.Trim('.');
                }
            }
        }
        /// <summary>
        /// This operation executes the read actions needed to get the data back
        /// from the target and set the value based upon the actual read operation.
        /// </summary>
        /// <param name="sender">Allow the sender to identify itself.</param>
        public override void Run(Object sender)
        {
            // A new array is built on every run, so rows already taken from Items are not
            // overwritten.
            myItems = new String[6];

            myItems[0] = myId == null ? "" :  myId;
            myItems[1] = myDesc == null ? "" : myDesc;
            myItems[2] = myUnits == null ? "" : myUnits;

            //(Test for "PASS" OR "PASSED" contained in the units field.
            if (myUnits.ToLower().Contains("pass"))
            {
                // Equal limits mean a single expected value, so the expected and actual numbers
                // are shown instead of PASS/FAIL text.
                if (MinValue == MaxValue)
                {
                    myItems[3] = MinValue.ToString();
                    myItems[4] = ActualValue.ToString();
                }
                else
                {
                    myItems[3] = "PASS";
                    // Any status other than PASS, including NOT_AVAIL, shows as FAIL.
                    if (IsValid != ReportStatus.PASS)
                    {
                        myItems[4] = "FAIL";
                    }
                    else
                    {
                        myItems[4] = "PASS";
                    }
                }
            }
            else
            {
                myItems[3] = MinValue + " - " + MaxValue;
                myItems[4] = ActualValue + "";
            }
            // Column 5 always holds the status description, whichever branch filled columns 3 and
            // 4.
            myItems[5] = IsValid.ToDescription();
        }

        /// <summary>
        /// Load the raw operator data and verify proper operator formatting.
        /// </summary>
        /// <param name="data">Raw input data for the test statement.</param>
        /// <returns>Null if there are no errors or an explaination of the error.</returns>
        public override String Load(String[] data)
        {
            String errStr = null;

            // Layout: [1] device, [2] address, [3] id, [4] description, [5] units.
            if (data.Length < 6)
            {
                return "LoadReportItem:Insufficient fields.";
            }

            uint val;
            TestDevices dev;

            if (uint.TryParse(data[1].Trim(), out val))
            {
                dev = (TestDevices)val;
            }
            else
            {
                return "LoadReportItem:Device field not a number.";
            }

            int addr;
            if (!int.TryParse(data[2].Trim(), out addr))
            {
                return "LoadReportItem:Address field not a number.";
            }

            String id     = data[3].Trim();
            String desc   = data[4].Trim();
            String units  = data[5].Trim();

            //Post members.
            myDevice   = dev;
            myAddress = addr;
            myId       = id;
            myUnits    = units;
            myDesc     = desc;

            // Clearing the flags makes a freshly loaded item report NOT_AVAIL until values are
            // assigned.
            isActSet = false;
            isMaxSet = false;
            isMinSet = false;

            return errStr;
        }
    }
}
