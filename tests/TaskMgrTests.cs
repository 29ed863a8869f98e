/*
 * Builds a TaskMgr the way NewTask joins it and checks each of its helpers. These cover loading
 * the item file, saving settings, protocol codes, the line setup, reading reply errors, item lists
 * and value formatting. Two tests overwrite SystemXML.xml, so they restore its text in a finally
 * block to keep the other tests' settings intact.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using ShinkoComm_V203;
using Xunit;

// The tests share the working folder's settings file and the windowing system.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JALLEZA
{
    public class TaskMgrTests
    {
        /// <summary>
        /// TaskMgr joined as the program joins it: item data file loaded, the stand-in's line, units
        /// 1 to 31, and the given protocol applied to the line with a short timeout
        /// </summary>
        internal static TaskMgr NewTask(short protocol = OCKP.Protocol.Modbus_RTU)
        {
            TaskMgr task = new TaskMgr();
            task.CreateDictionary();
            task.THTCom = new STDComm();
            // Thirty-two slots so that unit numbers 1 to 31 can index UDS directly; the tests use
            // UDS[1] for unit 1.
            task.OCK.UDS = new TaskMgr.PARASET[32];
            task.OCK.Com.Protocol = protocol;
            // The codes are set for the protocol chosen just above. LoadComSet then passes the
            // same protocol on to THTCom.
            task.Protocol_Update();
            task.LoadComSet(protocol, "COM1", "9600", Parity.None, "8", StopBits.One, 20, 0);
            return task;
        }

        [Fact]
        public void CreateDictionary_LoadsItemFileAndFillsStoresForEachUnit()
        {
            TaskMgr task = NewTask();

            // The item file gives 13 common items. CF 9's name, CF 6's code and CF 6's minimum
            // come from it.
            Assert.Equal(13, task.ItemCommon.Count);
            Assert.Equal("Integral time", task.Com_Kmk[9]);
            Assert.Equal(0x2C, task.Com_Sbt[6]);
            Assert.Equal(-200, task.Com_Min[6]);
            // A key for unit 31 holds a loaded value, so the last unit is filled.
            Assert.Equal(200, task.DataRD[Common.GetDicKey(31, 9)]);
            Assert.False(task.DataEmpty[Common.GetDicKey(1, 12)]);
            // Units 0 and 32 have no keys, so the stores cover units 1 to 31 only.
            Assert.False(task.DataRD.ContainsKey(Common.GetDicKey(0, 1)));
            Assert.False(task.DataRD.ContainsKey(Common.GetDicKey(32, 1)));
        }

        [Fact]
        public void SystemXML_WriteSavesSettingsThatTheNextReadGets()
        {
            // The file's text is kept here and written back in finally, even if an assert fails.
            string saved = File.ReadAllText("SystemXML.xml");
            try
            {
                SystemXML settings = new SystemXML();
                Assert.Equal("Modbus RTU", settings.Paramater.CommProtocol);
                Assert.Equal(31, settings.Paramater.MaxConnect);

                settings.Paramater.CommPort = "COM7";
                settings.Paramater.CommDatabitParity = "7 even";
                settings.Write();

                SystemXML read = new SystemXML();
                Assert.Equal("COM7", read.Paramater.CommPort);
                Assert.Equal("7 even", read.Paramater.CommDatabitParity);

                // With the file gone, a fresh read falls back to "8 none".
                File.Delete("SystemXML.xml");
                Assert.Equal("8 none", new SystemXML().Paramater.CommDatabitParity);
            }
            finally
            {
                File.WriteAllText("SystemXML.xml", saved);
            }
        }

        [Fact]
        public void Protocol_Update_SetsEachProtocolsCodes()
        {
            TaskMgr task = NewTask(OCKP.Protocol.Shinko);
            // Shinko needs a two-digit Bytenum. Below, Modbus ASCII clears it and Modbus RTU sets
            // it again, so the codes are reset on every call.
            Assert.Equal("\x20", task.OCK.Protcol.ReadCode);
            Assert.Equal("02", task.OCK.Protcol.Bytenum);

            // Changing Com.Protocol alone doesn't change the codes; Protocol_Update has to run
            // again.
            task.OCK.Com.Protocol = OCKP.Protocol.Modbus_ASCII;
            task.Protocol_Update();
            Assert.Equal("00", task.OCK.Protcol.SubCode);
            Assert.Equal("03", task.OCK.Protcol.ReadCode);
            Assert.Equal("", task.OCK.Protcol.Bytenum);

            task.OCK.Com.Protocol = OCKP.Protocol.Modbus_RTU;
            task.Protocol_Update();
            Assert.Equal("", task.OCK.Protcol.SubCode);
            Assert.Equal("02", task.OCK.Protcol.Bytenum);

            // Passing true gives a different WriteCode and clears Datanum.
            task.Protocol_Update(true);
            Assert.Equal("\x50", task.OCK.Protcol.WriteCode);
            Assert.Equal("", task.OCK.Protcol.Datanum);
        }

        [Fact]
        public void GetEqAddr_IsAByteFrom0x20ForProtocol0AndHexTextOtherwise()
        {
            TaskMgr task = NewTask(OCKP.Protocol.Shinko);
            // For Shinko the address is one character counted up from 0x20. Unit 1 gives 0x20, and
            // unit 32 gives 0x20 + 31 = 0x3F.
            Assert.Equal("\x20", task.GetEqAddr(1));
            Assert.Equal("\x3F", task.GetEqAddr(32));

            // GetEqAddr reads the current protocol directly, so no Protocol_Update call is needed.
            // Unit 10 becomes the lowercase two-digit hex text "0a".
            task.OCK.Com.Protocol = OCKP.Protocol.Modbus_ASCII;
            Assert.Equal("0a", task.GetEqAddr(10));
        }

        [Fact]
        public void LoadComSet_AppliesPortSettingsToTheLine()
        {
            TaskMgr task = NewTask();
            // Every argument differs from NewTask's, so each assert shows that its value reached
            // THTCom.
            task.LoadComSet(OCKP.Protocol.Modbus_ASCII, "COM3", "19200", Parity.Even, "7", StopBits.Two, 500, 10);

            Assert.Equal(OCKP.Protocol.Modbus_ASCII, task.THTCom.SelectProtocol);
            Assert.Equal("COM3", task.THTCom.Port);
            Assert.Equal("19200", task.THTCom.BaudRate);
            Assert.Equal(Parity.Even, task.THTCom.Parity);
            Assert.Equal("7", task.THTCom.DataBit);
            Assert.Equal(StopBits.Two, task.THTCom.StopBit);
            Assert.Equal(500, task.THTCom.TimeOut);
            Assert.Equal(10, task.THTCom.Sendwait);
            // A successful LoadComSet marks the port handle as open.
            Assert.True(task.ComPortHandle);
        }

        [Fact]
        public void ComHandleChk_FailsForAPortTheSystemLacks()
        {
            TaskMgr task = NewTask();
            // The flag is set beforehand so the test can see ComHandleChk clear it.
            task.ComPortHandle = true;
            task.SystemXML.Paramater.CommPort = "NO-SUCH-PORT";

            Assert.False(task.ComHandleChk());
            Assert.False(task.ComPortHandle);
        }

        [Theory]
        [InlineData(OCKP.Protocol.Shinko, "", Ecst._NonRespon)]
        [InlineData(OCKP.Protocol.Shinko, "\x1B", Ecst._NonRespon)]
        [InlineData(OCKP.Protocol.Shinko, "\x06\x20" + "00F8\x03", Ecst._OK)]
        [InlineData(OCKP.Protocol.Shinko, "\x15\x20" + "2\x03", Ecst._NonItem)]
        [InlineData(OCKP.Protocol.Shinko, "\x15\x20" + "3\x03", Ecst._OutRange)]
        [InlineData(OCKP.Protocol.Shinko, "\x15\x20" + "9\x03", Ecst._NG)]
        [InlineData(OCKP.Protocol.Shinko, "?", Ecst._NG)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, "", Ecst._NonRespon)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":0103", Ecst._OK)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":01", Ecst._NG)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":018301", Ecst._NonCmd)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":018311", Ecst._ATStat)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":018399", Ecst._NG)]
        [InlineData(OCKP.Protocol.Modbus_ASCII, ":0107", Ecst._NG)]
        [InlineData(OCKP.Protocol.Modbus_RTU, "", Ecst._NonRespon)]
        [InlineData(OCKP.Protocol.Modbus_RTU, "\x01\x03\x02\x00\xF8", Ecst._OK)]
        [InlineData(OCKP.Protocol.Modbus_RTU, "\x01\x83\x02\xC0\xF1", Ecst._NonItem)]
        [InlineData(OCKP.Protocol.Modbus_RTU, "\x01\x90\x03\x00\x00", Ecst._OutRange)]
        [InlineData(OCKP.Protocol.Modbus_RTU, "\x01\x83", Ecst._NG)]
        public void ComErrMk_ReadsEachProtocolsReplyLayout(short protocol, string szRecv, Ecst expected)
        {
            // Each row pairs a reply for unit 1 with the Ecst result expected under that protocol.
            // An empty reply gives _NonRespon for all three protocols.
            TaskMgr task = NewTask(protocol);

            Assert.Equal(expected, task.ComErrMk(1, szRecv));
        }

        [Fact]
        public void GetItemList_GivesEachListsItems()
        {
            TaskMgr task = NewTask();

            // _AllRD lists items 1 to 12 and _WRITEALL lists items 1 to 6. _OneKmk with 86 gives
            // exactly item 86, and _InputRD gives nothing here.
            Assert.Equal(Enumerable.Range(1, 12), task.GetItemList(EListType._AllRD).Select(ri => (int)ri.nCom));
            Assert.Equal(Enumerable.Range(1, 6), task.GetItemList(EListType._WRITEALL).Select(ri => (int)ri.nCom));
            Assert.Equal(86, task.GetItemList(EListType._OneKmk, 86).Single().nCom);
            Assert.Empty(task.GetItemList(EListType._InputRD));

            // Under protocol 1, _AllRD gives an empty list.
            task.OCK.Com.Protocol = 1;
            Assert.Empty(task.GetItemList(EListType._AllRD));
        }

        [Fact]
        public void GetEListType_MapsGroupCFsAndReadsOthersSingly()
        {
            TaskMgr task = NewTask();

            // CF 86 and CF 107 map to group reads; CF 6 is read on its own.
            Assert.Equal(EListType._InputRD, task.GetEListType(86));
            Assert.Equal(EListType._TransRD, task.GetEListType(107));
            Assert.Equal(EListType._OneKmk, task.GetEListType(6));
        }

        [Fact]
        public void GetBlockInf_SplitsTheItemTextIntoCFAndBlock()
        {
            TaskMgr task = NewTask();

            // "2A1F" gives CF 32 in hundreds digit 9, and "4105" gives CF 50. "5001" gives 65535
            // for the hundreds digit. "9123" gives a default ComRWInf.
            ComRWInf inf = task.GetBlockInf("2A1F").Single();
            Assert.Equal(32, inf.nCom);
            Assert.Equal(9, inf.hundredsDigit);
            Assert.Equal(45 + 5, task.GetBlockInf("4105").Single().nCom);
            Assert.Equal(65535, task.GetBlockInf("5001").Single().hundredsDigit);
            Assert.Equal(default(ComRWInf), task.GetBlockInf("9123").Single());
        }

        [Fact]
        public void MakeText_FormatsTimersEmptyItemsAndDecimals()
        {
            TaskMgr task = NewTask();
            // CF 9 is shown as a timer: 125 = 2 × 60 + 5 gives "02:05", and -1 gives "----".
            task.DataRD[Common.GetDicKey(1, 9)] = 125;
            Assert.Equal("02:05", task.MakeText(1, 9));
            task.DataRD[Common.GetDicKey(1, 9)] = -1;
            Assert.Equal("----", task.MakeText(1, 9));

            // CF 7 has one decimal place, so 452 is shown as "45.2".
            task.DataRD[Common.GetDicKey(1, 7)] = 452;
            Assert.Equal("45.2", task.MakeText(1, 7));

            // Once DataEmpty is set, the stored 452 is ignored and a single space is shown.
            task.DataEmpty[Common.GetDicKey(1, 7)] = true;
            Assert.Equal(" ", task.MakeText(1, 7));
        }

        [Fact]
        public void GetDigit_TakesRangeKindDecimalsFromSensorOrDigitSetting()
        {
            TaskMgr task = NewTask();

            // CF 6: range kind 5, decimals by sensor type
            task.OCK.UDS[1].Sensor = 1;
            Assert.Equal(1, task.GetDigit(1, 6));
            task.OCK.UDS[1].Sensor = 2;
            Assert.Equal(0, task.GetDigit(1, 6));

            // CF 11: range kind 7, the unit's own Digit for DC input sensors
            task.OCK.UDS[1].Sensor = 30;
            task.OCK.UDS[1].Digit = 3;
            Assert.Equal(3, task.GetDigit(1, 11));

            // CF 4: range kind 0, the unit's own Digit
            task.OCK.UDS[1].Sensor = 1;
            task.OCK.UDS[1].Digit = 2;
            Assert.Equal(2, task.GetDigit(1, 4));

            // MakeDigit puts the decimal point two places from the right, sign included. When the
            // value has fewer digits than the decimals asked for (1234 with 5), it gives "".
            Assert.Equal("-12.34", task.MakeDigit(-1234, 2));
            Assert.Equal("", task.MakeDigit(1234, 5));
        }

        [Fact]
        public void MakeRange_TakesSensorRangeFromInputTerminalAndOthersFromItemFile()
        {
            TaskMgr task = NewTask();

            // CF 2's range follows unit 1's CF 1 value. It is 0 to 30 before CF 1 is set, and 1 to
            // 31 once CF 1 is set to 1.
            RANGE range = task.MakeRange(1, 2);
            Assert.Equal(0, range.Lower);
            Assert.Equal(30, range.Upper);

            task.DataRD[Common.GetDicKey(1, 1)] = 1;
            range = task.MakeRange(1, 2);
            Assert.Equal(1, range.Lower);
            Assert.Equal(31, range.Upper);

            // CF 4 takes its range from the item file, so it doesn't change with the sensor.
            range = task.MakeRange(1, 4);
            Assert.Equal(-1999, range.Lower);
            Assert.Equal(9999, range.Upper);

            // For CF 6 with sensor 1, the range has an upper limit of 0 and one decimal place.
            task.OCK.UDS[1].Sensor = 1;
            range = task.MakeRange(1, 6);
            Assert.Equal(0, range.Upper);
            Assert.Equal(1, range.Digit);
        }

        [Fact]
        public void MakeUnit_GivesTheUnitTextForCF6Only()
        {
            TaskMgr task = NewTask();

            // Only CF 6 carries a unit text; CF 5 gives "".
            Assert.Equal("°C", task.MakeUnit(1, 6));
            Assert.Equal("", task.MakeUnit(1, 5));
        }

        [Fact]
        public void RollLeftAndRollRight_ShiftBinaryDigits()
        {
            TaskMgr task = NewTask();

            // RollLeft(0b1011, 2) gives 0b1100 and RollLeft(0b101, 2) gives 0. RollRight(0b1011,
            // 2) gives 0b10 and RollRight(0xFF, 8) gives 0.
            Assert.Equal(0b1100, task.RollLeft(0b1011, 2));
            Assert.Equal(0, task.RollLeft(0b101, 2));
            Assert.Equal(0b10, task.RollRight(0b1011, 2));
            Assert.Equal(0, task.RollRight(0xFF, 8));
        }

        [Fact]
        public void Monitor_end_SavesSettingsEndsRegularReadingAndReleasesTheLine()
        {
            string saved = File.ReadAllText("SystemXML.xml");
            try
            {
                TaskMgr task = NewTask();
                // The changed speed is set before Monitor_end, so the file read below shows
                // whether Monitor_end saved it.
                task.SystemXML.Paramater.CommSpeed = "38400";
                // Regular reading is started first so that Monitor_end must end it before
                // releasing the line.
                task.ThreadRegularReadingStart();

                task.Monitor_end();

                // THTCom is null once the line is released.
                Assert.Null(task.THTCom);
                Assert.Equal("38400", new SystemXML().Paramater.CommSpeed);
            }
            finally
            {
                File.WriteAllText("SystemXML.xml", saved);
            }
        }
    }
}
