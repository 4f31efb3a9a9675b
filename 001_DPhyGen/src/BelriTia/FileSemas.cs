using System;
using System.Collections.Generic;
using System.IO;

namespace BelriTia
{
    /// <summary>
    /// Semaphores between processes, one per device id, made of lock files named m_fnBase + id in
    /// the temp folder. A semaphore is held while its file is open and locked. Id 0 (offline)
    /// needs no semaphore.
    /// </summary>
    public class FileSemas
    {
        public string m_fnBase = "Sema";

        private List<SemaDesc> m_semas = new List<SemaDesc>();

        private string SemaFileName(int id)
        {
            return Path.Combine(Path.GetTempPath(), m_fnBase + id.ToString() + ".sema");
        }

        public bool HaveSema(int id)
        {
            return m_semas.Exists(s => s.id == id);
        }

        // false if another process holds the semaphore
        public bool AcquireSema(int id)
        {
            if (id <= 0 || HaveSema(id))
                return true;
            string fn = SemaFileName(id);
            FileStream fs = null;
            try
            {
                fs = new FileStream(fn, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                // the lock also holds where the share mode is not enforced between processes
                fs.Lock(0, 1);
            }
            catch (Exception)
            {
                if (fs != null)
                    fs.Close();
                return false;
            }
            SemaDesc desc;
            desc.fs = fs;
            desc.fn = fn;
            desc.id = id;
            m_semas.Add(desc);
            return true;
        }

        public void ReleaseSema(int id)
        {
            int i = m_semas.FindIndex(s => s.id == id);
            if (i < 0)
                return;
            SemaDesc desc = m_semas[i];
            m_semas.RemoveAt(i);
            try
            {
                desc.fs.Unlock(0, 1);
            }
            catch (Exception) { }
            desc.fs.Close();
            try
            {
                File.Delete(desc.fn);
            }
            catch (Exception) { }
        }
    }
}
