using System;
using System.Linq;
using EnumExtensions;

namespace ProductionTest.classes
{
    /// <summary>
    /// This is an enumeration of the operator types to keep track of them easily.
    /// </summary>
    public enum OperatorTypes
    {
        /// <summary>
        /// The numbers 0 to 7 follow from declaration order, so inserting a member renumbers
        /// everything after it.
        /// </summary>
        [EnumDescription("WRITE")]
        WRITE_REG = 0,  /*Operation is of type write*/
        [EnumDescription("READ")]
        READ_REG,       /*Operation is of type read.*/
        [EnumDescription("CHECK")]
        CHECK_REG,      /*Operation is of type check.*/
        [EnumDescription("PROMPT")]
        PROMPT_BOX,     /*Operation is of type prompt.*/
        [EnumDescription("INPUT")]
        INPUT_BOX,      /*Operation is of type Input.*/
        [EnumDescription("WAIT")]
        WAIT,           /*Operation is of type wait.*/
        [EnumDescription("REPORT")]
        REPORT_ITEM,    /*Operation is of type report.*/
        [EnumDescription("PROCEDURE")]
        PROCEDURE,      /*Operation is of type procedure name.*/
        /// <summary>
        /// The explicit 9 leaves 8 unused, and the members after it continue from 9.
        /// </summary>
        [EnumDescription("NAME")]
        TEST_NAME = 9,  /*Operation is of type test name.*/
        [EnumDescription("DUT")]
        TARGET_NAME,    /*Operation is of type device under test name.*/
        [EnumDescription("#")]
        COMMENT,        /*Operator is from a commented out line. */
        [EnumDescription("PRINT")]
        PRINT,          /*Operation type is to begin a print sequence.*/
        [EnumDescription("EQUIP")]
        EQUIPMENT,      /*Operation type is for loading equipment data.*/
        [EnumDescription("FILE")]
        FILE,           /*Operation type is to assign a file for future writes.*/
        [EnumDescription("INPUT_BOOL")]
        INPUT_BOOL,     /*Operation is of type Input.*/
        [EnumDescription("COMMS")]
        COMMS,          /*Operator is from a COMM.*/
        [EnumDescription("PATH")]
        PATH,           /*Operation type is to assign a Local Document Root for relative path naming.*/
        [EnumDescription("POLL")]
        POLL,           /*Operation type is POLL to read data after triggers are met.*/
        [EnumDescription("LOOP")]
        LOOP,           /*Operation type is LOOP - Looping calls for up to a given number of times.*/
        [EnumDescription("WHILE")]
        WHILE,           /*Operation type is WHILE - Loop until criteria is met.*/
        [EnumDescription("END")]
        END,             /*Operation Type is END marker, which signals the end of loop/while, etc.)*/
        /// <summary>
        /// ILLEGAL closes the range after END.
        /// </summary>
        [EnumDescription("Illegal_Op")]
        ILLEGAL
    }
}
