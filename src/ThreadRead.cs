using System;
using System.Collections.Generic;
using System.Threading;

namespace JALLEZA
{
    /// <summary>
    /// Reads items of one unit on a background thread
    /// </summary>
    public class ThreadRead
    {
        /// <summary>Owner of the line and the value stores</summary>
        private TaskMgr _task;
        /// <summary>Read thread</summary>
        private Thread _thread;
        /// <summary>Unit number</summary>
        private int _nEqNo;
        /// <summary>Items to read</summary>
        private List<ComRWInf> _lstReadItems;
        /// <summary>Stop request from ReadAbort</summary>
        private volatile bool _bStop;

        /// <summary>Raised on the read thread when the read has ended</summary>
        public event EventHandler OnComplete;

        /// <summary>Whether the reading message is shown</summary>
        public bool LoadingDisp { get; set; }

        /// <summary>Whether the read ended early because the unit stopped answering</summary>
        public bool Abort { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ThreadRead(TaskMgr task)
        {
            _task = task;
        }

        /// <summary>
        /// Sets the unit and the items to read
        /// </summary>
        public void SetParameter(int nEqNo, List<ComRWInf> lstReadItems)
        {
            _nEqNo = nEqNo;
            _lstReadItems = lstReadItems;
        }

        /// <summary>
        /// Starts the read
        /// </summary>
        public void ReadStart()
        {
            _thread = new Thread(Read) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// Stops the read and returns once the thread has stopped
        /// </summary>
        public void ReadAbort()
        {
            _bStop = true;
            _thread.Join();
        }

        /// <summary>
        /// Reads the items one by one; a unit that does not answer ends the read
        /// </summary>
        private void Read()
        {
            foreach (ComRWInf item in _lstReadItems)
            {
                if (_bStop)
                    break;

                _task.Sendcomm.OneItemRead(_nEqNo, item.nCom, item.hundredsDigit, item.DataNo);
                if (_task.ComunicationError[_nEqNo])
                {
                    Abort = true;
                    break;
                }
            }

            OnComplete?.Invoke(this, EventArgs.Empty);
        }
    }
}
