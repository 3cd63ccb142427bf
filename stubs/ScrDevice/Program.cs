// Stand-in for the SCR1000 controller on the serial port (not the real device). It answers
// Modbus RTU requests read from stdin with replies on stdout, so socat can put it behind a
// pseudo-terminal that the program opens as a serial port:
//   socat pty,raw,echo=0,link=/dev/ttyUSB7 EXEC:"mono stubs/ScrDevice/bin/ScrDevice.exe [id [imageFile]]"
// id is its Modbus device id (default 1). After a write of 11 = 13531 it speaks the bootloader
// packet protocol of FlashChipLib.PacketHandler until RESET; a completed download is written to
// imageFile when given. The configuration password is PASSWORD below. Log goes to stderr.
using System;
using System.Collections.Generic;
using System.IO;
using OzModbusLib;

namespace ScrDevice
{
    class Program
    {
        /// <summary>
        /// Password the configuration commands accept (0x1234, typed as "1234" in the config
        /// window).
        /// </summary>
        const ushort PASSWORD = 0x1234;

        const ushort CFG_PW_ADDR = 8;
        const ushort CFG_RESET_ADDR = 9;
        const ushort CFG_RELOAD_ADDR = 10;
        const ushort BOOT_ADDR = 11;
        const ushort BOOT_KEY = 13531;
        const ushort CFG_STATUS_ADDR = 0x0800;
        const ushort CFG_OK = 0;
        const ushort CFG_BAD_PW = 2;

        // Bootloader bytes, as PacketHandler.Commands.
        const byte PING = 0x20, DOWNLOAD = 0x21, GET_STATUS = 0x23, SEND_DATA = 0x24, RESET = 0x25, VERIFY_CRC = 0x26;
        const byte RET_SUCCESS = 0x40, RET_UNKNOWN_CMD = 0x41, RET_INVALID_CMD = 0x42, RET_FLASH_FAIL = 0x44;
        const byte ACK = 0xCC, NAK = 0x33, SYNC = 0x55;

        /// <summary>
        /// A partial frame older than this is dropped when new bytes come, so the next frame
        /// starts clean.
        /// </summary>
        const int GAP_MS = 100;

        static ushort[] map = new ushort[0x10000];
        static ushort[] defaults;
        static byte deviceId = 1;
        static string imageFile;
        static Stream output;

        static bool bootMode;
        static byte bootStatus = RET_SUCCESS;
        static byte[] image;
        static int imagePos;

        static void Main(string[] args)
        {
            if (args.Length > 0)
                deviceId = byte.Parse(args[0]);
            if (args.Length > 1)
                imageFile = args[1];

            // Revisions read by the Target Revision window.
            map[4080] = 2; map[4081] = 5;       // software rev 2.5
            map[4082] = 3;                      // FPGA rev
            map[4083] = 1;                      // board H/W rev
            map[4084] = 1041;                   // software part #
            map[4085] = 1042;                   // bootloader part #
            map[4086] = 1; map[4087] = 2;       // bootloader rev 1.2
            map[4265] = 1; map[4266] = 3;       // factory config 1.3
            map[4267] = 1;                      // user application config
            // Dashboard: fault bits (bit 0 over temperature, bit 1 phase A current), input voltage
            // and system state.
            map[0x4001] = 0x0001; map[0x4002] = 240; map[0x4003] = 1;
            defaults = (ushort[])map.Clone();

            Stream input = Console.OpenStandardInput();
            output = Console.OpenStandardOutput();
            Log("device id " + deviceId + " ready");

            List<byte> buf = new List<byte>();
            byte[] chunk = new byte[4096];
            DateTime last = DateTime.UtcNow;
            int n;
            while ((n = input.Read(chunk, 0, chunk.Length)) > 0)
            {
                DateTime now = DateTime.UtcNow;
                if (buf.Count > 0 && (now - last).TotalMilliseconds > GAP_MS)
                {
                    Log("dropped " + Hex(buf));
                    buf.Clear();
                }
                last = now;
                for (int i = 0; i < n; i++)
                    buf.Add(chunk[i]);

                while (bootMode ? BootStep(buf) : ModbusStep(buf))
                {
                }
                if (buf.Count > 512)
                    buf.Clear();
            }
        }

