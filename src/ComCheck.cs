using System;
using System.Linq;

namespace JALLEZA
{
    /// <summary>
    /// Sends read commands to the units and takes in their replies
    /// </summary>
    public class ComCheck
    {
        /// <summary>Owner of the line and the value stores</summary>
        private TaskMgr _task;
        /// <summary>Keeps one exchange at a time on the line</summary>
        private readonly object _lineLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public ComCheck(TaskMgr task)
        {
            _task = task;
        }

        /// <summary>
        /// Reads items of a unit into DataRD
        /// </summary>
        /// <param name="nEqNo">Unit number</param>
        /// <param name="nCom">CF value</param>
        /// <param name="hundredsDigit">Block number (hundreds digit of the CF value)</param>
        /// <param name="DataNo">Number of further consecutive items</param>
        public void OneItemRead(int nEqNo, UInt16 nCom, UInt16 hundredsDigit, UInt16 DataNo)
        {
            lock (_lineLock)
            {
                for (int i = 0; i <= DataNo; i++)
                {
                    UInt16 nCf = (UInt16)(hundredsDigit * 100 + nCom + i);
                    string szRecv = _task.THTCom.SendRecv(MakeReadCommand(nEqNo, nCf));
                    string szKey = Common.GetDicKey(nEqNo, nCf);

                    switch (_task.ComErrMk(nEqNo, szRecv))
                    {
                        case Ecst._OK:
                            _task.DataRD[szKey] = Convert.ToInt16(GetReadValue(szRecv), 16);
                            _task.DataEmpty[szKey] = false;
                            _task.DataConnect[nEqNo] = true;
                            break;
                        case Ecst._NonItem:
                            _task.DataEmpty[szKey] = true;
                            break;
                        case Ecst._NonRespon:
                            _task.ComunicationError[nEqNo] = true;
                            _task.DataConnect[nEqNo] = false;
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Read command of one item in the selected protocol
        /// </summary>
        private string MakeReadCommand(int nEqNo, UInt16 nCf)
        {
            string szAddr = _task.GetEqAddr(nEqNo);
            string szItem = string.Format("{0:X4}", nCf);
            TaskMgr.ProtocolParameter prm = _task.OCK.Protcol;
            // Modbus fields as hex text: address, function, item, data count
            string szHex = szAddr + prm.ReadCode + szItem + prm.Datanum;

            switch (_task.THTCom.SelectProtocol)
            {
                case OCKP.Protocol.Shinko:     // STX, address, sub code, read code, item, ETX
                    return API.ConvByteToString(0x02) + szAddr + prm.SubCode + prm.ReadCode + szItem + API.ConvByteToString(0x03);
                case OCKP.Protocol.Modbus_ASCII:     // ':', the fields, LRC, CR LF
                    return ":" + szHex + Lrc(szHex) + "\r\n";
                default:    // the fields as bytes, CRC
                    string szBytes = new string(Enumerable.Range(0, szHex.Length / 2)
                        .Select(i => (char)Convert.ToByte(szHex.Substring(i * 2, 2), 16)).ToArray());
                    return szBytes + Crc16(szBytes);
            }
        }

        /// <summary>
        /// Value of a normal reply as 4 hex digits
        /// </summary>
        private string GetReadValue(string szRecv)
        {
            switch (_task.THTCom.SelectProtocol)
            {
                case OCKP.Protocol.Shinko:     // ACK, address, value
                    return szRecv.Substring(2, 4);
                case OCKP.Protocol.Modbus_ASCII:     // ':', address, function, byte count, value
                    return szRecv.Substring(7, 4);
                default:    // address, function, byte count, value bytes
                    return string.Format("{0:X2}{1:X2}", (int)szRecv[3], (int)szRecv[4]);
            }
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
