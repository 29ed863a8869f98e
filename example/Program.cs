/*
 * Sets up the task with its item tables and line object, then runs the search dialog modally.
 * After that, for each unit in RunItemArr it reads all read items on the read thread and prints CF
 * 1 to 12 with name, value text and unit text.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ShinkoComm_V203;

namespace JALLEZA
{
    /// <summary>
    /// Example caller: searches the line with the search dialog, reads each unit found and prints
    /// its values
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Entry point
        /// </summary>
        [STAThread]
        static void Main()
        {
            TaskMgr task = new TaskMgr();
            task.CreateDictionary();
            task.THTCom = new STDComm();
            task.OCK.UDS = new TaskMgr.PARASET[32];

            using (formSubDisp_Search search = new formSubDisp_Search(task))
            {
                search.ShowDialog();
            }

            foreach (short nEqNo in task.RunItemArr)
            {
                task.ThreadReadStart(nEqNo, task.GetItemList(EListType._AllRD));
                // The read thread leaves Processing on End or Abort, so a unit that stops
                // answering still gets its lines printed from whatever was stored.
                while (task.ThreadReadState == EThreadState.Processing)
                {
                    Thread.Sleep(100);
                }

                for (UInt16 nCom = 1; nCom <= 12; nCom++)
                {
                    Console.WriteLine("Unit {0,2}  {1,-20} {2,8} {3}", nEqNo, task.Com_Kmk[nCom], task.MakeText(nEqNo, nCom), task.MakeUnit(nEqNo, nCom));
                }
            }

            task.Monitor_end();
        }
    }
}
