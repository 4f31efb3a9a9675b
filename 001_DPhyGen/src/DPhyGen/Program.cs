using System;
using System.Windows.Forms;

namespace DPhyGen {
    static class Program {
        /// <summary>
        /// Arguments (all optional, positional): instrument serial number, RPC port, hide flag (1 = start hidden).
        /// MainForm_Load reads them from G.m_args.
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            G.m_args = args;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
