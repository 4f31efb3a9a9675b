using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelriTia;
using DPhyGen;
using Xunit;

/// <summary>Drives the DPhyGenForm editor controls and the modal dialogs its handlers open.</summary>
static class Ed {
    public static DPhyGenForm F { get { return TestApp.Form; } }
    public static T Fld<T>(string name) { return (T)TestApp.Get(F, name); }
    public static void Set(string name, object value) {
        F.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(F, value);
    }
    public static void Click(string handler, object sender = null) { TestApp.Call(F, handler, sender, EventArgs.Empty); }
    public static List<Cmd> Cmds { get { return Fld<List<Cmd>>("m_curCmdList"); } }
    public static string Status { get { return ((ToolStripStatusLabel)TestApp.Get(G.mainFrm, "statusLabel")).Text; } }

    /// <summary>Runs act on the dialog of type T once a handler has opened it (modally).</summary>
    public static IDisposable OnDialog<T>(Action<T> act) where T : Form {
        var t = new Timer { Interval = 30 };
        t.Tick += (s, e) => {
            foreach (Form f in Application.OpenForms) {
                if (f is T && f.Visible) { t.Stop(); act((T)f); return; }
            }
        };
        t.Start();
        return t;
    }

    /// <summary>Types text into a TextFieldEntry and presses OK; a refused entry closes it as Cancel.</summary>
    public static void Enter(TextFieldEntry d, string text) {
        ((TextBox)TestApp.Get(d, "m_textBox")).Text = text;
        TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
        if (d.Visible) d.Close();
    }

    /// <summary>Selects a packet type by name, as the user does in the Pkt Type combo.</summary>
    public static void PickPkt(string name) {
        ComboBox pkt = Fld<ComboBox>("PktTypeCombo");
        for (int i = 0; i < pkt.Items.Count; i++) {
            if (pkt.Items[i].ToString() == name) { pkt.SelectedIndex = i; return; }
        }
        throw new ArgumentException(name);
    }

    public static void Save(string name) {
        using (OnDialog<TextFieldEntry>(d => Enter(d, name))) Click("SaveButton_Click");
    }

    /// <summary>Defines a command through the editor: packet type, first argument, Save.</summary>
    public static Cmd Define(string name, string pkt, string arg0 = null) {
        PickPkt(pkt);
        if (arg0 != null) {
            MyTextBox box = Fld<MyTextBox[]>("m_textBoxes")[0];
            box.Text = arg0;
            Click("ArgTextBox_Leave", box);
        }
        Save(name);
        return Cmds.Find(c => c.name == name);
    }

    public static void Select(string name) {
        Fld<ComboBox>("CmdNameCombo").SelectedIndex = Cmds.FindIndex(c => c.name == name);
    }

    /// <summary>Runs body with message boxes answered by their default button; removes the named commands after.</summary>
    public static void Run(Action body, params string[] cleanup) {
        MsgBox.m_autoResponseEnable = true;
        try {
            body();
        } finally {
            if (Fld<bool>("m_macro")) Ed.Click("MacroButton_Click");
            foreach (string n in cleanup) TestApp.Call(F, "DelCmd", n, false, false);
            MsgBox.m_autoResponseEnable = false;
        }
    }
}

public class CommandEditorTests {
    [Fact]
    public void SaveNamesCommandAndNameComboLoadsItBack() {
        Ed.Run(() => {
            Cmd tear = Ed.Define("ce tear", "Set Tear Scanline", "2");
            Assert.Equal("New command saved (ce tear).", Ed.Status);
            Assert.Equal("2", tear.argVals[0]);
            Assert.Equal("Set Tear Scanline", tear.dcsCmdDef.name);
            Ed.Define("ce null", "Null Packet");

            Ed.Select("ce tear");
            Assert.Equal("Set Tear Scanline", Ed.Fld<ComboBox>("DCSCmdCombo").Text);
            Assert.Equal("2", Ed.Fld<MyTextBox[]>("m_textBoxes")[0].Text);

            // Closing the name dialog without OK saves nothing.
            int count = Ed.Cmds.Count;
            using (Ed.OnDialog<TextFieldEntry>(d => d.Close())) Ed.Click("SaveButton_Click");
            Assert.Equal("Save canceled.", Ed.Status);
            Assert.Equal(count, Ed.Cmds.Count);
        }, "ce tear", "ce null");
    }

