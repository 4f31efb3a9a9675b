/*
 * Carries one compressed DSC image: its 128-byte picture parameter set buffer, the chunk data with
 * its count, and scalar parameters describing the picture, slice and chunk geometry and the coding
 * options. The copy constructor deep-copies both byte arrays, so a copy can be changed without
 * touching the source. TrueBitsPerPixel gives the per-pixel rate, halved when native 4:2:2 or
 * 4:2:0 is set.
 */
using System;

namespace BelriTia
{
    [Serializable]
    public class DSCImage
    {
        public DSCImage()
        {
        }

        public DSCImage(DSCImage dscImage)
        {
            // If the source has no PPS buffer, this copy keeps the zeroed 128-byte buffer from its
            // own field initializer rather than becoming null. chunkData, by contrast, mirrors the
            // source's null.
            if (dscImage.ppsBuf != null)
            {
                ppsBuf = new byte[dscImage.ppsBuf.Length];
                Array.Copy(dscImage.ppsBuf, 0, ppsBuf, 0, ppsBuf.Length);
            }
            if (dscImage.chunkData != null)
            {
                chunkData = new byte[dscImage.chunkData.Length];
                Array.Copy(dscImage.chunkData, 0, chunkData, 0, chunkData.Length);
            }
            else chunkData = null;
            chunkCnt = dscImage.chunkCnt;
            bitsPerComponent = dscImage.bitsPerComponent;
            blockPredEnable = dscImage.blockPredEnable;
            convertRGB = dscImage.convertRGB;
            simple422 = dscImage.simple422;
            native422 = dscImage.native422;
            native420 = dscImage.native420;
            vbrEnable = dscImage.vbrEnable;
            bitsPerPixel = dscImage.bitsPerPixel;
            picHeight = dscImage.picHeight;
            picWidth = dscImage.picWidth;
            sliceHeight = dscImage.sliceHeight;
            sliceWidth = dscImage.sliceWidth;
            chunkSize = dscImage.chunkSize;
            chunksPerLine = dscImage.chunksPerLine;
            dscMinorVersion = dscImage.dscMinorVersion;
        }

        /// <summary>
        /// Divides as a double, then truncates toward zero: bitsPerPixel 15 with native420 gives
        /// 7.5, which is returned as 7. This matches DSCConfig.ParseConfigForTrueBitsPerPixel for
        /// non-negative values.
        /// </summary>
        public int TrueBitsPerPixel()
        {
            //returns true BPP 
            if (native422 || native420)
                return (int)((double)bitsPerPixel / 2.0);
            return bitsPerPixel;
        }

        /// <summary>
        /// Sized to the 128-byte PPS layout that PPSDesc parses and builds.
        /// </summary>
        public byte[] ppsBuf = new byte[128];
        public byte[] chunkData = null;
        public int chunkCnt = 0;
        public int bitsPerComponent;
        public bool blockPredEnable;
        public bool convertRGB;
        public bool simple422;
        public bool vbrEnable;
        public int bitsPerPixel;
        public int picHeight;
        public int picWidth;
        public int sliceHeight;
        public int sliceWidth;
        public int chunkSize;
        public int chunksPerLine = 0;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool native422 = false;
        [System.Runtime.Serialization.OptionalField(VersionAdded = 3)]
        public bool native420 = false;
        // dscMinorVersion is present in PPS buf, but not saved by DSCConfig ... This value is used to take the DSC 1.1 or 1.2 based
        // register values from the h2tx_el_dsc_pps_set or el_dsc_pps_init VHDL instantiations, since the upper 2 bits for the
        // dscMajor/Min Version fields are 0 and therefore indicate older PPS parameter values (v1.1).
        [System.Runtime.Serialization.OptionalField(VersionAdded = 4)]
        public int dscMinorVersion = 1;
    }

}
