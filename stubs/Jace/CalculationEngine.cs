// Stand-in for the outside Jace expression library: only what DPhyGen calls, written from its callers
// (DPhyData, ExprEvaler) and the File Command Summary help text. It parses the integer expressions of the
// file-command language into closures over the variable dictionary.
//
// Operators, lowest precedence first: |   ^   &   == !=   < <= > >=   << >>   + -   * / %   unary - ~ !
// Comparisons and ! give 1 or 0. Numbers: decimal 123, hex 0x7B or 7Bh; with HexRadix set a bare 7B or 123
// reads as hex too. Names are constants (folded when built), registered functions name(args), or variables
// read from the dictionary when the expression runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Jace.Execution;

namespace Jace
{
    /// <summary>
    /// Tokenize splits the text into word and operator tokens, then ParseBinary works down the
    /// precedence levels in s_levels to ParseUnary and ParsePrimary. Each Node holds either a
    /// folded constant or a closure that reads the variable dictionary when it is called. Unlike
    /// Jace, which evaluates in double precision, every value here is a 32-bit int, so division
    /// truncates and a divide by zero throws instead of giving infinity.
    /// </summary>
    public class CalculationEngine
    {
        private Dictionary<string, int> m_constants;
        private Dictionary<string, FunctionInfo> m_functions;
        private bool m_overrideConstants;

        /// <summary>
        /// Bare numbers (no 0x prefix or h suffix) read as hex while this is set.
        /// </summary>
        public bool HexRadix { get; set; }

        public CalculationEngine()
            : this(CultureInfo.CurrentCulture, ExecutionMode.Compiled, false, false) {
        }

        /// <summary>
        /// Names of constants and functions are case-insensitive unless caseSensitive is set.
        /// overrideConstants lets AddConstant replace a constant that already exists. Integer
        /// expressions need no culture, and every mode builds closures.
        /// </summary>
        public CalculationEngine(CultureInfo cultureInfo, ExecutionMode executionMode, bool caseSensitive, bool overrideConstants) {
            StringComparer comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            m_constants = new Dictionary<string, int>(comparer);
            m_functions = new Dictionary<string, FunctionInfo>(comparer);
            m_overrideConstants = overrideConstants;
        }

        public void AddConstant(string name, int value) {
            if (!m_overrideConstants && m_constants.ContainsKey(name))
                throw new ArgumentException("Constant already defined '" + name + "'");
            m_constants[name] = value;
        }

        /// <summary>
        /// Returns 0 and sets value when the constant exists, -1 when it does not.
        /// </summary>
        public int GetConstant(string name, ref int value) {
            int val;
            if (!m_constants.TryGetValue(name, out val))
                return -1;
            value = val;
            return 0;
        }

        /// <summary>
        /// Registers (or replaces) a function. Its delegate takes int or string parameters and
        /// returns int.
        /// </summary>
        public FunctionInfo AddFunction(string name, MulticastDelegate function) {
            FunctionInfo info = new FunctionInfo(name, function);
            m_functions[name] = info;
            return info;
        }

        public FunctionInfo GetFunctionInfo(string name) {
            FunctionInfo info;
            m_functions.TryGetValue(name, out info);
            return info;
        }

        public void AddFunctionInfo(FunctionInfo info) {
            m_functions[info.Name] = info;
        }

        public void RemoveFunctionInfo(FunctionInfo info) {
            m_functions.Remove(info.Name);
        }

        /// <summary>
        /// boundName is passed as the first (string) parameter, defaults fill arguments left out
        /// of a call (null entry = required), and nameArgs keeps calls from being folded into a
        /// constant; see FunctionInfo.
        /// </summary>
        public void SetFunctionAttributes(string name, string boundName, object[] defaults, bool nameArgs) {
            FunctionInfo info = GetFunctionInfo(name);
            if (info == null)
                throw new ArgumentException("Unknown function '" + name + "'");
            info.BoundName = boundName;
            info.Defaults = defaults;
            info.NameArgs = nameArgs;
        }

        /// <summary>
        /// Builds a function of the variables. A syntax error throws.
        /// </summary>
        public Func<Dictionary<string, int>, int> Build(string expression) {
            return new Parser(this, expression).Parse().Func;
        }

        /// <summary>
        /// When the expression needs no variables or run-time functions, its value goes to value
        /// and null is returned; otherwise value is set to 0 and the function is returned. Text that
        /// does not parse sets value to int.MaxValue and returns null. Errors while folding (a divide
        /// by zero, an unknown function, a wrong argument count) throw.
        /// </summary>
        public Func<Dictionary<string, int>, int> BuildOrReturnConst(string expression, ref int value) {
            Node node;
            try {
                node = new Parser(this, expression).Parse();
            }
            catch (SyntaxException) {
                value = int.MaxValue;
                return null;
            }
            if (node.IsConst) {
                value = node.Value;
                return null;
            }
            value = 0;
            return node.Func;
        }

