/*
 * Tests TaskMgr's reading paths against the units that STDComm answers for: status reads through
 * UpdateStateFlag, threaded item reads with their end, abort and cancel, and the regular reading
 * thread. Each test builds a fresh task through TaskMgrTests.NewTask, and the threaded tests poll
 * ThreadReadState until it leaves Processing.
 */
using System;
using System.Threading;
using Xunit;

namespace JALLEZA
{
    public class ReadingTests
    {
        /// <summary>Waits while the read thread runs</summary>
        private static void WaitRead(TaskMgr task)
        {
            while (task.ThreadReadState == EThreadState.Processing)
                Thread.Sleep(10);
        }

        /// <summary>
        /// Unit 1's status word must come out as 5 whichever frame layout MakeReadCommand builds
        /// and GetReadValue takes apart.
        /// </summary>
        [Theory]
        [InlineData(OCKP.Protocol.Shinko)]
        [InlineData(OCKP.Protocol.Modbus_ASCII)]
        [InlineData(OCKP.Protocol.Modbus_RTU)]
        public void UpdateStateFlag_ReadsTheUnitsStatusInEachProtocol(short protocol)
        {
            TaskMgr task = TaskMgrTests.NewTask(protocol);

            task.UpdateStateFlag(1);

            Assert.Equal(5, task.Mon1_StateFlag[1].IntData);
            Assert.True(task.DataConnect[1]);
            Assert.False(task.ComunicationError[1]);
        }

        [Fact]
        public void UpdateStateFlag_MarksASilentUnitAsCommunicationError()
        {
            TaskMgr task = TaskMgrTests.NewTask();

            // Unit 3 answers nothing, so the asserts expect the no-response path: error set and
            // connection cleared.
            task.UpdateStateFlag(3);

            Assert.True(task.ComunicationError[3]);
            Assert.False(task.DataConnect[3]);
        }

        [Fact]
        public void ThreadReadStart_ReadsTheUnitsItemsAndEnds()
        {
            TaskMgr task = TaskMgrTests.NewTask(OCKP.Protocol.Modbus_ASCII);

            task.ThreadReadStart(5, task.GetItemList(EListType._AllRD));
            Assert.False(task.MainDispEnable);
            WaitRead(task);

            Assert.Equal(EThreadState.End, task.ThreadReadState);
            Assert.True(task.MainDispEnable);
            // STDComm sends -48 as FFD0, and Convert.ToInt16 with base 16 turns those four hex
            // digits back into -48.
            Assert.Equal(-48, task.DataRD[Common.GetDicKey(5, 6)]);
            Assert.Equal("02:05", task.MakeText(5, 9));
            // Unit 5 lacks CF 12: its "no such item" reply leaves the item empty
            Assert.Equal(" ", task.MakeText(5, 12));
        }

        [Fact]
        public void ThreadReadStart_AbortsOnASilentUnit()
        {
            TaskMgr task = TaskMgrTests.NewTask();

            task.ThreadReadStart(3, task.GetItemList(EListType._AllRD));
            WaitRead(task);

            // The first unanswered item sets ComunicationError, which makes ThreadRead stop and
            // report Abort rather than End.
            Assert.Equal(EThreadState.Abort, task.ThreadReadState);
            Assert.True(task.ComunicationError[3]);
        }

        [Fact]
        public void ThreadReadEnd_StopsTheReadBeforeItIsDone()
        {
            TaskMgr task = TaskMgrTests.NewTask();
            // Each SendRecv first sleeps 50 ms, which keeps the read on its early items when
            // ThreadReadEnd comes right after the start.
            task.THTCom.Sendwait = 50;

            task.ThreadReadStart(1, task.GetItemList(EListType._AllRD));
            task.ThreadReadEnd();

            Assert.Equal(EThreadState.End, task.ThreadReadState);
            Assert.True(task.SubDispEnable);
            // CF 12 comes last and had not been read
            Assert.Equal(10, task.DataRD[Common.GetDicKey(1, 12)]);
        }

        [Fact]
        public void ReadCancel_ReadsTheUnitsItemsAgain()
        {
            TaskMgr task = TaskMgrTests.NewTask();
            task.DataRD[Common.GetDicKey(1, 9)] = 0;
            task.DataEmpty[Common.GetDicKey(1, 9)] = true;

            // No WaitRead follows, so the asserts expect ReadCancel to return with unit 1's items
            // already read and CF 9 no longer empty.
            task.ReadCancel(1);

            Assert.Equal(240, task.DataRD[Common.GetDicKey(1, 9)]);
            Assert.False(task.DataEmpty[Common.GetDicKey(1, 9)]);
            Assert.Equal(EThreadState.End, task.ThreadReadState);
        }

        [Fact]
        public void ThreadRegularReading_ReadsTheConnectedUnitsOnly()
        {
            TaskMgr task = TaskMgrTests.NewTask();
            task.DataConnect[2] = true;
            task.OCK.ConnectCnt = 31;
            task.RunItemArr_update();
            // Only unit 2 is marked connected, so it alone is in RunItemArr and unit 1's stores
            // keep their zero values.
            Assert.Equal(new short[] { 2 }, task.RunItemArr);

            task.ThreadRegularReadingStart();
            DateTime limit = DateTime.Now.AddSeconds(10);
            // Proc reads all items of a unit before it calls UpdateStateFlag, so once the flag
            // shows 1 the items of that round are stored; the 10 s limit keeps the wait from going
            // on forever.
            while (task.Mon1_StateFlag[2].IntData != 1 && DateTime.Now < limit)
                Thread.Sleep(10);
            task.ThreadRegularReadingEnd();

            Assert.Equal(1, task.Mon1_StateFlag[2].IntData);
            Assert.Equal(998, task.DataRD[Common.GetDicKey(2, 6)]);
            Assert.Equal(15, task.DataRD[Common.GetDicKey(2, 12)]);
            Assert.Equal(0, task.DataRD[Common.GetDicKey(1, 6)]);
        }
    }
}
