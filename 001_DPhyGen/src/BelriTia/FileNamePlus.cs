/*
 * Pairs a file name with its contents as bytes or text plus two flags; the copy constructor
 * duplicates the byte buffer.
 */
using System;

namespace BelriTia
{
    public class FileNamePlus
    {
        public bool m_binary;
        public byte[] m_data = new byte[0];
        public string m_text = "";
        public string m_fileName = "";
        public bool m_internalFile;

        public FileNamePlus(FileNamePlus fnp)
        {
            // A new array keeps later edits to the copy's bytes from reaching the source object.
            m_data = new byte[fnp.m_data.Length];
            Array.Copy(fnp.m_data, m_data, fnp.m_data.Length);
            m_text = fnp.m_text;
            m_fileName = fnp.m_fileName;
            m_binary = fnp.m_binary;
            m_internalFile = fnp.m_internalFile;
        }

        public FileNamePlus() { ; }
    }
}
