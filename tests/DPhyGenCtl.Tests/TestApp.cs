using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program once per test run the way Main does (offline: serial 0 on the command line), and gives
/// tests a scratch folder. HOME points at a scratch folder so registry writes (MRU list) stay out of the user's.
/// </summary>
static class TestApp {
    public static readonly string Scratch = Path.Combine(Path.GetTempPath(), "dphygen_tests_" + Guid.NewGuid().ToString("N").Substring(0, 8));
    static MainForm s_main;

    static TestApp() {
        Directory.CreateDirectory(Scratch);
        Environment.SetEnvironmentVariable("HOME", Scratch);
        Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
    }

    /// <summary>The running main window (started on first use, offline).</summary>
    public static MainForm Main {
        get {
            if (s_main == null) {
                G.m_args = new[] { "0" };
                s_main = new MainForm();
                s_main.Show();
                Pump(1500);
            }
            return s_main;
        }
    }

    public static DPhyGenForm Form { get { var m = Main; return G.m_pgForm; } }

    /// <summary>Runs the message loop for ms milliseconds (timers, Invoke).</summary>
    public static void Pump(int ms) {
        var end = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < end) {
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
    }

    public static string File(string name) { return Path.Combine(Scratch, name); }

    /// <summary>Calls a non-public instance method of the program by name.</summary>
    public static object Call(object target, string name, params object[] args) {
        foreach (MethodInfo mi in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
            if (mi.Name == name && mi.GetParameters().Length == args.Length)
                return mi.Invoke(target, args);
        }
        throw new MissingMethodException(target.GetType().Name, name);
    }

    public static object Get(object target, string field) {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }
}

/// <summary>
/// Drives the running program as a user does: the modal dialogs its handlers open, the DPhyGenForm editor
/// controls and handlers, the main menu, and simulated instruments plugged in and out.
/// </summary>
static class Ui {
    public static DPhyGenForm F { get { return TestApp.Form; } }
    public static T Fld<T>(string name) { return (T)TestApp.Get(F, name); }
    public static void SetFld(string name, object value) {
        F.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(F, value);
    }
    public static List<Cmd> Cmds { get { return Fld<List<Cmd>>("m_curCmdList"); } }
    public static string Status { get { return TestApp.Main.GetStatus(); } }

    /// <summary>Calls the DPhyGenForm event handler of that name.</summary>
    public static void Do(string handler, object sender = null) { TestApp.Call(F, handler, sender, EventArgs.Empty); }

    public static ToolStripMenuItem Item(string menuItem) { return (ToolStripMenuItem)TestApp.Get(TestApp.Main, menuItem); }
    public static void Menu(string menuItem) { Item(menuItem).PerformClick(); }

    /// <summary>Runs act on the open form that matches once it shows (from a timer, so it runs inside a modal
    /// loop), then closes it if act left it open. Dispose stops waiting for a form that never came.</summary>
    public static IDisposable When(Func<Form, bool> match, Action<Form> act) {
        var timer = new Timer { Interval = 30 };
        DateTime end = DateTime.Now.AddSeconds(15);
        timer.Tick += (s, e) => {
            Form dlg = null;
            foreach (Form f in Application.OpenForms)
                if (f.Visible && match(f)) dlg = f;
            if (dlg == null && DateTime.Now < end) return;
            timer.Stop();
            timer.Dispose();
            if (dlg == null) return;
            // It shows as visible while its Load still runs, and a Load that pumps messages (DoEvents) lets this
            // timer in there: act once its own modal loop goes idle, i.e. after Load returned.
            EventHandler idle = null;
            idle = (s2, e2) => {
                Application.Idle -= idle;
                act(dlg);
                if (!dlg.IsDisposed && dlg.Visible) dlg.Close();    // a dialog act left open would block the test
            };
            Application.Idle += idle;
        };
        timer.Start();
        return timer;
    }

    public static IDisposable When<T>(Action<T> act) where T : Form { return When(f => f is T, f => act((T)f)); }

    public static T Ctl<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }
    public static void Set(Form f, string name, string text) { f.Controls.Find(name, true)[0].Text = text; }
    public static void Click(Form f, string name) { Ctl<Button>(f, name).PerformClick(); }

    /// <summary>Types text into a TextFieldEntry and presses OK.</summary>
    public static void Enter(TextFieldEntry d, string text) {
        ((TextBox)TestApp.Get(d, "m_textBox")).Text = text;
        TestApp.Call(d, "OKButton_Click", null, EventArgs.Empty);
    }

    /// <summary>Answers the next TextFieldEntry with text.</summary>
    public static IDisposable TypeIn(string text) { return When<TextFieldEntry>(d => Enter(d, text)); }

    /// <summary>Answers the program's message box titled title with the button text.</summary>
    public static void Press(string title, string button) {
        When(f => f.Text == title, f => f.Controls[0].Controls.OfType<FlowLayoutPanel>().First()
            .Controls.OfType<Button>().First(b => b.Text == button).PerformClick());
    }

    /// <summary>Answers the (Mono) file dialog titled "Open" or "Save As" with the file name fn.</summary>
    public static void FileDialog(string title, string fn) {
        When(f => f.Text == title, f => {
            f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = fn;
            f.Controls.OfType<Button>().First(b => b.Text == (title == "Open" ? "Open" : "Save")).PerformClick();
        });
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
        using (TypeIn(name)) Do("SaveButton_Click");
    }

    /// <summary>Defines a command through the editor: packet type, first argument, Save.</summary>
    public static Cmd Define(string name, string pkt, string arg0 = null) {
        PickPkt(pkt);
        if (arg0 != null) {
            MyTextBox box = Fld<MyTextBox[]>("m_textBoxes")[0];
            box.Text = arg0;
            Do("ArgTextBox_Leave", box);
        }
        Save(name);
        return Cmds.Find(c => c.name == name);
    }

    public static void Select(string name) {
        Fld<ComboBox>("CmdNameCombo").SelectedIndex = Cmds.FindIndex(c => c.name == name);
    }

    /// <summary>Runs body with message boxes answered by their default button, as during RPC; ends a macro left
    /// open and removes the named commands after.</summary>
    public static void NoMsgBox(Action body, params string[] cleanup) {
        MsgBox.m_autoResponseEnable = true;
        try {
            body();
        } finally {
            if (Fld<bool>("m_macro")) Do("MacroButton_Click");
            foreach (string n in cleanup) TestApp.Call(F, "DelCmd", n, false, false);
            MsgBox.m_autoResponseEnable = false;
        }
    }

    /// <summary>Lists serial as a simulated instrument and lets the program's USB layer see it plugged in.</summary>
    public static void PlugIn(int serial) {
        Environment.SetEnvironmentVariable(USBDeviceList.SERIALS_ENV, serial.ToString());
        typeof(USBIO).GetMethod("PnP_Event_Handler", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(G.m_comm, new object[] { CyConst.DBT_DEVICEARRIVAL, IntPtr.Zero });
    }

    /// <summary>Lets the program's USB layer see the simulated instrument unplugged.</summary>
    public static void Unplug(int serial) {
        typeof(USBIO).GetMethod("PnP_Event_Handler", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(G.m_comm, new object[] { CyConst.DBT_DEVICEREMOVECOMPLETE, (IntPtr)serial });
    }
}
