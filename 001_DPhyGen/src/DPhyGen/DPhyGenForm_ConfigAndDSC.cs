/*
 * Partial form code that drives the generator's configuration dialogs, derives bytes per pixel and
 * the HS bit rate for a command, and compresses or uncompresses DSC image files. The dialog
 * handlers share one pattern: pass the current settings in, show the dialog modally, and copy its
 * results back into the form's fields only when it reports m_changed. Pixel-size math flows
 * upward: GetCurrentBytesPerPix picks a video format and may call GetDSCCompressionBytesPerPix,
 * and GetHSBitRateForCmd feeds the result into the shared m_frameTiming to get a bit rate.
 * Hardware changes are either applied at once through SetupInst or deferred by setting
 * m_needSetupPG. Errors follow the ERR convention of negative return codes plus a stored message
 * that the verbose wrappers show in the main status bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.Remoting;
using System.IO;
using System.Media;
using System.Xml.Serialization;

using DPhyGenCtlRPC;
using BelriTia;
using TortaTo;

namespace DPhyGen
{
    internal partial class DPhyGenForm : Form
    {
        #region Construction

        private void ActiveSublinkComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While m_lock is set, selection changes are ignored, so setting the combo from code
            // doesn't alter the hardware config.
            if (m_lock) return;
            UpdateStatusMsg();

            // The stored sublink is the combo index minus one, and an empty selection (-1) is
            // treated as index 0. Example: index 2 stores 1, while index 0 or no selection stores
            // -1.
            int activeSubLink = ActiveSublinkComboBox.SelectedIndex;
            if (activeSubLink == -1) activeSubLink = 0;
            m_hwConfig.activeSubLink = activeSubLink-1;

            // The new sublink isn't sent here; it is only flagged so the pattern generator is set
            // up again later.
            m_needSetupPG = true;          
        }

        public void ConfigureInst()
        {
            // Every control is disabled and the abort button stays off while SetupInst runs.
            // Controls and abort are both re-enabled afterwards, and SetupInst's return code is
            // not checked.
            EnableAllControlsAndAbort(false, false);
            G.mainFrm.Status("Configuring instrument...");

            SetupInst();

            EnableAllControlsAndAbort(true, true);
            G.mainFrm.UpdateMenus();
        }

        /// <summary>
        /// process configuration dialog result
        /// </summary>
        /// <param name="dlg"></param>
        /// <returns></returns>
        int ProcessConfigDlgResult(ConfigDlg dlg)
        {
            // When the dialog was cancelled or changed nothing, the current config is kept, but it
            // is still sent to the hardware below.
            if ((dlg != null) && dlg.m_changed)
            {
                HWConfig temp = new HWConfig(dlg.m_hwConfig);
                // Only the dialog's settings are taken. Lane count, active links, active sublink
                // and sublink count are copied from the current config, so this dialog can never
                // change them.
                temp.laneCnt = m_hwConfig.laneCnt;
                temp.activeLinks = m_hwConfig.activeLinks;
                temp.activeSubLink = m_hwConfig.activeSubLink;
                temp.subLinkCnt = m_hwConfig.subLinkCnt;
                m_hwConfig = temp;
            }
            ERR.Reset();
            // The config is always sent to the generator first. A negative code stops processing
            // and the error gets a "configuring hardware" prefix.
            int rc = m_dsiToPG.SendHWConfig(m_hwConfig);
            if (rc < 0) return PSPrependError(rc, ERR.ErrID(rc) + "configuring hardware");
            // A slave only flags that setup is needed. The master sets up the instrument right
            // away, but only when a serial number is known and the generator is idle; otherwise
            // nothing more is done.
            if (IsSlave())
            {
                m_needSetupPG = true;
            }
            else if ((G.m_serNum != 0) && (m_inst.IsPGIdle()))
            {
                ERR.Reset();
                rc = SetupInst();
                if (rc < 0) return PSPrependError(rc, ERR.ErrID(rc) + "configuring hardware");
            }
            // On success this returns the code of the last call that ran, either SendHWConfig or
            // SetupInst.
            return rc;
        }

        private void HostEvtButton_Click(object sender, EventArgs e)
        {
            m_inst.HostEvent();
            G.mainFrm.Status("Host event sent.");
        }

        private void ConfigButton_Click(object sender, EventArgs e)
        {
            G.mainFrm.Status("");
            // The dialog works from the current config, bit rate and slave state, and
            // ProcessConfigDlgResult decides what to keep and applies it.
            ConfigDlg configDlg = new ConfigDlg(m_hwConfig, m_hsBitRate, m_slaveConnected, false);
            configDlg.ShowDialog(this);
            ProcessConfigDlgResult(configDlg);
        }

        #endregion

        private void TimingConfigButton_Click(object sender, EventArgs e)
        {
            // The dialog's static discard-message setting is seeded from the form before the
            // dialog is built.
            TimingConfigurationDlg.SuppressDiscardMsg = m_suppressDiscardTimingMsg;
            double bytesPerPix = 0;
            // The return code is ignored, so if the current command isn't a video command or its
            // pixel size can't be found, the dialog gets 0 bytes per pixel.
            GetCurrentBytesPerPix(null, true, ref bytesPerPix);
            // The last argument tells the dialog whether this unit is a slave or has a slave
            // connected.
            TimingConfigurationDlg frameTimingDlg = new TimingConfigurationDlg(m_standard, m_frameTiming, m_definedFrameTimings, m_hwConfig.laneCnt, bytesPerPix, (IsSlave() || (IsSlaveConnected())));
            frameTimingDlg.m_sortTimings = m_sortFrameTimings;
            frameTimingDlg.ShowDialog(this);
            // Sort order, the defined-timing list and the selected timing are copied back only
            // when the dialog reports a change; SetFrameTiming then refreshes the argument
            // display.
            if (frameTimingDlg.m_changed)
            {
                m_sortFrameTimings = frameTimingDlg.m_sortTimings;
                m_definedFrameTimings = frameTimingDlg.m_definedFrameTimings;
                SetFrameTiming(frameTimingDlg.m_frameTiming);
            }
        }

        #region DSC

        public void ConfigDSC()
        {
            // The dialog gets the current DSC config and the list of defined configs. On a change,
            // the selection, list and sort flag are all replaced and the command arguments are
            // shown again.
            DSCConfigurationDlg dscDlg = new DSCConfigurationDlg(m_DSCConfig, m_definedDSCConfigs);
            dscDlg.m_sortConfigs = m_sortDSCConfigs;
            dscDlg.ShowDialog(this);
            if (dscDlg.m_changed)
            {
                m_sortDSCConfigs = dscDlg.m_sortConfigs;
                m_definedDSCConfigs = dscDlg.m_definedConfigs;
                m_DSCConfig = dscDlg.m_config;
                DisplayCurrentCmdArguments();
            }
        }

        #endregion


        #region dphy


        public void ConfigDPhyTiming()
        {
            // Before the dialog opens, every defined D-PHY timing is stamped with the current HS
            // bit rate and LP clock, so the values it shows match the present link settings.
            foreach (DPhyTiming timing in m_definedDPhyTimings)
            {
                timing.m_hsBitRate = m_hsBitRate;
                timing.m_lpFreq = m_lpClkFreq;
            }
            DPhyConfiguration dphyDlg = new DPhyConfiguration(m_DPhyTiming, m_definedDPhyTimings, m_sortDPhyTimings);
            dphyDlg.ShowDialog(this);
            if (dphyDlg.m_changed)
            {
                m_sortDPhyTimings = dphyDlg.m_sortTimings;
                m_definedDPhyTimings = dphyDlg.m_definedTimings;
                // SetDPhyTiming rebuilds the selection with the current rates and flags the
                // generator for setup.
                SetDPhyTiming(dphyDlg.m_timing);
            }
        }


        #endregion

        #region DSC Compression

        /// <summary>
        /// Get the bytes per pixel for the DSC Compression command
        /// </summary>
        /// <param name="imageFn"></param>
        /// <param name="dscConfig"></param>
        /// <param name="bytesPerPix"></param>
        /// <returns></returns>
        public int GetDSCCompressionBytesPerPix(string imageFn, DSCConfig dscConfig, ref double bytesPerPix)
        {
            // A file name ending in .dsc (any case) is parsed for its header. Any other name, or
            // no name at all, falls back to the supplied DSC config.
            if ((imageFn != null) && (Path.GetExtension(imageFn).ToUpper() == ".DSC"))
            {
                DSCImage dscImage = null;
                int rc = DSCCodec.ParseDSCFile(imageFn, true, ref dscImage);
                // On a parse failure the error code is passed back and bytesPerPix keeps the
                // caller's value.
                if (rc < 0) return rc;
                bytesPerPix = dscImage.TrueBitsPerPixel() / 8.0; // this is obsolete stuff, since number of lanes will mess it up.
            }
            else
            {
                if (dscConfig == null) return ERR.RErr(-1, "Error: compression configuration is null ");

                int bitsPerPixel = 0;
                // When the config can't yield a bit count, the code already stored in ERR is
                // returned.
                if (!dscConfig.ParseConfigForTrueBitsPerPixel(ref bitsPerPixel)) return ERR.m_errorCode;
                // Bits are converted to bytes as a fraction. Example: 12 bits per pixel gives 1.5
                // bytes per pixel.
                bytesPerPix = bitsPerPixel / 8.0;
            }
            return 0;
        }

        #endregion

        #region pixels per byte stuff
        /// <summary>
        /// Get bytes per pixel for command
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="getCurrentCmd">if true, use current command; otherwise use supplied command</param>
        /// <param name="bytesPerPix"></param>
        public int GetCurrentBytesPerPix(Cmd cmd, bool getCurrentCmd, ref double bytesPerPix)
        {
            // bytesPerPix is cleared first, so each error return leaves it at 0.
            bytesPerPix = 0;
            int videoFormat = 0;
            int rc = 0;
            int cmdCode = 0;
            int csiCompressionBPP = 0;

            // With getCurrentCmd set, the cmd argument is ignored and replaced by the command
            // currently being edited.
            if (getCurrentCmd) cmd = GetCurrentCmd();

            if ((cmd == null) || (cmd.cmdDef == null)) return ERR.RErr( -1, "GetCurrentBytesPerPix: received null command");

            cmdCode = cmd.cmdDef.cmdCode;            

            // Write-memory commands take the form's m_wmVideoFormat; every other command gets its
            // format from the packet builder.
            if (cmd.IsWriteMemCmd(m_standard))
            {
                videoFormat = m_wmVideoFormat;
            }
            else
            {
                m_dphyPkt.GetVideoFormat(cmd, m_standard, m_rawIsBayer, ref videoFormat);
            }

            // A CSI compression command takes priority over the video format and uses its own bits
            // per pixel. Example: 10 bits gives 1.25 bytes.
            if (m_dphyPkt.IsCSICompressionVideoCmd(cmdCode, m_standard, ref csiCompressionBPP))
            {
                bytesPerPix = csiCompressionBPP / 8.0;
            }
            else if (videoFormat > 0)
            {
                // Format 33 is sized from the command's file or the current DSC config instead of
                // from a fixed per-format average.
                if (videoFormat == 33)
                {
                    rc = GetDSCCompressionBytesPerPix(cmd.fileName, m_DSCConfig, ref bytesPerPix);
                    if (rc < 0) return rc;
                }
                else
                {
                    bytesPerPix = FrameConvert.AvgBytesPerPixel(videoFormat);
                }
            }
            else
            {
                // A format of 0 or less, with no CSI compression, is rejected as a non-video
                // command.
                return ERR.RErr(-1, "GetCurrentBytesPerPix: received non-video command");
            }
            // A result of 0 bytes from any path counts as a failure, so callers can rely on a
            // positive value whenever 0 is returned.
            if (bytesPerPix == 0) return ERR.RErr(-1, "Error: can't determine pixel size for current video format");
            return 0;
        }



        #endregion pixels per byte stuff

        #region enable controls

        /// <summary>
        /// enable/disable all controls in control, recursively
        /// </summary>
        /// <param name="control"></param>
        /// <param name="enabled"></param>
        public void EnableControls(System.Windows.Forms.Control control, bool enabled)
        {
            // Only direct children are walked; recursion happens only through panels.
            foreach (System.Windows.Forms.Control childControl in control.Controls)
            {
                // Types are matched by their exact runtime name, so a class derived from Label or
                // Panel is treated as an ordinary control.
                if (childControl.GetType().Name != "Label") // ignore labels because they don't have an enable/disable attribute
                {
                    // Containers other than a Panel, such as a group box, are enabled or disabled
                    // as a single control and are not descended into.
                    if (childControl.GetType().Name == "Panel") // recursively find all controls within panels
                    {
                        EnableControls(childControl, enabled);
                    }
                    else // stop: found a control that's not a panel
                    {
                        childControl.Enabled = enabled;
                    }
                }
            }
        }

        public void EnableAllControlsAndAbort(bool enabled, bool abortEnabled)
        {
            // m_globalCtlEnable records the overall state, and the status timer polls only while
            // controls are enabled.
            m_globalCtlEnable = enabled;
            if (!enabled)
            {
                m_statusTimer.Stop();
            }
            else
            {
                m_statusTimer.Start();
            }
            // The HS bit rate box's own state is saved before the recursive disable overwrites it,
            // so re-enabling can bring back its earlier state instead of forcing it on.
            if (!enabled) m_hsBitRateTextBoxEnable = HSBitRateTextBox.Enabled;
            EnableControls(this, enabled);
            // The abort and reset-status buttons are set after the blanket pass so they aren't
            // left in the state it chose. Reset status is always usable.
            StopPGButton.Enabled = abortEnabled;
            ResetStatusButton.Enabled = true;
            if (enabled)
            {
                HSBitRateTextBox.Enabled = m_hsBitRateTextBoxEnable;
                // On re-enable, macro buttons and the active-links combo are set up again from the
                // current mode instead of being left simply enabled.
                EnableMacroButtons(m_macro);
                InitActiveLinksCB();
            }
        }

        #endregion

        #region HSBITRATE

        /// <summary>
        /// Get the HSBITRATE given a command
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="getCurrentCmd"></param>
        /// <param name="hsBitRate"></param>
        /// <returns></returns>
        int GetHSBitRateForCmd(Cmd cmd, bool getCurrentCmd, ref double hsBitRate)
        {
            int videoFormat = 0;
            // The video format is read from the supplied cmd. A negative format keeps the current
            // HS bit rate unchanged.
            m_dphyPkt.GetVideoFormat(cmd, m_standard, m_rawIsBayer, ref videoFormat);
            if (videoFormat < 0) // non-video command, don't change 
            {
                hsBitRate = m_hsBitRate;
            }
            else
            {
                double bytesPerPix = 0;
                int rc = GetCurrentBytesPerPix(cmd, getCurrentCmd, ref bytesPerPix);
                if (rc < 0) return rc;

                // This updates the shared m_frameTiming in place, so calling it changes the form's
                // timing state as well as returning a rate.
                m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, m_hwConfig.laneCnt);

                hsBitRate = m_frameTiming.HSBitRate;
                
                // In split-image mode the rate is halved, except when baseParamInx is 3. Example:
                // a timing rate of 800 gives 400.
                if (m_frameTiming.SplitImageMode() && (m_frameTiming.baseParamInx != 3)) // if we're going to transmit 2 tx cycles per screen line, double the hshalfsegment
                {
                    hsBitRate = hsBitRate / 2;
                }
            }
            return 0;
        }

        private void SetFrameTiming(FrameTiming frameTiming)
        {
            // A null argument resets to a default timing. Otherwise a copy is stored, so later
            // edits to the caller's object don't reach the form.
            if (frameTiming == null) m_frameTiming = new FrameTiming();
            else m_frameTiming = new FrameTiming(frameTiming);
            // The name is set explicitly from the source after the copy.
            if (frameTiming != null) m_frameTiming.name = frameTiming.name;
            DisplayCurrentCmdArguments();
        }

        public FrameTiming GetFrameTiming()
        {
            return m_frameTiming;
        }

        private void SetDPhyTiming(DPhyTiming frameTiming)
        {
            // The stored timing is always rebuilt with the form's current HS bit rate and LP
            // clock, and not the ones carried by the argument.
            if (frameTiming == null) m_DPhyTiming = new DPhyTiming("", m_hsBitRate, m_lpClkFreq);
            else m_DPhyTiming = new DPhyTiming(frameTiming.m_name, m_hsBitRate, m_lpClkFreq, frameTiming);
            // Changing D-PHY timing needs the pattern generator set up again, so this is only
            // flagged here.
            m_needSetupPG = true;
        }

        public DPhyTiming GetDPhyTiming()
        {
            return m_DPhyTiming;
        }



        #endregion HSBITRATE


        #region packet and buffer setup

        /// <summary>
        /// Handle event change in BTA combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTACombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_lock) return;
            // Changing BTA or DT mode marks the edited command as modified unless m_lock is set.
            SetCmdModified(true);
        }

        private void DTModeCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_lock) SetCmdModified(true);
        }

        private void CmdNameCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Send restart command to remote host
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RestartButton_Click(object sender, EventArgs e)
        {
            SendCommand(null, true, false, false);
        }

        private void GetDUTRespButton_Click(object sender, EventArgs e)
        {
            // this will call the callback
            m_dsiToPG.ReadDUTResponse();
            // The status display is refreshed at once instead of waiting for the next timer tick.
            statusTimerTick(null, null); // force an immediate refresh
        }

        /// <summary>
        /// Reset all status
        /// </summary>
        public int ResetStatus(bool verbose)
        {
            // The instrument, local DUT capture and slave status are all reset, but only the
            // instrument's return code is passed back.
            int rc = m_inst.ResetAllStatus();
            m_dsiToPG.ResetDUTCapture();
            ResetSlaveStatus();
            if (verbose) G.mainFrm.Status("Status reset.");
            return rc;
        }

        private void StatusResetButton_Click(object sender, EventArgs e)
        {
            ResetStatus(true);
        }

        /// <summary>
        /// Send a pulse out the trig output
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrigEvtButton_Click(object sender, EventArgs e)
        {
            // Only the result of the first trigger command is reported. The second command is sent
            // whatever the first returned.
            int rc = m_inst.SendTrigCmd(4);
            if (rc < 0) G.mainFrm.Status("Error sending trigger pulse.");
            else G.mainFrm.Status("Trigger pulse sent.");
            m_inst.SendTrigCmd(1);
        }

        /// <summary>
        /// Handle abort button 
        /// </summary>
        public void PGAbort()
        {
            // Both the DSC codec and the generator link are told to abort. The generator is
            // stopped directly only when no command send is in progress.
            DSCCodec.m_abort = true;
            m_dsiToPG.SetAbort(true);
            if (!m_sendingCmd) StopPG(false);
        }

        private void PGAbortButton_Click(object sender, EventArgs e)
        {
            PGAbort();
        }

        /// <summary>
        /// look at all responses for hex
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MasterViewDUTResponseButton_Click(object sender, EventArgs e)
        {
            // The local DUT response buffer is shown in the data viewer.
            DataDisplayDlg dlg = new DataDisplayDlg("Local DUT Response", null, m_dsiToPG.m_DUTRespData, 2, true, TOKEN_TYPE_IMAGE_DECODE_FORMAT);
            dlg.ShowDialog();
        }

        private void SlaveViewDUTResponseButton_Click(object sender, EventArgs e)
        {
            int[] dat = null;
            // The slave's response is fetched into dat before being shown in the same viewer
            // layout as the local one.
            GetSlaveDUTResponse(ref dat);

            DataDisplayDlg dlg = new DataDisplayDlg("Slave DUT Response", null, dat, 2, true, TOKEN_TYPE_IMAGE_DECODE_FORMAT);
            dlg.ShowDialog();
        }

        #endregion

        #region help hints 


        public void ShowTestPatOptions()
        {
            // Each hint is a pattern and description pair shown as one row. The empty pair gives a
            // blank separator row before the argument syntax rows.
            List<MyTuple<string, string>> hints = new List<MyTuple<string, string>>();
            hints.Add(new MyTuple<string, string>("SOLID_<R>_<G>_<B>", "Single color image with <R>, <G>, <B> components"));
            hints.Add(new MyTuple<string, string>("RAMP_<hvmask>_rgbmask>", "Horizontal, vertical, or diagonal ramp in R, G, and/or B"));
            hints.Add(new MyTuple<string, string>("RAMP_<hvmask>", "Monochrome horizontal, vertical, or diagonal ramp"));
            hints.Add(new MyTuple<string, string>("RAMP", "Monochrome horizontal ramp"));
            hints.Add(new MyTuple<string, string>("GRID_<on_cnt>_<off_cnt>_<solid_line_cnt>_<var_line_cnt>", "Monochrome grid"));
            hints.Add(new MyTuple<string, string>("GRID_<on_cnt>_<off_cnt>", "Monochrome h/v symmetric grid"));
            hints.Add(new MyTuple<string, string>("CTS_COLORBARS", "CTS Reference Pattern Colorbars"));
            hints.Add(new MyTuple<string, string>("", ""));
            hints.Add(new MyTuple<string, string>("Argument Syntax:", ""));
            hints.Add(new MyTuple<string, string>("<R>, <G>, <B>", "8-bit color values"));
            hints.Add(new MyTuple<string, string>("<hvmask>", "2-bit integer: bit1 == enable horizontal; bit0 == enable vertical"));
            hints.Add(new MyTuple<string, string>("<rgbmask>", "3-bit integer: bit2 == enable red bit1 == enable green; bit0 == enable blue"));
            // The third argument sets the two column headings; the key-help call below leaves it
            // out.
            CustomControls.KeyHelpDlg dlg = new CustomControls.KeyHelpDlg("Test Pattern Naming Syntax", hints, new string[]{"Pattern", "Description"});
            dlg.ShowDialog(this);
        }

        public void ShowKeyOptions()
        {
            List<MyTuple<string, string>> hints = new List<MyTuple<string, string>>();
            hints.Add(new MyTuple<string, string>("Control - I", "View image associated with command File Name"));
            hints.Add(new MyTuple<string, string>("Control - T", "View test pattern syntax"));
            hints.Add(new MyTuple<string, string>("Control - P", "View packet bytes associated with command"));
            hints.Add(new MyTuple<string, string>("Control - L", "Toggle \" Loop Commands\" option"));
            hints.Add(new MyTuple<string, string>("Control - H", "Bring up help file"));
            hints.Add(new MyTuple<string, string>("Control - C", "Compress image to DSC file (license required)"));
            hints.Add(new MyTuple<string, string>("Control - U", "Uncompress DSC file to image file (license required)"));
            CustomControls.KeyHelpDlg dlg = new CustomControls.KeyHelpDlg("Keyboard Functions", hints);
            dlg.ShowDialog(this);
        }


        #endregion

        #region control+I, pps
        public void ShowImageKeyPress()
        {
            string fileName = FileNameTextBox.Text;
            
            // USERFRAME names are matched as a case-insensitive prefix and refused before any file
            // checks.
            if (fileName.ToUpper().StartsWith("USERFRAME"))
            {
                G.mainFrm.Status(string.Format("Display of USERFRAME buffer is not supported.", fileName));
                return;
            }
            if (FileIO.IsInternalFile(fileName))
            {
                G.mainFrm.Status(string.Format("Display of file script buffer is not supported."));
                return;
            }
            // A name is shown if it is a test pattern name or an existing file; otherwise a
            // not-found message is shown.
            if ((FrameConvert.IsTestPatName(fileName)) ||
                (FileIO.IsInternalFile(fileName)) ||
                (File.Exists(fileName)))
            {
                string msg = "Preparing image for display...";
                G.mainFrm.Status(string.Format(msg));
                // The viewer gets the active width and height of the current frame timing and the
                // Rec. 709 flag of the current DSC config.
                ImageViewDlg ivp = new ImageViewDlg(G.mainFrm.Status, msg, fileName, fileName, m_frameTiming.HActivePix, m_frameTiming.VActiveLines, m_DSCConfig.useRec709);
                ivp.ShowDialog(this);
                G.mainFrm.Status(string.Format(""));
            }
            else
            {
                G.mainFrm.Status(string.Format("Image file \"{0}\" does not exist", fileName));
            }
        }

        public void ShowPPS()
        {
            string fileName = FileNameTextBox.Text;
            ShowPPS(fileName);
        }
        #endregion pps

        #region test/encode

        public void ShowPPS(string fn)
        {
            byte[] dscPPS = null;
            // PPS bytes are generated from the file. On failure PSError reports the stored error
            // and nothing is shown.
            if (GeneratePPSFromFile(fn, ref dscPPS) < 0)
            {
                PSError();
                return;
            }
            DSCSupport.ShowPPS(this, dscPPS);
        }



        /// <summary>
        /// Generate a big numper of test images from the current command and save then in a test folder.
        /// This function is called from the MENU and is used to debug the dsc core.
        /// </summary>
        public void TestCompress()
        {
            bool rec709 = false;
            string srcFn = "";
            string dscFn = "";
            // Each defined DSC config is tried in turn, and m_DSCConfig is left set to a copy of
            // the last one. With no defined configs nothing happens.
            for (int i = 0; i < m_definedDSCConfigs.Count; i++)
            {
                m_DSCConfig = new DSCConfig(m_definedDSCConfigs[i]);
                m_DSCConfig.useRec709 = rec709;
                srcFn = (FileNameTextBox.Text);
                // Output names are the source name with the config name and .dsc appended, and the
                // decoded bitmap adds .bmp after that.
                dscFn = srcFn + m_DSCConfig.name + ".dsc";
                DSCCompressFileVerbose(srcFn, dscFn);
                DSCUncompressFileVerbose(dscFn, dscFn + ".bmp");
                // Configs without YUV input are run a second time with YUV input turned on,
                // written to a _YUV file.
                if (!m_DSCConfig.useYUVInput)
                {
                    srcFn = (FileNameTextBox.Text);
                    dscFn = srcFn + m_DSCConfig.name + "_YUV.dsc";
                    m_DSCConfig.useYUVInput = true;
                    DSCCompressFileVerbose(srcFn, dscFn);
                    DSCUncompressFileVerbose(dscFn, dscFn + ".bmp");
                }
            }
        }

        /// <summary>
        /// Compress frame
        /// </summary>
        public void DSCCompressFile()
        {
            string srcFn = FileNameTextBox.Text;
            string dscFn = "";
            // When the save dialog is cancelled, only a status message is shown.
            if (!FileIO.BrowseSaveFile(FileIO.GetDir(srcFn), ".dsc", ref dscFn, "dsc")) // escape hit
            {
                G.mainFrm.Status("Canceled.");
                return;
            }

            DSCCompressFileVerbose(srcFn, dscFn);
        }

        public int DSCCompressFileVerbose(string srcFn, string dscFn)
        {
            G.mainFrm.Status(string.Format("Compressing frame..."));
            // Failures show ERR's stored message in the status bar and return the negative code;
            // success shows the output path.
            int rc = DSCCompressFile(srcFn, dscFn);

            if (rc < 0)
            {
                G.mainFrm.Status(ERR.m_errorMsg);
                return rc;
            }

            G.mainFrm.Status("Frame compressed and saved to " + dscFn);
            return rc;
        }

        /// <summary>
        /// Compress src disk image file
        /// </summary>
        /// <param name="srcFn"></param>
        /// <param name="dscFn"></param>
        /// <returns></returns>
        public int DSCCompressFile(string srcFn, string dscFn)
        {
            Cmd dscCmd = new Cmd();

            // Only standard 0 is accepted here; any other standard fails before any work is done.
            if (m_standard != 0)
            {
                return ERR.RErr(-1, "Error: DSC compression is only supported in the DSI standard");
            }

            if (Path.GetExtension(dscFn).ToUpper() != ".DSC")
            {
                return ERR.RErr(-1, "Error: compression file must have .DSC extension.");
            }

            // setup the command:
            dscCmd.cmdDef = CmdDefs.FindCmdDef("Compressed Pixel Stream", m_standard);
            if (dscCmd.cmdDef == null) return ERR.RErr(-1, "Internal error: can't find compressed pixel stream command definition");
            // The form's frame timing is copied so the change below doesn't reach the shared
            // m_frameTiming.
            FrameTiming timing = new FrameTiming(m_frameTiming);
            timing.dualInterfaceMode = 0; // nobody handles odd-width dual interface mode byte alignments well, so don't generate one for now.
            dscCmd.fileName = srcFn;

            FrameData[] frames = null;
            // One frame is built with format 33 from the source file, and the codec's output ends
            // up in frames[0].dscImage.
            int rc = BuildFrameData(dscCmd, 1, 33, 0, false, false, 0, 0, false, m_allowImageRescaling, false, timing, ref frames); // don't do timing runs or use custom blanking
            if (rc < 0)
            {
                // Code -114 is reported simply as "Aborted."; any other failure keeps the
                // builder's message behind a prefix.
                if (rc == -114) return ERR.RErr(rc, "Aborted.");
                else return ERR.RErr(rc, ERR.ErrID(rc) + "building compressed frame: " + ERR.m_errorMsg);
            }

            // the compressed image is stored in the compressed frame's buffer
            rc = DSCCodec.WriteDSCFile(frames[0].dscImage, dscFn);
            return rc;
        }

        /// <summary>
        /// Continunation from uncompressed button with CTL-U
        /// </summary>
        public void DSCUncompressFile()
        {
            // The text box is taken as the .dsc source, and the user picks the destination image
            // file.
            string dscFn = FileNameTextBox.Text;
            string dstFn = "";
            if (!FileIO.BrowseSaveFile(FileIO.GetDir(dscFn), "", ref dstFn)) // escape hit
            {
                G.mainFrm.Status("Canceled.");
                return;
            }

            DSCUncompressFileVerbose(dscFn, dstFn);
        }

        public int DSCUncompressFileVerbose(string dscFn, string dstFn)
        {
            G.mainFrm.Status(string.Format("Uncompressing frame..."));
            // Same status reporting as the compress wrapper: stored error message on failure,
            // destination path on success.
            int rc = DSCUncompressFile(dscFn, dstFn);

            if (rc < 0)
            {
                G.mainFrm.Status(ERR.m_errorMsg);
                return rc;
            }

            G.mainFrm.Status("Frame uncompressed and saved to " + dstFn);
            return rc;
        }

        /// <summary>
        /// Uncompress .dsc to destination image type
        /// </summary>
        /// <returns></returns>
        public int DSCUncompressFile(string dscFn, string dstFn)
        {
            if (Path.GetExtension(dscFn).ToUpper() != ".DSC")
                return ERR.RErr(-1, string.Format("Error uncompressing frame:  source file must have \"dsc\" extension"));
            // Destination types are checked by exact upper-case extension, so ".tif" is rejected
            // and only ".tiff" is accepted.
            string[] extensions = { ".BMP", ".DPX", ".JPG", ".TIFF", ".PNG", ".GIF"};
            string dstExt = Path.GetExtension(dstFn).ToUpper();
            bool dpx = (dstExt == ".DPX");
            if (!extensions.Contains(dstExt))
                return ERR.RErr(-1, string.Format("Error uncompressing frame:  unsupported destination file extension (expected dpx, bmp, jpg, tiff, png, gif)"));
            
            // Decoding always writes DPX. A temporary DPX file is used unless the destination
            // itself is DPX, in which case the decoder writes straight to it.
            string imageFn = FileIO.TempFileWithExt(".dpx");
            if (dpx)
            {
                imageFn = dstFn;
            }

            // Abort handling is turned on only around the decode, which is the step that can be
            // cancelled.
            SetAbortProcessState(true);

            int rc = DSCCodec.DSCDecode(G.mainFrm.Status, "Decoding DSC file...", dscFn, imageFn, true, !dpx, m_DSCConfig.useRec709);

            SetAbortProcessState(false);

            if (rc < 0)
            {
                if (rc == -114) return ERR.RErr(rc, "Aborted.");
                // Apart from -114, which is reported as aborted, a decode failure returns -1 and
                // not the codec's code; the codec's message is kept.
                return ERR.RErr(-1, ERR.ErrID(rc) + "uncompressing frame: " + ERR.m_errorMsg);
            }

            if (!dpx)
            {
                // For non-DPX destinations the temporary DPX file is converted to the requested
                // format.
                rc = DSCCodec.FileConvertImage(imageFn, dstFn);
                if (rc < 0) return ERR.RErr(-1, ERR.ErrID(rc) + "saving uncompressed frame to file");
            }
            return rc;
        }

        #endregion test/encode
        
        public void UpdateSendButtonLabel()
        {
            // In macro mode the button inserts a command, or replaces one while Shift is held;
            // outside macro mode it sends.
            if (m_macro)
            {
                if (Util.IsShiftKeyPressed())
                {
                    SendButton.Text = "Replace";
                }
                else
                {
                    SendButton.Text = "Insert";
                }
            }
            else
            {
                SendButton.Text = "Send";
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's component container is disposed only on an explicit dispose, before
            // the base form cleans up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
