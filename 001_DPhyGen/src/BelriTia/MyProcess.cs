using System;
using System.Diagnostics;

namespace BelriTia
{
    /// <summary>
    /// A started helper process (e.g. ImageMagickServer, the DSC server).
    /// </summary>
    public class MyProcess
    {
        private Process m_process = null;
        private bool m_hidden;

        // hidden: run without a window
        public MyProcess(bool hidden)
        {
            m_hidden = hidden;
        }

        // Returns 0, or -1 if the process can't be started.
        public int StartProcess(string exe, string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(exe, string.Join(" ", args));
            psi.UseShellExecute = false;
            psi.CreateNoWindow = m_hidden;
            if (m_hidden)
                psi.WindowStyle = ProcessWindowStyle.Hidden;
            try
            {
                m_process = Process.Start(psi);
            }
            catch (Exception)
            {
                m_process = null;
            }
            return m_process == null ? -1 : 0;
        }

        // true if the process has ended within ms milliseconds
        public bool WaitForExit(int ms)
        {
            return m_process == null || m_process.WaitForExit(ms);
        }

        public void KillProcess()
        {
            if (m_process == null)
                return;
            try
            {
                if (!m_process.HasExited)
                    m_process.Kill();
            }
            catch (Exception) { }
            m_process.Dispose();
            m_process = null;
        }
    }
}
