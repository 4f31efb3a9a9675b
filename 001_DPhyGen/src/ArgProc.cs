/*
 * Holds program arguments and settings in two separate stores. ArgList keeps an ordered list of
 * string name/value pairs, looked up by name or index, with integer, radix and double parsing that
 * report failures through the global ERR message and code. ArgMapping keeps typed parameters under
 * upper-cased names, each with a current and a default value and save, load and internal flags.
 * WriteFile writes the saveable ones as "# NAME value" lines after a help header, and ReadFile
 * parses such a file back, handling RADIX and INTERNAL commands, multi-line arrays and
 * implicit-true booleans. MyMarshal assigns each parameter a type ordinal when it is added, and
 * later typed sets and gets are checked against that ordinal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using BelriTia;

/// <summary>
/// A single command line argument, held as a name and a string value plus flags, a type and an
/// action number.
/// </summary>
public class Arg
{
    public bool m_enabled;
    public bool m_visible;
    public bool m_custom;
    public string m_name;
    public string m_value;
    public Type m_argType;
    public int m_action;

    public Arg()
    {
        m_enabled = true;
        m_visible = true;
        m_custom = false;
        m_name = "";
        m_value = "";
        m_argType = typeof(int);
        m_action = 0;
    }

	/// <summary>
	/// Fields not assigned here keep their CLR defaults, so m_custom is false, m_argType is null
	/// and m_action is 0, whereas the parameterless constructor sets m_argType to int.
	/// </summary>
	public Arg(string name, string value)
	{
		m_enabled = true;
        m_visible = true;
		m_name = name; 
		m_value = value;
	}

    /// <summary>
    /// Like the two-string constructor, but the caller chooses visibility and enablement; m_argType
    /// is again left null.
    /// </summary>
    public Arg(string name, string value, bool visible, bool enabled)
    {
        m_visible = visible;
		m_enabled = enabled;
		m_name = name; 
		m_value = value;
	}
}

/// <summary>
/// This class contains an array of Arg objects representing command line arguments.
/// </summary>
public class ArgList
{
	// Accessor for Arg objects:
	public Arg this[int index]
	{
		get
		{
			return m_argList[index];
		}
	}
	// Accessor functions:
	public int Count  {  get { return m_argList.Count; } }

    // Our command line argument list:
    public List<Arg> m_argList = new List<Arg>();

    // Constructor, destructor:
    public ArgList()    // Constructor
    {
        Clear();
    }

    public void Clear()
    {
        m_argList.Clear();
    }

    public void Add(Arg arg)
    {
		m_argList.Add(arg);
    }

    /// <summary>
    /// Returns index of the specified argument name.
    /// </summary>
    public int FindArgIndex(string argName)
    {
        // Searches in list order, so with duplicate names the first entry wins; names compare
        // case-sensitively, unlike the upper-cased names in ArgMapping.
        for (int i = 0; i < m_argList.Count; i++)
        {
            if (m_argList[i].m_name == argName)
			{
				return i;
			}
        }
        return -1;
    }

    public int SetArgValue(int index, string argValue)
    {
        // An out-of-range index returns -1 and leaves the list unchanged; success returns 0. ERR
        // is not set here, unlike in the Parse methods.
        if (index < 0 || index >= m_argList.Count)
        {
            return -1;
        }
        m_argList[index].m_value = argValue;
        return 0;
    }

    public int SetArgValue(string argName, string argValue)
    {
        // A missing name returns -1, the same code as a bad index.
        int i = FindArgIndex(argName);
        if (i == -1)
        {
            return -1;
        }
        return SetArgValue(i, argValue);
    }

    public string FindArgValue(string argName)
    {
        // Returns null rather than an empty string when the name is absent, so callers can tell a
        // missing argument from one with an empty value.
        int index = FindArgIndex(argName);
        if (index == -1)
        {
            return null;
        }
        return m_argList[index].m_value;
    }

    public int ParseIntArg(string argName, int defVal)
    {
        // val starts at defVal and the success flag from Util.ParseInt is ignored, so the caller
        // gets no signal whether the result came from the argument or the default, including when
        // FindArgValue returned null for a missing name.
        int val = defVal;
        Util.ParseInt(FindArgValue(argName), defVal, ref val);
        return val;
    }

    public int ParseIntArg(string argName, ref int argVal)
    {
        int index = FindArgIndex(argName);
        // A missing name, a bad index and an unparsable value all report -1 through
        // ERR.m_errorCode, so only ERR.m_errorMsg tells them apart.
        if (index == -1)
        {
            ERR.m_errorMsg = "Error: can't find argument " + argName;
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        return ParseIntArg(index, ref argVal);
    }

    public int ParseIntArg(int argIndex, ref int argVal)
    {
        if (argIndex < 0 || argIndex >= m_argList.Count)
        {
            ERR.m_errorMsg = "Error: argument index out of range";
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        // The boolean result of Util.ParseInt decides success; 0 is the default handed to it.
        if (!Util.ParseInt(m_argList[argIndex].m_value, 0, ref argVal))
        {
            ERR.m_errorMsg = "Error: can't parse argument " + m_argList[argIndex].m_name;
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        return 0;
    }

    public int ParseIntRadixArg(string argName, int defVal)
    {
        // Same as the int overload with a default value, but through Util.ParseIntRadix; the
        // status is ignored here too.
        int val = defVal;
        Util.ParseIntRadix(FindArgValue(argName), defVal, ref val);
        return val;
    }

    public int ParseIntRadixArg(string argName, ref int argVal)
    {
        int index = FindArgIndex(argName);
        // The radix variants use distinct codes: -193 for an unknown name, -192 for a bad index
        // and -172 for an unparsable value. The plain int and double variants use -1 for all
        // three.
        if (index == -1)
        {
            ERR.m_errorMsg = "Error: can't find argument " + argName;
            ERR.m_errorCode = -193;
            return ERR.m_errorCode;
        }
        return ParseIntRadixArg(index, ref argVal);
    }

    public int ParseIntRadixArg(string argName, bool setErrIfArgNotFound, ref int argVal)
    {
        int index = FindArgIndex(argName);
        if (index == -1)
        {
            // With setErrIfArgNotFound false, a missing argument is optional: 0 is returned,
            // argVal keeps its incoming value and ERR is not touched.
            if (setErrIfArgNotFound)
            {
                ERR.m_errorMsg = "Error: can't find argument " + argName;
                ERR.m_errorCode = -193;
                return ERR.m_errorCode;
            }
            return 0;
        }
        return ParseIntRadixArg(index, ref argVal);
    }

    public int ParseIntRadixArg(int argIndex, ref int argVal)
    {
        if (argIndex < 0 || argIndex >= m_argList.Count)
        {
            ERR.m_errorMsg = "Error: argument index out of range";
            ERR.m_errorCode = -192;
            return ERR.m_errorCode;
        }
        if (!Util.ParseIntRadix(m_argList[argIndex].m_value, 0, ref argVal))
        {
            ERR.m_errorMsg = "Error: can't parse argument " + m_argList[argIndex].m_name;
            ERR.m_errorCode = -172;
            return ERR.m_errorCode;
        }
        return 0;
    }

    public int ParseDoubleArg(int argIndex, ref double argVal)
    {
        // Error handling matches ParseIntArg(int, ref int), with -1 for both a bad index and an
        // unparsable value.
        if (argIndex < 0 || argIndex >= m_argList.Count)
        {
            ERR.m_errorMsg = "Error: argument index out of range";
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        if (!Util.ParseDouble(m_argList[argIndex].m_value, 0.0, ref argVal))
        {
            ERR.m_errorMsg = "Error: can't parse argument " + m_argList[argIndex].m_name;
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        return 0;
    }

    public int ParseDoubleArg(string argName, ref double argVal)
    {
        int index = FindArgIndex(argName);
        if (index == -1)
        {
            ERR.m_errorMsg = "Error: can't find argument " + argName;
            ERR.m_errorCode = -1;
            return ERR.m_errorCode;
        }
        return ParseDoubleArg(index, ref argVal);
    }
}

public class ArgMapping
{
    public class ArgMap
    {
        public string m_name;
        /// <summary>
        /// Current value. It starts as the same object as m_defaultValue and changes through
        /// SetValue or ReadFile.
        /// </summary>
        public object m_value;
        public object m_defaultValue;
        /// <summary>
        /// Type ordinal from MyMarshal.OrdType, fixed at registration. SetValue, SetDefaultValue
        /// and the generic getters refuse objects whose ordinal differs.
        /// </summary>
        public int m_type;
        /// <summary>
        /// WriteFile writes only maps with m_saveEnable set. ReadFile ignores lines for maps whose
        /// m_loadEnable is false, so their values stay as they were.
        /// </summary>
        public bool m_saveEnable;
        public bool m_loadEnable;
        public bool m_loaded;           // true if last attempt to load this parameter succeeded
        public bool m_internal;         // true if this is an internal/undocumented parameter
        public ArgMap()
        {
        }
    }

    /// <summary>
    /// Registration order is kept, and WriteFile writes the parameters of each section in this
    /// order.
    /// </summary>
    private List<ArgMap> m_map = new List<ArgMap>();
    /// <summary>
    /// Upper-cased names from the last ReadFile that matched no map; cleared at the start of each
    /// ReadFile and by Clear.
    /// </summary>
    private List<string> m_unknown = new List<string>();

    // Constructor
    public ArgMapping()
    {
    }

    public int AddMap(string name, object defaultValue)
    {
        return AddMap(name, defaultValue, true, true, false);
    }

    public int AddMap(string name, object defaultValue, bool saveEnable, bool loadEnable, bool internalVal)
    {
        // A type ordinal of 0 means MyMarshal could not classify the default value, so nothing is
        // added and -1 is returned.
        int type = MyMarshal.OrdType(defaultValue);
        if (type == 0)
        {
            return -1;
        }
        return AddMap(name, type, defaultValue, saveEnable, loadEnable, internalVal);
    }

    public int AddMap(string name, int type, object defaultValue, bool saveEnable, bool loadEnable, bool internalFlag)
    {
        ArgMap map = new ArgMap();
        // Names are stored upper-cased and every lookup upper-cases its argument, so names are
        // case-insensitive. No duplicate check is made, and FindMap returns the first match, so a
        // later map with the same name is never found.
        map.m_name = name.ToUpper();
        map.m_type = type;
        map.m_value = defaultValue;
        map.m_defaultValue = defaultValue;
        map.m_saveEnable = saveEnable;
        map.m_loadEnable = loadEnable;
        map.m_internal = internalFlag;
        m_map.Add(map);
        return 0;
    }

    public bool RemoveMap(string name)
    {
        for (int i = 0; i < m_map.Count; i++)
        {
            // Only the first matching map is removed; false means none matched.
            if (m_map[i].m_name == name.ToUpper())
            {
                m_map.Remove(m_map[i]);
                return true;
            }
        }
        return false;
    }

    public void Clear()
    {
        m_map.Clear();
        m_unknown.Clear();
    }

    public List<string> GetUnknownArgs()
    {
        // Returns the live list, not a copy, so its contents change on the next ReadFile or Clear.
        return m_unknown;
    }

    public ArgMap FindMap(string name)
    {
        for (int i = 0; i < m_map.Count; i++)
        {
            if (m_map[i].m_name == name.ToUpper())
            {
                return m_map[i];
            }
        }
        return null;
    }

    public T GetValue<T>(string name)
    {
        // The status code is discarded, so an unknown name and a type mismatch both yield
        // default(T).
        T value = default(T);
        GetValue(name, ref value);
        return value;
    }

    public int GetValue<T>(string name, ref T value)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        // The check uses the ordinal of the caller's incoming value, so the value passed by ref
        // must already have the parameter's type. An unknown name returns -193 and a mismatch
        // returns -176; in both cases value is left unchanged.
        if (MyMarshal.OrdType(value) != map.m_type)
        {
            return -176;
        }
        value = (T)map.m_value;
        return 0;
    }

    public int GetValue(string name, ref object value)
    {
        // Untyped variant with no type check; it returns whatever object is stored.
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        value = map.m_value;
        return 0;
    }

    public int SetValue(string name, object value)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        // Rejects a value with a different type ordinal (-176), so values set here keep the
        // registered type.
        if (MyMarshal.OrdType(value) != map.m_type)
        {
            return -176;
        }
        map.m_value = value;
        return 0;
    }

    public T GetDefaultValue<T>(string name)
    {
        // Like GetValue<T>(name), the status is discarded, here for the default value.
        T defaultValue = default(T);
        GetDefaultValue(name, ref defaultValue);
        return defaultValue;
    }

    public int GetDefaultValue<T>(string name, ref T defaultValue)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        if (MyMarshal.OrdType(defaultValue) != map.m_type)
        {
            return -176;
        }
        defaultValue = (T)map.m_defaultValue;
        return 0;
    }

    public int GetDefaultValue(string name, ref object defaultValue)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        defaultValue = map.m_defaultValue;
        return 0;
    }

    public int SetDefaultValue(string name, object defaultValue)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        // The default can be replaced only by a value of the registered type; the current value is
        // not touched.
        if (MyMarshal.OrdType(defaultValue) != map.m_type)
        {
            return -176;
        }
        map.m_defaultValue = defaultValue;
        return 0;
    }

    public int GetSaveEnable(string name, ref bool saveEnable)
    {
        // Each flag accessor returns -193 for an unknown name and 0 otherwise.
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        saveEnable = map.m_saveEnable;
        return 0;
    }

    public int SetSaveEnable(string name, bool saveEnable)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        map.m_saveEnable = saveEnable;
        return 0;
    }

    public int GetLoadEnable(string name, ref bool loadEnable)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        loadEnable = map.m_loadEnable;
        return 0;
    }

    public int SetLoadEnable(string name, bool loadEnable)
    {
        ArgMap map = FindMap(name);
        if (map == null)
        {
            return -193;
        }
        map.m_loadEnable = loadEnable;
        return 0;
    }

    public int WriteFile(string fn, bool interact)
    {
        // Delete file if it exists.
        if (File.Exists(fn))
        {
            // Only an interactive call asks before replacing an existing file. Declining returns
            // -114 and leaves the file alone, while a non-interactive call deletes it without
            // asking.
            if (interact == true)
            {
                if (MsgBox.YesNo("Okay to overwrite file " + fn + "?", "Warning", 1) == false)
                {
                    return -114;
                }
            }
            File.Delete(fn);
        }

        // Write user's guide reference at beginning of file.
        FileIO.FileAppendString(fn, "// Brightline Instruments Settings file", true);
        // Every header line starts with "//", which ReadFile treats as a comment line when the
        // file is read back.
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// The settings file format associates application variables (called parameters)", true);
        FileIO.FileAppendString(fn, "// with values in text readable form.  It may also contain commands which", true);
        FileIO.FileAppendString(fn, "// affect how the settings file is interpreted.  Please see the User's Manual for ", true);
        FileIO.FileAppendString(fn, "// more information on your application's supported parameters and their types.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// General syntax is as follows:", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 1) Comment lines begin with \"//\" and are ignored.", true);
        FileIO.FileAppendString(fn, "// ", true);
        FileIO.FileAppendString(fn, "// 2) Blank (or empty) lines consisting only of spaces and tabs are ignored.", true);
        FileIO.FileAppendString(fn, "// ", true);
        FileIO.FileAppendString(fn, "// 3) Command lines begin with the '#' character, followed by a space,", true);
        FileIO.FileAppendString(fn, "// followed by the command or parameter, followed by the command arguments", true);
        FileIO.FileAppendString(fn, "// or parameter value(s) (separated by spaces).", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 4) Only one command or parameter may be defined per line.  However, parameters", true);
        FileIO.FileAppendString(fn, "// that define an array of values may span multiple lines.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 5) Command and parameter names are case insensitive.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 6) The RADIX comamnd can be used to set the default radix (hexadecimal or", true);
        FileIO.FileAppendString(fn, "// decimal) of integer values.  By default the RADIX is decimal.  The RADIX ", true);
        FileIO.FileAppendString(fn, "// command has the following syntax: \"# RADIX HEX\" or \"# RADIX DEC\".", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 7) Individual integer value settings can override the default radix by appending", true);
        FileIO.FileAppendString(fn, "// them with an 'h' (hexadecimal), 'd' (decimal), or 'b' (binary).  For example", true);
        FileIO.FileAppendString(fn, "// \"32h\" represents the value 50.", true);
        FileIO.FileAppendString(fn, "// ", true);
        FileIO.FileAppendString(fn, "// 8) Boolean values are case insensitive.  True can be represented by the ", true);
        FileIO.FileAppendString(fn, "// absence of a value (implicit true), \"T\", \"TRUE\", or any non-zero integer ", true);
        FileIO.FileAppendString(fn, "// value.  False can be represented by \"F\", \"FALSE\", or zero.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 9) String values should have double-quotes around its text.  A null string", true);
        FileIO.FileAppendString(fn, "// can be represented by a pair of double-quotes, e.g. \"\".  File name settings", true);
        FileIO.FileAppendString(fn, "// have should be a full path name with single backslashes, e.g. \"c:\\settings.txt\".", true);
        FileIO.FileAppendString(fn, "// ", true);
        FileIO.FileAppendString(fn, "// 10) String constants may be defined in your application's User's Manual", true);
        FileIO.FileAppendString(fn, "// that can be used instead of numeric values for command arguements or", true);
        FileIO.FileAppendString(fn, "// parameter values.  String constants are case insensitive and are not", true);
        FileIO.FileAppendString(fn, "// enclosed in quotes.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 11) Applications use a special settings file called default.cfg to save", true);
        FileIO.FileAppendString(fn, "// and restore settings at launch and shutdown.  This file is generally located ", true);
        FileIO.FileAppendString(fn, "// in the application directory under \"c:\\Documents and Settings\\All Users\\Application Data\"", true);
        FileIO.FileAppendString(fn, "// ", true);
        FileIO.FileAppendString(fn, "// 12) To accommodate the definition of undocumented and internal ", true);
        FileIO.FileAppendString(fn, "// application parameters, the application appends these parameters", true);
        FileIO.FileAppendString(fn, "// to the end of the settings file, preceding the section by the ", true);
        FileIO.FileAppendString(fn, "// \"# INTERNAL\" command.  The user should not modify parameters", true);
        FileIO.FileAppendString(fn, "// defined in this section.", true);
        FileIO.FileAppendString(fn, "//", true);
        FileIO.FileAppendString(fn, "// 13) Parameters not present in the settings file upon application start", true);
        FileIO.FileAppendString(fn, "// use their default values.  Parameters not present in the settings file ", true);
        FileIO.FileAppendString(fn, "// upon user-requested load maintain their current values.", true);
        FileIO.FileAppendString(fn, "// ", true);

        // rc keeps only the first marshalling error and its ERR message. Later failures do not
        // overwrite it, and writing continues with the next parameter.
        int rc = 0;
        int errMmrc = 0;
        string[] tokens = null;
        bool internalSectionStarted = false;
        // Pass 0 writes the saveable non-internal parameters. Pass 1 runs only when pass 0 met a
        // saveable internal one; it writes the "# INTERNAL" marker and then the internal
        // parameters. Example: saveable maps A (normal), B (internal) and C (normal) give "# A",
        // "# C", "# INTERNAL", "# B".
        for (int pass = 0; pass < 2; pass++)
        {
            if (pass == 1)
            {
                if (!internalSectionStarted)
                {
                    break;
                }
                FileIO.FileAppendString(fn, "# INTERNAL", true);
            }

            for (int mapInx = 0; mapInx < m_map.Count; mapInx++)
            {
                if (m_map[mapInx].m_saveEnable == true)
                {
                    if (m_map[mapInx].m_internal)
                    {
                        internalSectionStarted = true;
                        if (pass == 0)
                        {
                            continue ;
                        }
                    }
                    else
                    {
                        if (pass == 1)
                        {
                            continue;
                        }
                    }
                    errMmrc = MyMarshal.WriteObjectToStringArray(m_map[mapInx].m_value, ref tokens);
                    if (errMmrc < 0)
                    {
                        if (rc == 0)
                        {
                            rc = errMmrc;
                            ERR.m_errorMsg = string.Format("Error {0} writing parameter {1} to settings file.", errMmrc, m_map[mapInx].m_name);
                            ERR.m_errorCode = errMmrc;
                        }
                    }
                    else
                    {
                        // The first token shares the line with the name. Any further tokens go on
                        // their own lines, which ReadFile appends as continuation lines when the
                        // value parses as an array.
                        string s = "# " + m_map[mapInx].m_name.ToUpper() + " " + tokens[0];
                        FileIO.FileAppendString(fn, s, true);
                        for (int i = 1; i < tokens.Length; i++)
                        {
                            FileIO.FileAppendString(fn, tokens[i], true);
                        }
                    }
                }
            }
        }
        return rc;
    }

    public int SetErr(int rc, string baseErr, string err, string lineLoc)
    {
        // Records only the first error since ERR.m_errorCode was last zeroed, so ReadFile reports
        // the earliest problem. rc is returned either way so callers can pass it on.
        if (ERR.m_errorCode == 0)
        {
            ERR.m_errorMsg = baseErr + "\n" + err + "\n" + lineLoc;
            ERR.m_errorCode = rc;
        }
        return rc;
    }

    public int ReadFile(string fn)
    {
        int rc = 0;
        string[] tokens = null;
        bool radixHex = false;
        bool verbatim = false;
        string cmd = "";
        ArgMap map = null;

        // Clear unknown arg list.
        m_unknown.Clear();

        // Clear load flag for all maps.
        for (int i = 0; i < m_map.Count; i++)
        {
            // Every map's m_loaded is reset first, so afterwards the flag marks exactly the
            // parameters set by this read.
            m_map[i].m_loaded = false;
        }

        // Zeroing the global code lets SetErr capture the first error of this read, and this code
        // becomes the return value.
        ERR.m_errorCode = 0;

        // Make sure the file could exist, don't bother if it doesn't.
        if (!File.Exists(fn))
        {
            ERR.m_errorMsg = string.Format("Error: can't read settings file {0}.", fn);
            ERR.m_errorCode = -105;
            return ERR.m_errorCode;
        }

        // Split the file into an array of strings.
        string[] strings = FileIO.SplitFileByLine(fn);
        if (strings == null)
        {
            // A null split result is treated as an empty file and returns success.
            return 0;
        }

        // Parse the file.
        for (int strInx = 0; strInx < strings.Length; strInx++)
        {
            string baseErr = string.Format("Error parsing file {0} at line {1}:", fn, (strInx + 1).ToString());
            string lineLoc = string.Format("\"{0}\"", strings[strInx]);

            // Break-up the line into tokens.
            tokens = FileIO.SplitLineIntoTokens(strings[strInx], true);
            // Blank lines and lines whose first token begins with "//" are skipped. They do not
            // end an array continuation, so comments may sit between its lines.
            if (tokens.Length == 0 || tokens[0].StartsWith("//"))
            {
                continue;
            }

            // If the previous command was a parameter set operator on one or more array elements, and if the
            // current line doesn't start with a '#' character, then presume the current token list consists of 
            // additional element values.
            if (verbatim == true && tokens[0] != "#")
            {
                // Continuation line of an array parameter, using the map from the last parameter
                // line. The whole raw line is parsed, with the default value as the type template
                // and the radix from the last RADIX command. Element 0 of the result supplies the
                // new elements, which are appended to the existing ones. Example: an m_value of 4
                // elements plus a line yielding 3 is resized to 7 and indexes 4 to 6 are filled.
                string val = strings[strInx];
                object ov = map.m_defaultValue;
                rc = MyMarshal.ParseObjectFromString(val, (radixHex ? 16 : 10), ref ov);
                if (rc < 0)
                {
                    SetErr(rc, baseErr, "can't parse parameter value", lineLoc);
                    continue;
                }

                int newDestLen = MyMarshal.GetLengthOfObjectArray(map.m_value);
                MyMarshal.GetElemInObjectArray(ov, 0, ref ov);
                int newSrcLen = MyMarshal.GetLengthOfObjectArray(ov);
                MyMarshal.ResizeObjectArray(newDestLen + newSrcLen, ref map.m_value);
                for (int i = newDestLen; i < newDestLen + newSrcLen; i++)
                {
                    object ov2 = null;
                    MyMarshal.GetElemInObjectArray(ov, i - newDestLen, ref ov2);
                    MyMarshal.SetElemInObjectArray(map.m_value, i, ov2);
                }
                continue;
            }
            // Make sure the current line begins with the '#' token.
            if (tokens[0] != "#")
            {
                // Outside a continuation, every non-comment line must start with a lone "#" token;
                // other lines are reported and skipped.
                SetErr(-1, baseErr, "expected first token to be \"#\"", lineLoc);
                continue;
            }
            else
            {
                // Any "#" line ends an array continuation.
                verbatim = false;
            }

            // Determine the command name.
            cmd = tokens[1].ToUpper();

            // RADIX affects only the later lines of this file; each ReadFile call starts in
            // decimal.
            if (cmd == "RADIX")
            {
                // Radix command: parse the radix.
                string s = tokens[2].ToUpper();
                if (s == "HEX")
                {
                    radixHex = true;
                }
                else if (s == "DEC")
                {
                    radixHex = false;
                }
                else
                {
                    SetErr(-1, baseErr, "unknown value for RADIX command", lineLoc);
                    continue;
                }
            }
            else if (cmd == "INTERNAL")
            {
                // Internal section start: nothing to do.
            }
            else
            {
                // Find the maps that matches the command token.
                map = FindMap(cmd);
                if (map == null)
                {
                    // Unknown names are reported and kept for GetUnknownArgs, and parsing
                    // continues with the next line.
                    m_unknown.Add(cmd);
                    SetErr(-1, baseErr, "unknown command/parameter name", lineLoc);
                    continue;
                }
                if (map.m_loadEnable == false)
                {
                    // A load-disabled parameter is skipped without an error, keeping its value and
                    // leaving m_loaded false.
                    continue;
                }

                //
                // Separate the parameter name and value, since the value may be
                // a string enclosed in double-quotes with imbedded spaces.
                //
                if (tokens.Length < 3)
                {
                    // A boolean parameter with no value is an implicit true.
                    if (map.m_defaultValue is bool)
                    {
                        // A parameter line with no value sets a bool parameter to true; for any
                        // other type it is an error.
                        map.m_value = true;
                        map.m_loaded = true;
                    }
                    else
                    {
                        SetErr(-1, baseErr, "can't parse parameter value", lineLoc);
                    }
                    continue;
                }
                // The value is cut from the raw line rather than rebuilt from tokens, so quoted
                // text keeps its inner spaces. Example: in "# GAIN 32h" the name ends at index 6,
                // "32h" is found from there at index 7, and val is "32h".
                int tInx = strings[strInx].IndexOf(tokens[1]);
                tInx += tokens[1].Length;
                tInx = strings[strInx].IndexOf(tokens[2], tInx);
                // For type ordinals 1 and 13 the start moves back one character, so the character
                // just before the value token is included in val.
                if (map.m_type == 1 || map.m_type == 13)
                {
                    tInx--;
                }
                // Catches a negative start, which happens when IndexOf fails to find the value
                // token.
                if (tInx < 0 || tInx >= strings[strInx].Length)
                {
                    SetErr(-1, baseErr, "can't parse parameter value", lineLoc);
                    continue;
                }

                string val = strings[strInx].Substring(tInx);
                object ov = map.m_defaultValue;
                // The default value, not the current one, is the type template for parsing.
                rc = MyMarshal.ParseObjectFromString(val, (radixHex ? 16 : 10), ref ov);
                if (rc < 0)
                {
                    SetErr(rc, baseErr, "can't parse parameter value", lineLoc);
                    continue;
                }

                // If parsing returns an array, put the first element into the main parameter value and 
                // set the 'verbatim' flag.  This assumes the parameter definition in the CFG file spans
                // multiple lines and includes array element values.
                if (MyMarshal.IsArray(ov))
                {
                    MyMarshal.GetElemInObjectArray(ov, 0, ref map.m_value);
                    verbatim = true;
                }
                else
                {
                    map.m_value = ov;
                }
                // m_loaded is set even when continuation lines will still append array elements.
                map.m_loaded = true;
            }
        }
        // Returns the first recorded error code, or 0, even though every line that parsed was
        // applied.
        return ERR.m_errorCode;
    }
}   // end ArgMapping class
