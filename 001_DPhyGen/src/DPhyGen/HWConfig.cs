using System;

namespace DPhyGen
{
    // Instrument voltage settings
    [Serializable]
    public class VoltUncalSettings
    {
        public bool[] uncalLane = new bool[5];          // lane to uncalibrate
        public int analogVoltDAC = 2048;                // analog voltage set point
        public int stepGainInx = 10;                    // the step gain index
        public int offsetVoltDAC = 2048;                // offset amp dac setting

        public VoltUncalSettings()
        {
        }

        public VoltUncalSettings(VoltUncalSettings settings)
        {
            // Copies exactly 5 lane flags, so the source array must hold at least 5 entries.
            Array.Copy(settings.uncalLane, uncalLane, 5);
            analogVoltDAC = settings.analogVoltDAC;
            stepGainInx = settings.stepGainInx;
            offsetVoltDAC = settings.offsetVoltDAC;
        }
    }

    // Class holding HW config options
    [Serializable]
    public class HWConfig
    {
        public double LPLowVoltage;         // LP0 level
        public double LPHighVoltage;        // LP1 level
        public double[] HSLowVoltages = new double[5];      // HS0 level
        public double[] HSHighVoltages = new double[5];     // HS1 level
        public double[] delays = new double[5];
        public double lp1ContThresh;
        public double lp0ContThresh;
        public double BTAWaitTimeout;
        public double BTAAckTimeout;
        public double ExtEvtTimeout;
        // new in version 2
        [System.Runtime.Serialization.OptionalField(VersionAdded = 2)]
        public int laneMap = 0x43210;
        // new in version 3
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool allHSCommon;     // use HSLowVoltages[0] and HSHighVoltages[0] for all HS
        /// <summary>
        /// Version-added attributes let older save files deserialize without these fields; the
        /// fields missing from them are repaired in OnDeserializedMethod.
        /// </summary>
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool autoSetClkDly = true;   // automatically sweep the clock lane delay 
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public double trigPulseWidth;  // length of the trigger pulse out
        // new in version 4
        [System.Runtime.Serialization.OptionalField(VersionAdded = 4)]
        public int preemphasis = 0;         // preemphasis code, 0 = none, 1-175 from PHY data sheet
        // new in version 5
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int subLinkCnt = 1;               // sublinks per lane
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int laneCnt = 1;                  // lanes per sublink
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int activeSubLink = 1;            // active sublink 1 or 2
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public int activeLinks = 0;              // active links, 0=master only, 1=slave only, 2=both
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public bool isSlave = false;             // this instance is the slave
        [System.Runtime.Serialization.OptionalField(VersionAdded = 5)]
        public bool linkToSlave = false;         // link to slave
        // new in version 6
        [System.Runtime.Serialization.OptionalField(VersionAdded = 6)]
        public bool masterSlaveSync = false;     // sync master and slave
        // new in version 7
        // used to record voltage uncalibrations
        [System.Runtime.Serialization.OptionalField(VersionAdded = 7)]
        public VoltUncalSettings voltUncalSettings = null;

        [System.Runtime.Serialization.OnDeserializing]
        private void Deserialize(System.Runtime.Serialization.StreamingContext context)
        {
            trigPulseWidth = 10.0e-6;   // files before version 3 hold no pulse width
        }

        /// <summary>
        /// Runs after loading, so any zero count from an older file becomes 1, and the master/slave
        /// flags are always cleared whatever the file holds.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized]
        private void OnDeserializedMethod(System.Runtime.Serialization.StreamingContext context)
        {
            // added for initial version 5 release. values coming from version 4 save
            //  file were garbage because the save files did not contain these values
            // at the same time, set master slave sync false because if it comes from
            //  an early file it will indicate that we need master slave sync when
            //  we really don't
            if (subLinkCnt == 0)
                subLinkCnt = 1;
            if (laneCnt == 0)
                laneCnt = 1;
            // A value of -1, set by the constructor to mean undefined, is kept; only 0 is
            // replaced.
            if (activeSubLink == 0)
                activeSubLink = 1;
            masterSlaveSync = false;
            isSlave = false;
        }

        public HWConfig()
        {
            LPLowVoltage = 0.0;
            LPHighVoltage = 1.2;
            for (int i = 0; i < 5; i++)
            {
                HSLowVoltages[i] = 0.0;
                HSHighVoltages[i] = 0.4;
                delays[i] = 0.0;
            }
            lp1ContThresh = 0.55;
            lp0ContThresh = 0.45;
            BTAWaitTimeout = 20e-6;
            BTAAckTimeout = 20e-6;
            ExtEvtTimeout = 1e-3;
            trigPulseWidth = 10.0e-6;
            // Each lane takes a 4-bit field; the default maps lane n to n, giving 0x43210.
            laneMap = (0x0 << 0) | (0x1 << 4) | (0x2 << 8) | (0x3 << 12) | (0x4 << 16);
            preemphasis = 0;
            allHSCommon = true;
            autoSetClkDly = true;
            laneCnt = 1;
            subLinkCnt = 1;
            activeLinks = 0;
            isSlave = false;
            activeSubLink = -1;   // undefined, the default is to use laneMap's lane 0
            linkToSlave = false;
            masterSlaveSync = false;
            voltUncalSettings = null;
        }

        /// <summary>
        /// Deep copies the per-lane arrays and voltUncalSettings, so changing the copy leaves the
        /// source alone. activeSubLink is not copied and keeps the constructor's -1.
        /// </summary>
        public HWConfig(HWConfig config)
        {
            LPLowVoltage = config.LPLowVoltage;
            LPHighVoltage = config.LPHighVoltage;

            for (int i = 0; i < 5; i++)
            {
                HSLowVoltages[i] = config.HSLowVoltages[i];
                HSHighVoltages[i] = config.HSHighVoltages[i];
                delays[i] = config.delays[i];
            }
            lp0ContThresh = config.lp0ContThresh;
            lp1ContThresh = config.lp1ContThresh;
            BTAWaitTimeout = config.BTAWaitTimeout;
            BTAAckTimeout = config.BTAAckTimeout;
            ExtEvtTimeout = config.ExtEvtTimeout;
            allHSCommon = config.allHSCommon;
            autoSetClkDly = config.autoSetClkDly;
            trigPulseWidth = config.trigPulseWidth;
            laneMap = config.laneMap;
            preemphasis = config.preemphasis;
            laneCnt = config.laneCnt;
            subLinkCnt = config.subLinkCnt;
            activeLinks = config.activeLinks;
            isSlave = config.isSlave;
            linkToSlave = config.linkToSlave;
            masterSlaveSync = config.masterSlaveSync;
            if (config.voltUncalSettings == null)
                voltUncalSettings = null;
            else
                voltUncalSettings = new VoltUncalSettings(config.voltUncalSettings);
        }

        /// <summary>
        /// Only one of these three checks can be true for a given activeLinks value; any other
        /// value makes all three false.
        /// </summary>
        public bool MasterOnly()
        {
            return activeLinks == (int)SLAVE_MODE.MASTER_ONLY;
        }

        public bool SlaveOnly()
        {
            return activeLinks == (int)SLAVE_MODE.SLAVE_ONLY;
        }

        public bool MasterSlave()
        {
            return activeLinks == (int)SLAVE_MODE.MASTER_N_SLAVE;
        }
    }
}
