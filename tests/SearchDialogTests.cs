/*
 * Opens the unit search dialog modally on a task built by TaskMgrTests.NewTask. It checks which
 * units the dialog records as answering, and that cancelling mid-search puts back the line
 * settings saved beforehand.
 */
using System.Windows.Forms;
using Xunit;

namespace JALLEZA
{
    public class SearchDialogTests
    {
        [Fact]
        public void Search_FindsExactlyTheUnitsThatAnswer()
        {
            TaskMgr task = TaskMgrTests.NewTask();
            // MaxConnect limits the search to six units, and Lbl_No shows this as "6".
            task.SystemXML.Paramater.MaxConnect = 6;
            task.SystemXML.Paramater.CommTimeout = 20;

            using (formSubDisp_Search search = new formSubDisp_Search(task))
            {
                Assert.Equal(DialogResult.OK, search.ShowDialog());
                Assert.Equal("6", search.Lbl_No.Text);
                Assert.Equal("Modbus RTU", search.Lbl_Protocol.Text);
            }

            // Of the six units, only 1, 2 and 5 are expected to answer.
            Assert.Equal(new short[] { 1, 2, 5 }, task.RunItemArr);
            Assert.False(task.searchflg);
        }

        [Fact]
        public void Cancel_StopsTheSearchAndRestoresTheSavedSettings()
        {
            TaskMgr task = TaskMgrTests.NewTask();
            task.SystemXML.Paramater.CommTimeout = 20;

            using (formSubDisp_Search search = new formSubDisp_Search(task))
            using (Timer timer = new Timer { Interval = 1 })
            {
                // A WinForms Timer ticks on the modal dialog's message loop, so this runs while
                // ShowDialog is open. Stopping the timer first makes it fire only once.
                timer.Tick += (sender, e) =>
                {
                    timer.Stop();
                    task.OCK.Com.Port = "COM9";
                    ((Button)search.Controls["btncancel"]).PerformClick();
                };
                timer.Start();

                Assert.Equal(DialogResult.Cancel, search.ShowDialog());
            }

            // The port was set to COM9 during the search, but after cancelling it is back to COM1,
            // the value NewTask gave it.
            Assert.Equal("COM1", task.OCK.Com.Port);
            Assert.Equal(20, task.THTCom.TimeOut);
            Assert.False(task.searchflg);
            Assert.False(task.DataConnect[5]);
            Assert.Empty(task.RunItemArr);
        }
    }
}
