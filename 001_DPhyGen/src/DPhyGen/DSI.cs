/*
 * Holds MIPI DSI data-type codes as public constants with no behaviour. They cover sync event
 * short packets, command and read packets, read responses, pixel stream formats and the picture
 * parameter set. Codes up to 0x3E fit the 6-bit data-type field of a DSI packet header, while the
 * block from 0xf3 to 0xff lies above it; those six values repeat names and values found in CSI.
 */
namespace DPhyGen
{
    public class DSI
    {
        public const int VSYNC_START = 0x01;
        public const int VSYNC_END = 0x11;
        public const int HSYNC_START = 0x21;
        public const int HSYNC_END = 49; // "0x31"

        public const int EOT_PKT = 0x08;
        public const int DCS_SHORT_WRITE = 0x05;
        public const int DCS_LONG_WRITE = 0x39;
        public const int DCS_READ = 0x06;
        public const int NULL_PKT = 0x09;
        public const int BLANKING_PKT = 0x19;
        public const int GENERIC_SHORT_WRITE = 0x03;
        public const int GENERIC_LONG_WRITE = 0x29;
        public const int GENERIC_READ = 0x04;
        public const int DCS_WRITE_MEMORY_START = 0x2C;
        public const int DCS_WRITE_MEMORY_CONTINUE = 0x3C;
        public const int ACK_AND_ERROR_REPORT = 0x02;

        /// <summary>
        /// Read responses travel from peripheral to host, which is why DCS_LONG_READ_RESPONSE can
        /// share 0x1C with PACKED_PIXEL_STREAM_24_YCBCR_422, a host-to-peripheral code. A lookup by
        /// value alone cannot tell the two apart.
        /// </summary>
        public const int GENERIC_SHORT_LONG_READ_RESPONSE = 0x10;
        public const int GENERIC_LONG_READ_RESPONSE = 0x1A;
        public const int DCS_SHORT_LONG_READ_RESPONSE = 0x20;
        public const int DCS_LONG_READ_RESPONSE = 0x1C;

        public const int LOOSE_PIXEL_STREAM_20_YCBCR_422 = 0x0C;
        public const int PACKED_PIXEL_STREAM_24_YCBCR_422 = 0x1C;
        public const int PACKED_PIXEL_STREAM_16_YCBCR_422 = 0x2C;
        public const int PACKED_PIXEL_STREAM_101010 = 0x0D;
        public const int PACKED_PIXEL_STREAM_121212 = 0x1D;
        public const int PACKED_PIXEL_STREAM_565 = 0x0E;
        public const int PACKED_PIXEL_STREAM_666 = 0x1E;
        public const int LOOSE_PIXEL_STREAM_666 = 0x2E;
        public const int PACKED_PIXEL_STREAM_888 = 0x3E;
        public const int COMPRESSED_PIXEL_STREAM = 0x0B;
        public const int PICTURE_PARAMETER_SET = 0x0A;

        public const int CUSTOM_LONG_COMMAND = 0xf3; // 243
        public const int RPC_SCRIPT = 0xfa; // 250
        public const int CUSTOM_COMMAND = 0xfc;  // 252
        public const int MACRO = 0xfd; // 253
        public const int NON_PKT_CMD = 0xfe; // 254
        public const int CUSTOM_DCS_COMMAND = 0xff; // 255
    } // class DSI
}