        private class SyntaxException : Exception
        {
            public SyntaxException(string msg) : base(msg) { }
        }

        private class Node
        {
            public bool IsConst;
            public int Value;
            public Func<Dictionary<string, int>, int> Func;

            public static Node Const(int value) {
                return new Node { IsConst = true, Value = value, Func = d => value };
            }
        }

        private class Parser
        {
            private CalculationEngine m_engine;
            private string m_text;
            private List<string> m_tokens = new List<string>();
            private int m_pos;

            private static readonly string[] s_ops2 = { "<<", ">>", "<=", ">=", "==", "!=" };
            private const string s_ops1 = "+-*/%&|^~!<>(),";

            public Parser(CalculationEngine engine, string text) {
                m_engine = engine;
                m_text = text;
            }

            public Node Parse() {
                Tokenize();
                Node node = ParseBinary(0);
                if (m_pos < m_tokens.Count)
                    throw Error("unexpected '" + m_tokens[m_pos] + "'");
                return node;
            }

            private Exception Error(string msg) {
                return new SyntaxException("Syntax error in expression '" + m_text + "': " + msg);
            }

            private static bool IsWordChar(char c) {
                return char.IsLetterOrDigit(c) || (c == '_');
            }

            private void Tokenize() {
                int i = 0;
                while (i < m_text.Length) {
                    char c = m_text[i];
                    if (char.IsWhiteSpace(c)) {
                        i++;
                    }
                    else if (IsWordChar(c)) {
                        int start = i;
                        while ((i < m_text.Length) && IsWordChar(m_text[i]))
                            i++;
                        m_tokens.Add(m_text.Substring(start, i - start));
                    }
                    else if ((i + 1 < m_text.Length) && (Array.IndexOf(s_ops2, m_text.Substring(i, 2)) >= 0)) {
                        m_tokens.Add(m_text.Substring(i, 2));
                        i += 2;
                    }
                    else if (s_ops1.IndexOf(c) >= 0) {
                        m_tokens.Add(c.ToString());
                        i++;
                    }
                    else {
                        throw Error("unexpected character '" + c + "'");
                    }
                }
            }

            private string Peek() {
                return (m_pos < m_tokens.Count) ? m_tokens[m_pos] : null;
            }

            private string Next() {
                if (m_pos >= m_tokens.Count)
                    throw Error("unexpected end");
                return m_tokens[m_pos++];
            }

            private void Expect(string tok) {
                string t = Next();
                if (t != tok)
                    throw Error("expected '" + tok + "' but found '" + t + "'");
            }

            // Binary operator levels, lowest precedence first.
            private static readonly string[][] s_levels = {
                new[] { "|" }, new[] { "^" }, new[] { "&" }, new[] { "==", "!=" },
                new[] { "<", "<=", ">", ">=" }, new[] { "<<", ">>" }, new[] { "+", "-" }, new[] { "*", "/", "%" } };

            private Node ParseBinary(int level) {
                if (level == s_levels.Length)
                    return ParseUnary();
                Node left = ParseBinary(level + 1);
                while ((Peek() != null) && (Array.IndexOf(s_levels[level], Peek()) >= 0)) {
                    string op = Next();
                    Node right = ParseBinary(level + 1);
                    left = Combine(left, right, BinaryOp(op));
                }
                return left;
            }

            private static Func<int, int, int> BinaryOp(string op) {
                switch (op) {
                case "|": return (a, b) => a | b;
                // Here ^ is bitwise exclusive or; in Jace, ^ is exponentiation.
                case "^": return (a, b) => a ^ b;
                case "&": return (a, b) => a & b;
                case "==": return (a, b) => (a == b) ? 1 : 0;
                case "!=": return (a, b) => (a != b) ? 1 : 0;
                case "<": return (a, b) => (a < b) ? 1 : 0;
                case "<=": return (a, b) => (a <= b) ? 1 : 0;
                case ">": return (a, b) => (a > b) ? 1 : 0;
                case ">=": return (a, b) => (a >= b) ? 1 : 0;
                case "<<": return (a, b) => a << b;
                case ">>": return (a, b) => a >> b;
                case "+": return (a, b) => a + b;
                case "-": return (a, b) => a - b;
                case "*": return (a, b) => a * b;
                case "/": return (a, b) => a / b;
                default: return (a, b) => a % b;
                }
            }

            private static Node Combine(Node left, Node right, Func<int, int, int> op) {
                if (left.IsConst && right.IsConst)
                    return Node.Const(op(left.Value, right.Value));
                Func<Dictionary<string, int>, int> fl = left.Func, fr = right.Func;
                return new Node { Func = d => op(fl(d), fr(d)) };
            }

