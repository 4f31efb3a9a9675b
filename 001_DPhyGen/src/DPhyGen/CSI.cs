/*
 * Holds the integer data-type codes used for CSI packets as public constants, with no state or
 * behaviour of its own. Codes 0x00 to 0x37 lie in the 6-bit data-type range of the MIPI CSI-2
 * packet header. They fall into four groups: short sync codes, generic long-packet codes, image
 * formats and user-defined 8-bit types. The block from 0xf3 to 0xff lies above that range, so
 * those values cannot be sent as a header data type as they stand; six of them share name and
 * value with constants in DSI.
 */
namespace DPhyGen
{
    public class CSI
    {
        /// <summary>
        /// Codes 0x00 to 0x03 are the frame and line synchronization short packets, which carry a
        /// 16-bit field in place of a payload.
        /// </summary>
        public const int FRAME_START = 0x00;
        public const int FRAME_END = 0x01;
        public const int LINE_START = 0x02;
        public const int LINE_END = 0x03;

        public const int NULL_PKT = 0x10;
        public const int BLANKING_PKT = 0x11;
        public const int LONG_PKT = 0x12;

        /// <summary>
        /// Image formats run from 0x18 to 0x2f with gaps at 0x1b and from 0x25 to 0x27, so the
        /// codes cannot be treated as one contiguous range.
        /// </summary>
        public const int PIXEL_STREAM_YUV420_8 = 0x18;
        public const int PIXEL_STREAM_YUV420_10 = 0x19;
        public const int PIXEL_STREAM_YUV420L_8 = 0x1a;
        public const int PIXEL_STREAM_YUV420S_8 = 0x1c;
        public const int PIXEL_STREAM_YUV420S_10 = 0x1d;
        public const int PIXEL_STREAM_YUV422_8 = 0x1e;
        public const int PIXEL_STREAM_YUV422_10 = 0x1f;
        public const int PIXEL_STREAM_RGB444 = 0x20;
        public const int PIXEL_STREAM_RGB555 = 0x21;
        public const int PIXEL_STREAM_RGB565 = 0x22;
        public const int PIXEL_STREAM_RGB666 = 0x23;
        public const int PIXEL_STREAM_RGB888 = 0x24;
        public const int PIXEL_STREAM_RAW6 = 0x28;
        public const int PIXEL_STREAM_RAW7 = 0x29;
        public const int PIXEL_STREAM_RAW8 = 0x2a;
        public const int PIXEL_STREAM_RAW10 = 0x2b;
        public const int PIXEL_STREAM_RAW12 = 0x2c;
        public const int PIXEL_STREAM_RAW14 = 0x2d;
        public const int PIXEL_STREAM_RAW16 = 0x2e;
        public const int PIXEL_STREAM_RAW20 = 0x2f;
        public const int USER_8BIT_TYPE1 = 0x30;
        public const int USER_8BIT_TYPE2 = 0x31;
        public const int USER_8BIT_TYPE3 = 0x32;
        public const int USER_8BIT_TYPE4 = 0x33;
        public const int USER_8BIT_TYPE5 = 0x34;
        public const int USER_8BIT_TYPE6 = 0x35;
        public const int USER_8BIT_TYPE7 = 0x36;
        public const int USER_8BIT_TYPE8 = 0x37;

        public const int CUSTOM_LONG_COMMAND = 0xf3; // 243
        public const int RAW_COMPRESSED_10_8_10 = 0xf4; // 244
        public const int RAW_COMPRESSED_10_7_10 = 0xf5; // 245
        public const int RAW_COMPRESSED_10_6_10 = 0xf6; // 246
        public const int RAW_COMPRESSED_12_8_12 = 0xf7; // 247
        public const int RAW_COMPRESSED_12_7_12 = 0xf8; // 248
        public const int RAW_COMPRESSED_12_6_12 = 0xf9; // 249
        public const int RPC_SCRIPT = 0xfa; // 250
        public const int CUSTOM_COMMAND = 0xfc;  // 252
        public const int MACRO = 0xfd; // 253
        public const int NON_PKT_CMD = 0xfe; // 254
        public const int CUSTOM_DCS_COMMAND = 0xff; // 255
    } // class CSI
} // namespace DPhyGen