        /// <summary>
        /// Takes one Modbus frame off the front of buf and answers it; false when more bytes are
        /// needed. The length comes from the function code; for an unknown code it is the first
        /// length whose CRC checks.
        /// </summary>
        static bool ModbusStep(List<byte> buf)
        {
            if (buf.Count < 4)
                return false;
            int len = 0;
            if (buf[1] == 0x03 || buf[1] == 0x06)
                len = 8;
            else if (buf[1] == 0x10)
            {
                if (buf.Count < 7)
                    return false;
                len = 9 + buf[6];
            }
            else
            {
                for (int i = 4; i <= buf.Count && len == 0; i++)
                {
                    if (CrcOk(buf, i))
                        len = i;
                }
                if (len == 0)
                    return false;
            }
            if (buf.Count < len)
                return false;

            List<byte> req = buf.GetRange(0, len);
            buf.RemoveRange(0, len);
            if (!CrcOk(req, len))
            {
                Log("bad CRC, no reply: " + Hex(req));
                return true;
            }
            if (req[0] != deviceId)
                return true;

            List<byte> rep = Answer(req);
            ushort crc = CRC16.Calculate(rep.Count, rep);
            rep.Add((byte)(crc >> 8));
            rep.Add((byte)(crc & 0xFF));
            Log(Hex(req) + " -> " + Hex(rep));
            Send(rep.ToArray());
            return true;
        }

        /// <summary>
        /// Reply to a checked request addressed to this device, without its CRC.
        /// </summary>
        static List<byte> Answer(List<byte> req)
        {
            int addr = (req[2] << 8) | req[3];
            int count = (req[4] << 8) | req[5];
            List<byte> rep;
            switch (req[1])
            {
                case 0x03:
                    if (count < 1 || count > 125 || addr + count > map.Length)
                        return new List<byte> { req[0], 0x83, 3 };
                    rep = new List<byte> { req[0], 0x03, (byte)(count * 2) };
                    for (int i = 0; i < count; i++)
                    {
                        rep.Add((byte)(map[addr + i] >> 8));
                        rep.Add((byte)map[addr + i]);
                    }
                    return rep;
                case 0x06:
                    // Echoed before a bootloader jump takes effect on the next bytes.
                    Write(addr, (ushort)count);
                    return req.GetRange(0, 6);
                case 0x10:
                    if (count < 1 || count > 123 || req[6] != count * 2 || addr + count > map.Length)
                        return new List<byte> { req[0], 0x90, 3 };
                    for (int i = 0; i < count; i++)
                        Write(addr + i, (ushort)((req[7 + 2 * i] << 8) | req[8 + 2 * i]));
                    return req.GetRange(0, 6);
                default:
                    return new List<byte> { req[0], (byte)(req[1] | 0x80), 1 };
            }
        }

        /// <summary>
        /// Stores a register and carries out the controller commands written to 9, 10 and 11.
        /// </summary>
        static void Write(int addr, ushort value)
        {
            map[addr] = value;
            if (addr == CFG_RESET_ADDR)
            {
                // Reset needs the password written to 8 first; it brings back the values at start
                // (the password too, so it must be sent again).
                bool ok = map[CFG_PW_ADDR] == PASSWORD;
                if (ok)
                    Array.Copy(defaults, map, map.Length);
                map[CFG_STATUS_ADDR] = ok ? CFG_OK : CFG_BAD_PW;
                Log("reset defaults: " + (ok ? "ok" : "bad password"));
            }
            else if (addr == CFG_RELOAD_ADDR)
            {
                // Written values are live at once here, so reload has nothing left to load; like
                // reset it needs the password last written to 8.
                bool ok = map[CFG_PW_ADDR] == PASSWORD;
                map[CFG_STATUS_ADDR] = ok ? CFG_OK : CFG_BAD_PW;
                Log("reload: " + (ok ? "ok" : "bad password"));
            }
            else if (addr == BOOT_ADDR && value == BOOT_KEY)
            {
                map[BOOT_ADDR] = 0;
                bootMode = true;
                bootStatus = RET_SUCCESS;
                Log("bootloader entered");
            }
        }

