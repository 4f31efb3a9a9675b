/*
 * Holds D-PHY timing parameters as user settings in three units (HS UI, LP clock periods and
 * nanoseconds) and converts them into serializer UI and seconds for a given HS bit rate and LP
 * frequency. Init or CopyTiming loads the settings and ends in ComputeActual, which sums each
 * parameter's three parts, rounds to an even HS UI count, scales by the serializer replication and
 * raises some values to minimums. While live, the arrays hold PARAM_CNT2 entries. For
 * serialization they shrink to PARAM_CNT entries, with the extra parameters moved into
 * version-tagged fields, and they expand again afterwards and after deserialization.
 */
namespace DPhyGen
{
	using System;
	using System.Runtime.Serialization;

	/// <summary>
	/// Compile and interpret DPhy Timing, checking for some minimum limits.
	/// </summary>
	/// 
	[Serializable]
	public class DPhyTiming
	{
		/// <summary>
		/// PARAM_CNT is the array length in serialized form and PARAM_CNT2 the live length, leaving
		/// spare slots after the last *_INX.
		/// </summary>
		public const int PARAM_CNT = 13;
		public const int PARAM_CNT2 = 30;
		/// <summary>
		/// Indices into the per-parameter arrays; those from HS_IDLE_POST_INX upward exist only
		/// after ResizeParameterArrays.
		/// </summary>
		public const int LPX_INX = 0;
		public const int HS_PREPARE_INX = 1;
		public const int HS_ZERO_INX = 2;
		public const int HS_TRAIL_INX = 3;
		public const int HS_EXIT_INX = 4;
		public const int CLK_PREPARE_INX = 5;
		public const int CLK_ZERO_INX = 6;
		public const int CLK_TRAIL_INX = 7;
		public const int CLK_PRE_INX = 8;
		public const int CLK_POST_INX = 9;
		public const int TA_GO_INX = 10;
		public const int TA_GET_INX = 11;
		public const int WAKEUP_INX = 12;
		public const int HS_IDLE_POST_INX = 13;
		public const int HS_IDLE_CLKHS0_INX = 14;
		public const int HS_IDLE_PRE_INX = 15;
		public const int PREAMBLE_INX = 16;
		public const int SKEW_CAL_INX = 17;
		public const int ALT_CAL_INX = 18;

		public string m_name;

		/*
		 * Derived Values
		 */
		public int m_hsReplCnt;  /* 1,2,4 for x1,x2 and x4 serdes */
		/// <summary>
		/// m_hsReplCnt times m_hsBitRate, e.g. 200e6 for replication 2 at 100e6.
		/// </summary>
		public double m_serBitRate;  /* Bit rate of the serializer */

		/* Ultimate Actual floating values for serializer CLK */

		public double[] m_actual = new double[PARAM_CNT];

		/*
		 * User settings -
		 * These settings are filled with timing userSet[] value if
		 * present, otherwise default to 0.  They can also be set directly.
		 */
		public int[] m_userSetInUI = new int[PARAM_CNT];
		/// <summary>
		/// ComputeActual adds this ns part to the UI part divided by the HS bit rate and the LP UI
		/// part divided by m_lpFreq.
		/// </summary>
		public int[] m_userSetInNs = new int[PARAM_CNT];
		public int[] m_userSetInLPUI = new int[PARAM_CNT];
		public double m_hsBitRate;
		/* Low power communication speed */
		public double m_lpFreq;
		/* LPDT command */
		public int m_lpdtCmd = DPhyConst.LPDT_CMD;
		public int m_lpdtCmdLen = 8;
		/* Derived serializer UI */
		public int[] m_serUI = new int[PARAM_CNT];

		/// <summary>
		/// These version-tagged fields carry extended array entries through serialization only.
		/// UnResizeParameterArrays writes them and ResizeParameterArrays reads them back into the
		/// arrays.
		/// </summary>
		[OptionalField(VersionAdded = 2)]
		public int m_userHSIdlePostUI = 0;
		[OptionalField(VersionAdded = 2)]
		public int m_userHSIdleClkHS0Ns;
		[OptionalField(VersionAdded = 2)]
		public int m_userHSIdlePreUI = 0;

