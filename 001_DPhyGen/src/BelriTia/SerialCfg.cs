using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace BelriTia
{
    /// <summary>
    /// Binary settings file (App.Config, *.cfg, *.pg). Opened for writing or for reading; each
    /// Xfer(ref v) then writes v or reads v back, so one sequence of Xfer calls both saves and
    /// loads and is the file layout. Values are stored one after the other with BinaryFormatter,
    /// so any [Serializable] type can be transferred. After the first error (file missing, bad
    /// data, end of file) m_error is set and later transfers leave their values unchanged.
    /// </summary>
    public class SerialCfg
    {
        public bool m_write;
        public bool m_error = false;
        public BinaryFormatter m_fmt = new BinaryFormatter();

        private FileStream m_stream = null;

        // stands for a null value in the file (BinaryFormatter can't write null)
        [Serializable]
        private class NullValue { }

        public SerialCfg(string fn, bool write)
        {
            m_write = write;
            try
            {
                if (write)
                    m_stream = new FileStream(fn, FileMode.Create, FileAccess.Write);
                else
                    m_stream = new FileStream(fn, FileMode.Open, FileAccess.Read);
            }
            catch (Exception)
            {
                m_error = true;
            }
        }

        public void Xfer<T>(ref T val)
        {
            if (m_error)
                return;
            try
            {
                if (m_write)
                {
                    m_fmt.Serialize(m_stream, val == null ? (object)new NullValue() : val);
                }
                else
                {
                    object o = m_fmt.Deserialize(m_stream);
                    val = (o is NullValue) ? default(T) : (T)o;
                }
            }
            catch (Exception)
            {
                m_error = true;
            }
        }

        // may be called more than once
        public void Close()
        {
            if (m_stream == null)
                return;
            try
            {
                m_stream.Close();
            }
            catch (Exception)
            {
                m_error = true;
            }
            m_stream = null;
        }
    }
}
