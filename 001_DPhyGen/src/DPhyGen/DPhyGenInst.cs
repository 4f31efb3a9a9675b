/*
 * Drives a pattern-generator instrument with four data lanes and a clock lane in HS and LP modes,
 * working register by register through the shared PELNOFENComm object. The compile methods collect
 * DDR data blocks and sequence lines, which carry loop, branch, clear-event and sync flags;
 * Download and WriteSeq then move them into instrument memory, and RunPG and StopPG start and stop
 * playback. Other groups set the bit rate, lane delays, driver amplitude and offset DACs and
 * thresholds, using calibration data held in m_calData, which is read from the EEPROM, written to
 * it, or measured by CalVoltage. Further groups align master/slave sync and read wait, contention,
 * insertion and DUT-response status. Many multi-register sequences run inside lock(m_comm); the C#
 * monitor is reentrant, so a locked method can call another that takes the same lock. Compile
 * state must be cleared by InitCompile before a new program. Methods report failure with negative
 * codes, mostly through ERR.RErr.
 */
using System;
using System.Collections.Generic;

using System.Linq;

using BelriTia;
using Jace;
using System.Threading;

//
// Class that services a DPhyGen instrument
//

namespace DPhyGen
{
    /// <summary>
    /// Holds one instrument's compile state (m_seq, m_blocks, m_pendSeqLine, m_inLoop, m_DDRAddr),
    /// its cached hardware settings (bit rates, replication, step gains, driver amplitudes) and its
    /// calibration data. Each method reaches the hardware through m_comm.
    /// </summary>
    internal class DPhyGenInst
    {
        /// <summary>
        /// These limits and the USER_* values below are static and writable. SetRevBParams rewrites
        /// them for the detected hardware, so every instance sees the values from the last call.
        /// </summary>
        public static double TERM_HS_DELTAV_MIN = 0.04;   // terminated amp (valid range is 2* this)
        public static double TERM_HS_DELTAV_MAX = 0.305;  // terminated amp (valid range is 2* this)
        // we go up to 305mv not 300 so we can interpolate

        public static double USER_HS_DELTAV_MIN = 2 * TERM_HS_DELTAV_MIN;
        /// <summary>
        /// At type initialization this is 2 × 0.305 = 0.61 V, and USER_HS_DELTAV_MIN is 0.08 V.
        /// </summary>
        public static double USER_HS_DELTAV_MAX = 2 * TERM_HS_DELTAV_MAX;

        public static double USER_HS_LOWV_MIN = 0;
        /// <summary>
        /// The low level may reach the full swing minus the minimum swing: 0.61 − 0.08 = 0.53 V
        /// with the initial values.
        /// </summary>
        public static double USER_HS_LOWV_MAX = USER_HS_DELTAV_MAX - USER_HS_DELTAV_MIN;
        public static double USER_HS_HIGHV_MIN = USER_HS_DELTAV_MIN;
        public static double USER_HS_HIGHV_MAX = USER_HS_DELTAV_MAX;

        /// <summary>
        /// Picoseconds added to the transmit sync phase when WriteSyncCtlFields runs with cal =
        /// true; they are converted there into serial UIs.
        /// </summary>
        public int m_txSyncAdjPs = 1700;

        // master/slave sync settings
        public int m_rxLclSyncDly;
        /// <summary>
        /// Local and remote receive sync delays, each masked to 6 bits when packed into register
        /// 85, so the usable range is 0..63.
        /// </summary>
        public int m_rxRmtSyncDly;
        /// <summary>
        /// Transmit sync phase as last requested, without the m_txSyncAdjPs correction; the
        /// correction is added only when the register is written.
        /// </summary>
        public int m_txSyncPh;
        public int m_txSyncPhWord;
        public int m_txSyncPhBit;

        /// <summary>
        /// SetDACVoltage adds this offset to the requested LP low level before mapping it onto the
        /// DAC range.
        /// </summary>
        public const double LP_LOWV_ADJ = 0.016; // 16 mv

        public const double LP_LOWV_MIN = -0.209;   // -.2 + 1mV of adjust
        public const double LP_LOWV_MAX = 0.716;
        /// <summary>
        /// Evaluates to −0.225 V, so a requested minimum plus LP_LOWV_ADJ lands exactly on
        /// LP_LOWV_MIN.
        /// </summary>
        public const double USER_LP_LOWV_MIN = LP_LOWV_MIN - LP_LOWV_ADJ;
        public const double USER_LP_LOWV_MAX = 0.7;

        /// <summary>
        /// Lane DACs are addressed as lane × 6 + laneDAC. SetDACVoltage treats laneDAC 0 as the
        /// driver amplitude and laneDACs 1 and 2 as the two offset DACs.
        /// </summary>
        public const int DACS_PER_LANE = 6;

        public const int CTN_TX0 = 0x1;
        public const int CTN_TX1 = 0x2;

        /// <summary>
        /// Next free DDR byte address. DefineBlock places each block here and then advances it by
        /// the block length, so blocks are packed in definition order.
        /// </summary>
        public long m_DDRAddr = 0x0;
        /// <summary>
        /// Upper bound for block placement (0x80000000 bytes); GetPGPctUsed reports usage against
        /// it.
        /// </summary>
        public long m_maxDDRAddr = 0x80000000;
        /// <summary>
        /// When false, DefineBlock stores a null data reference in the block, while Download,
        /// RunToFile, UnrollForSync and MergeBlocks all read block data.
        /// </summary>
        public bool m_retain = true;
        /// <summary>
        /// When true, DefineBlock writes each block to DDR as it is defined and Download returns
        /// immediately.
        /// </summary>
        public bool m_downloadOnDefine;

        /// <summary>
        /// Timeout setters multiply seconds by this frequency to get counter values; for example, 1
        /// µs becomes 220 counts.
        /// </summary>
        public const double MAIN_CLK_FREQ = 220.0e+06;
        public const double DDR_REC_FREQ = 200.0e+06;

        /// <summary>
        /// Minimum block length in bytes for a line that latches the sync event; UnrollForSync
        /// repeats shorter blocks until they reach it.
        /// </summary>
        public int m_syncDDRSizeThreshold = 256;

        /// <summary>
        /// Passed by reference to WriteDDR and polled by the calibration loops; setting it from
        /// elsewhere stops those operations.
        /// </summary>
        public bool m_abort = false;
        public bool m_PGIsRunning;

        /// <summary>
        /// Current loop nesting during compilation: −1 means outside any loop, 2 the outermost
        /// loop, 1 the middle loop and 0 the innermost loop. Loop slots are therefore filled from 2
        /// downward.
        /// </summary>
        public int m_inLoop = -1;

        // Type encapsulating a PG file
        [Serializable]
        public class PGFile
        {
            /// <summary>
            /// WritePGFile always stores version 1 and the header values the caller passes in.
            /// </summary>
            public int m_version;
            public string m_desc;
            public int m_standard;
            public double m_hsBitRate;
            public int m_activeLaneCnt;
            public int m_maxInsertSerUI;
            public bool m_insertClkIsOn;
            /// <summary>
            /// WritePGFile fills these with references to the instrument's live lists, and
            /// ReadPGFile installs the lists read back from the file as the instrument's lists.
            /// </summary>
            public List<DDRBlock> m_blocks;
            public List<SeqLine> m_seq;

            /// <summary>
            /// ReadPGFile creates an empty instance with this constructor and lets SerialCfg.Xfer
            /// fill it.
            /// </summary>
            public PGFile()
            { }
        }

        /// <summary>
        /// A line started by CompileStartLoop or CompileClearEvent before its block is known;
        /// AllocSeqLine takes it over when the next block line is compiled.
        /// </summary>
        public SeqLine m_pendSeqLine = null;   // pending sequence entry

        public List<DDRBlock> m_blocks = new List<DDRBlock>();
        public List<SeqLine> m_seq = new List<SeqLine>();

        /// <summary>
        /// Snapshot of the block list taken by SaveSubLink for the first sub link; later sub links
        /// are merged into these blocks, and RestoreSubLink makes the list current again.
        /// </summary>
        public List<DDRBlock> m_saveSubLinkBlocks = null;  // temporary copy of m_blocks before downloading for sub link case.

        // step amplitude trim value (integer part of ps)
        public int[] m_psDlyAdj = new int[5];  // mapping is according to lane (2 clk, 0:4 lanes)

        /// <summary>
        /// WriteStepGain records these per lane only after the hardware write succeeds.
        /// </summary>
        public int[] m_currentGainInx = new int[5];     // current step amp gains (set up via calibration)
        /// <summary>
        /// Set by SetDACVoltage for each lane's amplitude DAC; the uncalibrated and non-RevB offset
        /// models read it back, so the amplitude must be set before the offset.
        /// </summary>
        public double[] m_drvAmpV = new double[5];      // current driver amplitude in volts (V/2)
        /// <summary>
        /// Chooses between the calibrated offset tables and the simple model in SetDACVoltage.
        /// SetVoltages overwrites it with its calibratedOff argument.
        /// </summary>
        public bool m_useCalDrvOff = true;              // use calibrated offset values, not simple model for text (HS/LP-00 and HS/LP-11). Set to false for cert.

        public const double MAX_SERIALIZER_BIT_RATE = 6e+9;
        public const double MIN_SERIALIZER_BIT_RATE = 3e+9;
        /// <summary>
        /// Largest replication factor; 31.25 Mbps × 96 = 3 Gbps, so even MIN_BIT_RATE reaches the
        /// serializer minimum.
        /// </summary>
        public const int MAX_BIT_RATE_REPL = 96;
        public const double MIN_BIT_RATE = 31.25e+6;
        /// <summary>
        /// Static and rewritten by SetRevBParams according to the license check: 4.5e9 when the
        /// option is present, otherwise 2.6e9.
        /// </summary>
        public static double MAX_USER_BIT_RATE = 2.6e+9;
        /// <summary>
        /// HS bit rates below this use the coarse delay step and range; rates at or above it use
        /// the fine ones. SetBitRate also sets a hardware bit from the same comparison.
        /// </summary>
        public const double DLY_THRESH_FREQ = 6e9;
        public const double LOW_FREQ_DLY_INCR = 0.1e-9;
        public const double MAX_LOW_FREQ_DLY = 4e-9;
        public const double HIGH_FREQ_DLY_INCR = 0.01e-9;
        public const double MAX_HIGH_FREQ_DLY = 0.32e-9;
        /// <summary>
        /// m_serialBitRate is the serializer rate set by SetBitRate; m_hsBitRate is that rate
        /// divided by the replication factor.
        /// </summary>
        public double m_hsBitRate = 0.0;
        public double m_serialBitRate = 0.0;

        /// <summary>
        /// Trigger pulse width in seconds. ChangeBitRate reapplies it because the hardware count
        /// depends on the serial bit rate.
        /// </summary>
        public double m_trigPulseWidth = 0.00001;
        public bool m_isRevB = false;

        public double[] m_laneDlys = new double[5];           // a global variable that is a copy of the current transmit lane delays (used to optimize only updating lane delay HW)

        /// <summary>
        /// m_hsRepl mirrors the replication written by SetHSRepl, and SetLPHostPatternToAllLP11
        /// scales its repeat count by it.
        /// </summary>
        public int m_hsRepl = 1;
        public int m_lpRepl = 100;

        public int m_activeLaneCnt = 1;

        /// <summary>
        /// Lane-state words for register 72, as used by ResetToLaneState: ALL_LP11 is 0xF83FF and
        /// ALL_HS is 0x7FFF.
        /// </summary>
        public const int LANE_STATE_ALL_LP11 = (0x1f << 15) | 0x3ff;
        public const int LANE_STATE_ALL_HS = (1 << 14) | (0x7f << 7) | 0x7f;

        /// <summary>
        /// NewSession increments this counter and writes it to register 47; CheckSession returns
        /// −148 when the register no longer matches.
        /// </summary>
        private int m_session = 1;

        /// <summary>
        /// Holds defaults until ReadEEPROMData, SetCalData or CalVoltage installs real calibration.
        /// The delay mapping, amplitude interpolation and step-gain search all read it.
        /// </summary>
        private DPhyInstEEPROMData m_calData = new DPhyInstEEPROMData(false);  // default calibration data

        private PELNOFENComm m_comm;

        internal DPhyGenInst(PELNOFENComm comm)
        {
            m_comm = comm;
        }

        #region Master/slave sync

        /// <summary>
        /// Packs the receive delays and the transmit phase into one register 85 write. The phase is
        /// reduced modulo 480 and split into wordDly = 14 − phase/32 and bitDly = phase mod 32. For
        /// phase 100: wordDly = 14 − 3 = 11 and bitDly = 4.
        /// </summary>
        public int WriteSyncCtlFields(bool cal)
        {
            int txSyncPh = m_txSyncPh;
            int wordDly, bitDly;

            if (cal)
            {
                // Serial UI length in ps. At a 6 GHz serial rate this is 166.7 ps, so the 1700 ps
                // adjustment adds round(10.2) = 10 phase steps.
                double serUIPs = 1e+12 / m_serialBitRate;
                txSyncPh += (int)(0.5 + m_txSyncAdjPs / serUIPs);
            }

            // 480 = 15 × 32, so wordDly stays within 0..14 and fits its 4-bit field.
            txSyncPh %= 480;
            wordDly = 14 - txSyncPh / 32;
            bitDly = txSyncPh & 0x1f;

            lock (m_comm)
            {
                // Layout: local delay in bits 0–5, remote delay in bits 8–13, word delay in bits
                // 16–19 and bit delay in bits 20–24.
                int val = (m_rxLclSyncDly & 0x3f) | ((m_rxRmtSyncDly & 0x3f) << 8) | ((wordDly & 0xf) << 16) | ((bitDly & 0x1f) << 20);
                return m_comm.SetReg(85, val);
            }
        }

        public int SetRxSyncDly(int lclSyncDly, int rmtSyncDly)
        {
            m_rxLclSyncDly = lclSyncDly;
            m_rxRmtSyncDly = rmtSyncDly;

            return WriteSyncCtlFields(false);
        }

        /// <summary>
        /// Stores the uncorrected phase, so repeated calls with cal = true do not add m_txSyncAdjPs
        /// more than once.
        /// </summary>
        public int SetTxSyncPh(int txSyncPh, bool cal)
        {
            m_txSyncPh = txSyncPh;

            return WriteSyncCtlFields(cal);
        }

        /// <summary>
        /// Verifies existing alignment without changing the stored settings; on hardware where
        /// IsRevB is false it returns 0 at once. A residual difference of up to ±2 serial UIs is
        /// accepted.
        /// </summary>
        public int CheckSyncAlignment(bool checkRx, bool checkTx)
        {
            int err = 0;
            int diff = 0;

            if (!IsRevB())
                return 0;

            if (checkRx)
            {
                err = MeasSyncDiff(false, true, ref diff);
                if (err < 0)
                    return ERR.RErr(-1, "CheckSyncAlignment: internal error during RxSync alignment");

                if (Math.Abs(diff) > 2)
                    return ERR.RErr(-1, "CheckSyncAlignment: internal error: RxSync alignment failed");
            }

            if (checkTx)
            {
                // The transmit measurement is taken with the uncorrected phase. The calibrated
                // phase is restored before err is checked, so it is restored even when the
                // measurement fails.
                SetTxSyncPh(m_txSyncPh, false);
                err = MeasSyncDiff(false, false, ref diff);
                SetTxSyncPh(m_txSyncPh, true);

                if (err < 0)
                {
                    // MeasSyncDiff returns −313 when channel 1 shows fewer than two rising edges
                    // in the capture.
                    if (err == -313)
                        return ERR.RErr(-1, "Can't detect sync signal from remote instrument.  Check connections?");

                    return ERR.RErr(-1, "CheckSyncAlignment: internal error during TxSync alignment");
                }

                if (Math.Abs(diff) > 2)
                    return ERR.RErr(-1, "CheckSyncAlignment: internal error: TxSync alignment failed");
            }

            return 0;
        }

        /// <summary>
        /// Aligns the receive side first, using local loopback and reset delays, then the transmit
        /// side against the remote instrument. Each step ends with CheckSyncAlignment, and any
        /// error returns before the next step.
        /// </summary>
        public int AlignSync(bool rxAlign, bool txAlign)
        {
            int err;
            int diff = 0;

            if (!IsRevB())
                return 0;

            if (rxAlign)
            {
                err = MeasSyncDiff(true, true, ref diff);
                if (err < 0)
                    return ERR.RErr(-1, "SyncAlign: internal error during RxSync alignment");

                // Each delay field is 6 bits wide, so a larger difference cannot be compensated.
                if (Math.Abs(diff) > 63)
                    return ERR.RErr(-1, "SyncAlign: internal error: RxSync difference too large (" + diff.ToString() + ")");

                // Exactly one delay is nonzero: a positive difference goes to the remote delay,
                // and the magnitude of a negative one goes to the local delay.
                if (diff > 0)
                    SetRxSyncDly(0, diff);
                else
                    SetRxSyncDly(-diff, 0);

                err = CheckSyncAlignment(true, false);
                if (err < 0) return err;
            }

            if (txAlign)
            {
                SetTxSyncPh(0, false);
                err = MeasSyncDiff(false, false, ref diff);
                if (err < 0)
                {
                    if (err == -313)
                        return ERR.RErr(-1, "Can't detect sync signal from remote instrument.  Check connections?");

                    return ERR.RErr(-1, "SyncAlign: internal error during TxSync alignment");
                }

                // Phase steps are counted at the 6 Gbps maximum serializer rate. At a 3 Gbps
                // serial rate serRatio is 0.5, so a 480-step phase cycle spans serUICnt = 960
                // serial UIs.
                double serRatio = m_serialBitRate / MAX_SERIALIZER_BIT_RATE;
                int phSteps = 480;
                int serUICnt = (int)(0.5 + phSteps / serRatio);
                int phDly = 0;

                // The measured difference is turned into a delay within one cycle. With serUICnt
                // 960, diff −100 gives phDly 100, so phase round(50) = 50; diff +100 gives phDly
                // 860, so phase 430.
                if (diff < 0)
                    phDly = -diff;
                else
                    phDly = serUICnt - diff;

                int txSyncPh = (int)(0.5 + phDly * serRatio);
                SetTxSyncPh(txSyncPh, false);

                err = CheckSyncAlignment(false, true);
                if (err < 0) return err;
            }

            return 0;
        }

