using System;

namespace BelriTia
{
    /// <summary>
    /// BitPack allows pushing on bits to an abritrary-sized memory buffer and get the storage
    /// in the traditional byte format (MSB first). It takes care about proper byte alignment and
    /// resizes the buffer as needed.
    /// It has primitives to support the MIPI packing mode as well as raw mode.
    /// </summary>
    public class BitPack
    {
        #region bit stuff
        byte[] m_data = new byte[100];

        int m_dataInx;

        bool m_autoResize;
        public bool AutoResize { get => m_autoResize; set => m_autoResize = value; }

        public Util.ResizeArrayCallback<byte> m_resizeCallback;
        #endregion

        #region stage
        /// <summary>
        /// m_stage holds bits not yet stored, with bit 0 the oldest. m_stagePos counts them and is
        /// below 8 after every add, so at most one partial byte is pending. That byte belongs at
        /// m_data[m_dataInx].
        /// </summary>
        ulong m_stage;
        int m_stagePos;

        #endregion

        #region scrambling
        /// <summary>
        /// -1 means no scrambling. Otherwise this is the bit index (8 * byte + staged bits) where
        /// scrambling starts.
        /// </summary>
        public int m_CSIStartScrambleBitInx = -1;
        #endregion

        //---------------------------------------------------------------------------
        #region init
        // used by DSI
        public BitPack()
        {
            Init(1000, true);
        }

        public int InitDataInx(int dataInx)
        {
            // Before jumping, the pending partial byte is written at the old index, masked to its
            // valid bits. Moving backwards checks a negative byte count.
            if (!CheckMemAvail(dataInx - m_dataInx))
                return -103;
            if (m_stagePos > 0)
                m_data[m_dataInx] = (byte)(m_stage & Util.ULMask(m_stagePos));
            m_dataInx = dataInx;
            m_stage = 0;
            m_stagePos = 0;

            return 0;
        }

        // used by CSI
        public void Init(byte[] scratchBuf, Util.ResizeArrayCallback<byte> resizeCallback )
        {

            // The callback resizes m_data by reference, so a grown buffer replaces this field, not
            // the caller's variable.
            m_data = scratchBuf;
            System.Array.Clear(m_data, 0, m_data.Length);
            m_stage = 0;
            m_stagePos = 0;
            m_dataInx = 0;
            m_CSIStartScrambleBitInx = -1;
            m_resizeCallback = resizeCallback;
            // Without a callback, adds that run out of space return -103 instead of growing the
            // buffer.
            AutoResize = (resizeCallback != null);

        }


        public void Init(int initSize, bool autoRealloc)
        {
            // A large enough existing buffer is kept without clearing; only bytes written again
            // are valid.
            if (m_data == null || m_data.Length < initSize)
            {
                m_data = new byte[initSize];
            }
            m_stage = 0;
            m_stagePos = 0;
            m_dataInx = 0;
            m_CSIStartScrambleBitInx = -1;
            
            m_resizeCallback = null;

            if (autoRealloc)
            {
                m_resizeCallback = Array.Resize<byte>; 
            }
            AutoResize = autoRealloc;

        }

        public byte[] Close(bool retain, bool resizeToFit, bool copy)
        {
            int len = m_dataInx;
            // The partial byte is stored whole, with its unused high bits zero. Example: 13 bits
            // gives m_dataInx 1 and m_stagePos 5, so 2 bytes.
            if (m_stagePos != 0)
                m_data[len++] = (byte)(m_stage & 0xff);
            if (!copy & resizeToFit)
                System.Array.Resize(ref m_data, len);

            byte[] retV = m_data;
            if (copy)
            {
                retV = new byte[len];
                System.Array.Copy(m_data, retV, len);
                m_data = retV;
            }

            // Init(int, bool) recreates the buffer after a non-retaining close because it checks
            // for null.
            if (!retain) m_data = null;

            return retV;
        }

        public byte[] GetBufferCopy()
        {
            byte[] retV = new byte[m_dataInx];
            System.Array.Copy(m_data, retV, m_dataInx);
            return retV;
        }

        public int MaxLen()
        {
            return m_data.Length;
        }

