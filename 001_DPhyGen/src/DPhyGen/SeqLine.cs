/*
 * Serializable sequence line holding bit flags, a branch code and label, a block name, a label and
 * three loop counts; the second constructor copies another line.
 */
using System;

namespace DPhyGen
{
    [Serializable]
    public class SeqLine
    {
        /// <summary>
        /// Each flag is a separate bit ORed into m_flags, and together they cover bits 0 through
        /// 12.
        /// </summary>
        public const int FLAG_LS0 = 0x1;
        public const int FLAG_LS1 = 0x2;
        public const int FLAG_LS2 = 0x4;
        public const int FLAG_LE0 = 0x8;
        public const int FLAG_LE1 = 0x10;
        public const int FLAG_LE2 = 0x20;
        /// <summary>
        /// FLAG_HOST_EXIT0 sits at bit 6, so (m_flags &gt;&gt; 6) &amp; 3 yields both host-exit
        /// bits as 0 to 3.
        /// </summary>
        public const int FLAG_HOST_EXIT_SHIFT = 6;
        public const int FLAG_HOST_EXIT0 = 0x40;
        public const int FLAG_HOST_EXIT1 = 0x80;
        public const int FLAG_IN_L0 = 0x100;
        public const int FLAG_IN_L1 = 0x200;
        public const int FLAG_IN_L2 = 0x400;
        public const int FLAG_CLR_EVT = 0x800;
        public const int FLAG_LATCH_SYNC_EVT = 0x1000;

        public int m_flags;
        public int m_brCode;
        public string m_blockName = "";
        public string m_label = "";
        public int[] m_loopCnt = new int[3];
        public string m_brLabel = "";

        public SeqLine()
        {
        }

        public SeqLine(SeqLine seqLine)
        {
            m_blockName = seqLine.m_blockName;
            // The copy gets a different label: "A" becomes "ADup".
            m_label = seqLine.m_label + "Dup";
            // This copies elements into the new line's own array, so the copy does not share the
            // source's loop counts.
            Array.Copy(seqLine.m_loopCnt, m_loopCnt, m_loopCnt.Length);
            m_flags = seqLine.m_flags;
            m_brCode = seqLine.m_brCode;
            m_brLabel = seqLine.m_brLabel;
        }
    }
}
