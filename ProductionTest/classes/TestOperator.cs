/*
 * Defines the base for every test step and the factory that builds a step from one parsed row of
 * fields. CreateOp asks FindOp to match field 0 against each operator type's description. It then
 * constructs the matching subclass with the whole row and reports any failure as a string instead
 * of throwing. Subclasses fill the protected address, device and type fields during construction.
 * The register steps need SetProtocol before Run, since their Run sends requests through
 * myProtocol.
 */
using System;
using System.Windows.Forms;
using EnumExtensions;

namespace ProductionTest.classes
{
    public abstract class TestOperator
    {
        /// <summary>
        /// Register number and device that a register step's Load fills from its row and its Run
        /// sends out.
        /// </summary>
        protected int myAddress;
        protected TestDevices myDevice;
        protected OperatorTypes myType;
        /// <summary>
        /// Null until SetProtocol runs.
        /// </summary>
        protected ProtocolRequester myProtocol;
        
        public OperatorTypes OpType { get { return myType; } }
        public int RegisterAddress { get { return myAddress; } }
        public TestDevices TargetDevice { get { return myDevice; } }

        /// <summary>
        /// Carries out the step; report items receive the report writer as sender, which is how
        /// ReportWriter.WriteResult calls them.
        /// </summary>
        public abstract void Run(object sender);
        /// <summary>
        /// Parses a field row and returns null on success or an error message; the subclass
        /// constructors call it and throw on a message.
        /// </summary>
        public abstract string Load(string[] data);

        /// <summary>
        /// Each call replaces the previous requester, so the last pair of callbacks is the one
        /// used.
        /// </summary>
        public void SetProtocol(ProtocolEventHandler sendCb, ProtocolEventHandler parseCb)
        {
            myProtocol = new ProtocolRequester(sendCb, parseCb);
        }