    [Fact]
    public void SaveReplacesSameNamedCommandInPlaceButNeverAMacro() {
        Ed.Run(() => {
            Ed.Define("ce a", "Null Packet");
            Ed.Define("ce b", "Blanking Packet");
            int index = Ed.Cmds.FindIndex(c => c.name == "ce a");
            Ed.Define("ce a", "Set Tear Scanline", "5");
            Assert.Equal("Saved changes to command (ce a).", Ed.Status);
            Assert.Equal(index, Ed.Cmds.FindIndex(c => c.name == "ce a"));
            Assert.Equal("5", Ed.Cmds[index].argVals[0]);

            Ed.Cmds.Find(c => c.name == "ce b").macroList = new List<Cmd> { new Cmd(Ed.Cmds[index]) };
            Ed.Define("ce b", "Null Packet");
            Assert.NotNull(Ed.Cmds.Find(c => c.name == "ce b").macroList);
        }, "ce a", "ce b");
    }

    [Fact]
    public void ListEditorRenamesThroughFormCallbackDeletesAndSorts() {
        Ed.Run(() => {
            Ed.Define("ce z", "Null Packet");
            Ed.Define("ce y", "Blanking Packet");
            Ed.Define("ce gone", "Null Packet");
            Cmd z = Ed.Cmds.Find(c => c.name == "ce z");
            using (Ed.OnDialog<ListDlg<Cmd>>(d => {
                ListBox box = (ListBox)TestApp.Get(d, "m_listBox");
                box.SelectedIndex = d.m_list.IndexOf(z);
                using (Ed.OnDialog<TextFieldEntry>(t => Ed.Enter(t, "ce y"))) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                Assert.Equal("ce z", z.name);   // taken name refused
                using (Ed.OnDialog<TextFieldEntry>(t => Ed.Enter(t, "ce x"))) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                box.SelectedIndex = d.m_list.FindIndex(c => c.name == "ce gone");
                TestApp.Call(d, "DeleteButton_Click", null, EventArgs.Empty);
                ((CheckBox)TestApp.Get(d, "m_sortCheck")).Checked = true;
                TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
            })) Ed.Click("EditCmdListButton_Click");

            Assert.Same(z, Ed.Cmds.Find(c => c.name == "ce x"));
            Assert.DoesNotContain(Ed.Cmds, c => c.name == "ce gone");
            Assert.True(Ed.Cmds.IndexOf(z) < Ed.Cmds.FindIndex(c => c.name == "ce y"));
            Assert.True(Ed.Fld<bool>("m_sortCmdList"));

            // Cancel undoes a rename through the same callback.
            using (Ed.OnDialog<ListDlg<Cmd>>(d => {
                ((ListBox)TestApp.Get(d, "m_listBox")).SelectedIndex = d.m_list.IndexOf(z);
                using (Ed.OnDialog<TextFieldEntry>(t => Ed.Enter(t, "ce w"))) TestApp.Call(d, "RenameButton_Click", null, EventArgs.Empty);
                Assert.Equal("ce w", z.name);
                d.Close();
            })) Ed.Click("EditCmdListButton_Click");
            Assert.Equal("ce x", z.name);
        }, "ce x", "ce y", "ce z", "ce gone");
        Ed.Set("m_sortCmdList", false);
    }

