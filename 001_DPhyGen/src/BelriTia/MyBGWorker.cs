using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;

namespace BelriTia
{
    /// <summary>
    /// backgroundworker with status dialog and completion / progress monitoring.
    /// </summary>
    public class MyBGWorker
    {
        /// <summary>
        /// While work is not done the state is RUNNING or ABORTING; once done it is COMPLETE or
        /// ABORTED. It starts as COMPLETE, so an idle worker counts as done.
        /// </summary>
        public const int RUNNING = 0;
        public const int ABORTING = 1;
        public const int ABORTED = 2;
        public const int COMPLETE = 3;

        public static bool WorkInProgress(int workState) { return (workState == ABORTING || workState == RUNNING); }
        public static bool WorkIsDone(int workState) { return (workState == ABORTED || workState == COMPLETE); }

        /// <summary>
        /// Delegate used for the work body. The object given 'IsAborted' has to be queried regularly if the
        /// work should be interrupted and return with ABORTED state. For progress monitoring the client can register
        ///'UpdatePctComplete' with the 'UpdateCompleteDelegate' which asynchrounously notifies the client.
        /// Note: there are windows messages sent from the worker to the main thread: it is important that the user
        ///       doesn't call '.Abort()' while doing windows related stuff. He can either use Running()/Aborting() to
        ///       check for the state or he can use the UI only when waiting idle(ing) on a timer message from the main thread.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="IsAborted"></param>
        /// <param name="UpdatePctComplete"></param>
        /// <returns></returns>
        public delegate object WorkDelegate(object args, Func<bool> IsAborted, Action<int> UpdatePctComplete);
        public delegate void ProgressDelegate(int pctComplete, int workState, object result);

        /// <summary>
        /// Volatile because the worker thread polls m_abort through IsAborted while the UI thread
        /// sets it.
        /// </summary>
        volatile bool m_abort;
        volatile int m_workState = COMPLETE;
        volatile int m_pctComplete;
        object m_result;

        WorkDelegate m_userWork;
        ProgressDelegate m_userProgress;
        string m_progressFormatString = "";

        BackgroundWorker m_bgWorker;
        ProgressDlg m_progressDlg;

        public MyBGWorker(WorkDelegate userWorkDelegate, ProgressDelegate userProgressDelegate)
        {
            // no progress dialog..
            Init(userWorkDelegate, userProgressDelegate);
        }

        public MyBGWorker(WorkDelegate userWorkDelegate, ProgressDelegate userProgressDelegate,
            string progressDlgTitle, string progressFormatString, bool progressDlgAbortEnable)
        {
            Init(userWorkDelegate, userProgressDelegate);

            if (progressDlgAbortEnable)
            {
                // With abort enabled, the dialog's abort action calls Abort on this worker.
                m_progressDlg = new ProgressDlg(progressDlgTitle, Abort, "");
            }
            else
            {
                m_progressDlg = new ProgressDlg(progressDlgTitle, null, "");
            }
            m_progressFormatString = progressFormatString;
        }

        ~MyBGWorker()
        {
            if (m_progressDlg != null && m_progressDlg.IsHandleCreated) m_progressDlg.BeginInvoke(new Action(m_progressDlg.Close));
        }


        void Init(WorkDelegate userWorkDelegate, ProgressDelegate userProgressDelegate)
        {
            m_userWork = userWorkDelegate;
            m_userProgress = userProgressDelegate;

            m_bgWorker = new BackgroundWorker();
            m_bgWorker.WorkerReportsProgress = true;
            m_bgWorker.DoWork += new DoWorkEventHandler(DoWork);
            m_bgWorker.ProgressChanged += new ProgressChangedEventHandler(UpdatePctComplete);
            m_bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkComplete);

        }

        /// <summary>
        /// Runs on the UI thread: from Start and Abort, and from the BackgroundWorker progress and
        /// completion events. m_result stays null until completion.
        /// </summary>
        void Update(int pctComplete, bool done)
        {
            if (done)
            {
                m_workState = m_abort ? ABORTED : COMPLETE;
            }
            else
            {
                m_workState = m_abort ? ABORTING : RUNNING;
            }

            m_pctComplete = pctComplete;

            // notify user
            if (m_userProgress != null) m_userProgress(pctComplete, m_workState, m_result);

            // update progress dlg
            if (m_progressDlg != null)
            {
                // update
                string msg = String.Format(m_progressFormatString, m_pctComplete);
                if (m_abort)
                {
                    msg += " (aborting)...";
                }
                m_progressDlg.ProgressMsg = msg;
                m_progressDlg.PctComplete = m_pctComplete;

                // keep dialog alive
                if (!m_progressDlg.Visible)
                {
                    m_progressDlg.Show();
                }
                else if( done)
                {
                    m_progressDlg.Hide();
                }
            }
        }
        private void WorkComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            m_result = e.Result;
            Update(100, true);
        }

        private void UpdatePctCompleteCallback(int pctComplete)
        {
            // Called on the worker thread; ReportProgress forwards the value to the UI thread.
            m_bgWorker.ReportProgress(pctComplete);
        }
        
        private void UpdatePctComplete(object sender, ProgressChangedEventArgs e)
        {
            Update(e.ProgressPercentage, false);
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = m_userWork(e.Argument, IsAborted, UpdatePctCompleteCallback);
        }

        int WaitForWorkDone(int msTimeout)
        {
            // wait up to msTimeout ms
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < msTimeout)
            {
                if (!m_bgWorker.IsBusy)
                {
                    // done
                    return 0;
                }
                Thread.Sleep(1);
                Application.DoEvents();
            }
            return -1;
        }

        public int Start(object args, int msTimeout)
        {

            // Also returns -1 on timeout while the work keeps running.
            if (m_bgWorker.IsBusy)
            {
                // should never happen
                return -1;
            }
            // execute BG worker
            m_abort = false;
            m_result = null;
            // Sets RUNNING and shows the dialog before the work starts.
            Update(0, false);
            m_bgWorker.RunWorkerAsync(args);

            // 0: don't wait for result
            return (msTimeout > 0) ? WaitForWorkDone(msTimeout) : 0;
        }

        public void Abort()
        {
            // Only sets the flag. The work stops when the user delegate polls IsAborted and
            // returns; the state stays ABORTING until then.
            m_abort = true;
            Update(m_pctComplete, false);
        }

        public bool IsAborted()
        {
            return m_abort;
        }
        public int GetWorkState() {  return m_workState; }
        public int GetPctComplete() { return m_pctComplete;  }
        public object GetResult() { return m_result; }
    }
}
