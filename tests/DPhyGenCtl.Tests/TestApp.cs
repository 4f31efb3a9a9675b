using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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