    [Fact]
    public void ListEditorDeletingSelectedLastCommandsLeavesNameComboUsable() {
        Ed.Run(() => {
            Ed.Define("ce d1", "Null Packet");
            Ed.Define("ce d2", "Null Packet");
            Ed.Define("ce d3", "Null Packet");   // saved last, so selected
            using (Ed.OnDialog<ListDlg<Cmd>>(d => {
                ListBox box = (ListBox)TestApp.Get(d, "m_listBox");
                foreach (string n in new[] { "ce d3", "ce d2" }) {
                    box.SelectedIndex = d.m_list.FindIndex(c => c.name == n);
                    TestApp.Call(d, "DeleteButton_Click", null, EventArgs.Empty);
                }
                TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
            })) Ed.Click("EditCmdListButton_Click");
            Assert.DoesNotContain(Ed.Cmds, c => c.name == "ce d2" || c.name == "ce d3");
            Assert.Equal(Ed.Cmds[0].name, Ed.Fld<ComboBox>("CmdNameCombo").Text);
        }, "ce d1");
    }

    [Fact]
    public void FileNameBrowseEditsInlineFileCommandText() {
        Ed.Run(() => {
            Ed.PickPkt("File Command");
            TextBox file = Ed.Fld<TextBox>("FileNameTextBox");
            file.Text = "# HS_BYTES 00";
            using (Ed.OnDialog<CustomControls.TextEditDlg>(d => {
                ((TextBox)TestApp.Get(d, "TextBox")).Text = "# HS_BYTES 01 02";
                TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
                if (d.Visible) d.Close();
            })) Ed.Click("BrowseButton_Click");
            Assert.Equal("# HS_BYTES 01 02", file.Text);
            Ed.Save("ce inline");
            Assert.Equal("# HS_BYTES 01 02", Ed.Cmds.Find(c => c.name == "ce inline").fileName);
        }, "ce inline");
    }

    [Fact]
    public void DTModeSelectedIndexNEDoesNotRunChangeHandler() {
        SafeComboBox dt = Ed.Fld<SafeComboBox>("DTModeCB");
        int orig = dt.SelectedIndex;
        try {
            dt.SelectedIndex = 0;
            Assert.Equal(0, Ed.Fld<int>("m_DTMode"));
            dt.SelectedIndexNE = 1;
            Assert.Equal(1, dt.SelectedIndex);
            Assert.Equal(0, Ed.Fld<int>("m_DTMode"));
            dt.SelectedIndex = 0;
            dt.SelectedIndex = 1;
            Assert.Equal(1, Ed.Fld<int>("m_DTMode"));
        } finally {
            dt.SelectedIndex = orig;
        }
    }

    [Fact]
    public void ConfigTabChecksRatesAndLaneCount() {
        TextBox hs = Ed.Fld<TextBox>("HSBitRateTextBox");
        TextBox lp = Ed.Fld<TextBox>("LPFreqTextBox");
        string hs0 = hs.Text, lp0 = lp.Text;
        int lanes0 = Ed.F.GetLaneCount();
        try {
            hs.Text = "500";
            Ed.Click("HSBitRateTextBox_Leave");
            Assert.Equal(500e6, Ed.Fld<double>("m_hsBitRate"));
            hs.Text = "9000";
            Ed.Click("HSBitRateTextBox_Leave");
            Assert.Equal(-169, ERR.m_errorCode);
            Assert.Equal(DPhyGenInst.MAX_USER_BIT_RATE, Ed.Fld<double>("m_hsBitRate"));
            hs.Text = "fast";
            Ed.Click("HSBitRateTextBox_Leave");
            Assert.StartsWith("Error: invalid HS bit rate", Ed.Status);
            Assert.Equal((DPhyGenInst.MAX_USER_BIT_RATE / 1e6).ToString("F2"), hs.Text);

            Ed.Set("m_needSetupPG", false);
            lp.Text = "12.5";
            Ed.Click("LPFreqTextBox_Leave");
            Assert.Equal(12.5e6, Ed.Fld<double>("m_lpClkFreq"));
            Assert.True(Ed.Fld<bool>("m_needSetupPG"));
            lp.Text = "0.1";
            Ed.Click("LPFreqTextBox_Leave");
            Assert.Equal(200e3, Ed.Fld<double>("m_lpClkFreq"));
            Assert.StartsWith("Error: LP frequency out of range", Ed.Status);

            TestApp.Call(Ed.F, "SetLaneCount", 7);
            Assert.Equal(4, Ed.F.GetLaneCount());
            TestApp.Call(Ed.F, "SetLaneCount", 2);
            Assert.Equal(2, Ed.F.GetLaneCount());
        } finally {
            hs.Text = hs0;
            Ed.Click("HSBitRateTextBox_Leave");
            lp.Text = lp0;
            Ed.Click("LPFreqTextBox_Leave");
            TestApp.Call(Ed.F, "SetLaneCount", lanes0);
        }
    }