        // measure the delay of channel 1 relative to channel 0 (in serial UI)
        public int MeasSyncDiff(bool init, bool localLB, ref int ch1m0Dly)
        {
            // Measures the delay of channel 1 relative to channel 0, in serial UIs. It arms a
            // capture in register 84, reads 64 32-bit words per channel, finds the first two
            // rising edges on each channel and reports the edge difference with the smallest
            // magnitude. With init set, it first toggles bit 0x40 and zeroes all sync delays and
            // the phase.
            int err;
            int wordCnt = 64;

            lock (m_comm)
            {
                if (init)
                {
                    err = m_comm.ToggleReg(84, 0x40);
                    if (err < 0) return err;

                    SetRxSyncDly(0, 0);

                    err = SetTxSyncPh(0, false);
                    if (err < 0) return err;
                }

                // Bit 0x2 chooses local loopback, as AlignSync requests for the receive path.
                err = m_comm.SetOrClearRegField(84, 0x2, localLB);
                if (err < 0) return err;

                err = m_comm.ToggleReg(84, 0x8);
                if (err < 0) return err;

                // The capture window is opened for 5 ms by setting and then clearing bit 0x4.
                err = m_comm.OrReg(84, 0x4);
                if (err < 0) return err;

                BelriTia.Util.Sleep(5);

                err = m_comm.AndNotReg(84, 0x4);
                if (err < 0) return err;

                uint[][] capt = new uint[2][];
                capt[0] = new uint[wordCnt];
                capt[1] = new uint[wordCnt];

                for (int i = 0; i < wordCnt; i++)
                {
                    // Each GetRData call returns one word per channel; toggling bit 0x10 advances
                    // to the next word.
                    err = m_comm.GetRData(84, 0x20, ref capt[0][i], ref capt[1][i]);
                    if (err < 0) return err;

                    err = m_comm.ToggleReg(84, 0x10);
                    if (err < 0) return err;
                }

                // find the first two rising edges of each channel
                int[][] edges = new int[2][];
                for (int ch = 0; ch < 2; ch++)
                {
                    int edgeCnt = 0;
                    // Word 0 only seeds the previous bit, from its top bit 31. Its other bits are
                    // not searched. Edge positions are counted as 32 × word + bit.
                    int prevBit = (int)(capt[ch][0] >> 31) & 1;
                    int bit = 0;

                    edges[ch] = new int[2];

                    for (int w = 1; w < wordCnt; w++)
                    {
                        for (int b = 0; b < 32; b++)
                        {
                            bit = (int)(capt[ch][w] >> b) & 1;
                            if (prevBit == 0 && bit == 1)
                            {
                                edges[ch][edgeCnt++] = 32 * w + b;
                                if (edgeCnt == 2)
                                    break;
                            }
                            prevBit = bit;
                        }

                        if (edgeCnt == 2)
                            break;
                    }

                    // Returns −312 when channel 0 lacks two rising edges and −313 when channel 1
                    // does.
                    if (edgeCnt != 2)
                        return ch == 0 ? -312 : -313;
                }

                // All four pairings of the two edges per channel are compared. For edges {40, 104}
                // and {45, 109} the differences are 5, 69, −59 and 5; the first smallest, 5, is
                // kept, because ties keep the earlier entry.
                int[] diffs = new int[4];
                for (int e0 = 0; e0 < 2; e0++)
                {
                    for (int e1 = 0; e1 < 2; e1++)
                        diffs[2 * e0 + e1] = edges[1][e1] - edges[0][e0];
                }

                int minAbsDiff = Math.Abs(diffs[0]);
                ch1m0Dly = diffs[0];
                for (int i = 1; i < 4; i++)
                {
                    if (Math.Abs(diffs[i]) < minAbsDiff)
                    {
                        minAbsDiff = Math.Abs(diffs[i]);
                        ch1m0Dly = diffs[i];
                    }
                }

                return 0;
            }
        }

        #endregion

        #region Compile

        /// <summary>
        /// Clears all compile state and resets DDR placement to address 0. It must run before a new
        /// program, because AllocSeqLine, DefineBlock and the loop methods all build on this state.
        /// GC.Collect runs after the block lists, which may hold large data arrays, have been
        /// cleared.
        /// </summary>
        public void InitCompile()
        {
            m_DDRAddr = 0;
            m_abort = false;
            m_inLoop = -1;
            m_pendSeqLine = null;
            m_seq.Clear();
            m_blocks.Clear();
            GC.Collect();
        }

        public void InitSeq()
        {
            m_seq.Clear();
        }

        public int MinBlockRecCount()
        {
            return 4;
        }

        public int MaxPGLoopCount()
        {
            // 0x7fffff is the largest finite loop count; the compile methods encode count 0
            // (infinite) as 0x800000.
            return 0x7fffff;
        }

        /// <summary>
        /// Appends a sequence line, reusing the pending line if one exists so that the loop starts
        /// and clear events recorded on it are kept. It adds in-loop bits: 0x400 for loop 2, 0x200
        /// for loop 1 and 0x100 for loop 0, each covering the loops that enclose the line. WriteSeq
        /// reads these bits when encoding branch targets.
        /// </summary>
        public SeqLine AllocSeqLine(string label, string blockName)
        {
            SeqLine seqLine = m_pendSeqLine;
            m_pendSeqLine = null;

            if (seqLine == null)
                seqLine = new SeqLine();

            seqLine.m_blockName = blockName;
            seqLine.m_label = label;

            // mark which loops the line is in
            if (m_inLoop == 2)
                seqLine.m_flags |= 0x400;
            else if (m_inLoop == 1)
                seqLine.m_flags |= 0x600;
            else if (m_inLoop == 0)
                seqLine.m_flags |= 0x700;

            m_seq.Add(seqLine);
            return seqLine;
        }

        public SeqLine FindSeqLine(string label)
        {
            // Returns the first line with a matching label, or null if none matches;
            // FindSeqLineIndex returns −1 in that case.
            return m_seq.Find(x => x.m_label == label);
        }

        public int FindSeqLineIndex(string label)
        {
            return m_seq.FindIndex(x => x.m_label == label);
        }

        public int CompileSeqLine(string label, string blockName)
        {
            AllocSeqLine(label, blockName);
            return 0;
        }

        /// <summary>
        /// Marks the new line as a single-line loop 0, with start and end flags 0x9 and the count
        /// in slot 0. A count of 1 returns before anything is set, so hostExit is also ignored in
        /// that case.
        /// </summary>
        public int CompileSeqLine(string label, string blockName, int loopCnt, int hostExit)
        {
            SeqLine seqLine = AllocSeqLine(label, blockName);

            if (loopCnt == 1)
                return 0;

            if (loopCnt > 0x7fffff)
                return ERR.RErr(-1, "CompileSeqLine: loop count is too large: " + loopCnt.ToString());

            if (loopCnt == 0)
                loopCnt = 0x800000;     // infinite

            // Fails when the line taken over from CompileStartLoop already opened loop 0.
            if (seqLine.m_flags.IsFlagSet(0x1))
                return ERR.RErr(-1, "AddSeqLine: loop 0 already defined for sequence line");

            // With loop starts 2 and 1 and a clear event all present, CompileClearEvent has put
            // its mask in m_loopCnt[0], which the loop count below would overwrite.
            if (seqLine.m_flags.IsFlagSet(0x4) && seqLine.m_flags.IsFlagSet(0x2) && seqLine.m_flags.IsFlagSet(0x800))
                return ERR.RErr(-1, "AddSeqLine: can't clear event when all loop starts are defined");

            seqLine.m_loopCnt[0] = loopCnt;
            seqLine.m_flags |= 0x9;         // loop 0 start and end
            // Host-exit mode occupies flag bits 6–7, which WriteSeq copies into the low flag byte
            // of the record.
            seqLine.m_flags |= (hostExit & 0x3) << 6;

            return 0;
        }

        /// <summary>
        /// Adds a branch to the line just compiled. The branch event and polarity share slot 2 with
        /// the loop-2 count and the clear-event mask, which is why a loop-2 start or a clear event
        /// on the line is rejected.
        /// </summary>
        public int CompileSeqLine(string label, string blockName, int loopCnt, int brEvent, bool polarity, string brLabel, int hostExit, bool latchSyncEvt)
        {
            int err = CompileSeqLine(label, blockName, loopCnt, hostExit);
            if (err < 0) return err;

            SeqLine seqLine = m_seq[m_seq.Count - 1];

            if (seqLine.m_flags.IsFlagSet(0x4))
                return ERR.RErr(-1, "CompileSeqLine: error can't define branch when loop 2 start is defined");

            if (seqLine.m_flags.IsFlagSet(0x800))
                return ERR.RErr(-1, "CompileSeqLine: error can't define branch when clear events is defined");

            seqLine.m_brCode = 1;
            seqLine.m_brLabel = brLabel;
            // Event number in bits 0–3 and polarity in bit 4; WriteSeq later shifts this value
            // left by 16 and adds the branch target index.
            seqLine.m_loopCnt[2] = (brEvent & 0xf) | (polarity ? 0x10 : 0);

            if (latchSyncEvt)
            {
                DDRBlock block = FindBlock(seqLine.m_blockName);
                if (block == null)
                    return ERR.RErr(-1, "CompileSeqLine: error invalid block name " + seqLine.m_blockName);

                // Latching the sync event needs a block of at least m_syncDDRSizeThreshold bytes;
                // UnrollForSync can lengthen short blocks that loop forever.
                if (block.m_byteLen < m_syncDDRSizeThreshold)
                    return ERR.RErr(-1, "CompileSeqLine: error block is too short for master/slave synchronization");

                seqLine.m_flags |= 0x1000;
            }
            else
                seqLine.m_flags &= ~0x1000;

            return 0;
        }

        /// <summary>
        /// Records a loop start on the pending line, using the next free slot from outermost to
        /// innermost: the first call uses slot 2, then slot 1, then slot 0. A fourth nested call
        /// fails. A count of 0 is stored as 0x800000, meaning infinite.
        /// </summary>
        public int CompileStartLoop(int loopCnt)
        {
            if (loopCnt > 0x7fffff)
                return ERR.RErr(-1, "StartLoop: loop count is too large: " + loopCnt.ToString());

            if (loopCnt == 0)
                loopCnt = 0x800000;     // infinite

            if (m_pendSeqLine == null)
                m_pendSeqLine = new SeqLine();

            // CompileClearEvent places its mask in the first slot not already taken by a loop
            // start, so loop starts added after it would collide with the mask.
            if (m_pendSeqLine.m_flags.IsFlagSet(0x800))
                return ERR.RErr(-1, "StartLoop: clear event must be defined after loop starts");

            if (m_inLoop == -1)
            {
                m_pendSeqLine.m_loopCnt[2] = loopCnt;
                m_pendSeqLine.m_flags |= 0x4;
                m_inLoop = 2;
            }
            else if (m_inLoop == 2)
            {
                m_pendSeqLine.m_loopCnt[1] = loopCnt;
                m_pendSeqLine.m_flags |= 0x2;
                m_inLoop = 1;
            }
            else if (m_inLoop == 1)
            {
                m_pendSeqLine.m_loopCnt[0] = loopCnt;
                m_pendSeqLine.m_flags |= 0x1;
                m_inLoop = 0;
            }
            else if (m_inLoop == 0)
                return ERR.RErr(-1, "StartLoop: loop nesting limit reached");

            return 0;
        }

        // repeat a short block so it is long enough for master/slave synchronization
        public int UnrollForSync(bool clkBlockPresent, bool multiBlockLoop, bool infLoopCount)
        {
            // Makes the block of the last line (or, when a clock line follows, of the line before
            // it) long enough for sync by repeating its data into a new block named with
            // "Unrolled" appended, then points the line at that block. It does nothing when the
            // block already meets the threshold. It refuses multi-block loops and finite loops.
            SeqLine seqLine = m_seq[m_seq.Count - 1];
            SeqLine clkSeqLine = null;

            if (clkBlockPresent)
            {
                clkSeqLine = seqLine;
                seqLine = m_seq[m_seq.Count - 2];
            }

            DDRBlock block = FindBlock(seqLine.m_blockName);
            if (block == null)
                return ERR.RErr(-1, "UnrollForSync: error invalid block name " + seqLine.m_blockName);

            if (block.m_byteLen >= m_syncDDRSizeThreshold)
                return 0;

            if (multiBlockLoop)
                return ERR.RErr(-1, "UnrollForSync: error can't unroll multi-block sequence (master/slave synchronization can't be supported)");

            if (!infLoopCount)
                return ERR.RErr(-1, "UnrollForSync: master/slave synchronization can't be supported for non-infinite loops");

            // With a 64-byte block and a 256-byte threshold, repeatCnt = 1 + 4 = 5 and byteLen =
            // 320. A 64-byte clock block adds 4 × 64 more bytes, for 576 in total.
            int repeatCnt = 1 + m_syncDDRSizeThreshold / block.m_byteLen;
            int byteLen = repeatCnt * block.m_byteLen;

            DDRBlock clkBlock = null;
            if (clkBlockPresent)
            {
                clkBlock = FindBlock(clkSeqLine.m_blockName);
                if (clkBlock == null)
                    return ERR.RErr(-1, "UnrollForSync: error invalid block name " + clkSeqLine.m_blockName);

                byteLen += (repeatCnt - 1) * clkBlock.m_byteLen;
            }

            byte[] data = new byte[byteLen];
            int byteInx = 0;

            for (int i = 0; i < repeatCnt; i++)
            {
                Array.Copy(block.m_data, 0, data, byteInx, block.m_byteLen);
                byteInx += block.m_byteLen;

                // Clock-block data goes between copies but not after the last one, because the
                // clock line that follows in the sequence still plays after the unrolled block.
                if (clkBlockPresent && i != repeatCnt - 1)
                {
                    Array.Copy(clkBlock.m_data, 0, data, byteInx, clkBlock.m_byteLen);
                    byteInx += clkBlock.m_byteLen;
                }
            }

            string unrolledName = seqLine.m_blockName + "Unrolled";
            // DefineBlock places the new block at the next free DDR address, so unrolling uses
            // extra memory; the original block remains in the list.
            DefineBlock(unrolledName, data, byteLen);
            seqLine.m_blockName = unrolledName;

            return 0;
        }

        /// <summary>
        /// Walks the sequence backwards to find the latest line that starts the current innermost
        /// loop and returns its count (0x800000 means infinite). It returns −1 when no loop is open
        /// or no start line is found.
        /// </summary>
        public int GetCurLoopCount()
        {
            int startFlag = 0;

            if (m_inLoop == 0)
                startFlag = 0x1;
            else if (m_inLoop == 1)
                startFlag = 0x2;
            else if (m_inLoop == 2)
                startFlag = 0x4;
            else
                return -1;

            for (int i = m_seq.Count - 1; i >= 0; i--)
            {
                SeqLine seqLine = m_seq[i];
                if (seqLine.m_flags.IsFlagSet(startFlag))
                    return seqLine.m_loopCnt[m_inLoop];
            }

            return -1;
        }

        /// <summary>
        /// Checks the loop about to be closed and reports whether it spans several lines and
        /// whether it is infinite. For a single-line loop at level 2 or 1 (and no clock block), it
        /// splits the line into a two-line body with half the count.
        /// </summary>
        public int PrepareEndLoop(bool needClkBlock, ref bool multiBlockLoop, ref bool infLoopCount)
        {
            if (m_pendSeqLine != null)
                return ERR.RErr(-1, "EndLoop: error pending sequence line exists");

            if (m_seq.Count == 0)
                return ERR.RErr(-1, "EndLoop: error no sequence lines are defined");

            SeqLine seqLine = m_seq[m_seq.Count - 1];

            // loop is single block when the last line also starts the loop
            multiBlockLoop = !((m_inLoop == 0 && seqLine.m_flags.IsFlagSet(0x1)) ||
                               (m_inLoop == 1 && seqLine.m_flags.IsFlagSet(0x2)) ||
                               (m_inLoop == 2 && seqLine.m_flags.IsFlagSet(0x4)));

            int loopCnt = GetCurLoopCount();
            if (loopCnt == -1)
                return ERR.RErr(-1, "EndLoop: error not in loop");

            // A count of 1 is rejected here, although CompileSeqLine accepts it as "no loop".
            if (loopCnt == 1)
                return ERR.RErr(-1, "EndLoop: loop count of 1 is not supported");

            infLoopCount = loopCnt == 0x800000;

            if (needClkBlock)
                return 0;

            int startFlag = 0;
            if (m_inLoop == 2)
                startFlag = 0x4;
            else if (m_inLoop == 1)
                startFlag = 0x2;
            else
                return 0;

            if (!seqLine.m_flags.IsFlagSet(startFlag))
                return 0;

            // Odd finite count N: the last line loses its start flag and plays once before the
            // loop, the new line starts the loop with count (N−1)/2, and another line built from
            // the last line is appended. For N = 5 that is 1 + 2 × 2 = 5 plays. Even or infinite
            // count: the last line keeps the start flag with count N/2 and the appended line has
            // no start flag, so N = 6 gives 3 × 2.
            SeqLine newSeqLine = new SeqLine(seqLine);

            if (!infLoopCount && (loopCnt & 1) == 1)
            {
                seqLine.m_flags &= ~startFlag;
                if (loopCnt > 0)
                    newSeqLine.m_loopCnt[m_inLoop] = (loopCnt - 1) / 2;

                m_seq.Add(newSeqLine);
                m_seq.Add(new SeqLine(seqLine));
            }
            else
            {
                if (!infLoopCount)
                    seqLine.m_loopCnt[m_inLoop] = loopCnt / 2;

                newSeqLine.m_flags &= ~startFlag;
                m_seq.Add(newSeqLine);
            }

            return 0;
        }

        /// <summary>
        /// Sets the end flag for the current innermost loop on the last line and moves one level
        /// outward: 0 to 1, 1 to 2, 2 to −1. Outside a loop it changes nothing.
        /// </summary>
        public int CompileEndLoop()
        {
            SeqLine seqLine = m_seq[m_seq.Count - 1];

            if (m_inLoop == 2)
            {
                seqLine.m_flags |= 0x20;
                m_inLoop = -1;
            }
            else if (m_inLoop == 1)
            {
                seqLine.m_flags |= 0x10;
                m_inLoop = 2;
            }
            else if (m_inLoop == 0)
            {
                seqLine.m_flags |= 0x8;
                m_inLoop = 1;
            }

            return 0;
        }

        /// <summary>
        /// Turns the last line into a conditional branch. Its branch code depends on which loop the
        /// line ends: 4 for loop 2, 3 for loop 1, 2 for loop 0 and 1 otherwise. The outermost end
        /// flag is tested first, so it wins when several are set.
        /// </summary>
        public int CompileCondBranch(int brEvent, bool polarity, string brLabel, bool latchSyncEvt)
        {
            if (m_pendSeqLine != null)
                return ERR.RErr(-1, "CondBranch: error pending sequence line exists");

            if (m_seq.Count == 0)
                return ERR.RErr(-1, "CondBranch: error no sequence lines are defined");

            SeqLine seqLine = m_seq[m_seq.Count - 1];

            if (seqLine.m_flags.IsFlagSet(0x4))
                return ERR.RErr(-1, "CondBranch: error can't define branch when loop 2 start is defined");

            if (seqLine.m_flags.IsFlagSet(0x20))
                seqLine.m_brCode = 4;
            else if (seqLine.m_flags.IsFlagSet(0x10))
                seqLine.m_brCode = 3;
            else if (seqLine.m_flags.IsFlagSet(0x8))
                seqLine.m_brCode = 2;
            else
                seqLine.m_brCode = 1;

            seqLine.m_brLabel = brLabel;
            seqLine.m_loopCnt[2] = (brEvent & 0xf) | (polarity ? 0x10 : 0);

            if (latchSyncEvt)
                seqLine.m_flags |= 0x1000;
            else
                seqLine.m_flags &= ~0x1000;

            return 0;
        }

