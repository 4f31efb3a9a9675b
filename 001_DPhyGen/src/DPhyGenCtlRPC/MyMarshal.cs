using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BelriTia
{
    /// <summary>
    /// Packs RPC arguments into a byte buffer and back, and reads and writes typed values as text
    /// (RPC scripts, settings files). In a buffer every value is a type byte (its OrdType) followed
    /// by its data, so ParseArgs can check each value against the type the caller expects: numbers
    /// and bool as BinaryWriter writes them, strings length-prefixed, arrays as an int count and the
    /// elements, null as the type byte 0 alone.
    /// A server reply is MarshalArgs(errMsg, statusMsg), or MarshalArgs(value, errMsg, statusMsg)
    /// where value is a byte[] holding one value made by MarshalArgsWT(.., true, ..).
    /// </summary>
    public static class MyMarshal
    {
        // ParseArgs: a value is missing or is not of the type asked for.
        public const int ERR_ARG_TYPE = -7;
        // A buffer or text that can't be read, or a value of a type that can't be marshalled.
        public const int ERR_BAD_DATA = -1;

        // The type ordinal is the index in this table; an array has its element's ordinal + ARRAY.
        // 0 means no supported type.
        private static readonly Type[] s_types = { null, typeof(string), typeof(bool), typeof(byte), typeof(sbyte),
            typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double) };
        private const int ARRAY = 12;
        private const int ELEMS_PER_LINE = 16;
        private static readonly char[] s_separators = { ' ', ',', '\t' };

        #region Type ordinals
        public static int OrdType(object o)
        {
            return (o == null) ? 0 : OrdTypeOf(o.GetType());
        }

        private static int OrdTypeOf(Type t)
        {
            int offset = 0;
            if (t.IsArray)
            {
                if (t.GetArrayRank() != 1)
                    return 0;
                t = t.GetElementType();
                offset = ARRAY;
            }
            int i = Array.IndexOf(s_types, t);
            return (i > 0) ? i + offset : 0;
        }

        private static Type TypeOfOrd(int ord)
        {
            if (ord > 0 && ord <= ARRAY)
                return s_types[ord];
            if (ord > ARRAY && ord <= 2 * ARRAY)
                return s_types[ord - ARRAY].MakeArrayType();
            return null;
        }
        #endregion

        #region Marshalling
        public static int MarshalArgs(out byte[] buf, object arg1)
        {
            return Marshal(out buf, true, arg1);
        }

        public static int MarshalArgs(out byte[] buf, object arg1, object arg2)
        {
            return Marshal(out buf, true, arg1, arg2);
        }

        public static int MarshalArgs(out byte[] buf, object arg1, object arg2, object arg3)
        {
            return Marshal(out buf, true, arg1, arg2, arg3);
        }

        public static int MarshalArgs(out byte[] buf, object arg1, object arg2, object arg3, object arg4)
        {
            return Marshal(out buf, true, arg1, arg2, arg3, arg4);
        }

        /// <summary>
        /// One value, with or without its type byte. buf is null if the value can't be marshalled.
        /// </summary>
        public static void MarshalArgsWT(out byte[] buf, bool withType, object arg)
        {
            Marshal(out buf, withType, arg);
        }

        private static int Marshal(out byte[] buf, bool withType, params object[] args)
        {
            buf = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    foreach (object arg in args)
                        WriteValue(bw, arg, withType);
                    bw.Flush();
                    buf = ms.ToArray();
                }
                return 0;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
        }

        private static void WriteValue(BinaryWriter bw, object o, bool withType)
        {
            int ord = OrdType(o);
            if (o != null && ord == 0)
                throw new ArgumentException("Can't marshal type " + o.GetType().Name);
            if (withType)
                bw.Write((byte)ord);
            if (o == null)
                return;
            if (ord <= ARRAY)
            {
                WriteScalar(bw, o, ord);
                return;
            }
            Array a = (Array)o;
            bw.Write(a.Length);
            if (o is byte[])
                bw.Write((byte[])o);
            else
                foreach (object e in a)
                    WriteScalar(bw, e, ord - ARRAY);
        }

        private static void WriteScalar(BinaryWriter bw, object o, int ord)
        {
            switch (ord)
            {
                case 1: bw.Write((string)o ?? ""); break;
                case 2: bw.Write((bool)o); break;
                case 3: bw.Write((byte)o); break;
                case 4: bw.Write((sbyte)o); break;
                case 5: bw.Write((short)o); break;
                case 6: bw.Write((ushort)o); break;
                case 7: bw.Write((int)o); break;
                case 8: bw.Write((uint)o); break;
                case 9: bw.Write((long)o); break;
                case 10: bw.Write((ulong)o); break;
                case 11: bw.Write((float)o); break;
                case 12: bw.Write((double)o); break;
            }
        }
        #endregion

        #region Parsing
        // Each ParseArgs reads the values in order and returns 0, ERR_ARG_TYPE or ERR_BAD_DATA.
        // The ref arguments are set only when every value was read.
        public static int ParseArgs<T1>(byte[] buf, ref T1 a1)
        {
            BinaryReader br = Reader(buf);
            T1 v1 = a1;
            try
            {
                int r = ReadArg(br, ref v1);
                if (r < 0)
                    return r;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
            a1 = v1;
            return 0;
        }

        public static int ParseArgs<T1, T2>(byte[] buf, ref T1 a1, ref T2 a2)
        {
            BinaryReader br = Reader(buf);
            T1 v1 = a1;
            T2 v2 = a2;
            try
            {
                int r;
                if ((r = ReadArg(br, ref v1)) < 0 || (r = ReadArg(br, ref v2)) < 0)
                    return r;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
            a1 = v1;
            a2 = v2;
            return 0;
        }

        public static int ParseArgs<T1, T2, T3>(byte[] buf, ref T1 a1, ref T2 a2, ref T3 a3)
        {
            BinaryReader br = Reader(buf);
            T1 v1 = a1;
            T2 v2 = a2;
            T3 v3 = a3;
            try
            {
                int r;
                if ((r = ReadArg(br, ref v1)) < 0 || (r = ReadArg(br, ref v2)) < 0 || (r = ReadArg(br, ref v3)) < 0)
                    return r;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
            a1 = v1;
            a2 = v2;
            a3 = v3;
            return 0;
        }

        public static int ParseArgs<T1, T2, T3, T4>(byte[] buf, ref T1 a1, ref T2 a2, ref T3 a3, ref T4 a4)
        {
            BinaryReader br = Reader(buf);
            T1 v1 = a1;
            T2 v2 = a2;
            T3 v3 = a3;
            T4 v4 = a4;
            try
            {
                int r;
                if ((r = ReadArg(br, ref v1)) < 0 || (r = ReadArg(br, ref v2)) < 0 ||
                    (r = ReadArg(br, ref v3)) < 0 || (r = ReadArg(br, ref v4)) < 0)
                    return r;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
            a1 = v1;
            a2 = v2;
            a3 = v3;
            a4 = v4;
            return 0;
        }

        private static BinaryReader Reader(byte[] buf)
        {
            return (buf == null) ? null : new BinaryReader(new MemoryStream(buf, false));
        }

        private static int ReadArg<T>(BinaryReader br, ref T val)
        {
            if (br == null || br.BaseStream.Position >= br.BaseStream.Length)
                return ERR_ARG_TYPE;
            int ord = br.ReadByte();
            if (ord == 0)
            {
                if (typeof(T).IsValueType)
                    return ERR_ARG_TYPE;
                val = default(T);
                return 0;
            }
            Type t = TypeOfOrd(ord);
            if (t == null)
                return ERR_BAD_DATA;
            if (!typeof(T).IsAssignableFrom(t))
                return ERR_ARG_TYPE;
            val = (T)ReadValue(br, ord);
            return 0;
        }

        private static object ReadValue(BinaryReader br, int ord)
        {
            if (ord <= ARRAY)
                return ReadScalar(br, ord);
            int n = br.ReadInt32();
            if (ord == ARRAY + 3)
            {
                byte[] b = br.ReadBytes(n);
                if (b.Length != n)
                    throw new EndOfStreamException();
                return b;
            }
            Array a = Array.CreateInstance(s_types[ord - ARRAY], n);
            for (int i = 0; i < n; i++)
                a.SetValue(ReadScalar(br, ord - ARRAY), i);
            return a;
        }

        private static object ReadScalar(BinaryReader br, int ord)
        {
            switch (ord)
            {
                case 1: return br.ReadString();
                case 2: return br.ReadBoolean();
                case 3: return br.ReadByte();
                case 4: return br.ReadSByte();
                case 5: return br.ReadInt16();
                case 6: return br.ReadUInt16();
                case 7: return br.ReadInt32();
                case 8: return br.ReadUInt32();
                case 9: return br.ReadInt64();
                case 10: return br.ReadUInt64();
                case 11: return br.ReadSingle();
                default: return br.ReadDouble();
            }
        }
        #endregion

        #region Text
        /// <summary>
        /// Parses one script token as the type of typeObj (a placeholder value) and puts the result
        /// in typeObj. Integers are decimal unless written 0x.. or with an h (hex), d or b (binary)
        /// suffix; bool is T, TRUE, F, FALSE or a number; an array takes a list of values, NULL
        /// giving null.
        /// </summary>
        public static int ParseStringAsType(string s, ref object typeObj)
        {
            object v = null;
            int r = ParseValue(s, OrdType(typeObj), 10, ref v);
            if (r == 0)
                typeObj = v;
            return r;
        }

        /// <summary>
        /// Parses a settings-file value (radix 10 or 16 for plain integers) as the type of ov and
        /// puts it in ov. A string is taken from between double quotes. An array value comes back
        /// inside a one-element object[], so that ArgMapping.ReadFile sees an array parameter and
        /// goes on with continuation lines.
        /// </summary>
        public static int ParseObjectFromString(string val, int radix, ref object ov)
        {
            int ord = OrdType(ov);
            object v = null;
            int r = ParseValue(val, ord, radix, ref v);
            if (r < 0)
                return r;
            ov = (ord > ARRAY) ? new object[] { v } : v;
            return 0;
        }

        /// <summary>
        /// Writes a value as settings-file text: tokens[0] goes on the parameter line, further
        /// entries (arrays of more than ELEMS_PER_LINE values) on continuation lines.
        /// </summary>
        public static int WriteObjectToStringArray(object o, ref string[] tokens)
        {
            int ord = OrdType(o);
            if (ord == 0)
                return ERR_ARG_TYPE;
            if (ord <= ARRAY)
            {
                tokens = new string[] { Format(o, ord) };
                return 0;
            }
            Array a = (Array)o;
            List<string> lines = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < a.Length; i++)
            {
                if (i > 0 && i % ELEMS_PER_LINE == 0)
                {
                    lines.Add(sb.ToString());
                    sb.Clear();
                }
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(Format(a.GetValue(i), ord - ARRAY));
            }
            lines.Add(sb.ToString());
            tokens = lines.ToArray();
            return 0;
        }

        private static string Format(object o, int ord)
        {
            if (ord == 1)
                return "\"" + (string)o + "\"";
            if (ord == 2)
                return (bool)o ? "TRUE" : "FALSE";
            if (ord == 11)
                return ((float)o).ToString("R", CultureInfo.InvariantCulture);
            if (ord == 12)
                return ((double)o).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(o, CultureInfo.InvariantCulture);
        }

        private static int ParseValue(string s, int ord, int radix, ref object v)
        {
            if (ord == 0 || s == null)
                return ERR_ARG_TYPE;
            try
            {
                if (ord <= ARRAY)
                {
                    v = ParseScalar(s.Trim(), ord, radix);
                    return 0;
                }
                List<string> tokens = SplitValues(s);
                if (tokens.Count == 1 && tokens[0].ToUpper() == "NULL")
                {
                    v = null;
                    return 0;
                }
                Array a = Array.CreateInstance(s_types[ord - ARRAY], tokens.Count);
                for (int i = 0; i < tokens.Count; i++)
                    a.SetValue(ParseScalar(tokens[i], ord - ARRAY, radix), i);
                v = a;
                return 0;
            }
            catch
            {
                return ERR_BAD_DATA;
            }
        }

        // Splits at spaces, commas and tabs; a quoted string stays one token, quotes included.
        private static List<string> SplitValues(string s)
        {
            List<string> list = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                int end;
                if (Array.IndexOf(s_separators, s[i]) >= 0)
                {
                    i++;
                    continue;
                }
                if (s[i] == '"')
                {
                    end = s.IndexOf('"', i + 1);
                    end = (end < 0) ? s.Length : end + 1;
                }
                else
                {
                    end = s.IndexOfAny(s_separators, i);
                    if (end < 0)
                        end = s.Length;
                }
                list.Add(s.Substring(i, end - i));
                i = end;
            }
            return list;
        }

        private static object ParseScalar(string s, int ord, int radix)
        {
            switch (ord)
            {
                case 1:
                    return Unquote(s);
                case 2:
                    string u = s.ToUpper();
                    if (u == "" || u == "T" || u == "TRUE")
                        return true;
                    if (u == "F" || u == "FALSE")
                        return false;
                    return ParseInteger(s, radix) != 0;
                case 11:
                    return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                case 12:
                    return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
                default:
                    return Convert.ChangeType(ParseInteger(s, radix), s_types[ord], CultureInfo.InvariantCulture);
            }
        }

        private static string Unquote(string s)
        {
            int start = s.IndexOf('"');
            if (start < 0)
                return s.Trim();
            int end = s.IndexOf('"', start + 1);
            if (end < 0)
                end = s.Length;
            return s.Substring(start + 1, end - start - 1);
        }

        private static long ParseInteger(string s, int radix)
        {
            s = s.Trim();
            bool neg = s.StartsWith("-");
            if (neg || s.StartsWith("+"))
                s = s.Substring(1);
            int numBase = radix;
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                numBase = 16;
                s = s.Substring(2);
            }
            else if (s.Length > 1)
            {
                char suffix = char.ToUpper(s[s.Length - 1]);
                if (suffix == 'H' || (radix != 16 && (suffix == 'D' || suffix == 'B')))
                {
                    numBase = (suffix == 'H') ? 16 : (suffix == 'D') ? 10 : 2;
                    s = s.Substring(0, s.Length - 1);
                }
            }
            long v = Convert.ToInt64(s, numBase);
            return neg ? -v : v;
        }
        #endregion

        #region Arrays held as object
        public static bool IsArray(object o)
        {
            return o is Array;
        }

        public static int GetLengthOfObjectArray(object o)
        {
            Array a = o as Array;
            return (a == null) ? 0 : a.Length;
        }

        public static void GetElemInObjectArray(object o, int index, ref object elem)
        {
            elem = ((Array)o).GetValue(index);
        }

        public static void SetElemInObjectArray(object o, int index, object elem)
        {
            ((Array)o).SetValue(elem, index);
        }

        public static void ResizeObjectArray(int newLen, ref object o)
        {
            Array a = (Array)o;
            Array b = Array.CreateInstance(a.GetType().GetElementType(), newLen);
            Array.Copy(a, b, Math.Min(a.Length, newLen));
            o = b;
        }
        #endregion
    }
}