    static string[] MacroNames() { return Ed.Fld<List<Cmd>>("m_macroCmdList").ConvertAll(c => c.name).ToArray(); }

    [Fact]
    public void MacroCollectsSentCommandsLoopsReordersAndSavesByName() {
        Ed.Run(() => {
            Ed.Define("ce plain", "Null Packet");
            Ed.Click("MacroButton_Click");
            Assert.True(Ed.Fld<bool>("m_macro"));
            Ed.PickPkt("Blanking Packet");
            using (Ed.OnDialog<TextFieldEntry>(d => Ed.Enter(d, "blank"))) Ed.F.SendButton_Click(null, null);
            using (Ed.OnDialog<TextFieldEntry>(d => Ed.Enter(d, "3"))) Ed.Click("LSLEButton_Click");
            using (Ed.OnDialog<TextFieldEntry>(d => Ed.Enter(d, "three"))) Ed.Click("LSLEButton_Click");
            Assert.Equal("LS/LE insertion Canceled.", Ed.Status);
            Assert.Equal(new[] { "blank", "Loop Start  (3)", "Loop End" }, MacroNames());
            Assert.Equal("3", Ed.Fld<List<Cmd>>("m_macroCmdList")[1].argVals[0]);

            ListBox list = Ed.Fld<ListBox>("MacroListBox");
            list.SelectedIndex = 0;
            Ed.Click("DownMacroCmdButton_Click");
            Assert.Equal(new[] { "Loop Start  (3)", "blank", "Loop End" }, MacroNames());
            Ed.Click("UpMacroCmdButton_Click");
            Assert.Equal(new[] { "blank", "Loop Start  (3)", "Loop End" }, MacroNames());
            list.SelectedIndex = 2;
            Ed.Click("DeleteMacroCmdButton_Click");
            Assert.Equal(new[] { "blank", "Loop Start  (3)" }, MacroNames());

            // The name form refuses an empty name and the name of a plain command.
            var refused = new List<string>();
            using (Ed.OnDialog<GetMacroNameForm>(d => {
                var name = (TextBox)TestApp.Get(d, "MacroName");
                foreach (string n in new[] { " ", "ce plain", "ce macro" }) {
                    name.Text = n;
                    TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
                    refused.Add(((ToolStripStatusLabel)TestApp.Get(d, "statusLabel")).Text);
                }
            })) Ed.Click("MacroButton_Click");
            Assert.Equal("Invalid macro name.", refused[0]);
            Assert.Equal("Macro cannot overwrite existing command.", refused[1]);
            Assert.False(Ed.Fld<bool>("m_macro"));
            Cmd macro = Ed.Cmds.Find(c => c.name == "ce macro");
            Assert.Equal(new[] { "blank", "Loop Start  (3)" }, macro.macroList.ConvertAll(c => c.name).ToArray());
            Assert.Equal("Start Macro", Ed.Fld<Button>("MacroButton").Text);
        }, "ce plain", "ce macro");
    }