        /// <summary>
        /// Stores the event mask in the first slot not claimed by a loop start (2, then 1, then 0)
        /// and flags the pending line with 0x800. WriteSeq turns that flag into bit 0x1000 of the
        /// record.
        /// </summary>
        public int CompileClearEvent(int eventMask)
        {
            if (m_pendSeqLine == null)
                m_pendSeqLine = new SeqLine();

            if (!m_pendSeqLine.m_flags.IsFlagSet(0x4))
                m_pendSeqLine.m_loopCnt[2] = eventMask;
            else if (!m_pendSeqLine.m_flags.IsFlagSet(0x2))
                m_pendSeqLine.m_loopCnt[1] = eventMask;
            else if (!m_pendSeqLine.m_flags.IsFlagSet(0x1))
                m_pendSeqLine.m_loopCnt[0] = eventMask;
            else
                return ERR.RErr(-1, "ClearEvents: error can't clear event when all loop starts are defined");

            m_pendSeqLine.m_flags |= 0x800;
            return 0;
        }

        public DDRBlock FindBlock(string blockName)
        {
            return m_blocks.Find(x => x.m_blockName == blockName);
        }

        /// <summary>
        /// Appends a block at the current DDR address. The length must be a multiple of 64 because
        /// WriteSeq stores addresses and lengths in 64-byte units. For example, a first 256-byte
        /// block goes at 0 and the next at 256. If an immediate download fails, the block is not
        /// added and the address does not move.
        /// </summary>
        public int DefineBlock(string blockName, byte[] data, int dataByteLen)
        {
            int err = 0;

            if (dataByteLen % 64 != 0)
                return ERR.RErr(-108, "AddBlock: error block length not multiple of 64 (" + dataByteLen.ToString() + ")");

            // The test uses >=, so a block must end strictly below m_maxDDRAddr.
            if (m_DDRAddr + dataByteLen >= m_maxDDRAddr)
                return ERR.RErr(-108, "AddBlock: error out of DDR memory");

            DDRBlock block = new DDRBlock(blockName, m_DDRAddr, dataByteLen, m_retain ? data : null);

            if (m_downloadOnDefine)
            {
                lock (m_comm)
                {
                    err = m_comm.WriteDDR(0, (int)m_DDRAddr, dataByteLen, data, ref m_abort);
                    if (err < 0)
                        return ERR.RErr(err, "AddBlock: error writing DDR memory");
                }
            }

            m_blocks.Add(block);
            m_DDRAddr += dataByteLen;

            return 0;
        }

        /// <summary>
        /// Reads the 3-bit field that GetField extracts at bit 240 of the 32-byte record starting
        /// at recByteOff; the value 5 marks the record that ends the program.
        /// </summary>
        public bool IsRecordAtProgramEnd(byte[] recData, int recByteOff)
        {
            return (int)recData.GetField(recByteOff, 240, 3) == 5;
        }

        #endregion

        #region PG files

        public int WritePGFile(string fn, string desc, int standard, double hsBitRate, int activeLaneCnt, int maxInsertSerUI, bool insertClkIsOn)
        {
            PGFile pgFile = new PGFile();

            pgFile.m_version = 1;
            pgFile.m_desc = desc;
            pgFile.m_standard = standard;
            pgFile.m_hsBitRate = hsBitRate;
            pgFile.m_activeLaneCnt = activeLaneCnt;
            pgFile.m_maxInsertSerUI = maxInsertSerUI;
            pgFile.m_insertClkIsOn = insertClkIsOn;
            pgFile.m_blocks = m_blocks;
            pgFile.m_seq = m_seq;

            // SerialCfg reports failure only through m_error, so the flag is checked after Close.
            SerialCfg cfg = new SerialCfg(fn, true);
            cfg.Xfer<PGFile>(ref pgFile);
            cfg.Close();

            if (cfg.m_error)
                return ERR.RErr(-1, String.Format("Error writing PG program to {0}", fn));

            return 0;
        }

        public int ReadPGFile(string fn, out PGFile pgFile)
        {
            pgFile = new PGFile();

            SerialCfg cfg = new SerialCfg(fn, false);
            cfg.Xfer<PGFile>(ref pgFile);
            cfg.Close();

            if (cfg.m_error)
                return ERR.RErr(-1, String.Format("Error reading PG program from {0}", fn));

            // Replaces the current blocks and sequence with the file's; the header fields reach
            // the caller only through pgFile.
            m_blocks = pgFile.m_blocks;
            m_seq = pgFile.m_seq;

            return 0;
        }

        // play the sequence into a file instead of the instrument
        public int RunToFile(string fn, bool asciiFile, int maxLen, int standard)
        {
            // Steps through the sequence in software and appends each block's 32-byte records to
            // the file, following loop start and end flags. It stops at the end of the sequence,
            // at a block whose last record marks the program end, or once the file grows past
            // maxLen, which is checked before each line.
            int recByteLen = 32;
            int seqInx = 0;
            int[] loopStartInx = new int[3];
            int[] loopRemain = new int[3];
            bool[] inLoop = new bool[3];
            bool[] loopStart = new bool[3];
            bool[] loopEnd = new bool[3];
            int[] loopCnt = new int[3];

            DPhyData.WriteBinGenFileHdr(fn, standard, m_serialBitRate, m_hsBitRate, m_activeLaneCnt, m_hsRepl, m_lpRepl);

            while (seqInx < m_seq.Count)
            {
                if (BelriTia.FileIO.FileLen(fn) > maxLen)
                    break;

                SeqLine seqLine = m_seq[seqInx];
                DDRBlock block = FindBlock(seqLine.m_blockName);
                if (block == null)
                    return ERR.RErr(-1, "RunToFile: error invalid block name " + seqLine.m_blockName);

                loopStart[0] = seqLine.m_flags.IsFlagSet(0x1);
                loopStart[1] = seqLine.m_flags.IsFlagSet(0x2);
                loopStart[2] = seqLine.m_flags.IsFlagSet(0x4);
                loopEnd[0] = seqLine.m_flags.IsFlagSet(0x8);
                loopEnd[1] = seqLine.m_flags.IsFlagSet(0x10);
                loopEnd[2] = seqLine.m_flags.IsFlagSet(0x20);
                loopCnt[0] = seqLine.m_loopCnt[0];
                loopCnt[1] = seqLine.m_loopCnt[1];
                loopCnt[2] = seqLine.m_loopCnt[2];

                for (int i = 0; i < 3; i++)
                {
                    // A start flag loads the remaining count only when that loop is not already
                    // running, so jumping back to the start line does not reset it.
                    if (loopStart[i] && !inLoop[i])
                    {
                        loopRemain[i] = loopCnt[i];
                        inLoop[i] = true;
                        loopStartInx[i] = seqInx;
                    }
                }

                DPhyData.WriteRecords(new RecParseArgs()
                {
                    recData = block.m_data,
                    recByteInx = 0,
                    recCnt = block.m_byteLen / recByteLen,
                    activeLaneCnt = m_activeLaneCnt,
                    fn = fn,
                    asciiFile = asciiFile
                });

                if (IsRecordAtProgramEnd(block.m_data, block.m_byteLen - recByteLen))
                    break;

                seqInx++;

                // Loops are checked innermost first, and only the first loop that repeats causes a
                // jump. For a count of 3, the remaining count goes 3→2 (jump), 2→1 (jump), then
                // ends at 1, giving three passes. A count of 0x800000 is decremented like any
                // other, so the maxLen check is what bounds an infinite loop.
                for (int i = 0; i < 3; i++)
                {
                    if (loopEnd[i] && inLoop[i])
                    {
                        if (loopRemain[i] == 1)
                            inLoop[i] = false;
                        else
                        {
                            if (loopRemain[i] > 1)
                                loopRemain[i]--;

                            seqInx = loopStartInx[i];
                            break;
                        }
                    }
                }
            }

            return 0;
        }

        #endregion

        #region Sub links

        /// <summary>
        /// The first call (destination lane 0) snapshots the current block list. Each later call
        /// merges the newly compiled blocks into those saved blocks at the given lane positions.
        /// The block objects themselves are shared, so the merge writes into the saved blocks'
        /// data.
        /// </summary>
        public int SaveSubLink(int dstLaneStart, int laneCnt, int subLinkCnt)
        {
            int err = 0;

            if (dstLaneStart == 0)
            {
                m_saveSubLinkBlocks = new List<DDRBlock>();
                for (int i = 0; i < m_blocks.Count; i++)
                    m_saveSubLinkBlocks.Add(m_blocks[i]);
            }
            else
            {
                int dstHSLaneStart = dstLaneStart;
                // Special cases: one lane per sub link with two sub links places the HS data from
                // lane 2; two lanes with two sub links sets packLane1 for DPhyData.MergeRec.
                if (laneCnt == 1 && subLinkCnt == 2)
                    dstHSLaneStart = 2;

                bool packLane1 = laneCnt == 2 && subLinkCnt == 2;

                err = MergeBlocks(m_blocks, m_saveSubLinkBlocks, dstLaneStart, dstHSLaneStart, laneCnt, packLane1);
            }

            return err;
        }

        public void RestoreSubLink()
        {
            m_blocks = m_saveSubLinkBlocks;
        }

        /// <summary>
        /// Merges record by record at equal offsets, so both lists must hold the same number of
        /// blocks with matching lengths, in the same order. The first MergeRec error stops the
        /// merge.
        /// </summary>
        public int MergeBlocks(List<DDRBlock> srcBlocks, List<DDRBlock> dstBlocks, int dstLPLaneStart, int dstHSLaneStart, int laneCnt, bool packLane1)
        {
            int err = 0;

            // The source must match the destination block list in count and length, because
            // records are merged pairwise by index and offset.
            if (srcBlocks.Count != dstBlocks.Count)
                return ERR.RErr(-1, "Merge: src and dst block count is not the same");

            for (int i = 0; i < srcBlocks.Count; i++)
            {
                if (srcBlocks[i].m_byteLen != dstBlocks[i].m_byteLen)
                    return ERR.RErr(-1, "Merge: src and dst block lengths are not the same");

                for (int recByteInx = 0; recByteInx < srcBlocks[i].m_byteLen; recByteInx += 32)
                {
                    err = DPhyData.MergeRec(srcBlocks[i].m_data, recByteInx, dstLPLaneStart, dstHSLaneStart, laneCnt, dstBlocks[i].m_data, recByteInx, packLane1);
                    if (err < 0) return err;
                }
            }

            return 0;
        }

        #endregion

        #region Download and run

        /// <summary>
        /// Writes every block to its assigned DDR address after QuietFPGA, stopping at the first
        /// write error.
        /// </summary>
        public int Download()
        {
            if (m_downloadOnDefine)
                return 0;

            lock (m_comm)
            {
                m_comm.QuietFPGA(0, false);

                for (int i = 0; i < m_blocks.Count; i++)
                {
                    DDRBlock block = m_blocks[i];

                    int err = m_comm.WriteDDR(0, (int)block.m_addr, block.m_byteLen, block.m_data, ref m_abort);
                    if (err < 0)
                        return ERR.RErr(err, "Download: " + ERR.ErrID(err) + "writing DDR memory");
                }

                return 0;
            }
        }

        /// <summary>
        /// Encodes each line as a 20-byte record and writes the table through WriteSeqBlk with
        /// verification. Word 0 holds the block address and length in 64-byte units and the low 8
        /// bits of the loop-0 count. Word 1 holds the rest of the loop-0 count and the loop-1 and
        /// loop-2 counts. Word 2 holds the branch code, the low flag byte and the clear-event and
        /// sync-latch bits.
        /// </summary>
        public int WriteSeq()
        {
            byte[] recs = new byte[20 * m_seq.Count];
            int recByteInx = 0;

            for (int i = 0; i < m_seq.Count; i++)
            {
                SeqLine seqLine = m_seq[i];
                DDRBlock block = FindBlock(seqLine.m_blockName);
                if (block == null)
                    return ERR.RErr(-1, "WriteSeq: error invalid block name " + seqLine.m_blockName);

                int blockAddr = (int)(block.m_addr / 64);
                int blockLen = block.m_byteLen / 64;
                long word0;
                int word2;

                // For branching lines, m_loopCnt[2] is overwritten in place by the target index,
                // the event and polarity shifted to bit 16, and the target's in-loop bits at bit
                // 21.
                if (seqLine.m_brCode != 0)
                {
                    int brInx = FindSeqLineIndex(seqLine.m_brLabel);
                    if (brInx < 0)
                        return ERR.RErr(-1, "WriteSeq: error invalid branch destination " + seqLine.m_brLabel);

                    SeqLine brSeqLine = m_seq[brInx];
                    int brInLoop = 0;

                    if (brSeqLine.m_flags.IsFlagSet(0x100))
                        brInLoop |= 1;
                    if (brSeqLine.m_flags.IsFlagSet(0x200))
                        brInLoop |= 2;
                    if (brSeqLine.m_flags.IsFlagSet(0x400))
                        brInLoop |= 4;

                    seqLine.m_loopCnt[2] = brInx | (seqLine.m_loopCnt[2] << 16) | (brInLoop << 21);
                }

                // Example: a block at byte 0x1000 with 0x200 bytes encodes address 0x40 in bits
                // 0–27 and length 8 in bits 28–55.
                word0 = blockAddr;
                word0 |= (long)blockLen << 28;
                word0 |= (long)(seqLine.m_loopCnt[0] & 0xff) << 56;

                // A loop-0 count of 0x800000 puts 0 in the top byte of word 0 and 0x8000 in the
                // low bits of word 1; the loop-1 count starts at bit 16 and slot 2 at bit 40.
                long word1 = (seqLine.m_loopCnt[0] >> 8) | ((long)seqLine.m_loopCnt[1] << 16) | ((long)seqLine.m_loopCnt[2] << 40);

                word2 = seqLine.m_brCode;
                word2 |= (seqLine.m_flags & 0xff) << 4;

                if (seqLine.m_flags.IsFlagSet(0x800))
                    word2 |= 0x1000;

                if (seqLine.m_flags.IsFlagSet(0x1000))
                    word2 |= 0x8000;

                // BitConverter emits the bytes in the machine's byte order.
                Array.Copy(BitConverter.GetBytes(word0), 0, recs, recByteInx, 8);
                Array.Copy(BitConverter.GetBytes(word1), 0, recs, recByteInx + 8, 8);
                Array.Copy(BitConverter.GetBytes(word2), 0, recs, recByteInx + 16, 4);

                recByteInx += 20;
            }

            return WriteSeqBlk(recs, 0, true);
        }

        /// <summary>
        /// Reads byteCnt bytes from host RAM ramID starting at startAddr: the address goes in
        /// register 74, the RAM selection with bit 0x100 in register 19, then bit 0x200 of register
        /// 19 is toggled, and the data is read from FPGA address ramID &lt;&lt; 24.
        /// </summary>
        public int ReadHostMemBlk(int startAddr, int byteCnt, int ramID, ref byte[] recs)
        {
            lock (m_comm)
            {
                recs = new byte[byteCnt];

                int err = m_comm.SetReg(74, startAddr);
                if (err < 0) return err;

                err = m_comm.SetReg(19, ramID | 0x100);
                if (err < 0) return err;

                err = m_comm.ToggleReg(19, 0x200);
                if (err < 0) return err;

                long fpgaAddr = (long)ramID << 24;
                err = m_comm.ReadFPGA(fpgaAddr, recs.Length, 0, recs, 0u);
                if (err < 0) return err;

                return 0;
            }
        }

