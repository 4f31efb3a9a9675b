/*
 * Standalone helpers attached as extension methods to int, byte, float, double, string, object,
 * byte[] and Control; none of them keeps state. The string helpers clamp indexes so that an
 * out-of-range position gives an empty string or -1 instead of an exception. The drawing pair
 * wraps a Windows redraw message and ignores a missing native library or entry point.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using BelriTia;

/// <summary>
/// Extension methods used throughout the program: bit tests, clipping, byte conversions, safe
/// string slicing, object type tests, binary (de)serialization and redraw suspension.
/// </summary>
public static class ExtensionMethods
{
    #region Bits

    public static bool IsBitSet(this int val, int bit)
    {
        // Takes a bit position, where IsFlagSet takes a mask. 5.IsBitSet(2) is true because bit 2
        // of 101b is set, but 5.IsFlagSet(2) is false because 5 & 2 is 0.
        return ((val >> bit) & 1) != 0;
    }

    public static bool IsFlagSet(this int val, int flag)
    {
        return (val & flag) != 0;
    }

    public static bool IsFlagSet(this int val, long flag)
    {
        // val is widened to long with its sign, so a negative val matches flag bits above 31; for
        // example, (-1).IsFlagSet(1L << 40) is true.
        return (val & flag) != 0;
    }

    public static bool IsFlagSet(this byte val, int flag)
    {
        return (val & flag) != 0;
    }

    /// <summary>
    /// Reads a bit field of up to 64 bits; bits are numbered from the LSB of data[byteOff] upwards
    /// (little-endian).
    /// </summary>
    public static long GetField(this byte[] data, int byteOff, int bitOff, int width)
    {
        long val = 0;
        for (int i = 0; i < width; i++)
        {
            int bit = bitOff + i;
            // bit >> 3 picks the byte and bit & 7 the bit within it, so with bitOff 10, i = 0
            // reads bit 2 of data[byteOff + 1]. For example, data {0x00, 0x34} with byteOff 0,
            // bitOff 8 and width 4 gives 0x4.
            if (((data[byteOff + (bit >> 3)] >> (bit & 7)) & 1) != 0)
                val |= 1L << i;
        }
        return val;
    }

    #endregion

    #region Values

    public static int Clip(this int val, int min, int max)
    {
        return val < min ? min : (val > max ? max : val);
    }

    public static double Clip(this double val, double min, double max)
    {
        return val < min ? min : (val > max ? max : val);
    }

    public static int Min(this int val, int other)
    {
        return Math.Min(val, other);
    }

    #endregion

    #region Bytes

    // little-endian
    public static byte[] GetBytes(this int val)
    {
        return BitConverter.GetBytes(val);
    }

    public static byte[] GetBytes(this float val)
    {
        return BitConverter.GetBytes(val);
    }

    public static byte[] GetBytes(this double val)
    {
        return BitConverter.GetBytes(val);
    }

    public static byte[] GetBytes(this string s)
    {
        return Encoding.UTF8.GetBytes(s);
    }

    public static string GetString(this byte[] data)
    {
        return Encoding.UTF8.GetString(data);
    }

    // copies len bytes of src into data at offset
    public static void SetBytes(this byte[] data, byte[] src, int offset, int len)
    {
        Array.Copy(src, 0, data, offset, len);
    }

    #endregion

    #region Strings (never throw on out-of-range indexes)

    public static string SafeSubString(this string s, int start, int len)
    {
        // A negative start shortens len by the same amount: "abcdef".SafeSubString(-2, 5) becomes
        // start 0, len 3 and returns "abc".
        if (start < 0)
        {
            len += start;
            start = 0;
        }
        if (start >= s.Length || len <= 0)
            return "";
        // Min(len, Length - start) trims a length that runs past the end, so Substring never
        // receives a range beyond the string.
        return s.Substring(start, Math.Min(len, s.Length - start));
    }

    // the first len characters
    public static string SafeBeginString(this string s, int len)
    {
        return s.SafeSubString(0, len);
    }

    // from start to the end
    public static string SafeEndString(this string s, int start)
    {
        return s.SafeSubString(start, s.Length - Math.Max(start, 0));
    }

    public static int SafeIndexOf(this string s, string value, int start)
    {
        // start may equal Length, which IndexOf accepts and treats as searching an empty tail.
        if (start < 0 || start > s.Length)
            return -1;
        return s.IndexOf(value, start, StringComparison.Ordinal);
    }

    public static int SafeIndexOf(this string s, char value, int start)
    {
        if (start < 0 || start > s.Length)
            return -1;
        return s.IndexOf(value, start);
    }

    #endregion

    #region Types

    public static bool IsInt(this object o)
    {
        return o is int;
    }

    public static bool IsDouble(this object o)
    {
        return o is double;
    }

    public static bool IsDecimal(this object o)
    {
        return o is decimal;
    }

    public static bool IsBool(this object o)
    {
        return o is bool;
    }

    public static bool IsString(this object o)
    {
        return o is string;
    }

    public static bool IsArray(this object o)
    {
        return o is Array;
    }

    #endregion

    #region Serialization

    public static byte[] SerializeToByteArray(this object o)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream())
        {
            bf.Serialize(ms, o);
            // ToArray copies the written bytes, so the returned array outlives the disposed
            // stream.
            return ms.ToArray();
        }
    }

    public static T Deserialize<T>(this byte[] data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (MemoryStream ms = new MemoryStream(data))
        {
            // The cast throws InvalidCastException when the stored object is not a T.
            return (T)bf.Deserialize(ms);
        }
    }

    #endregion

    #region Drawing

    private const int WM_SETREDRAW = 0x0B;

    // Stops a control from redrawing until ResumeDrawing (Windows only; elsewhere a no-op).
    public static void SuspendDrawing(this Control ctl)
    {
        try
        {
            // wParam 0 turns redraw off and 1 turns it back on. Only the two missing-native-code
            // exceptions are caught, so any other exception from ctl.Handle or SendMessage still
            // propagates.
            NativeMethods.SendMessage(ctl.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }
        catch (DllNotFoundException) { }
        catch (EntryPointNotFoundException) { }
    }

    public static void ResumeDrawing(this Control ctl)
    {
        try
        {
            NativeMethods.SendMessage(ctl.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
        }
        catch (DllNotFoundException) { }
        catch (EntryPointNotFoundException) { }
        // Refresh repaints the control, because nothing that changed while redraw was off has been
        // drawn.
        ctl.Refresh();
    }

    #endregion
}
