using System;

namespace DPhyGen
{
    // Class for holding DDR data in an R/W block
    [Serializable]
    public class DDRBlock
    {
        // block name
        public string m_blockName;

        // address to program into the DDR
        public long m_addr;

        // length of the payload in bytes
        public int m_byteLen;

        // array of bytes
        public byte[] m_data;

        /// <summary>
        /// The data array is stored by reference, not copied, so later changes by the caller show
        /// up in the block.
        /// </summary>
        public DDRBlock(string blockName, long addr, int byteLen, byte[] data)
        {
            m_blockName = blockName;
            m_addr = addr;
            m_byteLen = byteLen;
            m_data = data;
        }
    }
}
