using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BelriTia
{
    /// <summary>
    /// Shared helpers: number parsing, byte packing, masks, waits, reflection look-ups, list and
    /// control helpers.
    /// </summary>
    public static class Util
    {
        public delegate void Callback();
        public delegate void CallbackS(string s);
        public delegate void CallbackO(object o);
        public delegate void CallbackB(bool b);
        public delegate int CallbackOORetI(object o1, object o2);
        public delegate int CallbackSBRetI(string s, bool b);
        public delegate void ResizeArrayCallback<T>(ref T[] array, int newSize);

        #region Parsing

        public static bool ParseInt(string s, ref int val)
        {
            int v;
            if (s == null || !int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
                return false;
            val = v;
            return true;
        }

        // On failure val is set to defVal.
        public static bool ParseInt(string s, int defVal, ref int val)
        {
            if (ParseInt(s, ref val))
                return true;
            val = defVal;
            return false;
        }

        /// <summary>
        /// Integer in decimal, or with a radix mark: 0x prefix or h suffix for hex, b suffix for
        /// binary, d suffix for decimal (e.g. 255, 0xFF, FFh, 11111111b, 255d). A leading sign is
        /// allowed. Hex and binary values up to 32 bits are taken as their bit pattern.
        /// </summary>
        public static bool ParseIntRadix(string s, ref int val)
        {
            return ParseRadix(s, 10, ref val);
        }

        // On failure val is set to defVal.
        public static bool ParseIntRadix(string s, int defVal, ref int val)
        {
            if (ParseRadix(s, 10, ref val))
                return true;
            val = defVal;
            return false;
        }

        // Hex digits, with or without 0x prefix or h suffix.
        public static bool ParseHexInt(string s, ref int val)
        {
            return ParseRadix(s, 16, ref val);
        }

        private static bool ParseRadix(string s, int radix, ref int val)
        {
            if (s == null)
                return false;
            s = s.Trim();
            bool neg = false;
            if (s.StartsWith("-") || s.StartsWith("+"))
            {
                neg = s[0] == '-';
                s = s.Substring(1);
            }
            if (s.StartsWith("0x") || s.StartsWith("0X"))
            {
                radix = 16;
                s = s.Substring(2);
            }
            else if (s.Length > 1)
            {
                char c = char.ToLower(s[s.Length - 1]);
                if (c == 'h')
                    radix = 16;
                else if (c == 'b' && radix <= 10)
                    radix = 2;
                else if (c == 'd' && radix <= 10)
                    radix = 10;
                if (c == 'h' || radix <= 10 && (c == 'b' || c == 'd'))
                    s = s.Substring(0, s.Length - 1);
            }
            if (s.Length == 0)
                return false;

            ulong v = 0;
            foreach (char ch in s)
            {
                int d;
                if (ch >= '0' && ch <= '9') d = ch - '0';
                else if (ch >= 'a' && ch <= 'f') d = ch - 'a' + 10;
                else if (ch >= 'A' && ch <= 'F') d = ch - 'A' + 10;
                else return false;
                if (d >= radix)
                    return false;
                v = v * (ulong)radix + (ulong)d;
                if (v > uint.MaxValue)
                    return false;
            }
            if (radix == 10)
            {
                if (v > (neg ? 0x80000000UL : int.MaxValue))
                    return false;
                val = neg ? (int)(-(long)v) : (int)v;
            }
            else
            {
                val = neg ? -(int)(uint)v : (int)(uint)v;
            }
            return true;
        }

        public static bool ParseDouble(string s, ref double val)
        {
            double v;
            if (s == null || !double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                return false;
            val = v;
            return true;
        }

        // On failure val is set to defVal.
        public static bool ParseDouble(string s, double defVal, ref double val)
        {
            if (ParseDouble(s, ref val))
                return true;
            val = defVal;
            return false;
        }

        /// <summary>
        /// Parses a list of integers separated by blanks or commas; plain numbers are read in the
        /// given radix, radix marks as in ParseIntRadix. Returns the count, or an error with
        /// ERR.m_errorMsg = errMsg and the bad token.
        /// </summary>
        public static int ParseIntList(string s, string errMsg, int radix, ref int[] vals)
        {
            string[] tokens = (s ?? "").Split(new char[] { ' ', '\t', ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int[] list = new int[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                if (!ParseRadix(tokens[i], radix, ref list[i]))
                    return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, errMsg + " (" + tokens[i] + ")");
            }
            vals = list;
            return list.Length;
        }

        public static int ParseIntRadixList(string s, string listName, out int[] vals)
        {
            vals = new int[0];
            int rc = ParseIntList(s, "Error: can't parse " + listName, 10, ref vals);
            return rc;
        }

        #endregion

        #region Bytes and masks

        // little-endian
        public static void PackInt32(byte[] buf, int offset, int val)
        {
            buf[offset] = (byte)val;
            buf[offset + 1] = (byte)(val >> 8);
            buf[offset + 2] = (byte)(val >> 16);
            buf[offset + 3] = (byte)(val >> 24);
        }

        public static int UnpackInt32(byte[] buf, int offset)
        {
            return buf[offset] | (buf[offset + 1] << 8) | (buf[offset + 2] << 16) | (buf[offset + 3] << 24);
        }

        // mask of the low bitCnt bits
        public static int IMask(int bitCnt)
        {
            return (int)UIMask(bitCnt);
        }

        public static uint UIMask(int bitCnt)
        {
            return bitCnt >= 32 ? uint.MaxValue : (1U << bitCnt) - 1;
        }

        public static ulong ULMask(int bitCnt)
        {
            return bitCnt >= 64 ? ulong.MaxValue : (1UL << bitCnt) - 1;
        }

        #endregion

        #region Values

        public static void Clip<T>(T min, T max, ref T val) where T : IComparable<T>
        {
            val = ClipVal(min, max, val);
        }

        public static T ClipVal<T>(T min, T max, T val) where T : IComparable<T>
        {
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            return val;
        }

        public static void Swap<T>(ref T a, ref T b, bool doSwap)
        {
            if (!doSwap)
                return;
            T t = a;
            a = b;
            b = t;
        }

        // true if a and b agree to the given number of significant digits
        public static bool IsEqual(double a, double b, int digits)
        {
            if (a == b)
                return true;
            double scale = Math.Max(Math.Abs(a), Math.Abs(b));
            return Math.Abs(a - b) <= scale * Math.Pow(10, -digits);
        }

        public static bool IsAlphaNumeric(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        #endregion

        #region Timing

        public static void Sleep(int ms)
        {
            Thread.Sleep(ms);
        }

        // Sleeps while keeping the UI responsive.
        public static void SleepDoEvents(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            do
            {
                Application.DoEvents();
                if (sw.ElapsedMilliseconds >= ms)
                    break;
                Thread.Sleep(1);
            } while (true);
        }

        /// <summary>
        /// Polls cond every pollMs until it is true. Returns ERR.RET_OK, or
        /// ERR.ERR_INSTRUMENT_TIMEOUT when timeoutMs runs out first.
        /// </summary>
        public static int Wait(int pollMs, int timeoutMs, Func<bool> cond)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.ElapsedMilliseconds >= timeoutMs)
                    return ERR.ERR_INSTRUMENT_TIMEOUT;
                Thread.Sleep(pollMs);
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Polls cond(arg) every pollMs until it is false. Returns the seconds waited, or -1 on
        /// timeout.
        /// </summary>
        public static double WaitFalse<T>(int pollMs, int timeoutMs, Func<T, bool> cond, T arg)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (cond(arg))
            {
                if (sw.ElapsedMilliseconds >= timeoutMs)
                    return -1;
                Thread.Sleep(pollMs);
            }
            return sw.Elapsed.TotalSeconds;
        }

        #endregion

        #region Reflection

        /// <summary>
        /// Finds the public field called name in inst's class and returns its value.
        /// </summary>
        public static bool FindFieldValueInClass(object inst, string name, ref object val)
        {
            FieldInfo fi = inst.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
            if (fi == null)
                return false;
            val = fi.GetValue(fi.IsStatic ? null : inst);
            return true;
        }

        /// <summary>
        /// Finds the name of the int constant of inst's class whose value is val (first one in
        /// declaration order).
        /// </summary>
        public static bool FindIntFieldNameInClass(object inst, int val, ref string name)
        {
            foreach (FieldInfo fi in inst.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if (fi.FieldType != typeof(int) || !(fi.IsLiteral || fi.IsInitOnly))
                    continue;
                if ((int)fi.GetValue(null) == val)
                {
                    name = fi.Name;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Lists

        // the name of a list item: its "name" or "m_name" field
        private static string ItemName(object item)
        {
            if (item == null)
                return "";
            if (item is string)
                return (string)item;
            Type t = item.GetType();
            FieldInfo fi = t.GetField("name") ?? t.GetField("m_name");
            if (fi != null)
                return (string)fi.GetValue(item) ?? "";
            PropertyInfo pi = t.GetProperty("Name");
            return pi != null ? (pi.GetValue(item, null) as string ?? "") : item.ToString();
        }

        // Orders items by name, numbers inside names by value ("a9" before "a10").
        public static int CompareByName(object x, object y)
        {
            return StringLogicalComparer.Compare(ItemName(x), ItemName(y));
        }

        /// <summary>
        /// Adds item to list, at its place by name when sort is set, else at the end. An item whose
        /// name is already in the list is not added (reported when reportError is set).
        /// </summary>
        public static void AddItemToSortedList<T>(T item, List<T> list, string listName, bool reportError, ref bool sort)
        {
            string name = ItemName(item);
            if (list.Exists(x => ItemName(x) == name))
            {
                ERR.RErr(-1, string.Format("Error: {0} already exists in {1}", name, listName));
                if (reportError)
                    MsgBox.OK(ERR.m_errorMsg);
                return;
            }
            if (!sort)
            {
                list.Add(item);
                return;
            }
            int i = 0;
            while (i < list.Count && CompareByName(list[i], item) <= 0)
                i++;
            list.Insert(i, item);
        }

        public static T GetNamedListItem<T>(List<T> list, string name, bool reportError) where T : class
        {
            T item = list.Find(x => ItemName(x) == name);
            if (item == null && reportError)
                MsgBox.OK("Error: can't find " + name);
            return item;
        }

        #endregion

        #region Controls

        public static bool IsShiftKeyPressed()
        {
            return (Control.ModifierKeys & Keys.Shift) != 0;
        }

        public static bool IsControlKeyPressed()
        {
            return (Control.ModifierKeys & Keys.Control) != 0;
        }

        public static void SetToolTip(string tip, Control ctl)
        {
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(ctl, tip);
        }

        // Wraps text at word boundaries into lines of at most lineLen characters.
        public static string BuildMultilineTooltipString(string s, int lineLen)
        {
            StringBuilder sb = new StringBuilder();
            int curLen = 0;
            foreach (string word in s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (curLen > 0 && curLen + 1 + word.Length > lineLen)
                {
                    sb.Append('\n');
                    curLen = 0;
                }
                else if (curLen > 0)
                {
                    sb.Append(' ');
                    curLen++;
                }
                sb.Append(word);
                curLen += word.Length;
            }
            return sb.ToString();
        }

        // all controls, including those inside containers
        public static List<Control> BuildControlList(Control.ControlCollection controls)
        {
            List<Control> list = new List<Control>();
            foreach (Control c in controls)
            {
                list.Add(c);
                list.AddRange(BuildControlList(c.Controls));
            }
            return list;
        }

        // Sets the tab width of a multiline text box to tabChars characters (Windows only).
        public static void SetTabStops(IntPtr hwnd, int tabChars)
        {
            const int EM_SETTABSTOPS = 0xCB;
            // tab stops are in dialog units, 4 per average character
            int[] stops = new int[] { 4 * tabChars };
            try
            {
                NativeMethods.SendMessage(hwnd, EM_SETTABSTOPS, (IntPtr)1, stops);
            }
            catch (DllNotFoundException) { }
            catch (EntryPointNotFoundException) { }
        }

        public static void UnMinimize(Form form)
        {
            if (form.WindowState == FormWindowState.Minimized)
                form.WindowState = FormWindowState.Normal;
        }

        public static void SetDefaultTextBoxKeyDown(Form form)
        {
            foreach (Control c in BuildControlList(form.Controls))
            {
                if (c is TextBox)
                    c.KeyDown += TextBox_KeyDown;
            }
        }

        // Enter in a single-line text box moves to the next control (so its Leave handler runs);
        // Ctrl+A selects all text.
        public static void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
                return;
            if (e.KeyCode == Keys.Enter && !tb.Multiline)
            {
                e.SuppressKeyPress = true;
                Control parent = tb.Parent;
                if (parent != null)
                    parent.SelectNextControl(tb, true, true, true, true);
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                e.SuppressKeyPress = true;
                tb.SelectAll();
            }
        }

        #endregion

        #region System

        public static bool IsIPPortAvailable(int port)
        {
            try
            {
                foreach (IPEndPoint ep in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
                {
                    if (ep.Port == port)
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                // no listener table: try to take the port
                try
                {
                    TcpListener l = new TcpListener(IPAddress.Any, port);
                    l.Start();
                    l.Stop();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }

        public static bool Is32BitProcess()
        {
            return IntPtr.Size == 4;
        }

        // Visual C++ 2015 runtime present (needed by DSC.dll and ImageMagickServer)
        public static bool HasVS2015Runtine()
        {
            try
            {
                string dir = Environment.SystemDirectory;
                return dir != "" && File.Exists(Path.Combine(dir, "vcruntime140.dll"));
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
