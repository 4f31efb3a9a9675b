/*
 * Holds one video timing: pixel counts per line and line counts per frame for the sync, back
 * porch, front porch and active regions, plus rate values and DSI, 3D, calibration and
 * dual-interface options. UpdateTiming or UpdateTimingDelinkOpt rebuilds the totals and then
 * derives pixel clock, frame rate, line time and HS bit rate from whichever one baseParamInx marks
 * as given, so totals and rates only agree after one of them has run. IsEqual compares two timings
 * either field by field or by blanking sums. A two-entry argument list keeps the virtual channel
 * at index 0 and the word count at index 1; both constructors build it in that order and the
 * accessors read it by position.
 */
using System;
using System.Runtime.Serialization;

namespace DPhyGen
{
    /// <summary>
    /// Fields marked OptionalField may be absent from data saved before they existed; loading such
    /// data still succeeds, and the absent field keeps its type default rather than the initializer
    /// shown here.
    /// </summary>
    [Serializable]
    public class FrameTiming
    {
        /// <summary>
        /// Static form of the instance SplitImageMode, so a raw mode value can be tested without a
        /// FrameTiming; only values 2 and 3 count as split.
        /// </summary>
        static public bool SplitImageMode(int dualInterfaceMode)
        {
            return dualInterfaceMode == DUAL_IF_MODE_LEFT_RIGHT_IMAGE || dualInterfaceMode == DUAL_IF_MODE_EVEN_ODD_PIXEL;
        }

        /// <summary>
        /// Vertical counts in lines; VTotalLines is overwritten with the sum of sync, back porch,
        /// front porch and active lines whenever UpdateTimingDelinkOpt runs.
        /// </summary>
        public int VSyncLines;
        public int VBackPorchLines;
        public int VFrontPorchLines;
        public int VActiveLines;
        public int VTotalLines;

        /// <summary>
        /// Horizontal counts in pixels; HTotalPix is likewise rebuilt as the sum of the other four.
        /// </summary>
        public int HSyncPix;
        public int HBackPorchPix;
        public int HFrontPorchPix;
        public int HActivePix;
        public int HTotalPix;

        /// <summary>
        /// Only the rate named by baseParamInx is treated as input; UpdateTimingDelinkOpt
        /// recomputes the others from it and the totals.
        /// </summary>
        public double  frameRate;
        public double  pixClk;
        public double  lineTime;
        public bool burstMode;
        public string name;
        public bool useSyncPulses = true;
        public bool useLSLE = true;

        public bool frameIncr = true;
        public bool lineIncr = true;

        [OptionalField(VersionAdded = 2)]
        public int HSyncBlankMode;
        [OptionalField(VersionAdded = 2)]
        public int HBPBlankMode;
        [OptionalField(VersionAdded = 2)]
        public int HFPBlankMode;
        [OptionalField(VersionAdded = 3)]
        public int VBlankMode;

        [OptionalField(VersionAdded = 4)]
        public bool topFieldFirst;
        [OptionalField(VersionAdded = 5)]
        public int dupFrameCnt = 1;

        [OptionalField(VersionAdded = 6)]
        public bool turnClkOnOffDuringLP11 = true;

        [OptionalField(VersionAdded = 7)]
        public bool enable3D;
        [OptionalField(VersionAdded = 7)]
        public int stream3DMode;
        [OptionalField(VersionAdded = 7)]
        public int displayOrientation;
        [OptionalField(VersionAdded = 7)]
        public int LROrder;
        [OptionalField(VersionAdded = 7)]
        public bool VSync3D;
        [OptionalField(VersionAdded = 7)]
        public int format3D;
        [OptionalField(VersionAdded = 7)]
        public int interFrameVAct;

        [OptionalField(VersionAdded = 8)]
        public bool discardDuringInsert = true;

        /// <summary>
        /// One of the BASE_PARAM_ constants; it picks which rate is given and which rate IsEqual
        /// compares.
        /// </summary>
        [OptionalField(VersionAdded = 9)]
        public int baseParamInx;

        [OptionalField(VersionAdded = 10)]
        public bool frameStepOnExtEvt;

        [OptionalField(VersionAdded = 11)]
        public int frameDupCnt = 1;

        [OptionalField(VersionAdded = 12)]
        public double HSBitRate;