        public bool CheckMemAvail(int bytesReq)
        {
            int neededLen = m_dataInx + bytesReq;
            // Uses ">=" so one byte beyond the request always stays allocated. Align, Close and
            // scrambling write that slot at m_dataInx without a check. Example: length 100 and
            // need 250 grows 200 -> 400.
            if ( neededLen >= m_data.Length)
            {
                if (!AutoResize)
                    return false;
                int newLen = 2 * m_data.Length;
                for (; newLen <= neededLen; newLen *= 2) ;
                try
                {
                    m_resizeCallback(ref m_data, newLen);
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }


        #endregion

        //---------------------------------------------------------------------------
        #region genereal accessors / queries

        public bool IsAligned()
        {
            return (m_stagePos == 0);
        }

        public int GetLastPartialByte()
        {
            return (int)(m_stage & 0xff);
        }

        public int GetBitCnt()
        {
            return (8 * m_dataInx + m_stagePos);
        }

        public int GetBytePos()
        {
            return m_dataInx;
        }

        // dont do out of bound checking?!
        public byte UnckGetByte(int inx)
        {
            return m_data[inx];
        }

        /// <summary>
        /// Returns the given 'bitCnt' bits in reversed order (LSB form) in the retV as one package
        /// </summary>
        /// <param name="bitCnt"></param>
        /// <returns></returns>
        public int PrevBits(int bitCnt)
        {
            int vBitCount = GetBitCnt();
            // Returns 0 when fewer bits exist than requested.
            if (vBitCount < bitCnt) return 0;

            int retV = (int)m_stage;
            int myStagePos = m_stagePos;

            // add a byte (if available)
            if (myStagePos < bitCnt)
            {
                // The result is the most recent bitCnt bits, valid for bitCnt up to m_stagePos +
                // 8. Example: m_stagePos 3 and bitCnt 5 give the 3 staged bits above the top 2
                // bits of the last byte.
                retV = (retV << 8) | m_data[m_dataInx-1];
                myStagePos += 8;
            }

            // shift down
            if (myStagePos > bitCnt)
            {
                retV >>= (myStagePos - bitCnt);
            }
            return retV & Util.IMask(bitCnt);
        }

        /// <summary>
        /// Returns the MSB of the last byte or the MSB of the stage (if available).
        /// </summary>
        /// <returns></returns>
        public int PrevBit()
        {
            // The newest bit is bit 7 of a stored byte or bit m_stagePos-1 of the stage. Returns 0
            // for an empty buffer.
            if (m_dataInx == 0 && m_stagePos == 0) return 0;
            if (m_stagePos > 0)
            {
                // .. return the bit of the stage
                return (int)((m_stage >> (m_stagePos - 1)) & 0x1);
            }
            else
            {
                // .. get the last byte added and return the MSB bit
                return (m_data[m_dataInx - 1] >> 7) & 0x1;
            }
        }

        public UInt32 PrevBit(int replCnt)
        {
            return ReplBit(PrevBit(), replCnt);
        }

        // converts a unit bit to the replication count
        public UInt32 ReplBit(int bit, int replCnt)
        {
            return (bit == 0) ? 0 : Util.UIMask(replCnt);
        }
        #endregion

        //---------------------------------------------------------------------------
        #region packing

        private void Flush()
        {
            // flush out the bytes
            while (m_stagePos >= 8)
            {
                // Callers must have reserved memory; this writes whole bytes until fewer than 8
                // bits remain.
                m_data[m_dataInx++] = (byte)(m_stage & 0xff);
                m_stage >>= 8;
                m_stagePos -= 8;
            }
        }
        public int Align()
        {
            if (IsAligned()) return 0;

            // Pads the partial byte with copies of the last bit.
            return Align(PrevBit());
        }

        /// <summary>
        /// Align() fills up the partial byte with the given bit, stores it and returns the
        /// number of bits added to reach the byte alignment.
        /// </summary>
        /// <returns></returns>
        public int Align(int bit)
        {
            if (IsAligned()) return 0;
            UInt32 fillBits = ReplBit(bit, 32);
            // The fill goes above the pending bits, and only the low byte is stored, so 32 fill
            // bits cover the at most 7 needed. Example: m_stagePos 3 adds and returns 5.
            m_stage |= ((UInt64)fillBits << m_stagePos);
            m_data[m_dataInx++] = (byte)(m_stage & 0xff);
            int retV = 8 - m_stagePos;
            m_stage = 0;
            m_stagePos = 0;
            return retV;
        }

        public void RecordCSIStartScrambleInx()
        {
            m_CSIStartScrambleBitInx = 8 * m_dataInx + m_stagePos;
        }

        public int ScrambleCSIDataIfReq(int lane)
        {
            if (m_CSIStartScrambleBitInx == -1)
                return 0;

            // the scrambling algorithm opertates in place on chunks of date starting at a byte boundary
            // we need to flush and re-initialize for the scrambling
            if (!CheckMemAvail(4))
                return -103;

            // The partial byte is put into m_data so the scrambler sees it, then read back into
            // the stage and its slot cleared.
            Flush();
            m_data[m_dataInx] = (byte)(m_stage & 0xff);
            int retV = MIPISupport.ScrambleCSIData(lane, ref m_data, m_CSIStartScrambleBitInx,
                8*m_dataInx + m_stagePos);
            m_stage = m_data[m_dataInx];
            m_data[m_dataInx] = 0;

            return retV;
        }
        #endregion

        #region adding data

        //--------------------
        public int AddDataByte(byte b)
        {
            if (!CheckMemAvail(1))
                return -103;
            return UnckAddDataByte(b);
        }

        public int AddDataBytes(byte[] data)
        {
            if (!CheckMemAvail(data.Length))
                return -103;
            for (int i = 0; i < data.Length; i++)
            {
                UnckAddDataByte(data[i]);
            }
            return 0;
        }

        public int AddDataBytes(byte[] data, int dataLen, int byteOff, int byteStep)
        {
            // Rounds up: dataLen 10, byteOff 1, byteStep 4 gives (10-1+3)/4 = 3 bytes, at indices
            // 1, 5 and 9.
            int byteCnt = (dataLen - byteOff + byteStep - 1) / byteStep;

            if (!CheckMemAvail(byteCnt))
                return -103;
            for (int i = byteOff; i < dataLen; i += byteStep)
            {
                UnckAddDataByte(data[i]);
            }
            return 0;
        }

        //--------------------
        public int AddData(int data, int bitCnt)
        {
            // Reserves the whole bytes Flush will write. Example: m_stagePos 5 plus 12 bits needs
            // 2 bytes.
            if (!CheckMemAvail((m_stagePos + bitCnt) >> 3))
                return -103;
            return UnckAddData(data, bitCnt);
        }
        public int AddData(UInt64 data, int bitCnt)
        {
            if (!CheckMemAvail((m_stagePos + bitCnt) >> 3))
                return -103;
            return UnckAddData(data, bitCnt);
        }

        //--------------------
        public int UnckAddDataByte(byte data)
        {
            // optimization: if no shift is needed, simply assign the new byte
            if (m_stagePos == 0)
            {
                m_data[m_dataInx++] = data;
            }
            else
            {

                // The new byte lands above the pending bits. Its top bits stay staged, so
                // m_stagePos does not change.
                m_stage |= ((UInt64)data << m_stagePos);

                m_data[m_dataInx++] = (byte)(m_stage & 0xff);

                m_stage >>= 8;
            }
            return 0;
        }

        // ----------
        /// <summary>
        /// Adds the lower bits of data (>>8) to the data array starting at the MSB bit.
        /// The data are 'added' to the stage variable until enough bits are incartnated
        /// to store a byte into the data array.
        /// Use of UInt64 allows bitCnt of up to 64, but causes issues with the 64bit CBus
        /// that aren't worth pursuing. Hence it operates only on Int.
        /// </summary>
        /// <param name="data">the data to be pushed on</param>
        /// <param name="bitCnt">The number of bits [0..63] starting at [0]==LSB to transfer</param>
        /// <returns>always 0</returns>
        public int UnckAddData(int data, int bitCnt)
        {
            // The UInt32 cast keeps a negative int from sign-extending into the upper bits; the
            // mask drops bits above bitCnt.
            UInt64 v = (UInt32)data;
            v &= Util.ULMask(bitCnt); // should not be needed if called properly
            m_stage |= (v << m_stagePos);
            m_stagePos += bitCnt;
            Flush();
            return 0;
        }


        public int UnckAddData(UInt64 data, int bitCnt)
        {
            // 64-bit values go through the int path as the low 32 bits, then the remaining high
            // bits.
            if (bitCnt < 32)
            {
                UnckAddData((int)data, bitCnt);
            }
            else
            {
                UnckAddData((int)data, 32);
                UnckAddData((int)(data >> 32), bitCnt - 32);
            }
            return 0;
        }


        // ------
        /// <summary>
        /// Replicates/reapeats the value of data replCnt times in the bitstream
        /// </summary>
        /// <param name="data">value being replicated</param>
        /// <param name="bitCnt"></param>
        /// <param name="replCnt"></param>
        /// <returns></returns>
        public int ReplAddData(int data, int bitCnt, int replCnt)
        {
            // need to check before we go for all
            if (!CheckMemAvail((7 + m_stagePos + replCnt * bitCnt) >> 3))
                return -103;
            for (int i = 0; i < replCnt; i++)
            {
                UnckAddData(data, bitCnt);
            }
            return 0;
        }

        public int ReplAddByte(byte data, int byteCnt)
        {
            // need to check before we go for all
            if (!CheckMemAvail(byteCnt))
                return -103;
            for (int i = 0; i < byteCnt; i++)
            {
                UnckAddDataByte(data);
            }
            return 0;
        }


        // adds a number of bits of the same value as PrevBit()
        public int ReplAddLastBit(int bitCnt)
        {
            return ReplAddBit(PrevBit(), bitCnt);

        }

        public int ReplAddBit(int bit, int bitCnt)
        {
            if (bitCnt <= 0)
                return 0;
            if (!CheckMemAvail((7 + m_stagePos + bitCnt) >> 3))
                return -103;
            UInt32 data = ReplBit(bit, 32);
            while (bitCnt > 0)
            {
                int bits2Add = (bitCnt >= 32) ? 32 : bitCnt;
                // Each pass ORs a full 32-bit fill but advances by bits2Add; surplus bits are
                // cleared after the loop. Example: 40 bits take passes of 32 and 8.
                m_stage |= ((UInt64)data << m_stagePos);
                m_stagePos += bits2Add;
                bitCnt -= bits2Add;
                Flush();
            }
            // cleanup excess bits
            m_stage &= Util.ULMask(m_stagePos);
            return 0;
        }
    }
    #endregion
}
