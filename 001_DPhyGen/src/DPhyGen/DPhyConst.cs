/*
 * Defines integer codes used by the generator: the HS sync byte, low-power command codes and an
 * extended sync value.
 */
namespace DPhyGen
{
	public class DPhyConst
	{
		public const int HS_SYNC = 0xB8;

		/*
		 * The following commands do not need data.
		 */
		public const int LPDT_CMD = 0x87;
		public const int ULPS_CMD = 0x78;
		public const int RESET_TRIGGER_CMD = 0x46;
		public const int TRIGGER1_CMD = 0xBA;
		public const int TRIGGER2_CMD = 0x84;
		public const int TRIGGER3_CMD = 0x05;
		public const int EXTENDED_SYNC = 0xff;
	}
}