        [OptionalField(VersionAdded =13)]
        public int subLinkImageMode;
            public const int SUBLINK_IMAGE_CLONE = 0;
            public const int SUBLINK_PIXEL_INTERLEAVE = 1;
            public const int SUBLINK_LINE_SEGMENT = 2;

            public const int AUTO_BLANK_MODE = 0;
            public const int LP11_BLANK_MODE = 1;
            public const int HS_BLANK_MODE  = 2;

        [OptionalField(VersionAdded = 14)]
        public int skewCalUI = 1024;
        [OptionalField(VersionAdded = 14)]
        public bool enableSkewCal;
        [OptionalField(VersionAdded = 15)]
        public bool continuous = true;

        /// <summary>
        /// Values for baseParamInx; the matching branches in UpdateTimingDelinkOpt treat lineTime,
        /// pixClk, frameRate or HSBitRate as the input.
        /// </summary>
        public const int BASE_PARAM_LINE_TIME = 0;
        public const int BASE_PARAM_PIX_CLK = 1;
        public const int BASE_PARAM_FRAME_RATE = 2;
        public const int BASE_PARAM_HS_BIT_RATE = 3;

        [OptionalField(VersionAdded = 17)]
        public int altCalUI = 1024;
        [OptionalField(VersionAdded = 17)]
        public bool enableAltCal;

        [OptionalField(VersionAdded = 16)]
        public int dualInterfaceMode;
        public const int DUAL_IF_MODE_CLONE_IMAGE = 0;
        public const int DUAL_IF_MODE_DUAL_IMAGE = 1;
        public const int DUAL_IF_MODE_LEFT_RIGHT_IMAGE = 2;
        public const int DUAL_IF_MODE_EVEN_ODD_PIXEL = 3;

        [NonSerialized]
        public ArgList argList = new ArgList();

        /// <summary>
        /// Returns false at the first difference. With DSIStandard the porch and sync values must
        /// match one by one along with DSI-only flags and 3D settings; without it only the blanking
        /// sums and the non-DSI flags must match. name, frameRate and lineTime are not compared
        /// directly; pixClk or HSBitRate stands for the rate.
        /// </summary>
        public bool IsEqual(FrameTiming timing, bool DSIStandard)
        {
            if (DSIStandard)
            {
                if (timing.VSyncLines != VSyncLines)
                    return false;
                if (timing.VBackPorchLines != VBackPorchLines)
                    return false;
                if (timing.VFrontPorchLines != VFrontPorchLines)
                    return false;
            }
            else
            {
                // Loose mode accepts any split of the vertical blanking with the same sum, e.g.
                // 5+20+5 equals 10+10+10.
                if (
                    timing.VSyncLines + timing.VBackPorchLines + timing.VFrontPorchLines
                    != VSyncLines + VBackPorchLines + VFrontPorchLines)
                    return false;
            }
            if (timing.VActiveLines != VActiveLines)
                return false;
            if (timing.VTotalLines != VTotalLines)
                return false;
            if (DSIStandard)
            {
                if (timing.HSyncPix != HSyncPix)
                    return false;
                if (timing.HBackPorchPix != HBackPorchPix)
                    return false;
                if (timing.HFrontPorchPix != HFrontPorchPix)
                    return false;
            }
            else
            {
                if (timing.HSyncPix + timing.HBackPorchPix + timing.HFrontPorchPix
                   != HSyncPix + HBackPorchPix + HFrontPorchPix)
                    return false;
            }
            if (timing.HActivePix != HActivePix)
                return false;
            if (timing.HTotalPix != HTotalPix)
                return false;

            if (timing.continuous != continuous)
                return false;

            // baseParamInx must match first, so the branch below can read it from either object
            // when it picks which rate to compare.
            if (timing.baseParamInx != this.baseParamInx)
                return false;

            // An HS-bit-rate timing is compared on HSBitRate; every other base is compared on
            // pixClk, with tolerance argument 15 passed to BelriTia.Util.IsEqual.
            if (timing.baseParamInx == BASE_PARAM_HS_BIT_RATE )
            {
                if (!BelriTia.Util.IsEqual(timing.HSBitRate, HSBitRate, 15))
                    return false;
            }
            else if (!BelriTia.Util.IsEqual(timing.pixClk,pixClk,15))
                return false;


            if (DSIStandard)
            {
                if (timing.burstMode != burstMode)
                    return false;
              
                   if (timing.useSyncPulses != useSyncPulses)
                    return false;

                if (timing.HBPBlankMode != HBPBlankMode)
                    return false;

                if (timing.HFPBlankMode != HFPBlankMode)
                    return false;

                if (timing.enable3D != enable3D)
                    return false;

                // The 3D sub-settings count only when 3D is on; enable3D already matched, so two
                // timings with 3D off but different 3D fields still compare equal.
                if (enable3D)
                {
                    if (timing.stream3DMode != stream3DMode)
                        return false;

                    if (timing.displayOrientation != displayOrientation)
                        return false;

                    if (timing.LROrder != LROrder)
                        return false;

                    if (timing.VSync3D != VSync3D)
                        return false;

                    if (timing.format3D != format3D)
                        return false;

                    if (timing.interFrameVAct != interFrameVAct)
                        return false;
                }
            }
            else
            {
                // These frame and line flags are compared only in non-DSI mode; the checks after
                // this block apply in both modes.
                if (timing.useLSLE != useLSLE)
                    return false;

                if (timing.frameIncr != frameIncr)
                    return false;

                if (timing.lineIncr != lineIncr)
                    return false;
            }

            if (timing.turnClkOnOffDuringLP11 != turnClkOnOffDuringLP11)
                return false;

            if (timing.HSyncBlankMode != HSyncBlankMode)
                return false;

            if (timing.VBlankMode != VBlankMode)
                return false;

            if (timing.topFieldFirst != topFieldFirst)
                return false;

            if (timing.frameStepOnExtEvt != frameStepOnExtEvt)
                return false;

             if (timing.frameDupCnt != frameDupCnt)
                 return false;

            if (timing.skewCalUI != skewCalUI )
                return false;
            if (timing.enableSkewCal != enableSkewCal)
                return false;

            if (timing.altCalUI != altCalUI      )
                return false;
            if (timing.enableAltCal != enableAltCal)
                return false;

            if (timing.dualInterfaceMode != dualInterfaceMode)
                return false;

            return true;
        }

