/*
 * Keeps named variables in a dictionary of descriptors and substitutes their values into
 * expression strings. VarDict maps each name to a VarDesc holding the current value, default,
 * range limits, flags, tag and optional validator, and its setters check a value before storing
 * it. Expr, given a VarDict, scans a string for alphanumeric tokens, writes suffixed radix numbers
 * as decimal and known scalar variables as their text, and leaves other tokens unchanged. Most
 * failures go through ERR.RErr or set ERR.m_errorMsg and ERR.m_errorCode directly; the lookups in
 * GetVar and GetVarValue return -1 instead.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BelriTia
{
    /// <summary>
    /// One token found in an expression: its text, its span in the source (start inclusive, end
    /// exclusive), whether it is a variable name or a radix number, and for numbers the parsed
    /// value.
    /// </summary>
    public class VarNameRef
    {
        /// <summary>
        /// Token kinds stored in varType; InstantiateVarNames puts a dictionary value in place of a
        /// VAR_TYPE token and varVal in place of a NUM_TYPE token.
        /// </summary>
        public const int VAR_TYPE = 1;
        public const int NUM_TYPE = 2;

        public string name;
        public int startInx;
        public int endInx;
        public int varType;
        public int varVal;

        public VarNameRef(string s, int sInx, int eInx, int vType, int vVal)
        {
            // eInx is exclusive, so for s = "ab+c1" with sInx 3 and eInx 5 the name is "c1".
            name = s.Substring(sInx, eInx - sInx);
            startInx = sInx;
            endInx = eInx;
            varType = vType;
            varVal = vVal;
        }
    }

    /// <summary>
    /// Rewrites an expression string with variables and suffixed numbers replaced; m_dict, when
    /// set, is the dictionary Eval substitutes from.
    /// </summary>
    public class Expr
    {
        private VarDict m_dict = null;

        /// <summary>
        /// Uses an Expr with no dictionary, so Eval performs no substitution.
        /// </summary>
        static public int StaticEval(string e, ref object result)
        {
            Expr fe = new Expr();
            return fe.Eval(e, ref result);
        }

        public Expr()
        {

        }

        public Expr(VarDict dict)
        {
            m_dict = dict;
        }

        public void SetDict(VarDict dict)
        {
            m_dict = dict;
        }

        // This lets us handle hex and binary numbers in expressions.  
        // The convention for defining a hex or binary number is <num> followed by h or b
        //  with no whitespace.
        public void AddVarName(string s, int sInx, int eInx, ref List<VarNameRef> varRefs)
        {
            // val stays 0 for names, so every VAR_TYPE entry carries varVal 0.
            int val = 0;
            int type = VarNameRef.VAR_TYPE;

            string t = s.Substring(sInx, eInx - sInx);

            // A token that ParseIntRadix accepts is recorded as a number only if it ends in d, h
            // or b of either case; one it accepts without such a suffix is not recorded at all and
            // is copied through as written. A token it rejects is recorded as a variable name.
            if (Util.ParseIntRadix(t, ref val))
            {
                char c = t[t.Length - 1];
                if (c != 'd' && c != 'h' && c != 'b' && c != 'D' && c != 'H' && c != 'B')
                    return;
                type = VarNameRef.NUM_TYPE;
            }

            varRefs.Add(new VarNameRef(s, sInx, eInx, type, val));
        }


        // Find variable names and constants in an expression.
        public void FindVarNames(string s, ref List<VarNameRef> varRefs)
        {
            int startInx = 0;
            bool inVarName = false;
            // The caller's list is replaced, not appended to, so each call returns only this
            // string's tokens.
            varRefs = new List<VarNameRef>();

            // Tokens are maximal runs of characters for which Util.IsAlphaNumeric holds; if '+' is
            // not one of them, "ab+c1" gives the spans [0,2) and [3,5).
            for (int i = 0; i < s.Length; i++)
            {
                if (inVarName)
                {
                    if (!Util.IsAlphaNumeric(s[i]))
                    {
                        AddVarName(s, startInx, i, ref varRefs);
                        inVarName = false;
                    }
                }
                else
                {
                    if (Util.IsAlphaNumeric(s[i]))
                    {
                        startInx = i;
                        inVarName = true;
                    }
                }
            }
            // A token that runs to the end of the string has no closing character, so it is
            // flushed here with end index s.Length.
            if (inVarName)
                AddVarName(s, startInx, s.Length, ref varRefs);
        }

        // Instantiate numbers with different bases - hex and binary.
        // Instantiate variable names.
        // Different variable types handled in different ways.
        public string InstantiateVarNames(string sIn, VarDict dict)
        {

            // convert double quote chars to ticks
            for (int i = 0; i < sIn.Length; i++)
            {
                // Each replacement swaps one character for one, so the string length and loop
                // index stay valid and token positions found later match the rebuilt text.
                if (sIn[i] == '"')
                {
                    if (i < sIn.Length - 1)
                        sIn = sIn.Substring(0, i) + "'" + sIn.Substring(i + 1, sIn.Length - (i + 1));
                    else
                        sIn = sIn.Substring(0, i) + "'";
                }
            }

            List<VarNameRef> varRefs = null;
            FindVarNames(sIn, ref varRefs);
            StringBuilder sb = new StringBuilder();
            VarDesc vd = null;
            // prevEnd marks how much of sIn has been copied; the text between one replaced token
            // and the next is copied verbatim before each substitution.
            int prevEnd = 0;

            for (int vrInx = 0; vrInx < varRefs.Count; vrInx++)
            {
                if (varRefs[vrInx].varType == VarNameRef.NUM_TYPE)
                {
                    sb.Append(sIn.Substring(prevEnd, varRefs[vrInx].startInx - prevEnd));
                    sb.Append(varRefs[vrInx].varVal);
                    prevEnd = varRefs[vrInx].endInx;
                }
                else if (varRefs[vrInx].varType == VarNameRef.VAR_TYPE)
                {
                    // Names missing from the dictionary and variables holding arrays are not
                    // replaced; prevEnd is left alone, so the name is copied along with the
                    // following text.
                    if (dict.GetVar(varRefs[vrInx].name, ref vd) >= 0)
                    {
                        if (!vd.m_val.IsArray())
                        {
                            sb.Append(sIn.Substring(prevEnd, varRefs[vrInx].startInx - prevEnd));
                            // String values are wrapped in single quotes, so a variable holding
                            // abc becomes 'abc'.
                            if (vd.m_val.IsString())
                                sb.Append("'" + vd.m_val.ToString() + "'");
                            else if (vd.m_val.IsDouble())
                            {
                                double val = (double)vd.m_val;
                                // Fixed eight decimals in the invariant culture, so 2.5 becomes
                                // 2.50000000.
                                sb.Append(val.ToString("F8", System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                // Other scalar values, such as ints, go through
                                // StringBuilder.Append(object), which writes the value's ToString.
                                sb.Append(vd.m_val);
                            }
                            prevEnd = varRefs[vrInx].endInx;
                        }
                    }
                }
            }
            // Copies the tail after the last replaced token, or the whole string if nothing was
            // replaced.
            sb.Append(sIn.Substring(prevEnd, sIn.Length - prevEnd));
            return sb.ToString();
        }

        /// <summary>
        /// Substitutes from m_dict when one is set, then returns -1 for an empty string and
        /// ERR.NO_ERROR otherwise.
        /// </summary>
        public int Eval(string s, ref object result)
        {
            if (m_dict != null)
                s = InstantiateVarNames(s, m_dict);

            if (s == "")
                return -1;

            return ERR.NO_ERROR;
        }

    }

    /// <summary>
    /// Describes one variable: current and default values, inclusive limits that apply to int and
    /// double values, system, global and read-only flags, a tag and an optional validator that
    /// SetVarValue calls.
    /// </summary>
    [Serializable]
    public class VarDesc
    {
        /// <summary>
        /// Returning false rejects a value in SetVarValue; it runs after the type and range checks.
        /// </summary>
        public delegate bool ValidateDelegate(object val);
        public object m_val;
        public object m_defaultVal;
        public object m_minVal;
        public object m_maxVal;
        public bool m_sysVar;                   // if true then variable is a system variable otherwise user variable
        public bool m_globalVar;                // if true then variable is global
        public bool m_readOnly;                 // if true then variable cannot be set
        public int m_tag;                       // arbitrary integer tag, invisible to user
        public ValidateDelegate m_validate;    // custom validation method

        /// <summary>
        /// Defaults to an int 0 that is a system, global, writable variable with the full int
        /// range.
        /// </summary>
        public VarDesc()
        {
            Init(0, 0, true, true, false, null, null);
        }

        public VarDesc(object val, object defaultVal, bool sysVar, bool globalVar, bool readOnly, object minVal, object maxVal)
        {
            Init(val, defaultVal, sysVar, globalVar, readOnly, minVal, maxVal);
        }

        /// <summary>
        /// Copies the value and default references, the flags and the limits; the tag stays 0 and
        /// the validator null because they are not assigned here.
        /// </summary>
        public VarDesc(VarDesc srcDesc)
        {
            m_val = srcDesc.m_val;
            m_defaultVal = srcDesc.m_defaultVal;
            m_sysVar = srcDesc.m_sysVar;
            m_globalVar = srcDesc.m_globalVar;
            m_readOnly = srcDesc.m_readOnly;
            m_minVal = srcDesc.m_minVal;
            m_maxVal = srcDesc.m_maxVal;
        }

        public void Init(object val, object defaultVal, bool sysVar, bool globalVar, bool readOnly, object minVal, object maxVal)
        {
            m_val = val;
            m_defaultVal = defaultVal;
            m_sysVar = sysVar;
            m_globalVar = globalVar;
            m_readOnly = readOnly;

            // A null limit becomes the widest limit of the value's kind, so Init(5, 5, ..., null,
            // null) gives the range int.MinValue to int.MaxValue; for other kinds the given limit
            // is kept, null included. The kind is taken from val, not defaultVal.
            if (m_val.IsInt() && minVal == null)
                m_minVal = int.MinValue;
             else if (m_val.IsDouble() && minVal == null)
                m_minVal = double.MinValue;
            else
                m_minVal = minVal;

            if (m_val.IsInt() && maxVal == null)
                m_maxVal = int.MaxValue;
            else if (m_val.IsDouble() && maxVal == null)
                m_maxVal = double.MaxValue;
            else
                m_maxVal = maxVal;
        }

        public void SetValidateDelegate(ValidateDelegate validateDelegate)
        {
            m_validate = validateDelegate;
        }

        public bool InRange(object val)
        {
            // Compares only when the variable's value and val are both int or both double; mixed
            // or other kinds return false, so a double 3.0 is out of range for an int variable.
            // The limits are cast to the variable's kind.
            if (m_val.IsInt() && val.IsInt())
                return (int)val >= (int)m_minVal && (int)val <= (int)m_maxVal;
            else if (m_val.IsDouble() && val.IsDouble())
                return (double)val >= (double)m_minVal && (double)val <= (double)m_maxVal;
            else
                return false;
        }
    }

    /// <summary>
    /// Names are Dictionary keys with the default string comparer, so lookups are exact and
    /// case-sensitive.
    /// </summary>
    [Serializable]
    public class VarDict
    {
        public int m_version;       // version specifies variables set and their characteristics - read only
        public Dictionary<string, VarDesc> m_vars = new Dictionary<string, VarDesc>();
       
        public VarDict()
        {
            m_version = 1;
        }

        /// <summary>
        /// Makes a new descriptor for each source entry, so flags and limits can change without
        /// touching the source, while the value objects themselves are shared references.
        /// </summary>
        public VarDict(VarDict srcDict)
        {
            VarDesc srcVar, newVar;
            foreach (KeyValuePair<string, VarDesc> kvp in srcDict.m_vars)
            {
                srcVar = kvp.Value;
                newVar = new VarDesc(srcVar);
                m_vars.Add(kvp.Key, newVar);
            }
        }

        /// <summary>
        /// Listed names missing from srcDict are ignored; a listed name already present here makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public void CopyFromDict(VarDict srcDict, List<string> copyVarNames)
        {
            VarDesc srcVar, newVar;
            foreach (KeyValuePair<string, VarDesc> kvp in srcDict.m_vars)
            {
                if (copyVarNames.Contains(kvp.Key))
                {
                    srcVar = kvp.Value;
                    newVar = new VarDesc(srcVar);
                    m_vars.Add(kvp.Key, newVar);
                }
            }
        }

        /// <summary>
        /// Unlike CopyFromDict, an entry with the same name is replaced instead of throwing.
        /// sysVars and userVars choose which kinds are copied; with both false nothing is copied.
        /// </summary>
        public void CopyVars(VarDict srcDict, bool sysVars, bool userVars)
        {
            VarDesc srcVar, newVar;
            foreach (KeyValuePair<string, VarDesc> kvp in srcDict.m_vars)
            {
                srcVar = kvp.Value;
                newVar = new VarDesc(srcVar);
                if ((sysVars && newVar.m_sysVar) || (userVars && newVar.m_sysVar == false))
                {
                    VarDesc varDesc = null;
                    if (m_vars.TryGetValue(kvp.Key, out varDesc))
                        m_vars.Remove(kvp.Key);
                    m_vars.Add(kvp.Key, newVar);
                }
            }
        }

        public void ClearTags()
        {
            foreach (VarDesc vd in m_vars.Values)
            {
                vd.m_tag = 0;
            }
        }

        /// <summary>
        /// On a missing name this writes ERR.m_errorMsg and ERR.m_errorCode directly and returns
        /// that code.
        /// </summary>
        public int SetTag(string name, int tag)
        {
            VarDesc varDesc = null;

            if (!m_vars.TryGetValue(name, out varDesc))
            {
                ERR.m_errorMsg = "Error: can't set tag for variable " + name + " as it doesn't exist";
                ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                return ERR.m_errorCode;
            }
            varDesc.m_tag = tag;

            return ERR.NO_ERROR;
        }

        public int GetTag(string name, ref int tag)
        {
            VarDesc varDesc = null;
            if (!m_vars.TryGetValue(name, out varDesc))
            {
                ERR.m_errorMsg = "Error: can't get tag for variable " + name + " as it doesn't exist";
                ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                return ERR.m_errorCode;
            }
            tag = varDesc.m_tag;

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// False both for missing names and for user variables.
        /// </summary>
        public bool IsSysVar(string name)
        {
            VarDesc varDesc = null;

            return (m_vars.TryGetValue(name, out varDesc) && varDesc.m_sysVar);
        }

        public bool VarExists(string name)
        {
            VarDesc varDesc = null;

            return (m_vars.TryGetValue(name, out varDesc));
        }

        public int SetVarValidateDelegate(string name, VarDesc.ValidateDelegate validateDelegate)
        {
            VarDesc varDesc = null;
            if (!m_vars.TryGetValue(name, out varDesc))
            {
                ERR.m_errorMsg = "Error: can't set delegate for variable " + name + " as it doesn't exist";
                ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                return ERR.m_errorCode;
            }
            varDesc.SetValidateDelegate(validateDelegate);

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// The default must have exactly the current value's runtime type, with none of the
        /// int/double conversion SetVarValue does, and int or double defaults must lie within the
        /// limits.
        /// </summary>
        public int SetVarDefault(string name, object defaultVal)
        {
            VarDesc varDesc = null;
            if (!m_vars.TryGetValue(name, out varDesc))
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't set default value for variable " + name + " as it doesn't exist");
            }
            if (varDesc.m_val.GetType() != defaultVal.GetType())
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: default value for " + name + " is of wrong type " + defaultVal.GetType().Name);
            }

            if (varDesc.m_val.IsInt() || varDesc.m_val.IsDouble())
            {
                if (!varDesc.InRange(defaultVal))
                {
                    return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: default value " + defaultVal.ToString() + " for " + name + " is not in legal range (" + varDesc.m_minVal.ToString() + ", " + varDesc.m_maxVal.ToString() + ")");
                }
            }
            varDesc.m_defaultVal = defaultVal;

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// Checks run in order: existence, null descriptor, read-only, type, range, validator; the
        /// value is stored only if all pass, so a failed call leaves the variable unchanged. A
        /// variable's type is fixed by its current value.
        /// </summary>
        public int SetVarValue(string name, object val)
        {
            VarDesc varDesc = null;
            if (!m_vars.TryGetValue(name, out varDesc))
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't set value for variable " + name + " as it does not exist.");
            }
            if (varDesc == null)
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't set value for variable " + name + " as descriptor is null.");
            }
            if (varDesc.m_readOnly)
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't set value for variable " + name + " as it it read only.");
            }
            if (varDesc.m_val.GetType() != val.GetType())
            {
                try
                {
                    // A double for an int variable is rounded by adding 0.5 and truncating toward
                    // zero: 2.5 gives 3, 2.4 gives 2 and -2.7 gives -2. An int for a double
                    // variable widens, 7 giving 7.0.
                    if (varDesc.m_val.IsInt() && val.IsDouble())
                        val = (int)(0.5 + ((double)val));
                    else if (varDesc.m_val.IsDouble() && val.IsInt())
                        val = (double)((int)(val));
                    else
                        return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: value for " + name + " is of wrong type " + val.GetType().Name);
                }
                catch
                {
                    return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: value for " + name + " is of wrong type " + val.GetType().Name);
                }
            }

            if (varDesc.m_val.IsInt() || varDesc.m_val.IsDouble())
            {
                if (!varDesc.InRange(val))
                {
                    return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: value " + val.ToString() + " for " + name + " is not in legal range (" + varDesc.m_minVal.ToString() + ", " + varDesc.m_maxVal.ToString() + ")");
                }
            }

            // The validator sees the converted value, e.g. 3 rather than 2.5 for an int variable.
            if ((varDesc.m_validate != null) && (!varDesc.m_validate(val)))
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: value for " + name + " is invalid (" + val.ToString() + ")");
            }

            varDesc.m_val = val;

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// The (T) cast unboxes, which needs T to be exactly the stored type or object; asking for
        /// a double from an int variable throws and is reported as an error. A missing name returns
        /// -1 with no message.
        /// </summary>
        public int GetVarValue<T>(string name, ref T val)
        {
            VarDesc varDesc = null;

            if (!m_vars.TryGetValue(name, out varDesc))
                return -1;
            try
            {
                val = (T)varDesc.m_val;
            }
            catch
            {
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Unexpected type for variable " + name + " (" + varDesc.m_val.ToString() + " )");
            }

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// On a missing name returns -1, and TryGetValue sets desc to null.
        /// </summary>
        public int GetVar(string name, ref VarDesc desc)
        {
            if (!m_vars.TryGetValue(name, out desc))
                return -1;

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// These overloads use readOnly false, tag 0, default limits, and noCreate and noExist both
        /// false, so the variable is created or reinitialised.
        /// </summary>
        public int InitVar(string name, object val, object defaultVal, bool sysVar, bool globalVar)
        {
            return InitVar(name, val, defaultVal, sysVar, globalVar, false, 0, null, null, false, false);
        }

        public int InitVar(string name, object val, object defaultVal, bool sysVar, bool globalVar, bool readOnly)
        {
            return InitVar(name, val, defaultVal, sysVar, globalVar, readOnly, 0, null, null, false, false);
        }

        public int InitVar(string name, object val, object defaultVal, bool sysVar, bool globalVar, int tag)
        {
            return InitVar(name, val, defaultVal, sysVar, globalVar, false, tag, null, null, false, false);
        }

        /// <summary>
        /// noCreate refuses to create a missing variable and noExist refuses to touch an existing
        /// one. Reinitialising an existing variable overwrites value, default, flags, limits and
        /// tag but keeps its validator, which Init does not touch.
        /// </summary>
        public int InitVar(string name, object val, object defaultVal, bool sysVar, bool globalVar, bool readOnly, int tag, object minVal, object maxVal, bool noCreate, bool noExist)
        {
            VarDesc varDesc = null;

            if (!m_vars.TryGetValue(name, out varDesc))
            {
                if (noCreate)
                    return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: variable " + name + " doesn't exist.");
                varDesc = new VarDesc();
                m_vars.Add(name, varDesc);
            }
            else
            {
                if (noExist)
                {
                    ERR.m_errorMsg = "Error: variable " + name + " already exists.";
                    ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                    return ERR.m_errorCode;
                }
            }
            varDesc.Init(val, defaultVal, sysVar, globalVar, readOnly, minVal, maxVal);
            varDesc.m_tag = tag;

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// The new name is checked first, so renaming a variable to its own name fails as already
        /// existing. The same descriptor moves to the new key, keeping its tag and validator.
        /// </summary>
        public int RenameVar(string oldName, string newName)
        {
            VarDesc varDesc = null;

            if (m_vars.TryGetValue(newName, out varDesc))
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't rename variable as name " + newName + " already exists.");

            if (!m_vars.TryGetValue(oldName, out varDesc))
                return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't rename variable as name " + oldName + " doesn't exist.");

            m_vars.Remove(oldName);
            m_vars.Add(newName, varDesc);

            return ERR.NO_ERROR;
        }

        /// <summary>
        /// Handles varNames[startInx] up to but not including varNames[endInx], resetting each to
        /// its default if its kind is enabled by userTypes or sysTypes.
        /// </summary>
        public int ResetVariables(string[] varNames, int startInx, int endInx, bool userTypes, bool sysTypes)
        {
            bool foundBadVar = false;
            int status = ERR.NO_ERROR;
            VarDesc varDesc = null;

            for (int i = startInx; i < endInx; i++)
            {
                // ALL resets every enabled variable and returns success at once, dropping any
                // error already found and skipping the rest of the list.
                if (varNames[i] == "ALL")
                {
                    foreach (KeyValuePair<string, VarDesc> kvp in m_vars)
                    {
                        varDesc = kvp.Value;
                        if ((userTypes && varDesc.m_sysVar == false) || (sysTypes && varDesc.m_sysVar == true))
                        {
                            varDesc.m_val = varDesc.m_defaultVal;
                        }
                    }
                    return ERR.NO_ERROR;
                }

                if (!m_vars.TryGetValue(varNames[i], out varDesc))
                {
                    // Only the first missing name is reported; later missing names are skipped
                    // without a message.
                    if (!foundBadVar)
                    {
                        ERR.m_errorMsg = "Error: can't reset variable " + varNames[i] + " as it does not exist.";
                        ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                        status = ERR.m_errorCode;
                        foundBadVar = true;
                    }
                }
                else
                {
                    if ((userTypes && varDesc.m_sysVar == false) || (sysTypes && varDesc.m_sysVar == true))
                    {
                        varDesc.m_val = varDesc.m_defaultVal;
                    }
                    else
                    {
                        // Unlike the missing-name case, each variable of a disabled kind
                        // overwrites the message, so the last one is reported.
                        if (varDesc.m_sysVar == true)
                            ERR.m_errorMsg = "Error: system variable " + varNames[i] + " cannot be reset.";
                        else
                            ERR.m_errorMsg = "Error: user variable " + varNames[i] + " cannot be reset.";
                        ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                        status = ERR.m_errorCode;
                        foundBadVar = true;
                    }
                }
            }

            return status;
        }

        public void DeleteAllVariables()
        {
            m_vars.Clear();
        }

        /// <summary>
        /// Uses the same index range and the same userTypes and sysTypes filter as ResetVariables.
        /// </summary>
        public int DeleteVariables(string[] varNames, int startInx, int endInx, bool userTypes, bool sysTypes)
        {
            bool foundBadVar = false;
            int status = ERR.NO_ERROR;
            VarDesc varDesc = null;

            for (int i = startInx; i < endInx; i++)
            {
                // ALL deletes every enabled variable and ALL_LOCALS only the non-global ones;
                // entries with a null descriptor are deleted in both cases. Success is returned at
                // once, as in ResetVariables.
                if (varNames[i] == "ALL" || varNames[i] == "ALL_LOCALS")
                {
                    bool locals = varNames[i] == "ALL_LOCALS";
                    // Keys are gathered first and removed after the loop, because changing a
                    // Dictionary while enumerating it throws InvalidOperationException.
                    List<string> delVars = new List<string>();
                    foreach (KeyValuePair<string, VarDesc> kvp in m_vars)
                    {
                        varDesc = kvp.Value;
                        if (varDesc == null)
                            delVars.Add(kvp.Key);
                        else if ((userTypes && varDesc.m_sysVar == false) || (sysTypes && varDesc.m_sysVar == true))
                        {
                            if (!locals || !varDesc.m_globalVar)
                                delVars.Add(kvp.Key);
                        }
                    }

                    foreach (string varName in delVars)
                        m_vars.Remove(varName);
                    return ERR.NO_ERROR;
                }

                if (!m_vars.TryGetValue(varNames[i], out varDesc))
                {
                    if (!foundBadVar)
                    {
                        ERR.m_errorMsg = "Error: can't delete variable " + varNames[i] + " as it does not exist.";
                        ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                        status = ERR.m_errorCode;
                        foundBadVar = true;
                    }
                }
                else
                {
                    if ((userTypes && varDesc.m_sysVar == false) || (sysTypes && varDesc.m_sysVar == true))
                    {
                        m_vars.Remove(varNames[i]);
                    }
                    else
                    {
                        // Only the first failure, missing or disallowed, sets the message and
                        // code.
                        if (!foundBadVar)
                        {
                            if (varDesc.m_sysVar == true)
                                ERR.m_errorMsg = "Error: system variable " + varNames[i] + " cannot be deleted.";
                            else
                                ERR.m_errorMsg = "Error: user variable " + varNames[i] + " cannot be deleted.";
                            ERR.m_errorCode = ERR.M_ERR_BAD_SYNTAX;
                            status = ERR.m_errorCode;
                            foundBadVar = true;
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Binds the Expr to this dictionary so that Eval substitutes its variables.
        /// </summary>
        public int EvalExpr(string s, ref object result)
        {
            Expr fe = new Expr(this);
            return fe.Eval(s, ref result);
        }

        /// <summary>
        /// Succeeds only when evaluation returns success and the result is an int; every other case
        /// reports a parse error for s.
        /// </summary>
        public int EvalIntExpr(string s, ref int val)
        {
            object result = null;
            if ((EvalExpr(s, ref result) == ERR.NO_ERROR) && (result.IsInt()))
            {
                val = (int)result;
                return ERR.NO_ERROR;
            }
            return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't parse string " + s + " as integer");
        }

        public int EvalBoolExpr(string s, ref bool bVal)
        {
            // TRUE, T, FALSE and F are matched in any case before evaluation; otherwise a bool
            // result is used as is and an int result is true when nonzero, so 2 gives true and 0
            // false.
            string t = s.ToUpper();
            if (t == "TRUE" || t == "T")
            {
                bVal = true;
                return ERR.NO_ERROR;
            }
            else if (t == "FALSE" || t == "F")
            {
                bVal = false;
                return ERR.NO_ERROR;
            }
            else
            {
                object result = null;
                if (EvalExpr(s, ref result) == ERR.NO_ERROR)
                {
                    if (result.IsBool())
                    {
                        bVal = (bool)result;
                        return ERR.NO_ERROR;
                    }
                    else if (result.IsInt())
                    {
                        bVal = (int)result == 0 ? false : true;
                        return ERR.NO_ERROR;
                    }
                }
            }
            return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't parse string " + s + " as boolean");
        }

        public int EvalDoubleExpr(string s, ref double val)
        {
            object result = null;
            if (EvalExpr(s, ref result) == ERR.NO_ERROR)
            {
                // Accepts decimal, double or int results and converts each to double; the
                // conversion from decimal can lose precision.
                if (result.IsDecimal())
                {
                    val = (double)(decimal)result;
                    return ERR.NO_ERROR;
                }
                else if (result.IsDouble())
                {
                    val = (double)result;
                    return ERR.NO_ERROR;
                }
                else if (result.IsInt())
                {
                    val = (int)result;
                    return ERR.NO_ERROR;
                }

            }
            return ERR.RErr(ERR.M_ERR_BAD_SYNTAX, "Error: can't parse string " + s + " as double");
        }
    }
}