		[OptionalField(VersionAdded = 3)]
		public int m_userPreambleUI= 32;
		[OptionalField(VersionAdded = 3)]
		public bool m_enablePreamble = false;
		[OptionalField(VersionAdded = 3)]
		public int m_enablePreambleFreq = 2500;

		[OptionalField(VersionAdded = 4)]
		public int m_userSkewCalNs = 0;
		[OptionalField(VersionAdded = 4)]
		public int m_userAltCalNs = 0;
		[OptionalField(VersionAdded = 4)]
		public int m_userSkewCalUI = 0x8000;
		[OptionalField(VersionAdded = 4)]
		public int m_userAltCalUI = 0x8000;

		public DPhyTiming(string name, double hsBitRate, double lpFreq)
		{
			Init(name, hsBitRate, lpFreq);
		}

		// Default timing for the form's starting HS bit rate and LP frequency.
		public DPhyTiming(string name) : this(name, 100e6, 10e6)
		{
		}

		/// <summary>
		/// Takes over both rates and every user setting, then replaces the name that CopyTiming
		/// copied.
		/// </summary>
		public DPhyTiming(string name, DPhyTiming timing)
		{
			CopyTiming(timing, true);
			m_name = name;
		}

		/// <summary>
		/// The rates are set first because CopyTiming is called with copyFreqs false and recomputes
		/// from these fields.
		/// </summary>
		public DPhyTiming(string name, double hsBitRate, double lpFreq, DPhyTiming timing)
		{
			m_hsBitRate = hsBitRate;
			m_lpFreq = lpFreq;
			CopyTiming(timing, false);
			m_name = name;
		}

		public override string ToString()
		{
			return m_name;
		}

		/// <summary>
		/// Copies the user settings of timing.  The frequencies are
		/// only taken over if copyFreqs is set.
		/// </summary>
		public void CopyTiming(DPhyTiming timing, bool copyFreqs)
		{
			// Both sides are resized first, so the copies below run over PARAM_CNT2 entries from a
			// source of the same length.
			ResizeParameterArrays();
			timing.ResizeParameterArrays();
			int paramCnt = m_userSetInUI.Length;
			Array.Copy(timing.m_userSetInUI, m_userSetInUI, paramCnt);
			Array.Copy(timing.m_userSetInLPUI, m_userSetInLPUI, paramCnt);
			Array.Copy(timing.m_userSetInNs, m_userSetInNs, paramCnt);
			m_enablePreamble = timing.m_enablePreamble;
			m_enablePreambleFreq = timing.m_enablePreambleFreq;
			m_name = timing.m_name;
			m_lpdtCmd = timing.m_lpdtCmd;
			m_lpdtCmdLen = timing.m_lpdtCmdLen;
			if (copyFreqs)
			{
				m_hsBitRate = timing.m_hsBitRate;
				m_lpFreq = timing.m_lpFreq;
			}
			// Recomputes with this object's rates, which are either the copied ones or the ones
			// the caller set beforehand.
			ComputeActual(m_hsBitRate, m_lpFreq);
		}

		/// <summary>
		/// Compares every entry of the three user arrays, plus the LPDT command and preamble
		/// settings; the rates and m_name play no part.
		/// </summary>
		public bool IsEqualExceptFreqs(DPhyTiming timing)
		{
			for (int inx = 0; inx < m_userSetInUI.Length; inx++)
			{
				if (timing.m_userSetInLPUI[inx] != m_userSetInLPUI[inx] ||
					timing.m_userSetInNs[inx] != m_userSetInNs[inx] ||
					timing.m_userSetInUI[inx] != m_userSetInUI[inx])
					return false;
			}
			if (timing.m_lpdtCmd != m_lpdtCmd || timing.m_lpdtCmdLen != m_lpdtCmdLen)
				return false;
			if (timing.m_enablePreamble != m_enablePreamble || timing.m_enablePreambleFreq != m_enablePreambleFreq)
				return false;
			return true;
		}