            private Node ParseUnary() {
                string t = Peek();
                if ((t == "-") || (t == "~") || (t == "!")) {
                    Next();
                    Node operand = ParseUnary();
                    Func<int, int> op;
                    if (t == "-")
                        op = a => -a;
                    else if (t == "~")
                        op = a => ~a;
                    else
                        op = a => (a == 0) ? 1 : 0;
                    if (operand.IsConst)
                        return Node.Const(op(operand.Value));
                    Func<Dictionary<string, int>, int> f = operand.Func;
                    return new Node { Func = d => op(f(d)) };
                }
                return ParsePrimary();
            }

            private Node ParsePrimary() {
                string t = Next();
                if (t == "(") {
                    Node node = ParseBinary(0);
                    Expect(")");
                    return node;
                }
                if (!IsWordChar(t[0]))
                    throw Error("unexpected '" + t + "'");
                if (Peek() == "(")
                    return ParseCall(t);

                int val;
                if (TryParseNumber(t, out val))
                    return Node.Const(val);
                if (char.IsDigit(t[0]))
                    throw Error("invalid number '" + t + "'");
                if (m_engine.m_constants.TryGetValue(t, out val))
                    return Node.Const(val);

                string name = t;
                return new Node { Func = d => {
                    int v;
                    if ((d == null) || !d.TryGetValue(name, out v))
                        throw new ArgumentException("Undefined variable '" + name + "'");
                    return v;
                } };
            }

            /// <summary>
            /// Only integers are read here, whereas Jace reads decimal fractions such as 1.5 as
            /// doubles.
            /// </summary>
            private bool TryParseNumber(string w, out int val) {
                val = 0;
                string digits = w;
                int radix = 10;
                if ((w.Length > 2) && (w[0] == '0') && ((w[1] == 'x') || (w[1] == 'X'))) {
                    digits = w.Substring(2);
                    radix = 16;
                }
                else if ((w.Length > 1) && ((w[w.Length - 1] == 'h') || (w[w.Length - 1] == 'H'))) {
                    digits = w.Substring(0, w.Length - 1);
                    radix = 16;
                }
                else if (m_engine.HexRadix) {
                    radix = 16;
                }

                ulong acc = 0;
                foreach (char c in digits) {
                    int dig;
                    if ((c >= '0') && (c <= '9'))
                        dig = c - '0';
                    else if ((c >= 'a') && (c <= 'f'))
                        dig = c - 'a' + 10;
                    else if ((c >= 'A') && (c <= 'F'))
                        dig = c - 'A' + 10;
                    else
                        return false;
                    if (dig >= radix)
                        return false;
                    acc = acc * (ulong)radix + (ulong)dig;
                    // Hex may give any 32-bit pattern; decimal must fit an int.
                    if (acc > ((radix == 16) ? uint.MaxValue : int.MaxValue))
                        throw Error("number out of range '" + w + "'");
                }
                val = unchecked((int)(uint)acc);
                return true;
            }

            private Node ParseCall(string name) {
                FunctionInfo info = m_engine.GetFunctionInfo(name);
                if (info == null)
                    throw new ArgumentException("Unknown function '" + name + "'");
                Type[] types = info.ParamTypes;
                object[] fixedArgs = new object[types.Length];
                Node[] exprArgs = new Node[types.Length];
                bool canFold = !info.NameArgs;

                int p = 0;
                if (info.BoundName != null) {
                    fixedArgs[p++] = info.BoundName;
                    canFold = false;
                }
                Expect("(");
                if (Peek() != ")") {
                    while (true) {
                        if (p >= types.Length)
                            throw new ArgumentException("Too many arguments for function '" + name + "'");
                        if (types[p] == typeof(string)) {
                            string argName = Next();
                            if (!IsWordChar(argName[0]))
                                throw Error("expected a name for argument " + (p + 1) + " of '" + name + "'");
                            fixedArgs[p] = argName;
                            canFold = false;
                        }
                        else {
                            exprArgs[p] = ParseBinary(0);
                            canFold &= exprArgs[p].IsConst;
                        }
                        p++;
                        if (Peek() != ",")
                            break;
                        Next();
                    }
                }
                Expect(")");
                for (; p < types.Length; p++) {
                    if ((info.Defaults == null) || (p >= info.Defaults.Length) || (info.Defaults[p] == null))
                        throw new ArgumentException("Missing argument " + (p + 1) + " for function '" + name + "'");
                    fixedArgs[p] = info.Defaults[p];
                }

                Delegate function = info.Function;
                Func<Dictionary<string, int>, int> call = d => {
                    object[] args = (object[])fixedArgs.Clone();
                    for (int i = 0; i < args.Length; i++) {
                        if (exprArgs[i] != null)
                            args[i] = exprArgs[i].Func(d);
                    }
                    try {
                        return (int)function.DynamicInvoke(args);
                    }
                    catch (TargetInvocationException ex) {
                        // the caller sees the function's own exception and message
                        ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        throw;
                    }
                };
                if (canFold)
                    return Node.Const(call(null));
                return new Node { Func = call };
            }
        }
    }
}
