/*
 * Holds system settings: lane count, bit and LP rates, active width and height, slave and
 * dual-interface mode, data format fields and a frame number.
 */
namespace DPhyGen
{
    //*************************************************************************
    /// <summary> Class encapsulating command sys state. </summary>
    //*************************************************************************
    public class FileCmdSysState
    {
        public int laneCnt;

        public double hsBitRate = 0;
        public double lpFreq;

        public int HActive = 0;
        public int VActive = 0;
        public bool isSlave = false;
        public int dualInterfaceMode = 0;

        public int cmdDataType;
        public int bayerFmt;
        public int RGBBitOrder;

        public int cmdFrameNum = 0;

        public FileCmdSysState ()
        {
           
        }

        /// <summary>
        /// Copies all eleven fields from state, so the new instance starts equal to it. Every field
        /// is a value type, so later changes to either object do not affect the other. A null state
        /// throws NullReferenceException.
        /// </summary>
        public FileCmdSysState(FileCmdSysState state)
        {
            this.laneCnt = state.laneCnt;

            this.hsBitRate = state.hsBitRate;
            this.lpFreq = state.lpFreq;

            this.HActive = state.HActive;
            this.VActive = state.VActive;
            this.isSlave = state.isSlave;
            this.dualInterfaceMode = state.dualInterfaceMode;

            this.cmdDataType = state.cmdDataType;
            this.bayerFmt = state.bayerFmt;
            this.RGBBitOrder = state.RGBBitOrder;

            this.cmdFrameNum = state.cmdFrameNum;
        }
    }

  }