        /// <summary>
        /// assemble the corresponding operator
        /// </summary>
        /// <param name="data"></param>
        /// <param name="theOp"></param>
        /// <returns>null for success else the error</returns>
        public static string CreateOp(string[] data, out TestOperator theOp)
        {
            string ret = null;
            theOp = null;
            // Every exception is caught, including a short row indexed past its end or a null or
            // empty data array, so the caller gets either null or a message.
            try
            {
                // A type that has no case below, such as COMMS, falls to the default branch and
                // gives the unknown operator type error.
                switch (FindOp(data[0]))
                {
                    case OperatorTypes.CHECK_REG:
                        theOp = new TestOpCheck(data);
                        break;
                    case OperatorTypes.COMMENT:
                        theOp = new TestOpComment(data);
                        break;
                    case OperatorTypes.EQUIPMENT:
                        theOp = new TestOpEquipment(data);
                        break;
                    case OperatorTypes.FILE:
                        theOp = new TestOpFile(data);
                        break;
                    case OperatorTypes.INPUT_BOX:
                        theOp = new TestOpInput(data);
                        break;
                    case OperatorTypes.INPUT_BOOL:
                        theOp = new TestOpInputBool(data);
                        break;
                    case OperatorTypes.PRINT:
                        theOp = new TestOpPrint(data);
                        break;
                    case OperatorTypes.PROCEDURE:
                        theOp = new TestOpProcedure(data);
                        break;
                    case OperatorTypes.PROMPT_BOX:
                        theOp = new TestOpPrompt(data);
                        break;
                    case OperatorTypes.POLL:
                        theOp = new TestOpPoll(data);
                        break;
                    case OperatorTypes.READ_REG:
                        theOp = new TestOpRead(data);
                        break;
                    case OperatorTypes.REPORT_ITEM:
                        theOp = new TestOpReportItem(data);
                        break;
                    case OperatorTypes.TARGET_NAME:
                        theOp = new TestOpDutName(data);
                        break;
                    case OperatorTypes.TEST_NAME:
                        theOp = new TestOpName(data);
                        break;
                    case OperatorTypes.WAIT: 
                        theOp = new TestOpWait(data);
                        break;
                    case OperatorTypes.WRITE_REG: 
                        theOp = new TestOpWrite(data);
                        break;
                    case OperatorTypes.PATH:
                        theOp = new TestOpPath(data);
                        break;
                    case OperatorTypes.LOOP:
                        theOp = new TestOpLoop(data);
                        break;
                    case OperatorTypes.WHILE:
                        theOp = new TestOpWhile(data);
                        break;
                    case OperatorTypes.END:
                        theOp = new TestOpEnd(data);
                        break;
                    case OperatorTypes.ILLEGAL:
                    // ILLEGAL is what FindOp returns when nothing matches, and it shares the
                    // default path.
                    default:
                        theOp = null;
                        ret = "unknown operator type";
                        break;
                }
            }
            catch (Exception ex)
            {
                // A constructor that throws never assigns theOp, so it stays null and the message
                // from Load becomes the return value.
                ret = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// finds the type of the operator
        /// </summary>
        /// <param name="opField"></param>
        /// <returns></returns>
        private static OperatorTypes FindOp(string opField)
        {
            // Each test lowercases and trims the field and compares it to the type's description
            // treated the same way, in the order written, and the first match wins. The comment
            // type is the exception: it compares only the field's first character, untrimmed, so
            // any field starting with that description counts as a comment whatever follows. An
            // empty field that reaches that test throws, and CreateOp returns the exception
            // message.
            if (opField.ToLower().Trim() == OperatorTypes.CHECK_REG.ToDescription().ToLower().Trim()) return OperatorTypes.CHECK_REG;
            else if (opField.ToLower().Trim() == OperatorTypes.READ_REG.ToDescription().ToLower().Trim()) return OperatorTypes.READ_REG;
            else if (opField.ToLower().Trim() == OperatorTypes.WRITE_REG.ToDescription().ToLower().Trim()) return OperatorTypes.WRITE_REG;
            else if (opField.ToLower().Trim() == OperatorTypes.REPORT_ITEM.ToDescription().ToLower().Trim()) return OperatorTypes.REPORT_ITEM;
            else if (opField.ToLower().Trim() == OperatorTypes.TEST_NAME.ToDescription().ToLower().Trim()) return OperatorTypes.TEST_NAME;
            else if (opField.ToLower().Trim() == OperatorTypes.TARGET_NAME.ToDescription().ToLower().Trim()) return OperatorTypes.TARGET_NAME;
            else if (opField.ToLower().Trim() == OperatorTypes.PROMPT_BOX.ToDescription().ToLower().Trim()) return OperatorTypes.PROMPT_BOX;
            else if (opField.ToLower().Trim() == OperatorTypes.INPUT_BOX.ToDescription().ToLower().Trim()) return OperatorTypes.INPUT_BOX;
            else if (opField.ToLower().Trim() == OperatorTypes.INPUT_BOOL.ToDescription().ToLower().Trim()) return OperatorTypes.INPUT_BOOL;
            else if (opField.ToLower().Trim() == OperatorTypes.WAIT.ToDescription().ToLower().Trim()) return OperatorTypes.WAIT;
            else if (opField.ToLower().Substring(0,1) == OperatorTypes.COMMENT.ToDescription().ToLower().Trim()) return OperatorTypes.COMMENT;
            else if (opField.ToLower().Trim() == OperatorTypes.PRINT.ToDescription().ToLower().Trim()) return OperatorTypes.PRINT;
            else if (opField.ToLower().Trim() == OperatorTypes.EQUIPMENT.ToDescription().ToLower().Trim()) return OperatorTypes.EQUIPMENT;
            else if (opField.ToLower().Trim() == OperatorTypes.PROCEDURE.ToDescription().ToLower().Trim()) return OperatorTypes.PROCEDURE;
            else if (opField.ToLower().Trim() == OperatorTypes.FILE.ToDescription().ToLower().Trim()) return OperatorTypes.FILE;
            else if (opField.ToLower().Trim() == OperatorTypes.COMMS.ToDescription().ToLower().Trim()) return OperatorTypes.COMMS;
            else if (opField.ToLower().Trim() == OperatorTypes.PATH.ToDescription().ToLower().Trim()) return OperatorTypes.PATH;
            else if (opField.ToLower().Trim() == OperatorTypes.POLL.ToDescription().ToLower().Trim()) return OperatorTypes.POLL;
            else if (opField.ToLower().Trim() == OperatorTypes.LOOP.ToDescription().ToLower().Trim()) return OperatorTypes.LOOP;
            else if (opField.ToLower().Trim() == OperatorTypes.WHILE.ToDescription().ToLower().Trim()) return OperatorTypes.WHILE;
            else if (opField.ToLower().Trim() == OperatorTypes.END.ToDescription().ToLower().Trim()) return OperatorTypes.END;
            else return OperatorTypes.ILLEGAL;
        }
    }
}
