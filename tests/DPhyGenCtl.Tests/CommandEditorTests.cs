/*
 * Tests drive the command editor form through its private handlers, called by name with Ui.Do and
 * TestApp.Call, and read its private fields with Ui.Fld. Modal dialogs are answered by handlers
 * that Ui.When and Ui.TypeIn install for the length of a using block. Most tests run their body
 * inside Ui.NoMsgBox and list the command names they create after it. The form is shared by every
 * test through Ui.F and G.mainFrm, so a test that changes settings restores them itself, as the
 * finally block and the final SetFld calls do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelriTia;
using DPhyGen;
using Xunit;

public class CommandEditorTests {
    [Fact]
    public void SaveNamesCommandAndNameComboLoadsItBack() {
        Ui.NoMsgBox(() => {
            // The argument "2" fills the first argument box, and the status text shows that the
            // name was new, not replaced.
            Cmd tear = Ui.Define("ce tear", "Set Tear Scanline", "2");
            Assert.Equal("New command saved (ce tear).", Ui.Status);
            Assert.Equal("2", tear.argVals[0]);
            Assert.Equal("Set Tear Scanline", tear.dcsCmdDef.name);
            Ui.Define("ce null", "Null Packet");

            // Selecting by name must reload both the DCS command combo and the argument text boxes
            // from the saved Cmd.
            Ui.Select("ce tear");
            Assert.Equal("Set Tear Scanline", Ui.Fld<ComboBox>("DCSCmdCombo").Text);
            Assert.Equal("2", Ui.Fld<MyTextBox[]>("m_textBoxes")[0].Text);

            // Closing the name dialog without OK saves nothing.
            int count = Ui.Cmds.Count;
            // The handler closes the TextFieldEntry name dialog without OK, so the status reads
            // "Save canceled." and the command count stays unchanged.
            using (Ui.When<TextFieldEntry>(d => d.Close())) Ui.Do("SaveButton_Click");
            Assert.Equal("Save canceled.", Ui.Status);
            Assert.Equal(count, Ui.Cmds.Count);
        }, "ce tear", "ce null");
    }

    [Fact]
    public void SaveReplacesSameNamedCommandInPlaceButNeverAMacro() {
        Ui.NoMsgBox(() => {
            Ui.Define("ce a", "Null Packet");
            Ui.Define("ce b", "Blanking Packet");
            // The index is taken before ce a is redefined, so the next assertions show that the
            // replacement keeps its list position and takes the new argument value.
            int index = Ui.Cmds.FindIndex(c => c.name == "ce a");
            Ui.Define("ce a", "Set Tear Scanline", "5");
            Assert.Equal("Saved changes to command (ce a).", Ui.Status);
            Assert.Equal(index, Ui.Cmds.FindIndex(c => c.name == "ce a"));
            Assert.Equal("5", Ui.Cmds[index].argVals[0]);

            // Giving ce b a macroList makes it a macro, and saving a plain command under its name
            // must leave that list in place.
            Ui.Cmds.Find(c => c.name == "ce b").macroList = new List<Cmd> { new Cmd(Ui.Cmds[index]) };
            Ui.Define("ce b", "Null Packet");
            Assert.NotNull(Ui.Cmds.Find(c => c.name == "ce b").macroList);
        }, "ce a", "ce b");
    }

    [Fact]
    public void ListEditorRenamesThroughFormCallbackDeletesAndSorts() {
        Ui.NoMsgBox(() => {
            Ui.Define("ce z", "Null Packet");
            Ui.Define("ce y", "Blanking Packet");
            Ui.Define("ce gone", "Null Packet");   // saved last, so selected: deleting it leaves the name combo past the end
            Cmd z = Ui.Cmds.Find(c => c.name == "ce z");
            // Renames go through the form's callback from inside ListDlg. The taken name "ce y" is
            // refused, and "ce x" is then accepted on the same Cmd.
            using (Ui.When<ListDlg<Cmd>>(d => {
                ListBox box = (ListBox)TestApp.Get(d, "m_listBox");
                box.SelectedIndex = d.m_list.IndexOf(z);
                using (Ui.TypeIn("ce y")) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                Assert.Equal("ce z", z.name);   // taken name refused
                using (Ui.TypeIn("ce x")) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                box.SelectedIndex = d.m_list.FindIndex(c => c.name == "ce gone");
                TestApp.Call(d, "DeleteButton_Click", null, EventArgs.Empty);
                ((CheckBox)TestApp.Get(d, "m_sortCheck")).Checked = true;
                TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
            })) Ui.Do("EditCmdListButton_Click");

            // Assert.Same shows that the rename changed the form's own Cmd object, not a copy.
            Assert.Same(z, Ui.Cmds.Find(c => c.name == "ce x"));
            Assert.DoesNotContain(Ui.Cmds, c => c.name == "ce gone");
            // Deleting the selected command leaves the name combo on the first command.
            Assert.Equal(Ui.Cmds[0].name, Ui.Fld<ComboBox>("CmdNameCombo").Text);
            // With sorting on, "ce x" comes before "ce y".
            Assert.True(Ui.Cmds.IndexOf(z) < Ui.Cmds.FindIndex(c => c.name == "ce y"));
            Assert.True(Ui.Fld<bool>("m_sortCmdList"));

            // Cancel undoes a rename through the same callback.
            using (Ui.When<ListDlg<Cmd>>(d => {
                ((ListBox)TestApp.Get(d, "m_listBox")).SelectedIndex = d.m_list.IndexOf(z);
                using (Ui.TypeIn("ce w")) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                Assert.Equal("ce w", z.name);
                d.Close();
            })) Ui.Do("EditCmdListButton_Click");
            // Closing the dialog without OK puts back the name that was set before it opened.
            Assert.Equal("ce x", z.name);
        }, "ce x", "ce y", "ce z", "ce gone");
        // Sorting is switched off again because the form carries over into the other tests.
        Ui.SetFld("m_sortCmdList", false);
    }

    [Fact]
    public void FileNameBrowseEditsInlineFileCommandText() {
        Ui.NoMsgBox(() => {
            Ui.PickPkt("File Command");
            TextBox file = Ui.Fld<TextBox>("FileNameTextBox");
            // The box holds file-command text instead of a path, so Browse opens a TextEditDlg on
            // that text and writes the edited text back.
            file.Text = "# HS_BYTES 00";
            using (Ui.When<CustomControls.TextEditDlg>(d => {
                ((TextBox)TestApp.Get(d, "TextBox")).Text = "# HS_BYTES 01 02";
                TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
            })) Ui.Do("BrowseButton_Click");
            Assert.Equal("# HS_BYTES 01 02", file.Text);
            Ui.Save("ce inline");
            // The saved Cmd keeps the inline text as its fileName.
            Assert.Equal("# HS_BYTES 01 02", Ui.Cmds.Find(c => c.name == "ce inline").fileName);
        }, "ce inline");
    }

    [Fact]
    public void ConfigTabChecksRatesAndLaneCount() {
        TextBox hs = Ui.Fld<TextBox>("HSBitRateTextBox");
        TextBox lp = Ui.Fld<TextBox>("LPFreqTextBox");
        // The original values are kept so that the finally block can restore the shared form.
        string hs0 = hs.Text, lp0 = lp.Text;
        int lanes0 = Ui.F.GetLaneCount();
        try {
            hs.Text = "500";
            Ui.Do("HSBitRateTextBox_Leave");
            // The HS rate is typed in MHz, so "500" is stored as 500e6.
            Assert.Equal(500e6, Ui.Fld<double>("m_hsBitRate"));
            hs.Text = "9000";
            Ui.Do("HSBitRateTextBox_Leave");
            // A rate of 9000 MHz is too high: error -169 is set and the rate is clamped to
            // MAX_USER_BIT_RATE.
            Assert.Equal(-169, ERR.m_errorCode);
            Assert.Equal(DPhyGenInst.MAX_USER_BIT_RATE, Ui.Fld<double>("m_hsBitRate"));
            hs.Text = "fast";
            Ui.Do("HSBitRateTextBox_Leave");
            Assert.StartsWith("Error: invalid HS bit rate", Ui.Status);
            // After text that does not parse, the box shows the current rate again in MHz with two
            // decimals.
            Assert.Equal((DPhyGenInst.MAX_USER_BIT_RATE / 1e6).ToString("F2"), hs.Text);

            // The flag is cleared first, so the following assertion shows that a valid LP change
            // sets it.
            Ui.SetFld("m_needSetupPG", false);
            lp.Text = "12.5";
            Ui.Do("LPFreqTextBox_Leave");
            Assert.Equal(12.5e6, Ui.Fld<double>("m_lpClkFreq"));
            Assert.True(Ui.Fld<bool>("m_needSetupPG"));
            lp.Text = "0.1";
            Ui.Do("LPFreqTextBox_Leave");
            // A value of 0.1 MHz is 100 kHz, below the range, so the frequency is clamped to 200
            // kHz and an error status is shown.
            Assert.Equal(200e3, Ui.Fld<double>("m_lpClkFreq"));
            Assert.StartsWith("Error: LP frequency out of range", Ui.Status);

            // A request for 7 lanes is read back as 4, while 2 is kept as 2.
            TestApp.Call(Ui.F, "SetLaneCount", 7);
            Assert.Equal(4, Ui.F.GetLaneCount());
            TestApp.Call(Ui.F, "SetLaneCount", 2);
            Assert.Equal(2, Ui.F.GetLaneCount());
        } finally {
            hs.Text = hs0;
            Ui.Do("HSBitRateTextBox_Leave");
            lp.Text = lp0;
            Ui.Do("LPFreqTextBox_Leave");
            TestApp.Call(Ui.F, "SetLaneCount", lanes0);
        }
    }

    /// <summary>
    /// Returns the names of the commands collected in the macro so far, in list order.
    /// </summary>
    static string[] MacroNames() { return Ui.Fld<List<Cmd>>("m_macroCmdList").ConvertAll(c => c.name).ToArray(); }

    [Fact]
    public void MacroCollectsSentCommandsLoopsReordersAndSavesByName() {
        Ui.NoMsgBox(() => {
            Ui.Define("ce plain", "Null Packet");
            // The first click starts recording a macro.
            Ui.Do("MacroButton_Click");
            Assert.True(Ui.Fld<bool>("m_macro"));
            Ui.PickPkt("Blanking Packet");
            // While recording, Send adds the current command to the macro list under the typed
            // name "blank".
            using (Ui.TypeIn("blank")) Ui.F.SendButton_Click(null, null);
            using (Ui.TypeIn("3")) Ui.Do("LSLEButton_Click");
            using (Ui.TypeIn("three")) Ui.Do("LSLEButton_Click");
            Assert.Equal("LS/LE insertion Canceled.", Ui.Status);
            Assert.Equal(new[] { "blank", "Loop Start  (3)", "Loop End" }, MacroNames());
            // The typed count 3 is stored as the Loop Start command's first argument.
            Assert.Equal("3", Ui.Fld<List<Cmd>>("m_macroCmdList")[1].argVals[0]);

            ListBox list = Ui.Fld<ListBox>("MacroListBox");
            list.SelectedIndex = 0;
            // Down moves the selected first entry one place down, and Up moves it back.
            Ui.Do("DownMacroCmdButton_Click");
            Assert.Equal(new[] { "Loop Start  (3)", "blank", "Loop End" }, MacroNames());
            Ui.Do("UpMacroCmdButton_Click");
            Assert.Equal(new[] { "blank", "Loop Start  (3)", "Loop End" }, MacroNames());
            list.SelectedIndex = 2;
            // Deleting index 2 removes the Loop End entry.
            Ui.Do("DeleteMacroCmdButton_Click");
            Assert.Equal(new[] { "blank", "Loop Start  (3)" }, MacroNames());

            // The name form refuses an empty name and the name of a plain command.
            var refused = new List<string>();
            // The handler tries three names in turn. The whitespace-only name and the name of an
            // existing plain command are refused, and "ce macro" is accepted.
            using (Ui.When<GetMacroNameForm>(d => {
                var name = (TextBox)TestApp.Get(d, "MacroName");
                foreach (string n in new[] { " ", "ce plain", "ce macro" }) {
                    name.Text = n;
                    TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
                    refused.Add(((ToolStripStatusLabel)TestApp.Get(d, "statusLabel")).Text);
                }
            })) Ui.Do("MacroButton_Click");
            Assert.Equal("Invalid macro name.", refused[0]);
            Assert.Equal("Macro cannot overwrite existing command.", refused[1]);
            // Once the macro is saved, recording is off and the button text is back to "Start
            // Macro".
            Assert.False(Ui.Fld<bool>("m_macro"));
            Cmd macro = Ui.Cmds.Find(c => c.name == "ce macro");
            Assert.Equal(new[] { "blank", "Loop Start  (3)" }, macro.macroList.ConvertAll(c => c.name).ToArray());
            Assert.Equal("Start Macro", Ui.Fld<Button>("MacroButton").Text);
        }, "ce plain", "ce macro");
    }

    [Fact]
    public void CommandButtonMenuAssignsTipsEditsAndClears() {
        Ui.NoMsgBox(() => {
            Cmd cmd = Ui.Define("ce button", "Null Packet");
            // Index 31 counts across all button pages.
            Button b = Ui.Fld<Button[]>("m_cmdButtonsAllPages")[31];
            // A left mouse-down builds the button context menu, and its item 1 lists the saved
            // command names for assigning.
            TestApp.Call(Ui.F, "CmdButton_MouseDown", b, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            ContextMenuStrip menu = Ui.Fld<ContextMenuStrip>("m_cmdButtonStrip");
            var assign = (ToolStripMenuItem)menu.Items[1];
            Assert.Contains("ce button", assign.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            // The menu handlers act on m_currentButton, so it is set directly.
            Ui.SetFld("m_currentButton", b);

            // A menu item whose text is a command name assigns that command to the button.
            TestApp.Call(Ui.F, "CmdButtonMenu_Click", new ToolStripMenuItem("ce button"), EventArgs.Empty);
            Assert.Equal("ce button", b.Text);
            using (Ui.TypeIn("sends nulls"))
                TestApp.Call(Ui.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.SetTooltipString), EventArgs.Empty);
            Assert.Equal("sends nulls", b.Tag);

            // Click sends the command: offline it is refused at the instrument.
            Ui.Do("CmdButton_Click", b);
            Assert.Equal(-124, ERR.m_errorCode);

            Ui.Select("ce button");
            Ui.PickPkt("Blanking Packet");   // edit fields without saving
            // Editing the current command reloads its saved fields and drops the unsaved Blanking
            // Packet pick.
            TestApp.Call(Ui.F, "CmdButtonEditMenu_Click", new ToolStripMenuItem(DPhyGenForm.EditCurCmdString), EventArgs.Empty);
            Assert.Equal("Null Packet", Ui.Fld<ComboBox>("PktTypeCombo").Text);

            TestApp.Call(Ui.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.RemAsnString), EventArgs.Empty);
            Assert.Equal(DPhyGenForm.UNASSIGNED, b.Text);
            TestApp.Call(Ui.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.AssignCurCmdString), EventArgs.Empty);
            Assert.Equal("ce button", b.Text);
            TestApp.Call(Ui.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.RemAllAsnString), EventArgs.Empty);
            Assert.Equal(DPhyGenForm.UNASSIGNED, b.Text);
        }, "ce button");
    }

    [Fact]
    public void CtrlPShowsPacketBytesAndCtrlIShowsImage() {
        Ui.NoMsgBox(() => {
            Ui.Define("ce packet", "Set Tear Scanline", "1");
            string bytes = null;
            // The handler keeps the text of the DataDisplayDlg's first control.
            using (Ui.When<DataDisplayDlg>(d => bytes = d.Controls[0].Text))
                TestApp.Call(G.mainFrm, "ProcessCmdKey", new Message(), Keys.P | Keys.Control);
            // DCS long write (39h) on VC 1, 3 bytes: 44h then the 2-byte scanline.
            Assert.StartsWith("79h 03h 00h", bytes);
            Assert.Contains("44h 00h 00h", bytes);

            Ui.PickPkt("Loop Start");
            // Loop Start has no packet bytes, so ShowPacket returns -1 and sets the status.
            Assert.Equal(-1, Ui.F.ShowPacket(null));
            Assert.Equal("No packet data to display for command", Ui.Status);

            FrameTiming timing = Ui.F.GetFrameTiming();
            // The copy constructor leaves the original timing untouched for the restore, and 64 x
            // 48 makes the size in the image title easy to check.
            var small = new FrameTiming(timing) { HActivePix = 64, VActiveLines = 48 };
            TestApp.Call(Ui.F, "SetFrameTiming", small);
            Ui.PickPkt("Packed Pixel Stream (24-bit, RGB 8-8-8)");
            TextBox file = Ui.Fld<TextBox>("FileNameTextBox");
            string title = null;
            using (Ui.When<ImageViewDlg>(d => title = d.Text))
                TestApp.Call(G.mainFrm, "ProcessCmdKey", new Message(), Keys.I | Keys.Control);
            // The timing is restored before the assertion, so a failing check cannot leave the
            // small frame set for later tests.
            TestApp.Call(Ui.F, "SetFrameTiming", timing);
            Assert.Equal(file.Text + " (64 x 48)", title);
            // Pointing at a file that does not exist makes ShowImageKeyPress report it in the
            // status line.
            file.Text = TestApp.File("missing.bmp");
            Ui.F.ShowImageKeyPress();
            Assert.StartsWith("Image file \"", Ui.Status);
        }, "ce packet");
    }
}