        /// <summary>
        /// Same setup as ReadHostMemBlk but without bit 0x100. With verify, the block is read back
        /// and compared byte by byte, and any difference returns −113.
        /// </summary>
        public int WriteHostMemBlk(byte[] recs, int startAddr, int ramID, bool verify)
        {
            lock (m_comm)
            {
                int err = m_comm.SetReg(74, startAddr);
                if (err < 0) return err;

                err = m_comm.SetReg(19, ramID);
                if (err < 0) return err;

                err = m_comm.ToggleReg(19, 0x200);
                if (err < 0) return err;

                long fpgaAddr = (long)ramID << 24;
                err = m_comm.WriteFPGA(fpgaAddr, recs.Length, 0, recs, 0);
                if (err < 0) return err;

                if (verify)
                {
                    byte[] readRecs = null;

                    err = ReadHostMemBlk(startAddr, recs.Length, ramID, ref readRecs);
                    if (err < 0)
                        return ERR.RErr(-113, "WriteHostMemBlk: error can't verify memory block in FPGA (ramID = " + ramID.ToString() + ")");

                    for (int i = 0; i < recs.Length; i++)
                    {
                        if (recs[i] != readRecs[i])
                            return ERR.RErr(-113, "WriteHostMemBlk: memory block verify failure in FPGA (ramID = " + ramID.ToString() + ")");
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// The sequence RAM (id 21) takes whole 20-byte records, fewer than 8192 of them.
        /// </summary>
        public int WriteSeqBlk(byte[] recs, int startAddr, bool verify)
        {
            if (recs.Length % 20 != 0)
                return -108;

            if (recs.Length / 20 >= 8192)
                return -108;

            return WriteHostMemBlk(recs, startAddr, 21, verify);
        }

        public int ReadSeqBlk(int startAddr, int recCnt, ref byte[] recs)
        {
            if (startAddr + recCnt >= 8192)
                return -108;

            return ReadHostMemBlk(startAddr, recCnt * 20, 21, ref recs);
        }

        /// <summary>
        /// Restores the normal pattern path and sets the loader start to 0 before toggling register
        /// 31 and setting the run bit. m_PGIsRunning becomes true only when both writes succeed.
        /// </summary>
        public int RunPG()
        {
            ForceResetPattern(false);
            SetLoaderStartAddr(0);

            lock (m_comm)
            {
                int err = m_comm.ToggleReg(31, 0x40);
                if (err < 0) return err;

                err = m_comm.OrReg(30, 0x1);
                if (err < 0) return err;
            }

            m_PGIsRunning = true;
            return 0;
        }

        /// <summary>
        /// Stops playback, temporarily forcing LP-11 if the program was not already waiting at its
        /// end. It then disables insertion and wait events, waits 10 ms, samples the output FIFO
        /// underflow flag, and resets the pipeline before releasing the LP-11 force. StopPG sets
        /// host-pattern bit 0x20 of register 65; ForceResetPattern(false) clears it again.
        /// </summary>
        public int StopPG()
        {
            int err;
            // The end-of-program state is sampled before the run bit is cleared.
            bool notAtEnd = !IsWaitingAtEnd();
            bool underflow;

            lock (m_comm)
            {
                err = m_comm.AndNotReg(30, 0x1);
                if (err < 0) return err;

                err = m_comm.ToggleReg(31, 0x40);
                if (err < 0) return err;

                m_PGIsRunning = false;

                err = m_comm.SetOrClearRegField(65, 0x20, true);
                if (err < 0) return err;

                if (notAtEnd)
                {
                    err = ForceAllLP11(true);
                    if (err < 0) return err;

                    err = m_comm.OrReg(4, 0x8000000);
                    if (err < 0) return err;
                }
            }

            err = EnableInsert(false);
            if (err < 0) return err;

            err = EnableWaitEvents(false);
            if (err < 0) return err;

            BelriTia.Util.Sleep(10);

            underflow = IsOutputFifoUnderflow();

            err = m_comm.ToggleReg(65, 0x40000);
            if (err < 0) return err;

            // The underflow reset is issued only when no underflow was seen at the sample above.
            if (!underflow)
                ResetOutputFifoUnderflow();

            lock (m_comm)
            {
                err = m_comm.AndNotReg(4, 0x8000000);
                if (err < 0) return err;
            }

            ResetFlopClkPipeline(false);

            err = ForceAllLP11(false);
            if (err < 0) return err;

            return 0;
        }

        public int ResetFlopClkPipeline(bool holdInLP11)
        {
            return ResetToLaneState(LANE_STATE_ALL_LP11, holdInLP11);
        }

        /// <summary>
        /// Holds bit 0x4000000 of register 65 while writing laneState into register 72 and pulsing
        /// the register 65 and 72 control bits in a fixed order. With hold set, that bit stays set
        /// when the method returns.
        /// </summary>
        public int ResetToLaneState(int laneState, bool hold)
        {
            lock (m_comm)
            {
                int err = m_comm.OrReg(65, 0x4000000);
                if (err < 0) return err;

                BelriTia.Util.Sleep(10);

                err = m_comm.ToggleReg(72, 0x200000);
                if (err < 0) return err;

                err = m_comm.SetReg(72, laneState);
                if (err < 0) return err;

                err = m_comm.ToggleReg(72, 0x100000);
                if (err < 0) return err;

                err = m_comm.OrReg(65, 0x200000);
                if (err < 0) return err;

                err = m_comm.AndNotReg(65, 0x400000);
                if (err < 0) return err;

                err = m_comm.ToggleReg(65, 0x400000);
                if (err < 0) return err;

                err = m_comm.AndNotReg(65, 0x200000);
                if (err < 0) return err;

                err = m_comm.ToggleReg(72, 0x200000);
                if (err < 0) return err;

                if (!hold)
                {
                    err = m_comm.AndNotReg(65, 0x4000000);
                    if (err < 0) return err;
                }
            }

            return 0;
        }

        public int ClearEvents(int eventMask)
        {
            lock (m_comm)
            {
                return m_comm.SetWData(30, 0x8, new long[] { eventMask });
            }
        }

        public int SetEvents(int eventMask)
        {
            lock (m_comm)
            {
                return m_comm.SetWData(30, 0x10, new long[] { eventMask });
            }
        }

        public int SetMasterSlaveConfig(bool isSlave, bool masterSlaveSync)
        {
            lock (m_comm)
            {
                // The parameter is overwritten, so bit 0x200 of register 30 is always cleared
                // whatever the caller passes.
                masterSlaveSync = false;        // master/slave sync is kept disabled

                int err = m_comm.SetOrClearRegField(30, 0x200, masterSlaveSync);
                if (err < 0) return err;

                err = m_comm.SetOrClearRegField(84, 0x1, isSlave);
                if (err < 0) return err;

                return m_comm.SetOrClearRegField(84, 0x80, isSlave);
            }
        }

        public int SetLoaderStartAddr(int startAddr)
        {
            lock (m_comm)
            {
                return m_comm.SetWData(30, 0x2, new long[] { startAddr });
            }
        }

        public int SetHostBranchAddr(int branchAddr, int inLoopFlags)
        {
            lock (m_comm)
            {
                // In-loop flags occupy bits 16 and up of the branch address word.
                branchAddr |= inLoopFlags << 16;
                return m_comm.SetWData(30, 0x4, new long[] { branchAddr });
            }
        }

        public int SetHostExitAddr(int exitAddr)
        {
            lock (m_comm)
            {
                return m_comm.SetWData(30, 0x100, new long[] { exitAddr });
            }
        }

        public int SetHostExit(bool enable)
        {
            lock (m_comm)
            {
                return m_comm.SetOrClearRegField(30, 0x80, enable);
            }
        }

        public int ResetBranchMasks()
        {
            lock (m_comm)
            {
                return m_comm.ToggleReg(30, 0x20);
            }
        }

        public int GetBranchMasks(ref uint testBranchMask, ref uint takeBranchMask, ref uint holdEvtMask)
        {
            lock (m_comm)
            {
                return m_comm.GetRData(30, 0x40, ref testBranchMask, ref takeBranchMask, ref holdEvtMask);
            }
        }

        /// <summary>
        /// Offline it does nothing; otherwise it is the same as StopPG.
        /// </summary>
        public int Abort()
        {
            if (IsOffline()) return 0;
            return StopPG();
        }

        public bool IsPGRunning()
        {
            return m_PGIsRunning;
        }

        public bool IsPGIdle()
        {
            return !m_PGIsRunning;
        }

        /// <summary>
        /// Percentage of the DDR range already allocated; m_DDRAddr = 0x20000000 gives 25.
        /// </summary>
        public int GetPGPctUsed()
        {
            return (int)(100.0 * m_DDRAddr / m_maxDDRAddr);
        }

        #endregion

        #region Lane delays

        public double LaneDlyIncr()
        {
            return LaneDlyIncr(m_hsBitRate);
        }

        /// <summary>
        /// The step is 0.1 ns below 6 Gbps and 0.01 ns from 6 Gbps upward; MaxLaneDly switches at
        /// the same threshold between 4 ns and 0.32 ns.
        /// </summary>
        public double LaneDlyIncr(double hsBitRate)
        {
            if (hsBitRate < DLY_THRESH_FREQ)
                return LOW_FREQ_DLY_INCR;

            return HIGH_FREQ_DLY_INCR;
        }

        public double MaxLaneDly()
        {
            return MaxLaneDly(m_hsBitRate);
        }

        public double MaxLaneDly(double hsBitRate)
        {
            if (hsBitRate < DLY_THRESH_FREQ)
                return MAX_LOW_FREQ_DLY;

            return MAX_HIGH_FREQ_DLY;
        }

        /// <summary>
        /// Accepts lanes 0–4 (four data lanes and the clock lane, with the same indexing as
        /// m_psDlyAdj) and writes the 10-bit setting produced by MapDelayToDelaySetting.
        /// </summary>
        public int SetLaneDelay(int lane, double dly)
        {
            if (lane < 0 || lane > 4)
                return -108;

            int dlySetting = MapDelayToDelaySetting(lane, dly);
            if (dlySetting < 0) return dlySetting;

            return WriteLaneDelaySetting(lane, dlySetting);
        }

        /// <summary>
        /// Converts seconds to whole ps, adds the per-lane trim set by the current step gain, and
        /// maps the result linearly between the lane's calibrated minimum and maximum onto 0..1023,
        /// truncating. For min 100 ps, max 2100 ps, 1 ns and trim 20: (1000 + 20 − 100) / 2000 =
        /// 0.46, and 0.46 × 1023 = 470.6, giving 470. Out-of-range results return −108; invalid
        /// calibration returns −311.
        /// </summary>
        public int MapDelayToDelaySetting(int chan, double dly)
        {
            if (chan < 0 || chan > 4)
                return -108;

            if (m_calData.CheckValidDly(m_isRevB) < 0)
                return -311;

            double frac = (double)((int)(dly * 1e+12 + 0.5) + m_psDlyAdj[chan] - m_calData.calMinDly[chan]) /
                          (double)(m_calData.calMaxDly[chan] - m_calData.calMinDly[chan]);

            int dlySetting = (int)(1023.0 * frac);
            if (dlySetting < 0 || dlySetting > 1023)
                return -108;

            return dlySetting;
        }

        /// <summary>
        /// Inverse mapping, truncated to whole ps before converting to seconds. Error codes come
        /// back as the doubles −108 and −311.
        /// </summary>
        public double MapDelaySettingToDelay(int chan, int dlySetting)
        {
            if (chan < 0 || chan > 4)
                return -108;

            if (m_calData.CheckValidDly(m_isRevB) < 0)
                return -311;

            double frac = dlySetting / 1023.0;
            return (int)(m_calData.calMinDly[chan] + frac * (m_calData.calMaxDly[chan] - m_calData.calMinDly[chan])) * 1e-12;
        }

        public int WriteLaneDelaySetting(int chan, int dlySetting)
        {
            if (dlySetting < 0 || dlySetting > 1023)
                return -108;

            if (chan < 0 || chan > 4)
                return -108;

            // The setting goes in register 74 and the lane in register 63; toggling bit 0x8 of
            // register 63 loads the setting.
            int err = m_comm.SetReg(74, dlySetting);
            if (err < 0) return err;

            err = m_comm.SetReg(63, chan);
            if (err < 0) return err;

            err = m_comm.ToggleReg(63, 0x8);
            if (err < 0) return err;

            return 0;
        }

        #endregion

        #region EEPROM

        /// <summary>
        /// Reads one byte at addr and advances addr, so successive calls walk through the EEPROM.
        /// </summary>
        public int ReadEEPROMByte(ref int addr, ref int val)
        {
            lock (m_comm)
            {
                int err = m_comm.SetReg(28, addr);
                if (err < 0) return err;

                err = m_comm.GetRData(4, 0x10000000, 1, ref val);
                if (err < 0) return err;

                val &= 0xff;
                addr++;
            }

            return 0;
        }

        public int ReadEEPROMByte(ref int addr, ref byte val)
        {
            int intVal = 0;
            int err = ReadEEPROMByte(ref addr, ref intVal);

            val = (byte)intVal;
            return err;
        }

        /// <summary>
        /// Combines two bytes, low byte first, and converts them to a signed value. Bytes 0x10,
        /// 0xFF give 0xFF10 = 65296, which becomes −240.
        /// </summary>
        public int ReadEEPROMShort(ref int addr, ref int val)
        {
            int err;
            int byteVal = 0;

            err = ReadEEPROMByte(ref addr, ref byteVal);
            if (err < 0) return err;

            val = byteVal;

            err = ReadEEPROMByte(ref addr, ref byteVal);
            if (err < 0) return err;

            val |= byteVal << 8;

            if (val > 32768)
                val -= 65536;

            return 0;
        }

        public int ReadEEPROMFloat(ref int addr, ref float val)
        {
            int err;
            byte[] bytes = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                err = ReadEEPROMByte(ref addr, ref bytes[i]);
                if (err < 0) return err;
            }

            val = BitConverter.ToSingle(bytes, 0);
            return 0;
        }

        /// <summary>
        /// Waits 7 ms after each byte write before reading or writing again. With verify, the
        /// read-back also advances addr, so addr moves by exactly one byte either way. A mismatch
        /// returns −113.
        /// </summary>
        public int WriteEEPROMByte(ref int addr, int val, bool verify)
        {
            lock (m_comm)
            {
                int err = m_comm.SetReg(28, addr);
                if (err < 0) return err;

                err = m_comm.SetWData(4, 0x20000000, new long[] { val });
                if (err < 0) return err;

                Thread.Sleep(7);

                if (verify)
                {
                    int readVal = 0;

                    err = ReadEEPROMByte(ref addr, ref readVal);       // also advances addr
                    if (err < 0) return err;

                    if (readVal != val)
                        return -113;
                }
                else
                    addr++;
            }

            return 0;
        }

        public int WriteEEPROMShort(ref int addr, int val, bool verify)
        {
            // Writes the low byte first, matching ReadEEPROMShort; negative values are stored as
            // their low 16 bits.
            int err = WriteEEPROMByte(ref addr, val & 0xff, verify);
            if (err < 0) return err;

            err = WriteEEPROMByte(ref addr, (val >> 8) & 0xff, verify);
            if (err < 0) return err;

            return 0;
        }

        public int WriteEEPROMFloat(ref int addr, float val, bool verify)
        {
            int err;
            byte[] bytes = val.GetBytes();

            for (int i = 0; i < 4; i++)
            {
                err = WriteEEPROMByte(ref addr, bytes[i], verify);
                if (err < 0) return err;
            }

            return 0;
        }

        /// <summary>
        /// Reads the per-lane calibration in a fixed order from address 0: 15 amplitude points, 4
        /// offset points, minimum and maximum delay, then 13 step-amplitude points on RevB. That is
        /// 42 bytes per lane, or 68 on RevB. WriteEEPROMData must keep the same order. Offline, it
        /// installs defaults.
        /// </summary>
        public int ReadEEPROMData(DPhyInstEEPROMData data)
        {
            int result = 0;
            int err = 0;
            int addr = 0;

            if (IsOffline())
            {
                data.Defaults(m_isRevB);
                return 0;
            }

            for (int lane = 0; lane < 5; lane++)
            {
                for (int i = 0; i < 15; i++)
                {
                    // A failed amplitude or delay read installs defaults for all lanes and returns
                    // −311; failed offset or step-amplitude reads return the raw error without
                    // defaults.
                    err = ReadEEPROMShort(ref addr, ref data.outVForDrvAmp[lane][i]);
                    if (err < 0)
                    {
                        data.Defaults(m_isRevB);
                        return -311;
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    err = ReadEEPROMShort(ref addr, ref data.drvOffCal[lane][i]);
                    if (err < 0) return err;
                }

                err = ReadEEPROMShort(ref addr, ref data.minDly[lane]);
                if (err < 0)
                {
                    data.Defaults(m_isRevB);
                    return -311;
                }

                err = ReadEEPROMShort(ref addr, ref data.maxDly[lane]);
                if (err < 0)
                {
                    data.Defaults(m_isRevB);
                    return -311;
                }

                if (m_isRevB)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        err = ReadEEPROMShort(ref addr, ref data.outVForStepAmp[lane][i]);
                        if (err < 0) return err;
                    }
                }

                // A lane failing validation gets its own defaults, and the error is kept as the
                // result while the remaining lanes are still read.
                err = data.CheckValid(m_isRevB, lane);
                if (err < 0)
                {
                    result = err;
                    data.Defaults(m_isRevB, lane);
                }

                data.DeriveCalDelays();
            }

            return result;
        }

        /// <summary>
        /// Writes the same layout ReadEEPROMData reads, stopping at the first error. Offline, it
        /// writes nothing and returns 0.
        /// </summary>
        public int WriteEEPROMData(DPhyInstEEPROMData data, bool verify)
        {
            int err;
            int addr = 0;

            if (IsOffline())
                return 0;

            for (int lane = 0; lane < 5; lane++)
            {
                for (int i = 0; i < 15; i++)
                {
                    err = WriteEEPROMShort(ref addr, data.outVForDrvAmp[lane][i], verify);
                    if (err < 0) return err;
                }

                for (int i = 0; i < 4; i++)
                {
                    err = WriteEEPROMShort(ref addr, data.drvOffCal[lane][i], verify);
                    if (err < 0) return err;
                }

                err = WriteEEPROMShort(ref addr, data.minDly[lane], verify);
                if (err < 0) return err;

                err = WriteEEPROMShort(ref addr, data.maxDly[lane], verify);
                if (err < 0) return err;

                if (m_isRevB)
                {
                    for (int i = 0; i < 13; i++)
                    {
                        err = WriteEEPROMShort(ref addr, data.outVForStepAmp[lane][i], verify);
                        if (err < 0) return err;
                    }
                }
            }

            return 0;
        }

        #endregion

        #region Command insertion

        public int EnableInsert(bool enable)
        {
            return m_comm.SetOrClearRegField(67, 0x1, enable);
        }

        /// <summary>
        /// Sets the wait and rearm bits, writes the start address, end address and loop count in
        /// one data write, then clears the insertion status.
        /// </summary>
        public int InitInsert(bool wait, bool rearm, int startAddr, int endAddr, int loopCnt)
        {
            int err = m_comm.SetOrClearRegField(67, 0x8, wait);
            if (err < 0) return err;

            err = m_comm.SetOrClearRegField(67, 0x100, rearm);
            if (err < 0) return err;

            err = m_comm.SetWData(67, 0x2, new long[] { startAddr, endAddr, loopCnt });
            if (err < 0) return err;

            err = ResetInsertStatus();
            return err;
        }

        /// <summary>
        /// Insertion RAM (id 15) holds 32-byte records, fewer than 2048 of them. The whole recs
        /// array is written; recCnt only bounds the size checks. UILen goes to register 69.
        /// </summary>
        public int WriteIBlk(byte[] recs, int startAddr, int recCnt, int UILen, bool verify)
        {
            int byteLen = 32 * recCnt;

            if (recs.Length % 32 != 0)
                return -108;

            if (recs.Length < byteLen)
                return -108;

            if (recCnt >= 2048)
                return ERR.RErr(-108, "Error: command insertion failed (comand is too long for insertion memory in probe).");

            int err = WriteHostMemBlk(recs, startAddr, 15, verify);
            if (err < 0) return err;

            err = m_comm.SetReg(69, UILen);
            if (err < 0) return err;

            return 0;
        }

        /// <summary>
        /// endAddr is exclusive, so at least one record must lie between the two addresses.
        /// </summary>
        public int ReadIBlk(int startAddr, int endAddr, ref byte[] recs)
        {
            if (startAddr >= 2048 || endAddr >= 2048)
                return -108;

            int recCnt = endAddr - startAddr;
            if (recCnt <= 0)
                return -108;

            return ReadHostMemBlk(startAddr, 32 * recCnt, 15, ref recs);
        }

        public int ForceInsert()
        {
            return m_comm.ToggleReg(67, 0x80);
        }

        public int ResetInsertStatus()
        {
            if (IsOffline())
                return 0;

            return m_comm.ToggleReg(67, 0x20);
        }

        /// <summary>
        /// Returns 0 when offline or when the read fails, so every insertion status query below
        /// then reads false.
        /// </summary>
        public int GetInsertStatus()
        {
            if (IsOffline())
                return 0;

            int status = 0;
            if (m_comm.GetRData(67, 0x40, ref status) >= 0)
                return status;

            return 0;
        }

        public bool SawInsertCode()
        {
            return GetInsertStatus().IsFlagSet(0x1);
        }

        public bool SawDidInsert()
        {
            return GetInsertStatus().IsFlagSet(0x2);
        }

        public bool IsWaitingAfterInsert()
        {
            return GetInsertStatus().IsFlagSet(0x4);
        }

        public bool IsInserting()
        {
            return GetInsertStatus().IsFlagSet(0x8);
        }

        #endregion

        #region IO expander and step gain

        /// <summary>
        /// Bits 8 and 10 are exchanged before the write and after the read; the swap is its own
        /// inverse. 0x100 becomes 0x400, 0x400 becomes 0x100 and 0x500 stays 0x500. The low 16 bits
        /// go to register 88, bit 0x10000 is toggled to send them, and a 3 ms wait follows.
        /// </summary>
        public int WriteIOExpander(int ioData)
        {
            lock (m_comm)
            {
                // bits 8 and 10 are swapped on the expander
                int swapBits = (ioData >> 8) & 0x5;
                ioData &= ~0x500;

                if ((swapBits & 1) == 1)
                    ioData |= 0x400;

                if ((swapBits & 4) == 4)
                    ioData |= 0x100;

                int err = m_comm.SetReg(88, ioData & 0xffff);
                if (err < 0) return err;

                err = m_comm.ToggleReg(88, 0x10000);
                BelriTia.Util.Sleep(3);

                return err;
            }
        }

        public int ReadIOExpander(ref int ioData)
        {
            lock (m_comm)
            {
                // The read's error code is returned after the bit swap rather than checked before
                // it.
                int err = m_comm.GetRData(88, 0x20000, ref ioData);

                int swapBits = (ioData >> 8) & 0x5;
                ioData &= ~0x500;

                if ((swapBits & 1) == 1)
                    ioData |= 0x400;

                if ((swapBits & 4) == 4)
                    ioData |= 0x100;

                return err;
            }
        }

        public int ForceRevTerm(bool force, int laneCnt)
        {
            // laneCnt indexes this table, so only 0–4 are valid; each extra lane adds the next
            // mask bit.
            int[] laneMasks = new int[] { 0x0, 0x1, 0x3, 0x7, 0xf };

            SetRevTermActiveLaneMask(laneMasks[laneCnt]);

            lock (m_comm)
            {
                int err = m_comm.SetOrClearRegField(86, 0x10, force);
                if (err < 0) return err;
            }

            return 0;
        }

        public int SetRevTermActiveLaneMask(int laneMask)
        {
            // Bits 8–10 set to 0x700 are the value AssertAmpCS(7) writes as the deselect code; the
            // lane mask sits in bits 12 and up.
            int ioData = 0x700 | (laneMask << 12);

            lock (m_comm)
            {
                int err = m_comm.SetOrClearRegField(86, 0x20, laneMask != 0);
                if (err < 0) return err;
            }

            return WriteIOExpander(ioData);
        }

        public int AssertAmpCS(int lane)
        {
            int ioData = 0;

            int err = ReadIOExpander(ref ioData);
            if (err < 0) return err;

            // Replaces bits 8–10 with the 3-bit lane select and keeps the other expander bits from
            // the read.
            ioData = (ioData & ~0x700) | ((lane & 0x7) << 8);

            err = WriteIOExpander(ioData);
            return err;
        }

        /// <summary>
        /// Writes gain index 0–32 to a lane's step-amplitude chip. The chip select is released in
        /// finally, even after an error. On success, the lane's delay trim is taken from the table;
        /// for example, index 17 gives 42 ps, which MapDelayToDelaySetting then adds.
        /// </summary>
        public int WriteStepGain(int lane, int gainInx)
        {
            int err = 0;

            if (gainInx < 0 || gainInx > 32)
                return ERR.RErr(-1, "Internal error: step amplitude gain out-of-range (" + gainInx.ToString() + ")");

            // ps delay trim for each gain setting
            int[] psDlyAdj = new int[] { 27, 33, 37, 42, 46, 50, 31, 34, 37, 41, 45, 48, 27, 30, 32, 35, 39, 42, 20, 22, 24, 26, 29, 31, 4, 6, 7, 9, 7, 8, 7, 3, 1 };

            int regVal = 0x200 | gainInx;

            lock (m_comm)
            {
                try
                {
                    err = m_comm.SetReg(89, regVal);
                    if (err < 0) return err;

                    err = AssertAmpCS(lane);
                    if (err < 0) return err;

                    err = m_comm.ToggleReg(89, 0x10000);
                    if (err < 0) return err;

                    BelriTia.Util.Sleep(1);
                }
                finally
                {
                    AssertAmpCS(7);     // deselect
                }

                if (err == 0)
                {
                    m_psDlyAdj[lane] = psDlyAdj[gainInx];
                    m_currentGainInx[lane] = gainInx;
                }

                return err;
            }
        }

        /// <summary>
        /// Chooses one of three step settings (gain index 23, 17 or 11, i.e. stepInx 0, 6 or 12).
        /// It scales the target by the step amplitude ratio against the reference index 6 and moves
        /// until the scaled value lies between amplitude calibration points 11 and 3, stopping at
        /// either end. For a 200 mV target that already fits at stepInx 6 the ratio is 1, giving
        /// gain 17 and an analog amplitude of 0.2 V.
        /// </summary>
        public int FindStepGain(int lane, double tgtUserAmpV, ref int gainInx, ref double analogAmpV)
        {
            double ratio = 0.0;
            int tgtMv = (int)(1000.0 * tgtUserAmpV);
            int refInx = 6;
            int stepInx = refInx;
            int maxInx = 12;

            while (true)
            {
                ratio = (double)m_calData.outVForStepAmp[lane][refInx] / (double)m_calData.outVForStepAmp[lane][stepInx];

                if (tgtMv * ratio > m_calData.outVForDrvAmp[lane][3])
                {
                    stepInx += 6;
                    if (stepInx > maxInx)
                    {
                        stepInx = maxInx;
                        break;
                    }
                }
                else if (tgtMv * ratio < m_calData.outVForDrvAmp[lane][11])
                {
                    stepInx -= 6;
                    if (stepInx < 0)
                    {
                        stepInx = 0;
                        break;
                    }
                }
                else
                    break;
            }

            ratio = (double)m_calData.outVForStepAmp[lane][refInx] / (double)m_calData.outVForStepAmp[lane][stepInx];
            // CalVoltage stores outVForStepAmp[i] at gain index 23 − i, so this inverts that
            // mapping.
            gainInx = 23 - stepInx;
            analogAmpV = 0.001 * tgtMv * ratio;

            return 0;
        }

        #endregion

        #region DACs and voltages

        public int InitDACs()
        {
            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                int DACInit = 0xC1400;
                return m_comm.SetWData(4, -0x40000000L, new long[] { DACInit });
            }
        }

        /// <summary>
        /// Scales both thresholds by 110/210, and the receive threshold also gets 100/210 of
        /// LPHighV. For recvThresh 0.6 V and LPHighV 1.2 V: (66 + 120) / 210 = 0.886 V. LP low and
        /// high go to DAC 1 channels 0 and 1, which SetDACVoltage remaps on RevB.
        /// </summary>
        public int InitThresholds(double contThresh, double recvThresh, double LPLowV, double LPHighV)
        {
            if (IsOffline())
                return 0;

            recvThresh = (110.0 * recvThresh + 100.0 * LPHighV) / 210.0;
            contThresh = 110.0 * contThresh / 210.0;

            int err = SetDACVoltage(0, 30, recvThresh);
            if (err < 0) return err;

            err = SetDACVoltage(0, 31, contThresh);
            if (err < 0) return err;

            err = SetDACVoltage(1, 0, LPLowV);
            if (err < 0) return err;

            err = SetDACVoltage(1, 1, LPHighV);
            if (err < 0) return err;

            return 0;
        }

        /// <summary>
        /// Tabulates, for amplitudes from 0 to 0.33 V in 0.01 V steps, the offsets reached at
        /// normalized DAC values −5 and +5 with the same constants as the non-RevB uncalibrated
        /// offset model. The results stay in local arrays.
        /// </summary>
        public void Test()
        {
            int cnt = 0;
            double step = 0.01;
            double[] offMinV = new double[100];
            double[] offMaxV = new double[100];
            double midV = 0.6;
            double ampGain = 2.4242424242424243;
            double offDiv = 2.532;
            double offGain = 0.092;
            double ampV = 0.0;

            while (ampV <= 0.33)
            {
                double DACNorm = -5.0;
                offMinV[cnt] = DACNorm * offGain + (2.0 * midV - ampV * ampGain) / offDiv;

                DACNorm = 5.0;
                offMaxV[cnt++] = DACNorm * offGain + (2.0 * midV - ampV * ampGain) / offDiv;

                ampV += step;
            }
        }

        /// <summary>
        /// Converts a voltage into a 12-bit code for one DAC channel and writes it. Codes from −4
        /// to 4099 are clamped to 0..4095; codes further out return −108. A channel that matches
        /// none of the branches below keeps code 0. Offline, it returns 0 without writing.
        /// </summary>
        public int SetDACVoltage(int id, int DACChan, double voltage)
        {
            int DACCode = 0;
            double frac = 0.0;

            if (IsOffline())
                return 0;

            if (id != 0 && id != 1)
                return -108;

            if (DACChan < 0 || DACChan >= 32)
                return -108;

            int lane = DACChan / DACS_PER_LANE;
            int laneDAC = DACChan % DACS_PER_LANE;

            if (id == 0 && lane <= 4)
            {
                // Amplitude: voltages below the minimum are raised to it, and voltages above the
                // maximum are rejected. The value is stored in m_drvAmpV for the offset models.
                if (laneDAC == 0)           // driver amplitude
                {
                    if (voltage < TERM_HS_DELTAV_MIN)
                        voltage = TERM_HS_DELTAV_MIN;

                    if (voltage > TERM_HS_DELTAV_MAX)
                        return -108;

                    m_drvAmpV[lane] = voltage;

                    int calInx;
                    double calV = 0.0;

                    // The calibration table holds mV at codes first + 100 × i and must decrease
                    // with i. The search stops at the first entry below the target and
                    // interpolates toward the entry before it. With entries of 250 mV at i = 2 and
                    // 230 mV at i = 3, 0.24 V gives frac 0.5 and code first + 300 − 50.
                    for (calInx = 1; calInx < 15; calInx++)
                    {
                        calV = m_calData.outVForDrvAmp[lane][calInx] / 1000.0;
                        if (calV < voltage)
                            break;
                    }

                    // −311 means the voltage is outside the table or the two bracketing entries do
                    // not decrease.
                    if (calInx == 15)
                        return -311;

                    double prevCalV = m_calData.outVForDrvAmp[lane][calInx - 1] / 1000.0;
                    if (prevCalV < voltage)
                        return -311;

                    if (prevCalV <= calV)
                        return -311;

                    frac = (voltage - calV) / (prevCalV - calV);
                    DACCode = (int)(DPhyInstEEPROMData.OUT_AMP_CAL_FIRST_DAC_CODE(m_isRevB) + 100 * calInx - frac * 100.0);
                }
                else if (laneDAC == 1 || laneDAC == 2)      // driver offset
                {
                    if (!m_useCalDrvOff)
                    {
                        double normV = voltage;

                        // Non-RevB model: the offset is measured from a base level that depends on
                        // the current amplitude, divided by the offset gain, clipped to ±1 and
                        // placed within the ±5 normalized range. RevB clips the voltage to
                        // −0.4..0.8 V and maps −2.5..2.5 V onto the code range, so 0 V gives 2048.
                        if (!m_isRevB)
                        {
                            double midV = 0.6;
                            double ampGain = 2.4242424242424243;
                            double offDiv = 2.532;
                            double offGain = 0.092;
                            double ampOff = midV - m_drvAmpV[lane] * ampGain;
                            double baseV = (midV + ampOff) / offDiv;

                            normV = (voltage - baseV) / offGain;
                            normV = normV.Clip(-1.0, 1.0);
                            frac = (normV + 5.0) / 10.0;
                        }
                        else
                        {
                            normV = normV.Clip(-0.4, 0.8);
                            frac = (normV + 2.5) / 5.0;
                        }

                        DACCode = (int)(4096.0 * frac);
                    }
                    else
                    {
                        double slope, intercept;

                        if (m_isRevB)
                        {
                            // RevB calibration stored half of maxV + minV at codes 1700, 2048 and
                            // 2700; doubling puts the points on the maxV + minV scale. The code is
                            // linear through (mid, 2048) with slope 348/(mid − low) below mid, and
                            // through (high, 2700) with slope 652/(high − mid) above it. For low
                            // −200, mid 300, high 900 and 0.1 V: slope 0.696, intercept 1839.2,
                            // code 1908.
                            int offLowMv = m_calData.drvOffCal[lane][0] * 2;
                            int offMidMv = m_calData.drvOffCal[lane][1] * 2;
                            int offHighMv = m_calData.drvOffCal[lane][2] * 2;

                            if (1000.0 * voltage < offMidMv)
                            {
                                slope = 348.0 / (offMidMv - offLowMv);
                                intercept = 2048.0 - slope * offMidMv;
                            }
                            else
                            {
                                slope = 652.0 / (offHighMv - offMidMv);
                                intercept = 2700.0 - slope * offHighMv;
                            }
                        }
                        else
                        {
                            // Non-RevB tables hold two calibration passes, at amplitudes 0.1 V
                            // (ampFrac 0) and 0.3 V (ampFrac 1), each measured at codes 1000 and
                            // 3000. Both points are interpolated to the current amplitude, and the
                            // line is drawn through them so that the high point maps to 3000.
                            double ampFrac = (m_drvAmpV[lane] - 0.1) / 0.2;
                            double offLowMv = m_calData.drvOffCal[lane][0] + ampFrac * (m_calData.drvOffCal[lane][2] - m_calData.drvOffCal[lane][0]);
                            double offHighMv = m_calData.drvOffCal[lane][1] + ampFrac * (m_calData.drvOffCal[lane][3] - m_calData.drvOffCal[lane][1]);

                            slope = 2000.0 / (offHighMv - offLowMv);
                            intercept = 3000.0 - slope * offHighMv;
                        }

                        DACCode = (int)(slope * 1000.0 * voltage + intercept);
                    }
                }
            }
            else if (id == 0 && (DACChan == 30 || DACChan == 31))     // thresholds
            {
                // Thresholds map 0–5 V linearly onto the code range.
                DACCode = (int)(4096.0 * (voltage / 5.0));
            }
            else if (id == 1 && DACChan == 0)       // LP low
            {
                // On RevB the LP levels use DAC 0 channels 28 and 29; id and DACChan are replaced
                // before the common write below.
                if (m_isRevB)
                {
                    id = 0;
                    DACChan = 28;
                }

                voltage += LP_LOWV_ADJ;
                // The mapping is inverted: LP_LOWV_MAX gives code 0 and LP_LOWV_MIN gives full
                // scale. A request of 0 V becomes 0.016 V, so frac = 0.700/0.925 = 0.757 and the
                // code is 3099.
                frac = (voltage - LP_LOWV_MAX) / (LP_LOWV_MIN - LP_LOWV_MAX);
                DACCode = (int)(4096.0 * frac);
            }
            else if (id == 1 && DACChan == 1)       // LP high
            {
                if (m_isRevB)
                {
                    id = 0;
                    DACChan = 29;
                }

                // LP high maps 0–1.8 V onto the code range; 1.2 V gives 2730.
                frac = voltage / 1.8;
                DACCode = (int)(4096.0 * frac);
            }

            if (DACCode < -4)
                return -108;

            if (DACCode > 4099)
                return -108;

            if (DACCode < 0)
                DACCode = 0;

            if (DACCode > 4095)
                DACCode = 4095;

            return WriteDAC(id, DACChan, DACCode);
        }

        public int WriteDAC(int id, int DACChan, int DACCode)
        {
            lock (m_comm)
            {
                // The command carries the code in bits 2–13 and the channel from bit 16; channel 6
                // with code 2048 gives 0x6E000. Bit 31 of the data selector picks DAC 1, and
                // 0x40000000 picks DAC 0.
                int cmd = 0xC000 | (DACCode << 2) | (DACChan << 16);
                long DACSel = id == 1 ? int.MinValue : 0x40000000;

                return m_comm.SetWData(4, DACSel, new long[] { cmd });
            }
        }

        /// <summary>
        /// Programs the per-lane amplitude, the two offset DACs and the thresholds from a
        /// configuration. Amplitude is half the high−low span and offset is the midpoint. Within a
        /// lane, the amplitude is set before the offsets because the offset models read m_drvAmpV.
        /// With retOnError false, per-lane errors are skipped, as CalVoltage and CheckVoltageCal
        /// require.
        /// </summary>
        public int SetVoltages(HWConfig config, bool calibratedOff, bool retOnError)
        {
            if (IsOffline())
                return 0;

            int err = InitDACs();
            if (err < 0) return err;

            m_useCalDrvOff = calibratedOff;

            for (int lane = 0; lane < 5; lane++)
            {
                double highV = config.HSHighVoltages[lane];
                double lowV = config.HSLowVoltages[lane];
                double ampV = (highV - lowV) / 2.0;
                bool uncal = config.voltUncalSettings != null && config.voltUncalSettings.uncalLane[lane];

                if (m_isRevB)
                {
                    if (uncal)
                    {
                        // Uncalibrated lanes get raw DAC codes and step gain straight from the
                        // configuration, and their write results are not checked.
                        WriteDAC(0, lane * DACS_PER_LANE, config.voltUncalSettings.analogVoltDAC);
                        WriteStepGain(lane, config.voltUncalSettings.stepGainInx);
                    }
                    else
                    {
                        int gainInx = 0;
                        double analogAmpV = 0.0;

                        // On RevB the requested amplitude is split into a step gain and the analog
                        // amplitude the DAC must produce after the step scaling.
                        FindStepGain(lane, ampV, ref gainInx, ref analogAmpV);

                        err = SetDACVoltage(0, lane * DACS_PER_LANE, analogAmpV);
                        if (err < 0 && retOnError) return err;

                        err = WriteStepGain(lane, gainInx);
                        if (err < 0 && retOnError) return err;
                    }
                }
                else
                {
                    err = SetDACVoltage(0, lane * DACS_PER_LANE, ampV);
                    if (err < 0 && retOnError) return err;
                }

                if (uncal)
                {
                    WriteDAC(0, lane * DACS_PER_LANE + 1, config.voltUncalSettings.offsetVoltDAC);
                    WriteDAC(0, lane * DACS_PER_LANE + 2, config.voltUncalSettings.offsetVoltDAC);
                }
                else
                {
                    double offV = (highV + lowV) / 2.0;

                    err = SetDACVoltage(0, lane * DACS_PER_LANE + 1, offV);
                    if (err < 0 && retOnError) return err;

                    err = SetDACVoltage(0, lane * DACS_PER_LANE + 2, offV);
                    if (err < 0 && retOnError) return err;
                }
            }

            err = InitThresholds(config.lp0ContThresh, config.lp1ContThresh, config.LPLowVoltage, config.LPHighVoltage);
            if (err < 0) return err;

            return 0;
        }

        // read a voltage through the measurement ADC
        private int ReadVoltage(int muxChan, ref double volt)
        {
            // Reads the measurement ADC by toggling register 29 bit by bit: it sets the mux
            // channel with the clock, select and enable bits, pulses start, lowers select, clocks
            // 16 times and raises select again, then reads the result from register 153. Raw 2048
            // converts to 3 × (1.25 − 0.8333) = 1.25 V.
            lock (m_comm)
            {
                int rawVal = 0;
                int clkMsk = 0x1;
                int selMsk = 0x2;
                int enMsk = 0x40;
                int startMsk = 0x100;

                int regVal = (muxChan << 2) | clkMsk | selMsk | enMsk;

                int err = m_comm.SetReg(29, regVal);
                if (err < 0) return err;

                err = m_comm.ToggleReg(29, startMsk);
                if (err < 0) return err;

                err = m_comm.AndNotReg(29, selMsk);
                if (err < 0) return err;

                for (int i = 0; i < 16; i++)
                {
                    err = m_comm.AndNotReg(29, clkMsk);
                    if (err < 0) return err;

                    err = m_comm.OrReg(29, clkMsk);
                    if (err < 0) return err;
                }

                err = m_comm.OrReg(29, selMsk);
                if (err < 0) return err;

                err = m_comm.GetReg(153, ref rawVal);
                if (err < 0) return err;

                volt = 3.0 * (2.5 * rawVal / 4096.0 - 0.833333);
                return 0;
            }
        }

        // average of the readings, the first one is discarded
        public double ReadAvgV(int muxChan)
        {
            // Takes four samples and averages the last three. A read error comes back as the error
            // code cast to double, not as a voltage.
            int err;
            int sampleCnt = 4;
            double[] volts = new double[sampleCnt];
            double sum = 0.0;

            for (int i = 0; i < sampleCnt; i++)
            {
                err = ReadVoltage(muxChan, ref volts[i]);
                if (err < 0) return err;

                if (i > 0)
                    sum += volts[i];
            }

            return sum / (sampleCnt - 1);
        }

        /// <summary>
        /// Builds an HS record with 8 bits of all ones or all zeros on each of the four data lanes,
        /// writes it, and forces it out while holding the all-HS lane state.
        /// </summary>
        public int SetDataLanesToHighLowV(bool highV)
        {
            ulong[] hsBits = new ulong[4];
            byte[] rec;

            for (int i = 0; i < 4; i++)
                hsBits[i] = (ulong)(highV ? 0xff : 0);

            rec = null;
            return BuildHSRec(hsBits, 8, true, true, LANE_STATE_ALL_HS, ref rec);
        }

        /// <summary>
        /// Drives only the clock lane with a single LP symbol repeated 5000 times, without clock
        /// bits added, and writes and forces it.
        /// </summary>
        public int SetClkLaneToHighLowV(bool highV)
        {
            int lowSym = 0x7ff;
            int highSym = 0xbff;
            int[] lpSyms = new int[1];
            int[] lpRepl = new int[1];

            lpSyms[0] = highV ? highSym : lowSym;
            lpRepl[0] = 5000;

            byte[] rec = null;
            return BuildLPRec(lpSyms, lpRepl, 1, 0, false, false, true, true, ref rec);
        }

        /// <summary>
        /// Sets lanes low, then high, and reads each after 1 ms: data lanes on mux channels 0, 2, 4
        /// and 6, and the clock lane on channel 8. Errors from the steps are not checked, and the
        /// method returns 0.
        /// </summary>
        public int MeasureOutputLevels(out double[] minV, out double[] maxV)
        {
            minV = new double[5];
            maxV = new double[5];

            SetDataLanesToHighLowV(false);
            BelriTia.Util.Sleep(1);
            for (int i = 0; i < 4; i++)
                minV[i] = ReadAvgV(2 * i);

            SetDataLanesToHighLowV(true);
            BelriTia.Util.Sleep(1);
            for (int i = 0; i < 4; i++)
                maxV[i] = ReadAvgV(2 * i);

            SetClkLaneToHighLowV(false);
            BelriTia.Util.Sleep(1);
            minV[4] = ReadAvgV(8);

            SetClkLaneToHighLowV(true);
            BelriTia.Util.Sleep(1);
            maxV[4] = ReadAvgV(8);

            return 0;
        }

        public int WriteAllStepGains(int stepGainInx)
        {
            for (int lane = 0; lane < 5; lane++)
            {
                int err = WriteStepGain(lane, stepGainInx);
                if (err < 0) return err;
            }

            return 0;
        }

        public int WriteAllDrvGainDACs(int DACCode)
        {
            for (int lane = 0; lane < 5; lane++)
            {
                int DACChan = DACS_PER_LANE * lane;

                int err = WriteDAC(0, DACChan, DACCode);
                if (err < 0) return err;
            }

            return 0;
        }

        public int WriteAllDrvOffDACs(int DACCode)
        {
            for (int lane = 0; lane < 5; lane++)
            {
                int DACChan = DACS_PER_LANE * lane + 1;

                int err = WriteDAC(0, DACChan, DACCode);
                if (err < 0) return err;

                err = WriteDAC(0, DACChan + 1, DACCode);
                if (err < 0) return err;
            }

            return 0;
        }

        /// <summary>
        /// On RevB, sets all step gains first; then writes the same gain and offset codes to every
        /// lane and measures. Each failure is reported with a message naming the step.
        /// </summary>
        public int SetDACsAndMeasureOutput(int drvGainDACCode, int drvOffDACCode, int stepGainInx, ref double[] minV, ref double[] maxV)
        {
            int err = 0;

            if (m_isRevB)
            {
                err = WriteAllStepGains(stepGainInx);
                if (err < 0) return ERR.RErr(err, "Error: can't set step amplitude gains");
            }

            err = WriteAllDrvGainDACs(drvGainDACCode);
            if (err < 0) return ERR.RErr(err, "Error: can't set driver gain DACs");

            err = WriteAllDrvOffDACs(drvOffDACCode);
            if (err < 0) return ERR.RErr(err, "Error: can't set driver offset DACs");

            err = MeasureOutputLevels(out minV, out maxV);
            if (err < 0) return ERR.RErr(err, "Error: can't measure driver voltages");

            return 0;
        }

        public int SetOffDACAndMeasureOutput(int drvOffDACCode, ref double[] minV, ref double[] maxV)
        {
            int err = WriteAllDrvOffDACs(drvOffDACCode);
            if (err < 0) return ERR.RErr(err, "Error: can't set driver offset DACs");

            err = MeasureOutputLevels(out minV, out maxV);
            if (err < 0) return ERR.RErr(err, "Error: can't measure driver voltages");

            return 0;
        }

        #endregion

        #region Calibration

        /// <summary>
        /// Measures calibration tables into data. First it sweeps the amplitude DAC over 15 codes
        /// 100 apart, then measures offsets. RevB takes offsets at codes 1700, 2048 and 2700, then
        /// the step amplitude for gain indexes 23 down to 11. Non-RevB takes offsets at codes 1000
        /// and 3000 for two amplitude settings. Aborting via m_abort returns −114.
        /// </summary>
        public int CalVoltage(ref DPhyInstEEPROMData data)
        {
            int err;
            HWConfig config = new HWConfig();
            double[] minV = new double[5];
            double[] maxV = new double[5];
            double lowV = 0.0;
            double highV = 0.0;

            m_abort = false;

            // During the amplitude sweep the offset is fixed at mid-range for the hardware type
            // and the step gain at index 17.
            int offDACCode = m_isRevB ? 2048 : 512;
            int stepGainInx = 17;
            int firstDACCode = DPhyInstEEPROMData.OUT_AMP_CAL_FIRST_DAC_CODE(m_isRevB);
            int calInx = 0;

            // driver amplitude vs. DAC code
            for (int DACCode = firstDACCode; DACCode < firstDACCode + 1500; DACCode += 100)
            {
                if (m_abort) return -114;

                err = SetDACsAndMeasureOutput(DACCode, offDACCode, stepGainInx, ref minV, ref maxV);
                if (err < 0) return err;

                for (int lane = 0; lane < 5; lane++)
                    data.outVForDrvAmp[lane][calInx] = (int)((maxV[lane] - minV[lane]) * 1000.0 + 0.5);

                calInx++;
                BelriTia.Util.SleepDoEvents(0);
            }

            // The new amplitude table must be in place before SetVoltages runs below, because
            // SetDACVoltage interpolates amplitude from m_calData.
            m_calData = data;

            for (int pass = 0; pass < 2; pass++)
            {
                if (pass == 0)
                {
                    lowV = 0.1;
                    highV = 0.3;
                }
                else
                {
                    lowV = 0.0;
                    highV = 0.6;
                }

                for (int lane = 0; lane < 5; lane++)
                {
                    config.HSLowVoltages[lane] = lowV;
                    config.HSHighVoltages[lane] = highV;
                }

                // Offsets are applied with the uncalibrated model here because the offset tables
                // are still being measured.
                err = SetVoltages(config, false, false);
                if (err < 0) return err;

                if (m_isRevB)
                {
                    int[] offDACCodes = new int[] { 1700, 2048, 2700 };

                    for (int i = 0; i < 3; i++)
                    {
                        if (m_abort) return -114;

                        err = SetOffDACAndMeasureOutput(offDACCodes[i], ref minV, ref maxV);
                        if (err < 0) return err;

                        for (int lane = 0; lane < 5; lane++)
                            data.drvOffCal[lane][i] = (int)(1000.0 * (maxV[lane] + minV[lane]) / 2.0 + 0.5);

                        BelriTia.Util.SleepDoEvents(0);
                    }

                    // step amplitude vs. gain
                    for (int i = 0; i < 13; i++)
                    {
                        if (m_abort) return -114;

                        int gainInx = 23 - i;
                        int drvGainDACCode = 2800;

                        err = SetDACsAndMeasureOutput(drvGainDACCode, offDACCode, gainInx, ref minV, ref maxV);
                        if (err < 0) return err;

                        for (int lane = 0; lane < 5; lane++)
                            data.outVForStepAmp[lane][i] = (int)((maxV[lane] - minV[lane]) * 1000.0 + 0.5);

                        BelriTia.Util.SleepDoEvents(0);
                    }

                    // RevB needs only the first pass.
                    break;
                }

                err = SetOffDACAndMeasureOutput(1000, ref minV, ref maxV);
                if (err < 0) return err;

                // Non-RevB stores maxV + minV in mV for each pass: [0] and [1] for amplitude 0.1
                // V, [2] and [3] for 0.3 V.
                for (int lane = 0; lane < 5; lane++)
                    data.drvOffCal[lane][2 * pass] = (int)((maxV[lane] + minV[lane]) * 1000.0 + 0.5);

                err = SetOffDACAndMeasureOutput(3000, ref minV, ref maxV);
                if (err < 0) return err;

                for (int lane = 0; lane < 5; lane++)
                    data.drvOffCal[lane][2 * pass + 1] = (int)((maxV[lane] + minV[lane]) * 1000.0 + 0.5);
            }

            return 0;
        }

        /// <summary>
        /// Sweeps every low/high pair from startV to endV in stepV steps. Pairs whose amplitude is
        /// at least 60 mV and below maxAmpV are applied with calibrated offsets and measured, and
        /// the largest absolute amplitude and offset errors are kept per lane. Aborting stops the
        /// sweep, but the summary is still built and 0 returned.
        /// </summary>
        public int CheckVoltageCal(BelriTia.Util.CallbackS notify, ref double[] maxVAmpErr, ref double[] maxVOffErr, ref string msg)
        {
            int err = 0;
            HWConfig config = new HWConfig();
            double[] minV = new double[5];
            double[] maxV = new double[5];
            double lowV = 0.0;
            double highV = 0.0;
            double ampV = 0.0;
            double offV = 0.0;
            double stepV = m_isRevB ? 0.05 : 0.02;
            double startV = m_isRevB ? -0.35 : 0.0;
            double endV = m_isRevB ? 0.6 : 0.8;
            double maxAmpV = m_isRevB ? 1.0 : 0.6;
            int stepCnt = 1 + (int)((endV - startV) / stepV);
            int highInx = 0;
            int lowInx = 0;
            bool aborted = false;

            double[,,] measMinV = new double[5, stepCnt, stepCnt];
            double[,,] measMaxV = new double[5, stepCnt, stepCnt];
            double[,,] measAmpV = new double[5, stepCnt, stepCnt];
            double[,,] measOffV = new double[5, stepCnt, stepCnt];
            double[,,] ampErr = new double[5, stepCnt, stepCnt];
            double[,,] offErr = new double[5, stepCnt, stepCnt];

            maxVAmpErr = new double[5];
            maxVOffErr = new double[5];

            m_abort = false;

            lowV = startV;
            while (lowV < endV)
            {
                if (notify != null)
                {
                    // Rounds toward the nearer millivolt for negative values as well: −0.35 V
                    // gives −349 after truncation and then −350.
                    int lowMv = (int)(lowV * 1000.0 + 0.5);
                    if (lowMv < 0)
                        lowMv--;

                    msg = BuildCheckMsg(maxVAmpErr, maxVOffErr);
                    notify("Checking ranges starting at " + lowMv.ToString() + " mv...   " + msg);
                }

                highInx = 0;
                highV = startV;
                while (highV < endV)
                {
                    if (m_abort)
                    {
                        aborted = true;
                        break;
                    }

                    BelriTia.Util.SleepDoEvents(0);

                    ampV = (highV - lowV) / 2.0;
                    offV = (highV + lowV) / 2.0;

                    if (ampV >= 0.06 && ampV < maxAmpV)
                    {
                        for (int lane = 0; lane < 5; lane++)
                        {
                            config.HSHighVoltages[lane] = highV;
                            config.HSLowVoltages[lane] = lowV;
                        }

                        err = SetVoltages(config, true, false);
                        if (err < 0) return err;

                        MeasureOutputLevels(out minV, out maxV);

                        for (int lane = 0; lane < 5; lane++)
                        {
                            measMinV[lane, lowInx, highInx] = minV[lane];
                            measMaxV[lane, lowInx, highInx] = maxV[lane];
                            measAmpV[lane, lowInx, highInx] = maxV[lane] - minV[lane];
                            measOffV[lane, lowInx, highInx] = maxV[lane] + minV[lane];
                            ampErr[lane, lowInx, highInx] = ampV - measAmpV[lane, lowInx, highInx];
                            offErr[lane, lowInx, highInx] = offV - measOffV[lane, lowInx, highInx];

                            if (Math.Abs(ampErr[lane, lowInx, highInx]) > maxVAmpErr[lane])
                                maxVAmpErr[lane] = Math.Abs(ampErr[lane, lowInx, highInx]);

                            if (Math.Abs(offErr[lane, lowInx, highInx]) > maxVOffErr[lane])
                                maxVOffErr[lane] = Math.Abs(offErr[lane, lowInx, highInx]);
                        }
                    }

                    highInx++;
                    highV += stepV;
                }

                if (aborted)
                    break;

                lowInx++;
                lowV += stepV;
            }

            msg = BuildCheckMsg(maxVAmpErr, maxVOffErr);
            return 0;
        }

        public string BuildCheckMsg(double[] ampErr, double[] offErr)
        {
            string msg = "VAmpErr (mv): ";

            for (int lane = 0; lane < 5; lane++)
            {
                // Errors are rounded to whole mV, so 0.0124 V shows as 12.
                int errMv = (int)(ampErr[lane] * 1000.0 + 0.5);
                msg += errMv.ToString();
                if (lane < 4)
                    msg += ", ";
            }

            msg += ";       VOffErr (mv): ";

            for (int lane = 0; lane < 5; lane++)
            {
                int errMv = (int)(offErr[lane] * 1000.0 + 0.5);
                msg += errMv.ToString();
                if (lane < 4)
                    msg += ", ";
            }

            return msg;
        }

        #endregion

        public static double GetSerBitRate(double userBitRate)
        {
            return GetBitRateRepl(userBitRate) * userBitRate;
        }

        // Return repetition factor required to bring bitRate above 3 GHz
        public static int GetBitRateRepl(double bitRate)
        {
            // Picks the smallest replication that brings the rate to at least 3 Gbps. For 100
            // Mbps, 24 gives 2.4 Gbps and 48 gives 4.8 Gbps, so 48 is chosen. For 1 Gbps it is 4.
            int[] repl = new int[] { 1, 2, 4, 8, 16, 24, 48, MAX_BIT_RATE_REPL };

            for (int i = 0; i < repl.Length; i++)
            {
                if (bitRate * repl[i] >= MIN_SERIALIZER_BIT_RATE)
                {
                    return repl[i];
                }
            }

            return MAX_BIT_RATE_REPL;
        }

        public bool IsOffline()
        {
            // Offline means no device is present or the global serial number is 0; many methods
            // then return 0 without touching hardware.
            return !m_comm.DevPresent || G.m_serNum == 0;
        }

        public int CheckSession()
        {
            int sesn = 0;
            int err;

            err = m_comm.GetReg(47, ref sesn);
            if (err < 0) return err;

            if (sesn != m_session) return -148;

            return 0;
        }

        public int NewSession()
        {
            // The hardware revision is determined first because the EEPROM layout read next
            // depends on m_isRevB. The session counter advances only after the read succeeds.
            SetRevBParams();

            int err = ReadEEPROMData(m_calData);
            if (err < 0) return err;

            m_session += 1;
            err = m_comm.SetReg(47, m_session);

            return err;
        }

        public void SetCalData(DPhyInstEEPROMData data)
        {
            m_calData = data;
        }

        #region DUT response

        // Reset the DUT response FIFO
        public int ResetDUTResponseFifo()
        {
            // Resets the FIFO, then reads the count once; the count is discarded, and only the
            // reset's error is returned.
            int err;
            int dataCnt = 0;

            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                err = m_comm.ToggleReg(68, 0x4);

                GetDUTResponseCount(0, ref dataCnt);
                return err;
            }
        }

