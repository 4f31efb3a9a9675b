/*
 * Holds public, unchecked parsing state in one object: a byte buffer with its index and count,
 * decoded text, lane count and header values.
 */
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Security.Cryptography;


namespace DPhyGen
{
    public class RecParseArgs
    {
        public int recByteInx;
        public int recCnt;
        public byte[] recData;
        public StringBuilder decStr;
        public bool asciiFile;
        public int activeLaneCnt;
        public string fn;
        public int hdrLen;
        public int hdrVersion;
        public int hdrStandard;
        public int[] hdrSampCnts;
        public double hdrSampleRate;
        public double hdrHSBitRate;

        /// <summary>
        /// fn and recData start empty rather than null, and one lane is active; decStr and
        /// hdrSampCnts stay null until assigned.
        /// </summary>
        public RecParseArgs()
        {
            fn = "";
            decStr = null;
            recData = new byte[0];
            activeLaneCnt = 1;
            hdrSampCnts = null;
        }
    }
}
