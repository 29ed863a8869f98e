using System.Linq;
using System.Threading;

namespace JALLEZA
{
    /// <summary>
    /// Reads the connected units round after round on a background thread
    /// </summary>
    public class ThreadRegularReading
    {
        /// <summary>Interval between rounds (ms)</summary>
        private const int READ_INTERVAL = 100;

        /// <summary>Owner of the line and the value stores</summary>
        private TaskMgr _task;
        /// <summary>Reading thread</summary>
        private Thread _thread;
        /// <summary>End request from ProcEnd</summary>
        private volatile bool _bEnd;

        /// <summary>
        /// Constructor
        /// </summary>
        public ThreadRegularReading(TaskMgr task)
        {
            _task = task;
        }

        /// <summary>
        /// Starts the regular reading
        /// </summary>
        public void ProcStart()
        {
            _thread = new Thread(Proc) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// Ends the regular reading and returns once the thread has stopped
        /// </summary>
        public void ProcEnd()
        {
            _bEnd = true;
            _thread.Join();
        }

        /// <summary>
        /// Reads the read-all items and the state of each unit in RunItemArr, leaving the line
        /// to a running ThreadRead
        /// </summary>
        private void Proc()
        {
            while (!_bEnd)
            {
                foreach (short nEqNo in _task.RunItemArr.ToList())
                {
                    if (_bEnd || _task.ThreadReadState == EThreadState.Processing)
                        break;

                    foreach (ComRWInf item in _task.GetItemList(EListType._AllRD))
                    {
                        _task.Sendcomm.OneItemRead(nEqNo, item.nCom, item.hundredsDigit, item.DataNo);
                    }
                    _task.UpdateStateFlag(nEqNo);
                }
                Thread.Sleep(READ_INTERVAL);
            }
        }
    }
}
