// Stand-in for the vendor communication library (class STDComm) and for the instruments on its
// serial line, neither of which can be had here. It opens no port: SendRecv answers each read
// command as the instrument with that address would, from the unit numbers and item values listed
// in Instruments.txt in the working folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace ShinkoComm_V203
{
    /// <summary>
    /// Communication class stand-in: the instruments on the line answer its read commands
    /// </summary>
    public class STDComm
    {
        /// <summary>File listing the instruments on the line</summary>
        private const string INSTRUMENTS_FILE = "Instruments.txt";
        /// <summary>Error code of the "no such item" reply</summary>
        private const int ERR_NON_ITEM = 2;

        /// <summary>Item values (CF value to value) of each instrument, by unit number</summary>
        private Dictionary<int, Dictionary<int, short>> _instruments = new Dictionary<int, Dictionary<int, short>>();

        /// <summary>Protocol (0, 2: Modbus ASCII, 3: Modbus RTU)</summary>
        public short SelectProtocol { get; set; }
        /// <summary>Parity</summary>
        public Parity Parity { get; set; }
        /// <summary>Baud rate</summary>
        public string BaudRate { get; set; }
        /// <summary>Data bits</summary>
        public string DataBit { get; set; }
        /// <summary>Stop bits</summary>
        public StopBits StopBit { get; set; }
        /// <summary>Time an absent unit is waited for (ms)</summary>
        public short TimeOut { get; set; }
        /// <summary>Wait before each send (ms)</summary>
        public short Sendwait { get; set; }
        /// <summary>Port name</summary>
        public string Port { get; set; }

        /// <summary>
        /// Reads the instruments on the line from the instruments file; without it nothing answers
        /// </summary>
        public STDComm()
        {
            if (!File.Exists(INSTRUMENTS_FILE))
                return;

            foreach (string szLine in File.ReadAllLines(INSTRUMENTS_FILE))
            {
                string[] fields = szLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 0 || fields[0].StartsWith("#"))
                    continue;

                _instruments[int.Parse(fields[0])] = fields.Skip(1).Select(f => f.Split('='))
                    .ToDictionary(pair => int.Parse(pair[0]), pair => short.Parse(pair[1]));
            }
        }

        /// <summary>Opens the port: the stand-in's line has nothing to open</summary>
        public void PortOpen()
        {
        }

        /// <summary>Closes the port: the stand-in's line has nothing to close</summary>
        public void PortClose()
        {
        }

        /// <summary>
        /// Sends one read command and returns the addressed instrument's reply in the selected
        /// protocol's layout; an empty reply after TimeOut ms when no instrument has that address
        /// </summary>
        public string SendRecv(string szSend)
        {
            Thread.Sleep(Sendwait);

            int nEqNo, nItem, nCount = 1;
            string szFunc = "";
            switch (SelectProtocol)
            {
                case 0:     // STX, address char (0x20 is unit 1), sub code, read code, item in 4 hex digits, ETX
                    nEqNo = szSend[1] - 0x20 + 1;
                    nItem = Convert.ToInt32(szSend.Substring(4, 4), 16);
                    break;
                case 2:     // ':', hex text of address, function, item and count, LRC, CR LF
                    nEqNo = Convert.ToInt32(szSend.Substring(1, 2), 16);
                    szFunc = szSend.Substring(3, 2);
                    nItem = Convert.ToInt32(szSend.Substring(5, 4), 16);
                    nCount = Convert.ToInt32(szSend.Substring(9, 4), 16);
                    break;
                default:    // bytes as chars: address, function, item (2 bytes), count (2 bytes), CRC
                    nEqNo = szSend[0];
                    szFunc = ((int)szSend[1]).ToString("X2");
                    nItem = szSend[2] << 8 | szSend[3];
                    nCount = szSend[4] << 8 | szSend[5];
                    break;
            }

            Dictionary<int, short> items;
            if (!_instruments.TryGetValue(nEqNo, out items))
            {
                Thread.Sleep(TimeOut);
                return "";
            }

            // The values asked for as hex text, 4 digits each; null when the instrument lacks one
            string szData = "";
            for (int i = 0; i < nCount && szData != null; i++)
            {
                short nValue;
                szData = items.TryGetValue(nItem + i, out nValue) ? szData + ((ushort)nValue).ToString("X4") : null;
            }

            if (SelectProtocol == 0)
            {
                return szData != null ? "\x06" + szSend[1] + szData + "\x03" : "\x15" + szSend[1] + ERR_NON_ITEM + "\x03";
            }

            // Modbus: address, function, byte count and data; or address, function + 0x80 and error code
            string szBody = nEqNo.ToString("X2") + (szData != null
                ? szFunc + (szData.Length / 2).ToString("X2") + szData
                : (Convert.ToInt32(szFunc, 16) | 0x80).ToString("X2") + ERR_NON_ITEM.ToString("X2"));
            if (SelectProtocol == 2)
            {
                return ":" + szBody + Lrc(szBody) + "\r\n";
            }
            string szBytes = new string(Enumerable.Range(0, szBody.Length / 2)
                .Select(i => (char)Convert.ToByte(szBody.Substring(i * 2, 2), 16)).ToArray());
            return szBytes + Crc16(szBytes);
        }

        /// <summary>Modbus ASCII check code: two's complement of the byte sum, as 2 hex digits</summary>
        private static string Lrc(string szHex)
        {
            int nSum = 0;
            for (int i = 0; i < szHex.Length; i += 2)
                nSum += Convert.ToByte(szHex.Substring(i, 2), 16);
            return ((-nSum) & 0xFF).ToString("X2");
        }

        /// <summary>Modbus RTU check code (CRC-16, polynomial 0xA001), low byte first</summary>
        private static string Crc16(string szBytes)
        {
            int nCrc = 0xFFFF;
            foreach (char c in szBytes)
            {
                nCrc ^= c;
                for (int i = 0; i < 8; i++)
                    nCrc = (nCrc & 1) != 0 ? (nCrc >> 1) ^ 0xA001 : nCrc >> 1;
            }
            return new string(new[] { (char)(nCrc & 0xFF), (char)(nCrc >> 8) });
        }
    }
}