        // Enable the DUT response fifo.  Enabling resets the fifo
        public int EnableDUTResponseFifo(bool enable)
        {
            // Enabling resets the FIFO first, so enabling always starts from an empty FIFO.
            int err;

            if (IsOffline())
                return 0;

            if (enable)
            {
                err = ResetDUTResponseFifo();
                if (err < 0) return err;
            }

            lock (m_comm)
            {
                err = m_comm.SetOrClearRegField(68, 0x8, enable);
                return err;
            }
        }

        public int GetDUTResponseCount(int lane, ref int dataCnt)
        {
            int err;
            int rVal = 0;

            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                // RevB reads the lane's count from register 140 + lane while bit 0x2 of register
                // 68 is set; older hardware reads register 154. The count is in the upper 16 bits.
                if (m_isRevB)
                {
                    err = m_comm.OrReg(68, 0x2);
                    if (err < 0) return err;

                    err = m_comm.GetReg(140 + lane, ref rVal);

                    m_comm.AndNotReg(68, 0x2);
                }
                else
                    err = m_comm.GetReg(154, ref rVal);

                if (err < 0) return err;

                dataCnt = rVal >> 16;       // number of words in the FIFO

                return 0;
            }
        }

        // Read the DUT response data from the probe and return the array of DUT response words
        public int ReadDUTResponse(out int[] data)
        {
            // Disables the FIFO, reads the count, then reads and pops that many words with bit 0x2
            // of register 68 held. The finally block clears that bit even after an error, and a
            // read error shortens the result to the words already read. The FIFO is re-enabled
            // while the generator runs, which also resets it.
            int err = 0;
            int i, dataCnt = 0;

            data = new int[0];

            if (IsOffline())
                return 0;

            // Need to disable pop on the fifo while reading data.  Otherwise the fifo will get out of sync. and read duplicated varaibles
            err = EnableDUTResponseFifo(false);
            if (err < 0) return err;

            err = GetDUTResponseCount(0, ref dataCnt);
            if (err < 0) return err;

            data = new int[dataCnt];

            lock (m_comm)
            {
                try              // finally will reset DUT response to track full/partial
                {
                    err = m_comm.OrReg(68, 0x2);
                    if (err < 0) return err;

                    for (i = 0; i < dataCnt; i++)
                    {
                        // A read error stops the loop but still runs the finally block; only the
                        // words read so far are kept.
                        err = m_comm.GetReg(140, ref data[i]); if (err < 0) { dataCnt = i; break; }
                        data[i] &= 0xffff;      // keep 16 lower bits
                        err = m_comm.ToggleReg(68, 0x1); if (err < 0) return err;
                    }
                }
                finally
                {
                    int clrErr = m_comm.AndNotReg(68, 0x2);
                    if (err >= 0) err = clrErr;
                }
            }
            // error ignored (occurs if called when not running)
            if (IsPGRunning()) EnableDUTResponseFifo(true);

            // Clean up fifo: remove all parse errors (bit 9)
            int actualCnt = 0;
            // Words with bit 9 set are dropped and the rest keep 9 bits: 0x0123 stays as 0x123,
            // while 0x0223 is removed.
            for (i = 0; i < dataCnt; i++)
            {
                // Eliminate parse error if flag is on indicating it's a regular response.  we sometime get parse errors due to UI mismatch
                // or miss frame textures (and maybe other reasons)
                if ((data[i] & 0x200) == 0x0)
                    data[actualCnt++] = (int)(data[i] & 0x1ff);
            }
            Array.Resize(ref data, actualCnt);

            return err;
        }

