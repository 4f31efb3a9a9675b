using System;

namespace DPhyGen
{
    // EEPROM data for DPhyRFGen board.
    //      Holds calibration values for output amp voltage for each amp control value.
    internal class DPhyInstEEPROMData
    {
        public const int OUT_AMP_CAL_CNT = 15;

        public const int OUT_STEP_AMP_CAL_CNT = 13;
        //  first step amp cal point, starting at -2db
        public const int OUT_STEP_AMP_FIRST_GAIN_INX = 23;           
        public const int FIRST_GAIN_INX_DB = -2;

        // REV B has a coarse analog knob for step amp (6.73v/2^16) that can be used
        //  for large step amp values. When using this analog setting, any fine DAC
        //  setting is disabled.  It is used starting at a step amp gain index of 6 
        //  and above.
        public const int REF_STEP_AMP_CAL_INX = 6;
        public const int REF_STEP_AMP_CAL_GAIN_INX = 17;
        // Reference amp rail voltage. This is only used when placing
        // a data reference with Advanced Mode.
        // This voltage cannot be less than a logic 1
        public const int REF_STEP_AMP_ANALOG_DAC_SETTING = 2800;

        public int version = 1;
        // array per MIPI lane  (up to 5 lanes)
        public int[][] outVForDrvAmp = new int[5][];
        public int[][] drvOffCal = new int[5][];
        public int[] minDly = new int[5];
        public int[] maxDly = new int[5];
        public int[] calMinDly = new int[5];
        public int[] calMaxDly = new int[5];

        // added in version 4
        // array per MIPI lane
        public int[][] outVForStepAmp = new int[5][];

        /// <summary>
        /// First DAC code of the output amp calibration table, which differs between REV B and
        /// earlier boards.
        /// </summary>
        public static int OUT_AMP_CAL_FIRST_DAC_CODE(bool revB)
        {
            if (revB)
                return 2200;
            else
                return 2000;
        }

        public DPhyInstEEPROMData(bool revB)
        {
            Defaults(revB);
        }

        public void Defaults(bool revB)
        {
            for (int i = 0; i < 5; i++)
                Defaults(revB, i);
        }

        public void Defaults(bool revB, int lane)
        {
            // Step amp table is allocated for every board revision so CheckValid can index it, but
            // only REV B fills it with values.
            outVForStepAmp[lane] = new int[OUT_STEP_AMP_CAL_CNT];

            if (revB)
            {
                outVForDrvAmp[lane] = new int[] { 633, 614, 577, 530, 482, 429, 377, 325, 270, 213, 161, 107, 66, 35, 16 };
                drvOffCal[lane] = new int[] { -200, 0, 385, 0 };    // HS mV, LP mV 

                outVForStepAmp[lane] = new int[OUT_STEP_AMP_CAL_CNT];
                // Each point is 120 mV scaled by its dB gain, e.g. index 0 is -2 dB giving
                // 120*10^(-0.1) = 95 mV, and index 2 is 0 dB giving 120 mV.
                int baseMv = 120;
                // the 13 cal points in 1db steps
                for (int i = 0; i < DPhyInstEEPROMData.OUT_STEP_AMP_CAL_CNT; i++)
                    outVForStepAmp[lane][i] = (int)(baseMv * Math.Pow(10, (DPhyInstEEPROMData.FIRST_GAIN_INX_DB + i) / 20.0));
            }
            else
            {
                outVForDrvAmp[lane] = new int[] { 310, 308, 308, 298, 277, 254, 228, 200, 172, 144, 117, 89, 61, 37, 13 };
                drvOffCal[lane] = new int[] { 164, 592, -34, 398 };    // HS mV, LP mV 
            }

            minDly[lane] = 0;
            maxDly[lane] = 5000;
            // Must run after minDly and maxDly are set, since the calibrated delays are derived
            // from them across all lanes.
            DeriveCalDelays();
        }

        /// <summary>
        /// Returns 0 when every lane is valid, otherwise the first nonzero code found, scanning
        /// lanes 0 to 4.
        /// </summary>
        public int CheckValid(bool revB)
        {
            for (int i = 0; i < 5; i++)
            {
                int ret = CheckValid(revB, i);
                if (ret != 0)
                    return ret;
            }
            return 0;
        }

        // assumes cal between 1mv and 800mv are valid for API
        public int CheckValid(bool revB, int lane)
        {
            for (int i = 0; i < (DPhyInstEEPROMData.OUT_AMP_CAL_CNT); i++)
            {
                if (outVForDrvAmp[lane][i] < 1 || outVForDrvAmp[lane][i] > 800)
                    return -311;
            }

            if (revB)
            {
                // check step amp, values must not decrease
                for (int i = 0; i < DPhyInstEEPROMData.OUT_STEP_AMP_CAL_CNT - 2; i++)
                {
                    if (outVForStepAmp[lane][i] > outVForStepAmp[lane][i + 1])
                        return -311;
                }

                // On REV B, the first three offset entries must strictly increase; the default
                // -200, 0, 385 meets this.
                if (drvOffCal[lane][0] >= drvOffCal[lane][1])
                    return -311;
                if (drvOffCal[lane][1] >= drvOffCal[lane][2])
                    return -311;
            }
            else
            {
                // On other boards, entries 0/1 and 2/3 are two separate increasing pairs, each
                // kept within -200 to 1000 mV.
                if (drvOffCal[lane][0] >= drvOffCal[lane][1])
                    return -311;
                if (drvOffCal[lane][2] >= drvOffCal[lane][3])
                    return -311;

                for (int i = 0; i < 4; i++)
                {
                    if (drvOffCal[lane][i] < -200 || drvOffCal[lane][i] > 1000)
                        return -311;
                }
            }

            return CheckValidDly(revB, lane);
        }

        public int CheckValidDly(bool revB)
        {
            for (int i = 0; i < 5; i++)
            {
                int ret = CheckValidDly(revB, i);
                if (ret != 0)
                    return ret;
            }
            return 0;
        }

        public int CheckValidDly(bool revB, int lane)
        {
            if (minDly[lane] < -1000 || minDly[lane] > 1000)
                return -311;

            // A maximum delay outside 4000 to 6000 fails even if the minimum is in range; the
            // default is 5000.
            if (maxDly[lane] < 4000 || maxDly[lane] > 6000)
                return -311;

            return 0;
        }

        private const int MAX_PHY_CNT = 5;

        /// <summary>
        /// Shifts every lane by the largest minimum delay, so the latest lane gets a calibrated
        /// minimum of 0 and the others go negative. For example, minimums 0, 30, 10 with maximums
        /// of 5000 give calMinDly 0-30=-30, 0, -20 and calMaxDly 4970, 5000, 4980.
        /// </summary>
        public void DeriveCalDelays()
        {
            int skewMs = minDly[0];
            for (int i = 1; i < MAX_PHY_CNT; i++)
            {
                if (minDly[i] > skewMs)
                    skewMs = minDly[i];
            }

            for (int i = 0; i < MAX_PHY_CNT; i++)
            {
                calMinDly[i] = minDly[i] - skewMs;
                calMaxDly[i] = maxDly[i] - skewMs;
            }
        }
    }
}