    [Fact]
    public void CommandButtonMenuAssignsTipsEditsAndClears() {
        Ed.Run(() => {
            Cmd cmd = Ed.Define("ce button", "Null Packet");
            Button b = Ed.Fld<Button[]>("m_cmdButtonsAllPages")[31];
            TestApp.Call(Ed.F, "CmdButton_MouseDown", b, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            ContextMenuStrip menu = Ed.Fld<ContextMenuStrip>("m_cmdButtonStrip");
            var assign = (ToolStripMenuItem)menu.Items[1];
            Assert.Contains("ce button", assign.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Ed.Set("m_currentButton", b);

            TestApp.Call(Ed.F, "CmdButtonMenu_Click", new ToolStripMenuItem("ce button"), EventArgs.Empty);
            Assert.Equal("ce button", b.Text);
            using (Ed.OnDialog<TextFieldEntry>(d => Ed.Enter(d, "sends nulls")))
                TestApp.Call(Ed.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.SetTooltipString), EventArgs.Empty);
            Assert.Equal("sends nulls", b.Tag);

            // Click sends the command: offline it is refused at the instrument.
            Ed.Click("CmdButton_Click", b);
            Assert.Equal(-124, ERR.m_errorCode);

            Ed.Select("ce button");
            Ed.PickPkt("Blanking Packet");   // edit fields without saving
            TestApp.Call(Ed.F, "CmdButtonEditMenu_Click", new ToolStripMenuItem(DPhyGenForm.EditCurCmdString), EventArgs.Empty);
            Assert.Equal("Null Packet", Ed.Fld<ComboBox>("PktTypeCombo").Text);

            TestApp.Call(Ed.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.RemAsnString), EventArgs.Empty);
            Assert.Equal(DPhyGenForm.UNASSIGNED, b.Text);
            TestApp.Call(Ed.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.AssignCurCmdString), EventArgs.Empty);
            Assert.Equal("ce button", b.Text);
            TestApp.Call(Ed.F, "CmdButtonMenu_Click", new ToolStripMenuItem(DPhyGenForm.RemAllAsnString), EventArgs.Empty);
            Assert.Equal(DPhyGenForm.UNASSIGNED, b.Text);
        }, "ce button");
    }

    [Fact]
    public void CtrlPShowsPacketBytesAndCtrlIShowsImage() {
        Ed.Run(() => {
            Ed.Define("ce packet", "Set Tear Scanline", "1");
            string bytes = null;
            using (Ed.OnDialog<DataDisplayDlg>(d => { bytes = d.Controls[0].Text; d.Close(); }))
                TestApp.Call(G.mainFrm, "ProcessCmdKey", new Message(), Keys.P | Keys.Control);
            // DCS long write (39h) on VC 1, 3 bytes: 44h then the 2-byte scanline.
            Assert.StartsWith("0000h: 79h 03h 00h", bytes);
            Assert.Contains("44h 00h 00h", bytes);

            Ed.PickPkt("Loop Start");
            Assert.Equal(-1, Ed.F.ShowPacket(null));
            Assert.Equal("No packet data to display for command", Ed.Status);

            FrameTiming timing = Ed.F.GetFrameTiming();
            var small = new FrameTiming(timing) { HActivePix = 64, VActiveLines = 48 };
            TestApp.Call(Ed.F, "SetFrameTiming", small);
            Ed.PickPkt("Packed Pixel Stream (24-bit, RGB 8-8-8)");
            TextBox file = Ed.Fld<TextBox>("FileNameTextBox");
            string title = null;
            using (Ed.OnDialog<ImageViewDlg>(d => { title = d.Text; d.Close(); }))
                TestApp.Call(G.mainFrm, "ProcessCmdKey", new Message(), Keys.I | Keys.Control);
            TestApp.Call(Ed.F, "SetFrameTiming", timing);
            Assert.Equal(file.Text + " (64 x 48)", title);
            file.Text = TestApp.File("missing.bmp");
            Ed.F.ShowImageKeyPress();
            Assert.StartsWith("Image file \"", Ed.Status);
        }, "ce packet");
    }
}

