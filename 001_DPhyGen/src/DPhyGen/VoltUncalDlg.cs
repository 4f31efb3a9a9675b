/*
 * Edits the uncalibrated-voltage settings held in a shared HWConfig and applies them to the
 * hardware as each control changes. SetData loads the settings into the controls, with m_init
 * suppressing the change events this causes. Any user edit copies every control back through
 * GetData and calls SetVoltages. The test-pattern checkbox switches a host pattern on or off, and
 * OK switches it off before closing.
 */
using System;
using System.Windows.Forms;
using BelriTia;


namespace DPhyGen
{
public partial class VoltUncalDlg : Form
{
	public HWConfig				m_hwConfig;
	/// <summary>
	/// Lane checkboxes by index: 0–3 are data lanes and 4 is the clock lane, matching uncalLane
	/// indexes.
	/// </summary>
	public CheckBox []			m_cbs;

	/// <summary>
	/// True while SetData fills the controls, so their change events do not re-apply settings.
	/// </summary>
	public bool m_init;

    public VoltUncalDlg( HWConfig hwConfig ) : base()
    {
        InitializeComponent();
		StartPosition = FormStartPosition.CenterParent;
		m_cbs = new CheckBox [] { UncalLane0CB, UncalLane1CB, UncalLane2CB, UncalLane3CB, UncalClkLaneCB};

		m_hwConfig = hwConfig;

		if (m_hwConfig.voltUncalSettings == null)
		{
			m_hwConfig.voltUncalSettings = new VoltUncalSettings();
		}

		// SetData must run after m_cbs is built and settings exist; ControlEvent then pushes the
		// clipped values to hardware once on open.
		SetData();

		ControlEvent();
		ColorMgr.UpdateColors(this);
    }

	private void OKButton_Click(object sender, EventArgs e)
	{
		if (ForceTestPatternCheckBox.Checked)
		{
			this.SetHostPat(false);
		}

		Close();
	}

	public void GetData()
	{
		for( int lane = 0; lane < 5; lane++ )
		{
			// uncalLane needs at least five entries, one per checkbox.
			m_hwConfig.voltUncalSettings.uncalLane[lane] = m_cbs[lane].Checked;
		}

		m_hwConfig.voltUncalSettings.analogVoltDAC			= (int) AnalogVoltDACUD.Value;
		m_hwConfig.voltUncalSettings.stepGainInx			= (int) StepGainUD.Value;
		m_hwConfig.voltUncalSettings.offsetVoltDAC			= (int) OffsetVoltDACUD.Value;
	}

	public void SetData()
	{
		m_init = true;

		for( int lane = 0; lane < 5; lane++ )
		{
			m_cbs[lane].Checked = m_hwConfig.voltUncalSettings.uncalLane[lane];
		}

		// Clipping to the designer's Maximum (4095, 32, 4095) comes first, because setting
		// NumericUpDown.Value out of range throws; the clipped value is also stored back.
		m_hwConfig.voltUncalSettings.analogVoltDAC			= m_hwConfig.voltUncalSettings.analogVoltDAC.Clip( 0, 4095 );
		AnalogVoltDACUD.Value								= m_hwConfig.voltUncalSettings.analogVoltDAC;

		m_hwConfig.voltUncalSettings.stepGainInx			= m_hwConfig.voltUncalSettings.stepGainInx.Clip( 0, 32 );
		StepGainUD.Value									= m_hwConfig.voltUncalSettings.stepGainInx;

		m_hwConfig.voltUncalSettings.offsetVoltDAC			= m_hwConfig.voltUncalSettings.offsetVoltDAC.Clip( 0, 4095 );
		OffsetVoltDACUD.Value								= m_hwConfig.voltUncalSettings.offsetVoltDAC;

		m_init = false;
	}

	public void ControlEvent()
	{
		if (m_init)
			return;

		this.GetData();

		G.m_inst.SetVoltages(m_hwConfig, true, false);
	}

	public void SetHostPat(bool enable)
	{
		byte[] byteRec = null;
		if (!enable)
		{
			G.m_inst.SetLPHostPatternToAllLP11(false, false);
			return;
		}

		// Each of the four words is 48 bits of alternating ones and zeros, and 48 is passed as the
		// word length.
		ulong[] hsWord = new ulong[4];
		for (int i = 0; i < 4; i++)
		{
			hsWord[i] = 0xAAAA_AAAA_AAAA;
		}

		G.m_inst.BuildHSRec(hsWord, 48, true, true, 0x7fff, ref byteRec);
	}

    private void UncalLane0CB_CheckedChanged( object sender, EventArgs e )
    {
		ControlEvent();
	}

	private void UncalLane1CB_CheckedChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void UncalLane2CB_CheckedChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void UncalLane3CB_CheckedChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void UncalClkLane_CheckedChanged(object sender, EventArgs e)
	{
		ControlEvent();
	}

	private void AnalogVoltDACUD_ValueChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void StepGainUD_ValueChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void OffsetVoltDACUD_ValueChanged(object sender, EventArgs e)
    {
		ControlEvent();
	}

	private void ForceTestPatternCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		SetHostPat(ForceTestPatternCheckBox.Checked);
	}
	}
}