        #endregion

        /// <summary>
        /// Contention bits accumulated by sticky reads, cleared only by ResetCtn.
        /// </summary>
        int m_stickyCtnStatus = 0;

        public int ResetCtn()
        {
            m_stickyCtnStatus = 0;

            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                return m_comm.ToggleReg(4, 0x10);
            }
        }

        public bool IsCtnStale()
        {
            if (IsOffline())
                return false;

            // True when the live bits differ from the accumulated ones. After a sticky read has
            // cleared the latch, this compares against a freshly cleared state.
            return !(m_stickyCtnStatus == ReadCtnStatus(false));
        }

        /// <summary>
        /// Returns the live 4-bit contention status, or with sticky set ORs it into the accumulated
        /// value and clears the hardware latch, so the next sticky read adds only new events.
        /// Offline or on a read error it returns 0.
        /// </summary>
        public int ReadCtnStatus(bool sticky)
        {
            if (IsOffline())
                return 0;

            int ctn = 0;

            lock (m_comm)
            {
                if (m_comm.GetRData(4, 0x20, ref ctn) < 0)
                    return 0;

                ctn &= 0xf;     // keep lower 4 bits, { lp1+, lp1-, lp0+, lp0- }
                if (sticky)
                {
                    m_stickyCtnStatus |= ctn;
                    m_comm.ToggleReg(4, 0x10);			// reset ctn, so that we can accumulate events
                    return m_stickyCtnStatus;
                }
                return ctn;
            }
        }

        public int GetCtnMask()
        {
            if (IsOffline())
                return 0;

            return ReadCtnStatus(true);		// sticky
        }

        // returns a human-readable string
        public string GetCtnString()
        {
            // Names the set bits in bit order: a mask of 0x5 gives "lp0-, lp1-". Getting the mask
            // is a sticky read, which clears the hardware latch.
            int ctn = GetCtnMask();

            string[] ctnName = new string[] { "lp0-", "lp0+", "lp1-", "lp1+" };

            if (ctn == 0)
                return "None";

            string res = "";
            for (int i = 0; i < 4; i++)
            {
                if (ctn.IsBitSet(i))
                {
                    if (res != "")
                        res += ", ";
                    res += ctnName[i];
                }
            }

            if (IsCtnStale())
                res += " (stale)";

            return res;
        }

        public int SetTrigPulseWidth(double pulseWidth)
        {
            int cnt;

            m_trigPulseWidth = pulseWidth;

            // Converts seconds to serial-clock counts with a minimum of 2: 10 µs at 3 Gbps gives
            // 30000.
            cnt = (int)(pulseWidth * m_serialBitRate);

            if (cnt < 2)
                cnt = 2;

            lock (m_comm)
            {
                return m_comm.SetWData(65, 0x10000, new long[] { cnt });
            }
        }

        public int SendTrigCmd(int trigCmd)
        {
            if (trigCmd < 0 || trigCmd >= 5)
                return ERR.RErr(-108, "Unknown trigger command value (" + trigCmd.ToString() + ")");

            lock (m_comm)
            {
                return m_comm.SetWData(65, 0x20000, new long[] { trigCmd });
            }
        }

        public int SetGPOutput1(bool sense)
        {
            lock (m_comm)
            {
                return m_comm.SetOrClearRegField(65, 0x8000000, sense);
            }
        }

        public int SelectTrigOut(bool streamSel)
        {
            lock (m_comm)
            {
                return m_comm.SetOrClearRegField(65, 0x8000, streamSel);
            }
        }

        /// <summary>
        /// Builds the record data, optionally writes it into register 65 subfield 0x10, and then
        /// calls ForceResetPattern even when write is false. With force set, that call stops the
        /// generator and resets lanes to laneState.
        /// </summary>
        public int BuildRec(DPhyData phyData, bool write, bool force, int laneState, bool holdLaneState, ref byte[] rec)
        {
            int err = 0;

            phyData.BuildVecData(false, false, 0);

            rec = phyData.VecData;

            if (write)
            {
                lock (m_comm)
                {
                    err = m_comm.SetWData(65, 0x10, rec);
                    if (err < 0) return err;
                }
            }

            err = ForceResetPattern(force, laneState, holdLaneState);

            return err;
        }

        public int BuildLPRec(int[] lpSyms, int[] lpRepl, int symCnt, int LPCmd, bool addClkBits, bool clkIsOn, bool write, bool force, ref byte[] rec)
        {
            // Symbols and repeat counts are paired by index; a command needs exactly one symbol,
            // and plain LP data allows at most eight.
            if (lpSyms.Length != lpRepl.Length)
                return -108;

            if (LPCmd != 0 && lpSyms.Length != 1)         // A command requires 1 LP symbol only (the escape - unmapped key to ULPS) 
                return -108;

            if (LPCmd == 0 && lpSyms.Length > 8)
                return -108;

            var phyData = new DPhyData(4, 1, m_hsBitRate, 1e+7);

            DPhySeg phySeg = phyData.GetCurLPPhySeg(true);

            if (addClkBits)
            {
                for (int i = 0; i < symCnt; i++)      // automatically adds clk
                    phySeg.AddLPSym(lpSyms[i], lpRepl[i], LPCmd, clkIsOn);
            }
            else
            {
                for (int i = 0; i < symCnt; i++)      // DOES NOT add clk (used for setting clock on/off state)
                    phySeg.AddLPSym(lpSyms[i], lpRepl[i], LPCmd);
            }

            return BuildRec(phyData, write, force, LANE_STATE_ALL_LP11, false, ref rec);
        }

        // these are the remaining bits we can't fit in a segment.  HS mode always "encapsulates" all active lanes
        public int BuildHSRec(ulong[] hsBits, int bitsPerLane, bool write, bool force, int laneState, ref byte[] rec)
        {
            // Needs exactly four lane words; each lane gets bitsPerLane bits, and the lane state
            // stays held after the forced reset.
            if (hsBits.Length != 4)
                return -108;

            var phyData = new DPhyData(4, 1, m_hsBitRate, 1e7);

            DPhySeg phySeg = phyData.GetCurHSPhySeg(true);      // true = enter HS mode

            for (int i = 0; i < 4; i++)
                phySeg.AddHSDataToLane(i, hsBits[i], bitsPerLane);

            return BuildRec(phyData, write, force, laneState, true, ref rec);
        }

        public int BuildPackedLPRec(int[] lpSyms, int lpRepl, int symCnt, bool clkIsOn, bool write, bool force, ref byte[] rec)
        {
            var phyData = new DPhyData(4, 1, m_hsBitRate, 1e+7);

            DPhySeg phySeg = phyData.GetCurLPPhySeg(true);

            for (int i = 0; i < symCnt; i++)      // automatically adds clk
                phySeg.AddLPSym(lpSyms[i], lpRepl, 0x400, clkIsOn);     // test clock bit setting

            return BuildRec(phyData, write, force, LANE_STATE_ALL_LP11, false, ref rec);
        }

        public bool IsHostPatternEnabled()
        {
            int data = 0;

            lock (m_comm)
            {
                if (m_comm.GetReg(65, ref data) < 0)
                    return false;

                return data.IsFlagSet(0x20);
            }
        }

        public int ForceResetPattern(bool force)
        {
            return ForceResetPattern(force, LANE_STATE_ALL_LP11, false);
        }

        /// <summary>
        /// The forced path stops the generator and resets lanes to the given state. The normal path
        /// resets the pipeline to LP-11, enables wait events and clears host-pattern bit 0x20 of
        /// register 65, which StopPG had set.
        /// </summary>
        public int ForceResetPattern(bool force, int laneState, bool holdLaneState)
        {
            int err;
            int data = 0;

            if (force)      // force requires stopping the normal flow
            {
                err = StopPG();
                if (err < 0) return err;

                err = ResetToLaneState(laneState, holdLaneState);
                if (err < 0) return err;
            }
            else
            {
                err = ResetFlopClkPipeline(false);
                if (err < 0) return err;

                err = EnableWaitEvents(true);
                if (err < 0) return err;

                lock (m_comm)
                {
                    m_comm.GetReg(65, ref data);

                    err = m_comm.SetOrClearRegField(65, 0x20, false);
                    if (err < 0) return err;
                }
            }    

            return err;
        }

        public int SetLPHostPatternToAllLP11(bool clkIsOn, bool force)
        {
            byte[] rec = null;
		    int[] lpSyms = new int[] { 0x3ff };
		    // The repeat count scales with m_hsRepl, so the time spent in LP-11 stays the same at
		    // any replication.
		    int[] lpRepl = new int[] { 192 * m_hsRepl };     // 192 bits per symbol

		    return BuildLPRec(lpSyms, lpRepl, 1, 0, true, clkIsOn, true, force, ref rec);
        }

        public int ForceAllLP11(bool force)
        {
            lock (m_comm)
            {
                return (m_comm.SetOrClearRegField(65, 0x4, force));
            }
        }

        public int HostEvent()
        {
            int err;

            lock (m_comm)
            {
                err = m_comm.ToggleReg(65, 0x40);
                if (err < 0) return err;

                // clear HOST wait mask as well
                err = G.m_inst.SetEvents(0x1001);
                return err;
            }
        }

        public int EnableWaitEvents(bool enable)
        {
            lock (m_comm)
            {
                return (m_comm.SetOrClearRegField(65, 0x1000, enable));
            }
        }

        /// <summary>
        /// Recomputes the static limits for the hardware found. RevB: swing 0.08–1.2 V, with low
        /// and high levels each −0.4–1.05 V. Other hardware: swing 0.08–0.61 V, low −0.2–0.53 V and
        /// high 0.08–0.61 V. These statics are shared by every instance.
        /// </summary>
        public void SetRevBParams()
        {
            m_isRevB = IsRevB();

            if (BelriTia.License.CheckLicenseOption(G.m_serNum, 10, false))     // check option 25 Gbps
                MAX_USER_BIT_RATE = 4.5e+9;
            else
                MAX_USER_BIT_RATE = 2.6e+9;

            if (m_isRevB)
            {
                TERM_HS_DELTAV_MIN = 0.04;    // terminated amp (valid range is 2* this)
                TERM_HS_DELTAV_MAX = 0.6;     // terminated amp (valid range is 2* this)

                USER_HS_DELTAV_MIN = 2 * TERM_HS_DELTAV_MIN;
                USER_HS_DELTAV_MAX = 2 * TERM_HS_DELTAV_MAX;

                USER_HS_LOWV_MIN = -0.4;
                USER_HS_LOWV_MAX = 1.05; 
                USER_HS_HIGHV_MIN = -0.4;
                USER_HS_HIGHV_MAX = 1.05; 
            }
            else
            {
                TERM_HS_DELTAV_MIN = 0.04;    // terminated amp (valid range is 2* this)
                TERM_HS_DELTAV_MAX = 0.305;   // terminated amp (valid range is 2* this)

                USER_HS_DELTAV_MIN = 2 * TERM_HS_DELTAV_MIN;
                USER_HS_DELTAV_MAX = 2 * TERM_HS_DELTAV_MAX;

                USER_HS_LOWV_MIN = -0.2;
                USER_HS_LOWV_MAX = USER_HS_DELTAV_MAX - USER_HS_DELTAV_MIN;
                USER_HS_HIGHV_MIN = USER_HS_DELTAV_MIN;
                USER_HS_HIGHV_MAX = USER_HS_DELTAV_MAX;
            }
        }

        public int SetupBTAMode(bool sendBTAOnAllActiveLanes, int activeLanes, int laneMap)
        {
            int err;
            int laneMask = 0;

            if (sendBTAOnAllActiveLanes)
            {
                // build a lane mask of active lanes
                for (int i = 0; i < 4; i++)
                {
                    // Each 4-bit nibble of laneMap gives the logical lane of physical lane i. With
                    // laneMap 0x3210 and two active lanes, lanes 0 and 1 qualify and the mask is
                    // 0x3. When the option is off, mask 0 is written.
                    if (((laneMap >> (4 * i)) & 0x0f) < activeLanes)
                        laneMask |= 1 << i;
                }
            }
            SetRevTermActiveLaneMask(laneMask);

            lock (m_comm)
            {
                err = m_comm.SetOrClearRegField(65, 0x80000, sendBTAOnAllActiveLanes);
            }
            return err;
        }

        public int SetActiveLaneCnt(int actLaneCnt)
        {
            if (actLaneCnt < 1 || actLaneCnt > 4)
                return -108;

            m_activeLaneCnt = actLaneCnt;

            lock (m_comm)
            {
                // Stores count − 1 in the 2-bit field at bit 0 of register 65.
                return m_comm.SetRegField(65, actLaneCnt - 1, 0, 2);
            }
        }
        
        public int SetLaneMap(int laneMap)
        {
            lock (m_comm)
            {
                return m_comm.SetReg(70, laneMap);
            }
        }

        public int WriteBTAAckTimeOut(double BTAAckTimeOut)
        {
            int cntVal;

            lock (m_comm)
            {
                cntVal = (int)(BTAAckTimeOut * MAIN_CLK_FREQ);
                return m_comm.SetWData(65, 0x2000, new long[] { cntVal });
            }
        }


        public int WriteBTARespTimeOut(double BTARespTimeOut)
        {
            int cntVal;

            lock (m_comm)
            {
                cntVal = (int)(BTARespTimeOut * MAIN_CLK_FREQ);
                return m_comm.SetWData(65, 0x200, new long[] { cntVal });
            }
        }

        public int WriteExtEvtTimeOut(double ExtEvtTimeOut)
        {
            int cntVal;

            lock (m_comm)
            {
                cntVal = (int)(ExtEvtTimeOut * MAIN_CLK_FREQ);
                return m_comm.SetWData(65, 0x400, new long[] { cntVal });
            }
        }

        /// <summary>
        /// Clears contention, wait status, the DUT response FIFO and insertion status in that
        /// order, stopping at the first error.
        /// </summary>
        public int ResetAllStatus()
        {
            int err;

            err = ResetCtn();
            if (err < 0) return err;

            err = ResetWaitStatus();
            if (err < 0) return err;

            err = ResetDUTResponseFifo();
            if (err < 0) return err;

            err = ResetInsertStatus();

            if (err < 0) return err;

            return 0;
        }

        public int ResetWaitStatus()
        {
            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                return m_comm.ToggleReg(65, 0x800000);
            }
        }

        /// <summary>
        /// A read error is recorded in ERR.m_errorCode and reported as status 0, so every wait and
        /// seen query below reads false.
        /// </summary>
        public int GetWaitStatus()
        {
            if (IsOffline())
                return 0;

            uint waitStatus = 0;

            lock (m_comm)
            {
                int err = m_comm.GetRData(65, 0x1000000, ref waitStatus);
                if (err < 0) ERR.m_errorCode = err;

                return err < 0 ? 0 : (int)waitStatus;
            }
        }

        public int ResetOutputFifoUnderflow()
        {
            if (IsOffline())
                return 0;

            lock (m_comm)
            {
                return m_comm.ToggleReg(65, -0x80000000L);
            }
        }

        public bool IsOutputFifoUnderflow()
        {
            return GetWaitStatus().IsFlagSet(0x100000);
        }

        public bool IsWaitingAtEnd()                         // run until here.
        {
            return GetWaitStatus().IsFlagSet(0x10);
        }

        public bool IsWaitingULPS()                       // waiting for UILPS (UI11) wait exit
        {
            return GetWaitStatus().IsFlagSet(0x20);
        }

        public bool IsWaitingBTAAck()
        {
            return GetWaitStatus().IsFlagSet(0x1);
        }

        public bool IsWaitingBTAResp()
        {
            return GetWaitStatus().IsFlagSet(0x2);
        }

        public bool IsWaitingExtEvt()
        {
            return GetWaitStatus().IsFlagSet(0x4);
        }

        public bool IsWaitingHost()
        {
            return GetWaitStatus().IsFlagSet(0x8);
        }

        public bool IsWaitingSync()
        {
            return GetWaitStatus().IsFlagSet(0x40);
        }

        /// <summary>
        /// True if any of the seven waiting bits (0x1–0x40) is set.
        /// </summary>
        public bool IsWaiting()
        {
            int waitStatus = GetWaitStatus();

            return waitStatus.IsFlagSet(0x8) ||
                   waitStatus.IsFlagSet(0x4) ||
                   waitStatus.IsFlagSet(0x20) ||
                   waitStatus.IsFlagSet(0x2) ||
                   waitStatus.IsFlagSet(0x1) ||
                   waitStatus.IsFlagSet(0x40) ||
                   waitStatus.IsFlagSet(0x10);
        }

        /// <summary>
        /// The Saw* checks require the seen bit and the absence of the matching timeout bit, which
        /// sits 0x1000 times higher (0x100 with 0x1000, and so on).
        /// </summary>
        public bool SawBTAAck()
        {
            int waitStatus = GetWaitStatus();

            return waitStatus.IsFlagSet(0x100) && !waitStatus.IsFlagSet(0x1000);
        }

        public bool SawBTAResp()
        {
            int waitStatus = GetWaitStatus();

            return waitStatus.IsFlagSet(0x200) && !waitStatus.IsFlagSet(0x2000);
        }

        public bool SawExtEvent()
        {
            int waitStatus = GetWaitStatus();

            return waitStatus.IsFlagSet(0x400) && !waitStatus.IsFlagSet(0x4000);
        }

        public bool SawBTAAckTimeout()
        {
            return GetWaitStatus().IsFlagSet(0x1000);
        }

        public bool SawBTARespTimeout()
        {
            return GetWaitStatus().IsFlagSet(0x2000);
        }

        public bool SawExtEventTimeout()
        {
            return GetWaitStatus().IsFlagSet(0x4000);
        }

        /// <summary>
        /// Offline or on a read error this returns 0, while HSClkLocked reports locked when
        /// offline.
        /// </summary>
        public int GetStatus()
        {
            if (IsOffline())
                return 0;

            int rVal = 0;

            lock (m_comm)
            {
                m_comm.GetReg(134, ref rVal);
                return rVal;
            }
        }

        public bool HSClkLocked()
        {
            if (IsOffline())
                return true;

            return GetStatus().IsFlagSet(0x1);
        }

        public bool PGFrontEndWaitingStart()
        {
            return GetStatus().IsFlagSet(0x4);
        }

        public bool PGFrontEndRunning()
        {
            return GetStatus().IsFlagSet(0x8);
        }

        public bool PGFrontEndWaitingEnd()
        {
            return GetStatus().IsFlagSet(0x10);
        }

        /// <summary>
        /// GP input is status bits 5–6, GP output bits 7–8, the jumpers bits 12–15 and cable
        /// presence bit 16.
        /// </summary>
        public int GetGPInput()
        {
            int status = GetStatus();

            if (status < 0) return status;

            return (status >> 5) & 0x3;
        }

        public bool IsCrossPresent()           // true when cable attached.
        {
            int status = GetStatus();
            if (status < 0) return false;

            return status.IsBitSet(16);
        }

        // reports the GPIO output (which may also be the TRIG_OUT)
        public int GetGPOutput()
        {
            int status = GetStatus();
            if (status < 0) return status;

            return (status >> 7) & 0x3;
        }

        public int GetJumpers()
        {
            int status = GetStatus();

            return (status >> 12) & 0xf;
        }

        /// <summary>
        /// RevB means jumper bit 0 is clear and version 1.9 or later; master/slave support needs
        /// 2.3 and HS idle 2.2 on the same jumper setting. With jumper bit 0 set, HS idle needs
        /// 4.1.
        /// </summary>
        public bool IsRevB()
        {
            lock (m_comm)
            {
                double probeVersion = 0.0;
                if (GetInstVersion(ref probeVersion) < 0)
                    return false;

                int jumpers = GetJumpers();

                if ((jumpers & 0x1) == 0 && probeVersion >= 1.9)
                    return true;

                return false;
            }
        }

        public bool HWSupportsMasterSlave()
        {
            lock (m_comm)
            {
                double probeVersion = 0.0;
                if (GetInstVersion(ref probeVersion) < 0)
                    return false;

                int jumpers = GetJumpers();

                if ((jumpers & 0x1) == 0 && probeVersion >= 2.3)
                    return true;

                return false;
            }
        }

        public bool IsHSIdleSupport()
        {
            lock (m_comm)
            {
                double probeVersion = 0.0;
                if (GetInstVersion(ref probeVersion) < 0)
                    return false;

                int jumpers = GetJumpers();

                if ((jumpers & 0x1) == 0 && probeVersion >= 2.2)
                    return true;
                else if ((jumpers & 0x1) != 0 && probeVersion >= 4.1)   // HS idle support only for 25 GBps from v4.1 onwards. Depends on slave/master since not yet coded in firmware
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Only replication values from the same table as GetBitRateRepl are accepted; the value
        /// goes in the 8-bit field at bit 0 of register 66, and m_hsRepl is updated only on
        /// success.
        /// </summary>
        public int SetHSRepl(int hsRepl)
        {
            int[] validRepl = new int[] { 1, 2, 4, 8, 16, 24, 48, MAX_BIT_RATE_REPL };

            if (!validRepl.Contains(hsRepl))
                return -108;

            lock (m_comm)
            {
                int err = m_comm.SetRegField(66, hsRepl, 0, 8);
                if (err < 0)
                    return err;

                m_hsRepl = hsRepl;
                return 0;
            }
        }

        public int GetInstVersion(ref double version)
        {
            lock (m_comm)
            {
                int intVal = 0;
                int err = m_comm.GetReg(129, ref intVal);
                if (err < 0) return err;

                // Splits the register into tens above bit 4 and a low nibble: 0x23 gives 23, i.e.
                // version 2.3.
                version = (float)(10 * (intVal >> 4) + (intVal & 15)) / 10.0;
                return 0;
            }
        }

        public int CheckUserHSBitRate(double HSBitRate, ref double clippedVal)
        {
            // The clipped value is reported even though the range check below still fails for
            // out-of-range input.
            clippedVal = BelriTia.Util.ClipVal(MIN_BIT_RATE, MAX_USER_BIT_RATE, HSBitRate);
            return CheckUserHSBitRate(HSBitRate);
        }

        public int CheckUserHSBitRate(double HSBitRate)
        {
            if (HSBitRate > MAX_USER_BIT_RATE || HSBitRate < MIN_BIT_RATE)
            {
                string minRateStr = (MIN_BIT_RATE / 1e+6).ToString("F1");
                string maxRateStr = ((MAX_USER_BIT_RATE * 1e-6).ToString("F1"));

                return ERR.RErr(-169, String.Format("Error: HS bit rate out-of-range.  Valid range is from {0} to {1} Mbps", minRateStr, maxRateStr));
            }
            return 0;
        }

        // exports the bit rate to hsRepl
        public int SetBitRate(double userBitRate, ref int hsRepl)
        {
            // Programs the clock for a user bit rate and reports the replication used. It chooses
            // a VCO table entry, writes a phase increment to register 74 and a VCO select to
            // register 60, and waits 100 ms. It then records the serial and HS bit rates and
            // confirms lock and a serializer clock within 2%. For 1 Gbps, hsRepl is 4 and the
            // target is 4000 MHz.
            int err;
            int phaseSel = 0;
            double VCOFreqHz = 0.0;
            double refClkFreqMHz = 19.0;

            err = CheckUserHSBitRate(userBitRate);
            if (err < 0) return err;

            hsRepl = GetBitRateRepl(userBitRate);

            double desiredSerialUIFreq = (userBitRate * hsRepl) * 1.0e-6;     // in MHz

            double[] vcoParamValues = { 3.0e+3, 3.3e+3, 3.6e+3, 3.9e+3, 4.2e+3, 4.5e+3, 4.8e+3, 5.1e+3, 5.4e+3, 5.7e+3, 6.0e+3, 10.0e+3 };          // Freq
            int[] ndivOptions =       {  32,    32,    32,    40,    40,    40,    40,    50,    50,    50,    50,    50,    50};         // ndiv
            double loopDiv = 133;

            phaseSel = 1;
            double initialVCOFreqVal = 1;
            double err_i = 1;
            int vcoInx = 0;
            double[] relfix0 = new double[vcoParamValues.Length];

            // The last table entry is never tried. An entry qualifies when relfix0, which reduces
            // to desired / (ndiv × 133), is below 1; among those, the one with the smallest |1 −
            // desired/VCO| wins, and that error must be below 1. At 4000 MHz, entry 3 (3900, ndiv
            // 40) wins with error 0.026 and relfix0 0.752.
            for (int i = 0; i < vcoParamValues.Length - 1; i++)
            {
                VCOFreqHz = vcoParamValues[i];
                double clkFreqHz1 = VCOFreqHz / ndivOptions[i] / loopDiv;
                double relFix0 = desiredSerialUIFreq / VCOFreqHz;
                relfix0[i] = relFix0 * clkFreqHz1;
                err_i = Math.Abs(1.0 - relFix0);
                if (relfix0[i] < 1 && err_i < initialVCOFreqVal)
                {
                    vcoInx = i;
                    initialVCOFreqVal = err_i;
                }
            }

            // Entry 9 is never used; it is replaced by entry 10.
            if (vcoInx == 9) vcoInx = 10;

            double outVal = refClkFreqMHz / 200 * (4 * 1024 * 1024 * 1024.0);
            
            lock (m_comm)
            {
                // The increment is relfix0 scaled by 19/200 × 2^32, about 4.08e8, so 0.752 gives
                // about 3.07e8.
                int phAdjVal = (int)(relfix0[vcoInx] * outVal + 0.5);

                err = m_comm.SetReg(74, phAdjVal);
                if (err < 0) return err;

                // toggle write out of ph div register
                err = m_comm.ToggleReg(4, 0x40);
                if (err < 0) return err;

                // adjust ser_ctrl bits
                err = SetHSRepl(hsRepl); if (err < 0) return err;

                int regVal = vcoInx | phaseSel << 4;
                err = m_comm.SetReg(60, regVal); if (err < 0) return err;

                err = m_comm.ToggleReg(60, 0x100); if (err < 0) return err;
                BelriTia.Util.Sleep(100);

                // The recorded rates come from the requested frequency, not the measured one; the
                // measurement below only checks them.
                m_serialBitRate = (desiredSerialUIFreq * 1e+6);
                m_hsBitRate = m_serialBitRate / hsRepl;

                // The same 6 Gbps threshold chooses the lane delay step in LaneDlyIncr.
                bool precision = (m_hsBitRate < DLY_THRESH_FREQ);
                m_comm.SetOrClearRegField(65, 0x4000, precision);

                m_comm.ToggleReg(60, 0x800);
            }

            double[] out_freqs;
            uint[] cnts;
            err = MeasClkFreqs(out out_freqs, out cnts);
            if (err < 0) return err;
            
            if (!HSClkLocked())
                return ERR.RErr(-166, "Error: can't lock transmit serializers.");

            string errMsg = "";
            if (!CheckSerClk(out_freqs, ref errMsg))
                return ERR.RErr(-1, errMsg);

            return 0;
        }

        /// <summary>
        /// Changes the rate safely: it forces the host pattern to LP-11 and stops the generator,
        /// holds LP-11 while the clock changes, reapplies the trigger width for the new serial
        /// rate, resets the pipeline and releases the force. It leaves the generator stopped for
        /// the caller to restart with RunPG.
        /// </summary>
        public int ChangeBitRate(double bitRate)
        {
            int err;
            int hsRepl = 0;

            // set the symbols to all LP-11
            err = SetLPHostPatternToAllLP11(false, true);
            if (err < 0) return err;

            err = StopPG();
            if (err < 0) return err;

            err = ForceAllLP11(true);
            if (err < 0) return err;

            err = SetBitRate(bitRate, ref hsRepl);
            if (err < 0) return err;

            err = SetTrigPulseWidth(m_trigPulseWidth);      // Reset the internal width as it is based off the serial clock - Only needed for the series card trigger
            if (err < 0) return err;

            lock (m_comm)
            {
                err = m_comm.ToggleReg(65, 0x40000000);
                if (err < 0) return err;

                err = m_comm.ToggleReg(65, 0x40000);
                if (err < 0) return err;
            }

            ResetFlopClkPipeline(false);

            err = ForceAllLP11(false);      // this toggles the FIFO and has dependency on the serializers being locked.
            if (err < 0) return err;

            //restart PG.  Sets register bit only, PG stopped above and will be restarted by user (RunPG())
            err = ForceResetPattern(false);

            if (err < 0) return err;

            return 0;
        }

        public bool CheckSerClk(double[] freqs, ref string errMsg)      // returns true if no errors
        {
            if (IsOffline()) return true;           // not checked for offline

            double relPercentEpsilon = 0.02;        // should be within 2%

            // Counter 1 must lie within 2% of the serial rate divided by 32: 4 Gbps expects 125
            // MHz and accepts 122.5–127.5 MHz.
            double targetClkMHz = m_serialBitRate / 32.0 * 1e-6;          // 32 serializers
            double relativeError = Math.Abs((freqs[1] - targetClkMHz) / targetClkMHz);

            errMsg = "";
            if (relativeError > relPercentEpsilon)
            {
                errMsg = String.Format("Unexpected output clock frequency {0}. Expected {1} MHz", freqs[1].ToString("F2"), targetClkMHz);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mode 0 only arms the capture, mode 2 only uploads it, and mode 1 arms, waits 100 ms and
        /// uploads; any other mode does nothing and leaves captFifo null.
        /// </summary>
        public int ProcCapt(int captSel, int mode, int trigSel, int trigCnt, out uint[] captFifo)
        {
            captFifo = null;

            if (mode == 0 || mode == 1)
                EnableProcCaptFifo(true, captSel, trigSel, trigCnt);

            if (mode == 1)
                BelriTia.Util.Sleep(100);

            if (mode == 1 || mode == 2)
                UploadProcCaptFifo(out captFifo);

            return 0;
        }

        /// <summary>
        /// Packs the trigger select (2 bits at bit 4), capture select (4 bits at bit 8) and trigger
        /// count (16 bits at bit 16), toggles bit 0x1 to load them, and then sets or clears enable
        /// bit 0x2. Disabling only clears bit 0x2.
        /// </summary>
        public int EnableProcCaptFifo(bool enable, int captSel, int trigSel, int trigCnt)
        {
            // not checked for offline

            lock (m_comm)
            {
                int err;

                if (enable)
                {
                    int val = (trigSel & 0x3) << 4;           // trigSel
                    val |= (captSel & 0xf) << 8;              // captureSel
                    val |= (trigCnt & 0xffff) << 16;          // triger num 		

                    err = m_comm.SetReg(71, val); if (err < 0) return err;

                    err = m_comm.ToggleReg(71, 0x1); if (err < 0) return err;       // clkSel = 1
                }

                err = m_comm.SetOrClearRegField(71, 0x2, enable); // clkSel = 0
                return err;
            }
        }

        /// <summary>
        /// Reads 259 entries of 10 words each from registers 140–149, popping with bit 0x4 while
        /// bit 0x8 is held. Errors inside the loop are not checked.
        /// </summary>
        public int UploadProcCaptFifo(out uint[] captFifo)
        {
            // not checked for offline

            lock (m_comm)
            {
                int err;
                int captFifoCnt = 0;

                captFifo = new uint[10 * 259];

                err = m_comm.SetOrClearRegField(71, 0x2, false);         // clkSel still zero
                if (err < 0) return err;

                m_comm.OrReg(71, 0x8);

                for (int i = 0; i < 259; i++)
                {
                    for (int j = 0; j < 10; j++)
                        m_comm.GetReg(140 + j, ref captFifo[captFifoCnt++]);

                    m_comm.ToggleReg(71, 0x4); //pop the reg 
                }

                m_comm.AndNotReg(71, 0x8); //enable data and cmd

                return 0;
            }
        }   //UploadProcCaptFifo

        // Setup and start the cross recover FIFO (in offline mode)
        public int EnableCrossRecvFifo(int dly0, int dly1)     // LP units
        {
            // Writes only the two 6-bit delays to register 85, so the fields WriteSyncCtlFields
            // keeps from bit 16 upward are written as 0.
            lock (m_comm)
            {
                int err;
                int val = (dly0 & 0x3f) | ((dly1 & 0x3f) << 8);

                err = m_comm.SetReg(85, val); if (err < 0) return err;
                err = m_comm.ToggleReg(84, 0x8); if (err < 0) return err;        // sets cycle counter to start. CSR, width parsing, and comparisons happen on the next cycle
                err = m_comm.OrReg(84, 0x4);       // Not checked for offline
                return err;
            }
        }

        // Upload the cross receiver FIFO (the user "reads out" the cross capture or CSR recovered data)
        public int UploadCrossRecvFifo(out ulong[] crossRecvFifo)
        {
            // Stops the FIFO, selects it with bit 0x20, and reads the count from the low 10 bits
            // of register 142; when bit 31 is set (overflow), it reads the full depth of 128. Each
            // entry joins two 32-bit reads, high word first in the result, and bit 0x10 pops it.
            crossRecvFifo = new ulong[0];

            lock (m_comm)
            {
                int err;
                int cntDat = 0;

                err = m_comm.SetOrClearRegField(84, 0x4, false);      // disable
                if (err < 0) return err;

                err = m_comm.OrReg(84, 0x20);          // select UIMA/UIPR fifo
                if (err < 0) return err;

                err = m_comm.GetReg(142, ref cntDat);         // Get the count from the FIFO
                if (err < 0) return err;

                int fifoCnt = cntDat & 0x3ff;            // 10 bits are count

                if ((cntDat & int.MinValue) != 0)               // -ve (overflow)
                    fifoCnt = 128;                              // DEPTH=128

                crossRecvFifo = new ulong[fifoCnt];

                for (int i = 0; i < fifoCnt; i++)
                {
                    uint lsbw = 0;
                    uint msbw = 0;

                    err = m_comm.GetReg(140, ref lsbw);               // same reg that extended recover FIFO uses, but FIFO was enabled differently.
                    if (err < 0) return err;

                    err = m_comm.GetReg(141, ref msbw);               // same reg that extended recover FIFO uses, but FIFO was enabled differently.
                    if (err < 0) return err;

                    crossRecvFifo[i] = (ulong)msbw << 32 | (ulong)lsbw;

                    err = m_comm.ToggleReg(84, 0x10);        // pop the FIFO
                    if (err < 0) return err;
                }

                err = m_comm.AndNotReg(84, 0x20);    // switch back to standard reg (will be disabled) for "finally"
                return err;
            }
        }

        // exports  hsBitRate in Mb/s
        public int MeasHSBitRate(ref double hsBitRate)
        {
            // Returns 0 without measuring when the clock is not locked. Otherwise counter 1 × 32 ÷
            // m_hsRepl gives the rate in the same MHz units as MeasClkFreqs.
            hsBitRate = 0;

            if (!HSClkLocked())
                return 0;

            double[] freqs;
            uint[] cnts;

            int err = MeasClkFreqs(out freqs, out cnts);
            if (err < 0) return err;

            double outFreq = freqs[1];        // clock that we are supposedly set to.
            double expectedBitRate = outFreq * 32;      // should be bit rate of 32 serilizers

            hsBitRate = expectedBitRate / m_hsRepl;

            return 0;
        }

        // exports freq in MHz for each clk meas. counter
        public int MeasClkFreqs(out double[] freqs, out uint[] cnts)
        {
            // Gates all counters for 5 ms, reads each of the 16 counters through the select field
            // at bits 5–8 of register 53, and scales each count against counter 0. The finally
            // block writes 0 to register 53 even after an early return.
            int err;
            int nFreqs = 16;
            cnts = new uint[nFreqs];
            freqs = new double[nFreqs];

            lock (m_comm)
            {
                try                 // always clear the measurement register
                {
                    bool isRev3 = false;
                    int rateTime = 5;              // 5 ms

                    err = m_comm.SetReg(53, isRev3 ? 4 : 0); if (err < 0) return err;        // Reset

                    err = m_comm.ToggleReg(53, 2); if (err < 0) return err;                   // Toggle request clk

                    err = m_comm.OrReg(53, 1); if (err < 0) return err;

                    Thread.Sleep(rateTime);

                    err = m_comm.AndNotReg(53, 1);
                    if (err < 0) return err;

                    err = m_comm.SetReg(53, 8);       // default CORE_CLK sel

                    for (uint i = 0; i < nFreqs; i++)
                    {
                        err = m_comm.SetRegField(53, i, 5, 4);             // width of field is [8:5]
                        err = m_comm.GetReg(140, ref cnts[i]); if (err < 0) return err;
                    }

                    for (int i = 0; i < nFreqs; i++)
                    {
                        // The 0.0001 is required so that we can have 2 decimal places after the divide by 1000
                        freqs[i] = 40000000.0 * cnts[i] / (1 + cnts[0]);
                        freqs[i] = ((int)(freqs[i] * .0001)) / 100.0;                             // it's in MHZ now
                    }
                }
                finally
                {
                    m_comm.SetReg(53, 0);
                }
            }

            return 0;
        }
    }
}
