/*
 * Adds up the byte sizes of the files directly inside one directory on a worker thread and hands
 * the total to a callback on the UI thread of the given control. BeginCalc starts the worker, and
 * CancelCalc signals it through a manual-reset event that the loop polls before each file. A
 * canceled or failed run reports -1 instead of a size. The thread field doubles as the busy flag:
 * a new run is refused until the worker clears it on exit.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace ST.SYMETRO.Classes
{
    public class DirectorySizeAsyncCalc
    {
        public delegate void ReadyDelegate(long size);

        private ReadyDelegate ready;
        private Control invoker;
        private ManualResetEvent cancelEvent;
        private Thread thread;

        public DirectorySizeAsyncCalc(Control invoker)
        {
            this.invoker = invoker;
        }

        public void BeginCalc(string dir, ReadyDelegate ready)
        {
            // A second call while a run is active is ignored, and its callback is never stored.
            if (thread != null)
                return;

            this.ready = ready;
            
            ThreadStart startInfo = () => CalcSize(dir);

            if (cancelEvent != null)
                cancelEvent.Close();
            cancelEvent = new ManualResetEvent(false);
            thread = new Thread(startInfo);
            thread.Start();
        }

        public void CancelCalc()
        {
            if (thread == null)
                return;

            cancelEvent.Set();
        }

        private void CalcSize(string dir)
        {
            long size = 0;

            try
            {
                var di = new DirectoryInfo(dir);
                var canceled = false;

                // GetFiles lists only the top level, so subdirectory contents are not counted;
                // each counted file adds a 20 ms pause.
                foreach (var fi in di.GetFiles())
                {
                    if (cancelEvent.WaitOne(0, false))
                    {
                        canceled = true;
                        break;
                    }

                    size += fi.Length;
                    Thread.Sleep(20);
                }

                // Invoke runs the callback on the control's thread and blocks the worker until it
                // returns.
                if (invoker != null)
                    invoker.Invoke(ready, new object[] { (canceled ? -1L : size) });
            }
            catch
            {
                // The invoker's form may be closed and disposed by now; then no one is left to
                // tell, and the worker ends quietly.
                try
                {
                    if (invoker != null)
                        invoker.Invoke(ready, new object[] {-1L});
                }
                catch
                {
                }
            }
            finally
            {
                thread = null;
            }
        }
    }
}