		/// <summary>
		/// Loads the default timing settings.
		/// </summary>
		public void Init(string name, double hsBitRate, double lpFreq)
		{
			// Resizing first gives the extended entries their defaults; the calls below set only
			// indices 0 to 12. Each default is ui HS UI plus lpui LP periods plus ns nanoseconds,
			// e.g. LPX is one LP period, which is 100 ns at 10e6.
			ResizeParameterArrays();
			SetUserParam(LPX_INX, 0, 1, 0);
			SetUserParam(HS_PREPARE_INX, 5, 0, 80);
			SetUserParam(HS_ZERO_INX, 8, 0, 120);
			SetUserParam(HS_TRAIL_INX, 10, 0, 80);
			SetUserParam(HS_EXIT_INX, 0, 0, 200);
			SetUserParam(CLK_PREPARE_INX, 0, 0, 90);
			SetUserParam(CLK_ZERO_INX, 0, 0, 280);
			SetUserParam(CLK_TRAIL_INX, 0, 0, 100);
			SetUserParam(CLK_PRE_INX, 10, 0, 0);
			SetUserParam(CLK_POST_INX, 60, 0, 80);
			SetUserParam(WAKEUP_INX, 0, 0, 1000000);
			SetUserParam(TA_GO_INX, 0, 4, 0);
			SetUserParam(TA_GET_INX, 0, 5, 0);
			m_name = name;
			ComputeActual(hsBitRate, lpFreq);
		}

		private void SetUserParam(int inx, int ui, int lpui, int ns)
		{
			m_userSetInUI[inx] = ui;
			m_userSetInLPUI[inx] = lpui;
			m_userSetInNs[inx] = ns;
		}

		/// <summary>
		/// Derives the serializer rate from the replication count before recomputing every
		/// parameter.
		/// </summary>
		public void ComputeActual(double hsBitRate, double lpFreq)
		{
			m_hsBitRate = hsBitRate;
			m_lpFreq = lpFreq;
			m_hsReplCnt = DPhyGenInst.GetBitRateRepl(hsBitRate);
			m_serBitRate = m_hsReplCnt * hsBitRate;
			ComputeActual();
		}

		/// <summary>
		/// Converts the user settings to serializer UI, rounded to
		/// an even number of HS UI.
		/// </summary>
		public void ComputeActual()
		{
			double hsBitRate = m_hsBitRate;
			// Example at 100e6 HS, 10e6 LP and replication 1: HS_PREPARE is 5 UI plus 80 ns, so
			// time is 130 ns and hsBitRate * time is 13.0. Adding 1 gives 14, which stays 14 after
			// clearing bit 0, so m_actual is 140 ns. An entry whose three parts are all zero comes
			// out as 0.
			for (int inx = 0; inx < m_userSetInUI.Length; inx++)
			{
				double time = m_userSetInUI[inx] / hsBitRate +
					m_userSetInLPUI[inx] / m_lpFreq +
					m_userSetInNs[inx] * 1e-9;
				// Adding 1 before truncating and then clearing bit 0 gives an even count: 12.3
				// becomes 13 and then 12, while 13.0 becomes 14.
				int hsUI = (int)(hsBitRate * time + 1.0) & ~1;
				/* Calibration lengths are kept in bytes */
				if (inx == SKEW_CAL_INX || inx == ALT_CAL_INX)
					hsUI = (hsUI + 7) / 8;
				m_serUI[inx] = hsUI * m_hsReplCnt;
				m_actual[inx] = m_serUI[inx] / m_serBitRate;
			}

			/* Prepare periods are at least 20ns */
			int minPrepareSerUI = (m_hsReplCnt * (int)(m_hsBitRate * 20e-9 + 1.0)) & ~1;
			if (m_serUI[HS_PREPARE_INX] < minPrepareSerUI)
			{
				m_serUI[HS_PREPARE_INX] = minPrepareSerUI;
				m_actual[HS_PREPARE_INX] = minPrepareSerUI / m_serBitRate;
			}
			if (m_serUI[CLK_PREPARE_INX] < minPrepareSerUI)
			{
				m_serUI[CLK_PREPARE_INX] = minPrepareSerUI;
				m_actual[CLK_PREPARE_INX] = minPrepareSerUI / m_serBitRate;
			}
			// HS_EXIT is raised to at least LPX before CLK_POST is compared with it, so CLK_POST
			// ends at least as long as both.
			if (m_serUI[HS_EXIT_INX] < m_serUI[LPX_INX])
			{
				m_serUI[HS_EXIT_INX] = m_serUI[LPX_INX];
				m_actual[HS_EXIT_INX] = m_serUI[HS_EXIT_INX] / m_serBitRate;
			}
			if (m_serUI[CLK_POST_INX] < m_serUI[HS_EXIT_INX])
			{
				m_serUI[CLK_POST_INX] = m_serUI[HS_EXIT_INX];
				m_actual[CLK_POST_INX] = m_serUI[CLK_POST_INX] / m_serBitRate;
			}
		}

