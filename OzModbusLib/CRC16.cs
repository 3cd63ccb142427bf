using System.Collections.Generic;

namespace OzModbusLib
{
    /// <summary>
    /// Modbus RTU CRC-16 using the reflected polynomial 0xA001 and a start value of 0xFFFF.
    /// </summary>
    class CRC16
    {
        /// <summary>
        /// Calculates the crc checksum value of the lenth bytes pointed to by the data pointer.
        /// </summary>
        /// <param name="byteCount">The length of the data.</param>
        /// <param name="theData">The data.</param>
        /// <returns>The CRC checksum.</returns>
        public static ushort Calculate(int byteCount, List<byte> theData)
        {
            uint crc = 0xFFFF;
            uint uBit;

            int curIdx = 0;
            // Only the first byteCount bytes are used, so the trailing CRC bytes can be left out.
            int byteCntr = byteCount;
            while (byteCntr-- > 0)
            {
                crc ^= theData[curIdx++] & 0x00FFu;

                for (uBit = 0; uBit < 8; uBit++)
                {
                    if ((crc & 0x0001) != 0)
                    {
                        crc = (crc >> 1) ^ 0xA001;
                    }
                    else
                    {
                        crc >>= 1;
                    }
                }
            }
            // Swaps the two bytes so that sending the high byte first puts the CRC low byte first
            // on the wire. Bits above 16 are masked off below.
            crc = ((crc >> 8) | (crc << 8));

            return (ushort)(crc & 0xFFFF);
        }
    }
}
