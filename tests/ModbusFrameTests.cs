/*
 * Checks OzModbusLib's frames against fixed byte sequences. Build makes a fresh ProtocolModbus,
 * calls Init, and builds a request for slave 1. Parse passes reply bytes to the static
 * ProcessMessage and asserts that it returns true for a complete frame. The tests cover the
 * request layout, building without Init, register values in a read reply, a truncated reply,
 * exception replies and a bad CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OzModbusLib;
using Xunit;

namespace scr1000_gui.Tests
{
    /// <summary>
    /// Frames OzModbusLib builds for the requests MainForm sends, and the replies it parses.
    /// </summary>
    public class ModbusFrameTests
    {
        static byte[] Hex(string s)
        {
            // The tokens must be separated by exactly one space, and each one is parsed as base
            // 16.
            return s.Split(' ').Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        static byte[] Build(FunctionType func, ushort address, ushort count, params short[] data)
        {
            ProtocolModbus protocol = new ProtocolModbus();
            // Init must come before BuildMessage. Without it, BuildMessage returns false, as
            // BuildingBeforeInitFails shows.
            protocol.Init();
            OzModbusMsg msg = null;
            Assert.True(protocol.BuildMessage(1, func, address, count, new List<short>(data), ref msg));
            return msg.ByteStream.ToArray();
        }

        [Fact]
        public void RequestsCarryTheirFieldsBigEndianAndTheCrcLowByteFirst()
        {
            // Address 0x1000 and count 2 appear as 10 00 and 00 02, high byte first. The last two
            // bytes are the CRC.
            Assert.Equal(Hex("01 03 10 00 00 02 c0 cb"), Build(FunctionType.READ_HOLDING_REGS, 0x1000, 2));
            Assert.Equal(Hex("01 06 00 08 00 07 49 ca"), Build(FunctionType.WRITE_HOLDING_REG, 8, 1, 7));
            // A 32-bit value goes out low word first, as MainForm splits it.
            Assert.Equal(Hex("01 10 10 00 00 02 04 12 34 00 01 bb 19"),
                Build(FunctionType.WRITE_MULT_HOLDING_REG, 0x1000, 2, 0x1234, 0x0001));
        }

        [Fact]
        public void BuildingBeforeInitFails()
        {
            OzModbusMsg msg = null;
            // The failure is a false return, not an exception. The message is left unset.
            Assert.False(new ProtocolModbus().BuildMessage(1, FunctionType.READ_HOLDING_REGS, 0, 1, new List<short>(), ref msg));
        }

        static OzModbusMsg Parse(string reply)
        {
            OzModbusMsg msg = null;
            Assert.True(ProtocolModbus.ProcessMessage(new List<byte>(Hex(reply)), ref msg));
            return msg;
        }

        [Fact]
        public void ReadReplyGivesItsRegisterValues()
        {
            // The byte count 04 carries two registers, which come back as 0x2a and 1.
            OzModbusMsg msg = Parse("01 03 04 00 2a 00 01 1a 3b");
            Assert.Equal(FunctionType.READ_HOLDING_REGS, msg.FunctionCode);
            Assert.Equal(OperationStatus.NO_ERROR, msg.Status);
            Assert.Equal(new short[] { 0x2a, 1 }, msg.DataValues);
        }

        [Fact]
        public void PartialReadReplyWaitsForMoreBytes()
        {
            OzModbusMsg msg = null;
            // A frame cut short gives false, so the caller keeps collecting bytes and tries again.
            Assert.False(ProtocolModbus.ProcessMessage(new List<byte>(Hex("01 03 04 00 2a 00")), ref msg));
        }

        [Fact]
        public void ExceptionReplyCarriesItsCode()
        {
            OzModbusMsg msg = Parse("01 83 02 c0 f1");
            // The exception flag is checked by masking, because the function code keeps the
            // request's own code as well.
            Assert.Equal(FunctionType.EXCEPTION_RESPONSE, msg.FunctionCode & FunctionType.EXCEPTION_RESPONSE);
            Assert.Equal(OperationStatus.ILLEGAL_DATA_ADDRESS, msg.Status);
        }

        [Theory]
        [InlineData("01 10 10 00 00 02 45 08", "01 10 10 00 00 02 45 09")]
        [InlineData("01 03 04 00 2a 00 01 1a 3b", "01 03 04 00 2a 00 01 1a 3c")]
        [InlineData("01 06 00 08 00 07 49 ca", "01 06 00 08 00 07 49 cb")]
        public void ReplyWithBadCrcIsAnError(string good, string bad)
        {
            // Each good frame parses cleanly first, so the failure below comes only from the
            // changed last CRC byte. A bad CRC still returns true, but the reply is marked as an
            // exception with ILLEGAL_DATA_VALUE.
            Assert.Equal(OperationStatus.NO_ERROR, Parse(good).Status);
            OzModbusMsg msg = Parse(bad);
            Assert.Equal(FunctionType.EXCEPTION_RESPONSE, msg.FunctionCode & FunctionType.EXCEPTION_RESPONSE);
            Assert.Equal(OperationStatus.ILLEGAL_DATA_VALUE, msg.Status);
        }
    }
}