		public int TimeToUICeil(double time)
		{
			return (int)Math.Ceiling(time * m_hsBitRate);
		}

		public int TimeToUI(double time)
		{
			return (int)Math.Round(time * m_hsBitRate);
		}

		public double UIToTime(int UI)
		{
			return UI / m_hsBitRate;
		}

		public int TimeToSerUI(double time)
		{
			return (int)Math.Round(time * m_serBitRate);
		}

		public double SerUIToTime(int serUI)
		{
			return serUI / m_serBitRate;
		}

		/// <summary>
		/// Math.Round rounds halves to even: 5 serializer UI at replication 2 gives 2.5, which
		/// returns 2.
		/// </summary>
		public int SerUIToUI(int serUI)
		{
			return (int)Math.Round(serUI * m_hsBitRate / m_serBitRate);
		}

		public int UIToSerUI(int UI)
		{
			return (int)Math.Round(UI * m_serBitRate / m_hsBitRate);
		}

		/// <summary>
		/// Returns true if a preamble is enabled and the HS bit rate
		/// (in Mbps) reaches the preamble frequency.
		/// </summary>
		public bool NeedPreamble()
		{
			// With the default of 2500, the HS bit rate must reach 2.5e9.
			return m_enablePreamble && m_hsBitRate >= 1e6 * m_enablePreambleFreq;
		}

		/// <summary>
		/// Acts only on arrays still at the stored length of 13, so later calls leave the live
		/// arrays alone. Array.Resize keeps existing entries and zero-fills the new ones.
		/// </summary>
		internal void ResizeParameterArrays()
		{
			if (m_userSetInUI.Length == 13)
			{
				Array.Resize<int>(ref m_userSetInUI, DPhyTiming.PARAM_CNT2);
				Array.Resize<int>(ref m_userSetInNs, DPhyTiming.PARAM_CNT2);
				Array.Resize<int>(ref m_userSetInLPUI, DPhyTiming.PARAM_CNT2);
				Array.Resize<int>(ref m_serUI, DPhyTiming.PARAM_CNT2);
				Array.Resize<double>(ref m_actual, DPhyTiming.PARAM_CNT2);
				// Zero means the field never got a value, as when it was absent from the stream an
				// object was read from; the defaults are restored in that case.
				if (m_userHSIdlePostUI == 0)
				{
					m_userHSIdlePostUI = 256;
					m_userHSIdlePreUI = 48;
					m_userHSIdleClkHS0Ns = 60;
				}
				if (m_userPreambleUI == 0 && m_enablePreambleFreq == 0)
				{
					m_userPreambleUI = 32;
					m_enablePreambleFreq = 2500;
				}
				if (m_userSkewCalNs == 0 && 
					m_userSkewCalUI == 0 &&
					m_userAltCalNs == 0 &&
					m_userAltCalUI == 0)
				{
					m_userSkewCalUI = 0x8000;
					m_userAltCalUI = 0x8000;
				}

				// Indices 13, 15, 14 and 16 are HS_IDLE_POST_INX, HS_IDLE_PRE_INX,
				// HS_IDLE_CLKHS0_INX and PREAMBLE_INX.
				m_userSetInUI[13] = m_userHSIdlePostUI;
				m_userSetInUI[15] = m_userHSIdlePreUI;
				m_userSetInNs[14] = m_userHSIdleClkHS0Ns;
				m_userSetInUI[16] = m_userPreambleUI;
				m_userSetInNs[DPhyTiming.SKEW_CAL_INX] = m_userSkewCalNs;
				m_userSetInUI[DPhyTiming.SKEW_CAL_INX] = m_userSkewCalUI;
				m_userSetInNs[DPhyTiming.ALT_CAL_INX] = m_userAltCalNs;
				m_userSetInUI[DPhyTiming.ALT_CAL_INX] = m_userAltCalUI;
			}
		}