        /// <summary>
        /// Creates the VC entry at index 0 and the WordCount[15:0] entry at index 1, both "0"; the
        /// Get and Set accessors depend on this order.
        /// </summary>
        public FrameTiming()
        {
            this.argList.Clear();
            Arg vc = new Arg();
            vc.m_name = "VC";
            vc.m_value = "0";
            this.argList.Add(vc);

            Arg wc = new Arg();
            wc.m_name = "WordCount[15:0]";
            wc.m_value = "0";
            this.argList.Add(wc);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Builds a new argument list with new Arg objects, so later SetVirtChan or SetWordCount
        /// calls on the copy leave the source unchanged. A non-null source list must hold at least
        /// two entries, or the indexing throws.
        /// </summary>
        public FrameTiming(FrameTiming src)
        {
            this.argList.Clear();
            Arg vc = new Arg();
            vc.m_name = "VC";
            if (src.argList != null)
                vc.m_value = src.argList[0].m_value;
            else
                vc.m_value = "0";
            this.argList.Add(vc);

            Arg wc = new Arg();
            wc.m_name = "WordCount[15:0]";
            if (src.argList != null)
                wc.m_value = src.argList[1].m_value;
            else
                wc.m_value = "0";
            this.argList.Add(wc);
            // Plain field-by-field copy; derived totals and rates are taken as stored, not
            // recomputed.
            VSyncLines = src.VSyncLines;
            VBackPorchLines = src.VBackPorchLines;
            VFrontPorchLines = src.VFrontPorchLines;
            VActiveLines = src.VActiveLines;
            VTotalLines = src.VTotalLines;
            HSyncPix = src.HSyncPix;
            HBackPorchPix = src.HBackPorchPix;
            HFrontPorchPix = src.HFrontPorchPix;
            HActivePix = src.HActivePix;
            HTotalPix = src.HTotalPix;
            HSyncBlankMode = src.HSyncBlankMode;
            HBPBlankMode = src.HBPBlankMode;
            HFPBlankMode = src.HFPBlankMode;
            VBlankMode = src.VBlankMode;
            name = src.name;

            frameRate = src.frameRate;
            pixClk = src.pixClk;
            lineTime = src.lineTime;
            HSBitRate = src.HSBitRate;
            continuous = src.continuous;
            burstMode = src.burstMode;
            useSyncPulses = src.useSyncPulses;
            useLSLE = src.useLSLE;
            frameIncr = src.frameIncr;
            lineIncr = src.lineIncr;
            topFieldFirst = src.topFieldFirst;
            turnClkOnOffDuringLP11 = src.turnClkOnOffDuringLP11;
            frameStepOnExtEvt = src.frameStepOnExtEvt;
            frameDupCnt = src.frameDupCnt;
            baseParamInx = src.baseParamInx;
            enable3D = src.enable3D;
            stream3DMode = src.stream3DMode;
            displayOrientation = src.displayOrientation;
            LROrder = src.LROrder;
            VSync3D = src.VSync3D;
            format3D = src.format3D;
            interFrameVAct = src.interFrameVAct;
            subLinkImageMode = src.subLinkImageMode;
            skewCalUI = src.skewCalUI;
            enableSkewCal = src.enableSkewCal;
            altCalUI = src.altCalUI;
            enableAltCal = src.enableAltCal;
            dualInterfaceMode = src.dualInterfaceMode;
        }

        public void SetVirtChan(int chan)
        {
            // Stores the channel as text in entry 0; GetVirtChan parses it back.
            argList[0].m_value = chan.ToString();
        }

        public int GetVirtChan()
        {
            // Convert.ToInt32 throws if the stored text is not an integer.
            return Convert.ToInt32(argList[0].m_value);
        }

        public void SetWordCount(int wordCount)
        {
            argList[1].m_value = wordCount.ToString();
        }

        public int GetWordCount()
        {
            return Convert.ToInt32(argList[1].m_value);
        }

        /// <summary>
        /// Inverse of ComputeHSBitRateFromTiming: divides the bit rate by the UI count per pixel to
        /// get the pixel clock. HTotalPix should be nonzero, or the division gives a non-finite
        /// result.
        /// </summary>
        public double ComputePixClkFromHSBitRate(double bytesPerPixel, double hsBitRate, int activeLaneCnt )
        {

            // The line's byte count is rounded to the nearest integer before DPhyData.UIInPktCeil
            // turns it into a UI count for activeLaneCnt lanes; that count is then spread over
            // HTotalPix. E.g. 333 pixels at 1.5 bytes per pixel gives 499.5, which becomes 500
            // bytes.
            double dsiUIPerPixel = (double)DPhyData.UIInPktCeil((int)(HTotalPix * bytesPerPixel+0.5), activeLaneCnt) / (double)HTotalPix;


            double calcPixClk= hsBitRate / dsiUIPerPixel;

            return calcPixClk;
        }

        /// <summary>
        /// Derives the HS bit rate as pixClk times UI per pixel, using the same per-line UI count
        /// as ComputePixClkFromHSBitRate. A zero bytesPerPixel is treated as 3.
        /// </summary>
        public double ComputeHSBitRateFromTiming(double bytesPerPixel, int activeLaneCnt)
        {

            // When the HS bit rate is itself the given value it is returned unchanged, so
            // UpdateTimingDelinkOpt writes back the same number.
            if (baseParamInx == BASE_PARAM_HS_BIT_RATE)
                return HSBitRate;

            if (bytesPerPixel == 0)
                bytesPerPixel = 3;

			double dsiUIPerPixel = (double)DPhyData.UIInPktCeil( (int)(HTotalPix * bytesPerPixel+0.5), activeLaneCnt) / (double)HTotalPix;

           double calcedBitRate= pixClk * dsiUIPerPixel;

            return calcedBitRate;
        }

        /// <summary>
        /// In DSI burst mode the HS bit rate is decoupled from the pixel timing, so it is neither
        /// derived nor used to derive the other rates.
        /// </summary>
        public void UpdateTiming(bool isDSI, double bytesPerPix, int activeLaneCnt)
        {
            bool delinkHSBitRate = isDSI && burstMode == true;

            UpdateTimingDelinkOpt(delinkHSBitRate, bytesPerPix,  activeLaneCnt); 
        }

        /// <summary>
        /// Callers must set the component counts and the value named by baseParamInx first. A zero
        /// lineTime, pixClk or total gives infinite or NaN results rather than an exception.
        /// </summary>
        public void UpdateTimingDelinkOpt(bool delinkHSBitRate, double bytesPerPix, int activeLaneCnt)
        {
            HTotalPix = HSyncPix + HActivePix + HBackPorchPix + HFrontPorchPix;
            VTotalLines = VSyncLines + VActiveLines + VBackPorchLines + VFrontPorchLines;
            // With lineTime in seconds, HTotalPix 2200, VTotalLines 1125 and lineTime 1/67500 give
            // pixClk = 2200 * 67500 = 148.5e6 and frameRate = 148.5e6 / (2200 * 1125) = 60.
            if (baseParamInx == BASE_PARAM_LINE_TIME)
            {
                pixClk = (HTotalPix) / lineTime;
                frameRate = pixClk / (HTotalPix * VTotalLines);
            }
            else if (baseParamInx == BASE_PARAM_PIX_CLK)
            {
                frameRate = pixClk / (HTotalPix * VTotalLines);
                lineTime = (HTotalPix) / pixClk;
            }
            else if (baseParamInx == BASE_PARAM_FRAME_RATE)
            {
                pixClk = HTotalPix * VTotalLines * frameRate;
                lineTime = (HTotalPix) / pixClk;
             }
            else if (baseParamInx == BASE_PARAM_HS_BIT_RATE)
            {
                // When decoupled, an HS-bit-rate base leaves pixClk, frameRate and lineTime at
                // their previous values. Only the totals are refreshed.
                if (!delinkHSBitRate)
                {
                    if (bytesPerPix == 0)
                        bytesPerPix = 3;
                    pixClk = ComputePixClkFromHSBitRate(bytesPerPix, HSBitRate, activeLaneCnt);
                    frameRate = pixClk / (HTotalPix * VTotalLines);
                    lineTime = (HTotalPix) / pixClk;
                }
            }

            // For the other bases this replaces HSBitRate with the value derived from the new
            // pixClk. For an HS-bit-rate base it reassigns the same value.
            if (delinkHSBitRate == false)
            {
                HSBitRate = ComputeHSBitRateFromTiming(bytesPerPix, activeLaneCnt);
            }

        }

        public bool SplitImageMode()
        {
           return dualInterfaceMode == DUAL_IF_MODE_LEFT_RIGHT_IMAGE|| dualInterfaceMode == DUAL_IF_MODE_EVEN_ODD_PIXEL;
        }

        public bool LRMode()
        {
            return dualInterfaceMode == DUAL_IF_MODE_LEFT_RIGHT_IMAGE;
        }
        public bool EOMode()
        {
            return dualInterfaceMode == DUAL_IF_MODE_EVEN_ODD_PIXEL;
        }

        public bool Is3D()
        {
            return enable3D;
        }

        /// <summary>
        /// Packs stream3DMode into bits 0-1, format3D into bits 2-3, VSync3D into bit 4 and LROrder
        /// from bit 5 up, with LROrder unmasked. E.g. stream 2, format 1, VSync3D on, LROrder 1
        /// gives 2|4|16|32 = 54.
        /// </summary>
        public int Build3DParam()
        {
            return 0 | ((stream3DMode & 0x3)) | ((format3D & 0x3) << 2) | (VSync3D ? (1 << 4) : 0) | (LROrder << 5);
        }
        public bool IsDispPortrait()
        {
            return displayOrientation == 0;
        }
        public bool IsDispLandscape()
        {
            return displayOrientation == 1;
        }
        public bool IsStreamPortait()
        {
            return stream3DMode == 1;
        }
        public bool IsStreamLandscape()
        {
            return stream3DMode == 2;
        }

        /// <summary>
        /// True only when the display and stream orientations differ. A stream3DMode of 0 is
        /// neither portrait nor landscape, so it never counts as crossed.
        /// </summary>
        public bool IsCrossOrientation()
        {
            return (IsDispLandscape() && IsStreamPortait()) || (IsDispPortrait() && IsStreamLandscape());
        }

        public bool IsLeftEyeFirst()
        {
            return LROrder == 0;
        }
        public bool IsRightEyeFirst()
        {
            return LROrder == 1;
        }

        /// <summary>
        /// format3D values 0, 1 and 2 select line, frame or pixel interleaving of the left and
        /// right images, going by these predicates.
        /// </summary>
        public bool IsLRLineMode()
        {
            return format3D == 0;
        }
        public bool IsLRFrameMode()
        {
            return format3D == 1;
        }
        public bool IsLRPixelMode()
        {
            return format3D == 2;
        }
    }
}