        /// <summary>
        /// Takes one bootloader item off the front of buf: a SYNC pair (answered by ACK), a lone
        /// ACK/NAK/0 from the host (ignored) or a packet [size, checksum, command, data...]
        /// (answered by ACK, or NAK on a bad checksum). False when more bytes are needed.
        /// </summary>
        static bool BootStep(List<byte> buf)
        {
            if (buf.Count == 0)
                return false;
            byte size = buf[0];
            if (size == ACK || size == NAK || size == 0)
            {
                buf.RemoveAt(0);
                return true;
            }
            if (size == SYNC)
            {
                if (buf.Count < 2)
                    return false;
                bool pair = buf[1] == SYNC;
                buf.RemoveRange(0, pair ? 2 : 1);
                if (pair)
                    Send(new byte[] { ACK });
                return true;
            }
            if (size < 3)
            {
                buf.RemoveAt(0);
                return true;
            }
            if (buf.Count < size)
                return false;

            byte[] pkt = buf.GetRange(0, size).ToArray();
            buf.RemoveRange(0, size);
            byte sum = 0;
            for (int i = 2; i < size; i++)
                sum += pkt[i];
            if (sum != pkt[1])
            {
                Log("boot: bad checksum " + Hex(pkt));
                Send(new byte[] { NAK });
                return true;
            }

            int n = size - 3;
            switch (pkt[2])
            {
                case PING:
                    bootStatus = RET_SUCCESS;
                    break;
                case GET_STATUS:
                    // ACK, then a status packet the host ACKs in turn.
                    Send(new byte[] { ACK, 3, bootStatus, bootStatus });
                    return true;
                case DOWNLOAD:
                    if (n != 8)
                    {
                        bootStatus = RET_INVALID_CMD;
                        break;
                    }
                    int load = (pkt[3] << 24) | (pkt[4] << 16) | (pkt[5] << 8) | pkt[6];
                    image = new byte[(pkt[7] << 24) | (pkt[8] << 16) | (pkt[9] << 8) | pkt[10]];
                    imagePos = 0;
                    bootStatus = RET_SUCCESS;
                    Log("boot: download " + image.Length + " bytes at 0x" + load.ToString("X"));
                    break;
                case SEND_DATA:
                    if (image == null || imagePos + n > image.Length)
                    {
                        bootStatus = RET_INVALID_CMD;
                        break;
                    }
                    Array.Copy(pkt, 3, image, imagePos, n);
                    imagePos += n;
                    bootStatus = RET_SUCCESS;
                    if (imagePos == image.Length && imageFile != null)
                    {
                        File.WriteAllBytes(imageFile, image);
                        Log("boot: image written to " + imageFile);
                    }
                    break;
                case VERIFY_CRC:
                    // The host's CRC (as FlashChipForm.crc16Update) is the Modbus CRC with its
                    // bytes the other way round from CRC16.Calculate.
                    ushort crc = CRC16.Calculate(imagePos, new List<byte>(image ?? new byte[0]));
                    bool match = n == 2 && pkt[3] == (crc & 0xFF) && pkt[4] == (crc >> 8);
                    bootStatus = match ? RET_SUCCESS : RET_FLASH_FAIL;
                    Log("boot: CRC " + (match ? "ok" : "mismatch"));
                    break;
                case RESET:
                    bootMode = false;
                    Log("boot: reset to application");
                    break;
                default:
                    bootStatus = RET_UNKNOWN_CMD;
                    break;
            }
            Send(new byte[] { ACK });
            return true;
        }

        static bool CrcOk(List<byte> frame, int len)
        {
            ushort crc = CRC16.Calculate(len - 2, frame);
            return frame[len - 2] == (crc >> 8) && frame[len - 1] == (crc & 0xFF);
        }

        static void Send(byte[] data)
        {
            output.Write(data, 0, data.Length);
            output.Flush();
        }

        static string Hex(IEnumerable<byte> data)
        {
            return BitConverter.ToString(new List<byte>(data).ToArray()).Replace("-", " ");
        }

        static void Log(string msg)
        {
            Console.Error.WriteLine("ScrDevice: " + msg);
        }
    }
}