		/// <summary>
		/// Reverses ResizeParameterArrays: it saves the extended entries into the version-tagged
		/// fields and then cuts every array back to PARAM_CNT, dropping entries past ALT_CAL_INX.
		/// </summary>
		internal void UnResizeParameterArrays()
		{
			if (m_userSetInUI.Length == DPhyTiming.PARAM_CNT2)
			{
				m_userHSIdlePostUI = m_userSetInUI[13];
				m_userHSIdlePreUI = m_userSetInUI[15];
				m_userHSIdleClkHS0Ns = m_userSetInNs[14];
				m_userPreambleUI = m_userSetInUI[16];
				m_userSkewCalNs = m_userSetInNs[DPhyTiming.SKEW_CAL_INX];
				m_userSkewCalUI = m_userSetInUI[DPhyTiming.SKEW_CAL_INX];
				m_userAltCalNs = m_userSetInNs[DPhyTiming.ALT_CAL_INX];
				m_userAltCalUI = m_userSetInUI[DPhyTiming.ALT_CAL_INX];


				// Array.Resize allocates new arrays, so the references held by OnSerializingMethod
				// keep all PARAM_CNT2 entries.
				Array.Resize<int>(ref m_userSetInUI, DPhyTiming.PARAM_CNT);
				Array.Resize<int>(ref m_userSetInNs, DPhyTiming.PARAM_CNT);
				Array.Resize<int>(ref m_userSetInLPUI, DPhyTiming.PARAM_CNT);
				Array.Resize<int>(ref m_serUI, DPhyTiming.PARAM_CNT);
				Array.Resize<double>(ref m_actual, DPhyTiming.PARAM_CNT);
			}
		}
		
		[OnDeserialized]
		internal void OnDeserializedMethod(StreamingContext context)
		{
			// The no-argument ComputeActual does not derive m_hsReplCnt or m_serBitRate; it uses
			// the values read from the stream.
			ResizeParameterArrays();
			ComputeActual();
		}

		[NonSerialized]
		private int[][] m_liveIntArrays;
		[NonSerialized]
		private double[] m_liveActual;

		[OnSerializing]
		internal void OnSerializingMethod(StreamingContext context)
		{
			// Keeps the live arrays so that OnSerializedMethod can restore them after the shrunken
			// copies are written.
			m_liveIntArrays = new int[][] { m_userSetInUI, m_userSetInNs, m_userSetInLPUI, m_serUI };
			m_liveActual = m_actual;
			UnResizeParameterArrays();
		}

		[OnSerialized]
		internal void OnSerializedMethod(StreamingContext context)
		{
			if (m_liveIntArrays == null)
				return;
			m_userSetInUI = m_liveIntArrays[0];
			m_userSetInNs = m_liveIntArrays[1];
			m_userSetInLPUI = m_liveIntArrays[2];
			m_serUI = m_liveIntArrays[3];
			m_actual = m_liveActual;
			m_liveIntArrays = null;
			m_liveActual = null;
		}
	}
}
