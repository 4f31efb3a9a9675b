/*
 * Compiles caller-supplied C# expression text at run time into an in-memory class and runs it.
 * StartCompile begins the source of a class with a static int array m_v, and each AddMethod
 * appends a static method that returns its expressions' values as ints. EndCompile closes and
 * compiles the source, creates an instance, binds delegates to the methods and fetches m_v. After
 * that, SetVar writes values the expressions can read, and CallMethod runs a method by index or
 * name. ExprCompilerDomain pairs an AppDomain with an ExprCompiler, and its Dispose unloads the
 * domain.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;
using System.Runtime.Remoting;
using CyUSB;
using BelriTia;

// The following class implements a run-time expression evaluator that can be configured to reference 
// application-defined variables.  The generated ExprEvaler class holds the "m_v" variable array as a
// static field, so that it can be shared with the application.

public class ExprCompiler : MarshalByRefObject
{
    /// <summary>
    /// Length of the generated m_v array and the limit for NewVarInx.
    /// </summary>
    public const int MAX_VAR_INX = 1000;

    // Following objects used only while compiling.
    public CSharpCodeProvider m_codeProvider = null;
    public CompilerParameters m_compilerParameters = null;
    public StringBuilder m_codeSB = null;
    /// <summary>
    /// Number of lines appended to m_codeSB so far; AddMethod uses it to predict compiler line
    /// numbers.
    /// </summary>
    public int m_codeSBLineCnt = 0;

    // Following objects used only after compilation.
    public object m_codeObject = null;
    public MethodInfo[] m_methods = null;
    public Func<int[]>[] m_funcs = null;
    public int[] m_v = null;

    // Following objects used both compiling & also when running while 
    // an expression is being processed.
    public int m_vInx = 0;
    public int m_methodCnt = 0;
    // This is true once StartCompile() is called.
    public bool m_compiling = false;
    // After a compiler error, this line index specifies the line at which the 
    // error was reported.
    public int m_errLineInx = 0;
    public string m_errMsg = "";

    // Constructor
    public ExprCompiler()
    {
        m_codeProvider = new CSharpCodeProvider();
        m_compilerParameters = new CompilerParameters();
        m_compilerParameters.ReferencedAssemblies.Add("system.dll");
        m_compilerParameters.CompilerOptions = "/t:library";
        m_compilerParameters.GenerateInMemory = true;
        m_compilerParameters.GenerateExecutable = true;
        m_methodCnt = 0;
        m_vInx = 0;
        m_methods = new MethodInfo[0];
    }

    public int RErr(int rc, string errMsg)
    {
        m_errMsg = errMsg;
        return rc;
    }

    public int StartCompile()
    {
        m_compiling = true;
        m_methodCnt = 0;
        m_methods = new MethodInfo[0];
        m_v = null;

        // Assemble code string.
        string s = "";
        m_codeSB = new StringBuilder(s, 1048576);
        m_codeSB.AppendLine("using System;");
        m_codeSB.AppendLine("namespace ExprEvaler {");
        m_codeSB.AppendLine("public class ExprEvaler {");
        m_codeSB.AppendLine("public static int[] m_v = new int[" + MAX_VAR_INX.ToString() + "];");        
        // Counts the four header lines just appended, keeping the count in step with m_codeSB.
        m_codeSBLineCnt = 4;

        return 0;
    }

    public int EndCompile()
    {
        if (!m_compiling)
        {
            return RErr(-1, "Internal error: EndCompile called without StartCompile");
        }

        // Append ending half of code string.
        m_codeSB.AppendLine("} // end class ExprEvaler");
        m_codeSB.AppendLine("} // end namespace ExprEvaler");
        string code = m_codeSB.ToString();

        // Compile evaler into this AppDomain.
        CompilerResults cr = m_codeProvider.CompileAssemblyFromSource(m_compilerParameters, code);
        if (cr.Errors.Count > 0)
        {
            // Only the first compiler error is reported. Its 1-based line can be compared with the
            // firstExprLineInx values from AddMethod to find the failing expression.
            m_errLineInx = cr.Errors[0].Line;
            return RErr(-1, "Error: can't evaluate expression. " + cr.Errors[0].ErrorText);
        }

        // Create object of the compiled class
        m_codeObject = cr.CompiledAssembly.CreateInstance("ExprEvaler.ExprEvaler");
        Type classType = m_codeObject.GetType();

        // Get methodinfo for all defined methods and save in array.
        m_methods = classType.GetMethods();
        m_funcs = new Func<int[]>[m_methods.Length];
        // Delegates are created only for the first m_methodCnt entries returned by GetMethods.
        // Each generated method is static, takes no parameters and returns int[], matching
        // Func<int[]>.
        for (int i = 0; i < m_methodCnt; i++)
        {
            m_funcs[i] = (Func<int[]>)Delegate.CreateDelegate(typeof(Func<int[]>), m_methods[i]);
        }

        // Get reference to variable array.
        FieldInfo fo = classType.GetField("m_v");
        // m_v now refers to the compiled class's static array, so values written by SetVar are
        // seen by the expressions.
        m_v = (int[])fo.GetValue(m_codeObject);

        return 0;
    }

    public int NewVarInx()
    {
        // Indexes run from 0 to 999. m_vInx is zeroed only in the constructor, so indexes keep
        // increasing across StartCompile calls.
        if (m_vInx == MAX_VAR_INX)
        {
            return RErr(-1, "Error: ExprCompiler: maximum variable count reached.");
        }

        return m_vInx++;
    }

    public void SetVar(int varInx, int val)
    {
        // Any exception is swallowed and the write is dropped, for example a write before
        // EndCompile or to an index outside the array.
        try
        {
            m_v[varInx] = val;
        }
        catch
        {
        }
    }

    public int AddMethod(string methodName, ref int firstExprLineInx, params string[] expressions)
    {
        firstExprLineInx = m_codeSBLineCnt + 4;

        m_codeSB.AppendLine("public static int[] " + methodName + "() \n{");
        m_codeSB.AppendLine("  int[] rvals = new int[" + expressions.Length.ToString() + "];");
        for (int i = 0; i < expressions.Length; i++)
        {
            // Each expression is wrapped in Convert.ToInt32, so any convertible result is stored
            // as an int.
            m_codeSB.AppendLine("  rvals[" + i.ToString() + "] = Convert.ToInt32(" + expressions[i] + ");");
        }
        m_codeSB.AppendLine("  return (rvals);\n}");
        m_codeSBLineCnt += (5 + expressions.Length);
        return m_methodCnt++;
    }

    public int CallMethod(int methodInx, ref object retVal)
    {
        if (methodInx > m_methodCnt || methodInx > m_methods.Length)
        {
            return RErr(-1, "Error: CallMethod: invalid method index " + methodInx.ToString());
        }
        try
        {
            // retVal receives the int[] of results. A runtime exception becomes an error message
            // cut at the first " at ", which drops the stack trace part.
            retVal = m_funcs[methodInx]();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
            string s = ex.ToString();
            int inx = s.IndexOf(" at ");
            if (inx >= 0)
            {
                return RErr(-1, s.SafeBeginString(inx));
            }
            return RErr(-1, "Error: CallMethod: method call to evaluate expression failed");
        }
        return 0;
    }

    public int CallMethod(string methodName, ref object retVal)
    {
        int inx;
        // Searches all methods returned by GetMethods and calls the one at the first position with
        // a matching name.
        for (inx = 0; inx < m_methods.Length; inx++)
        {
            if (m_methods[inx].Name == methodName)
            {
                break;
            }
        }
        if (inx == m_methods.Length)
        {
            return RErr(-1, "Error: CallMethod: unknown method name: " + methodName);
        }
        return CallMethod(inx, ref retVal);
    }
}   // end class ExprCompiler

// The following class manages instances of ExprCompiler classes, each of which 
// instantiate in their own AppDomain.

public class ExprCompilerDomain
{
    public AppDomain m_domain = null;
    public ExprCompiler m_ec = null;

    // Constructor
    public ExprCompilerDomain()
    { }   

    public void Dispose()
    {
        // The compiler reference is dropped before the domain is unloaded. An unload failure is
        // only written to the console, and m_domain is cleared either way.
        m_ec = null;
        if (m_domain != null)
        {
            try
            {
                AppDomain.Unload(m_domain);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
        m_domain = null;
    }

    #region Experimental crap
    public void TestExprCompiler()
    {
        // Builds an expression over var1 and var2 with the Jace library, calls it ten million
        // times while changing var1, and shows the elapsed seconds in a message box.
        DateTime st = DateTime.Now;

        OrderedDictionary od = new OrderedDictionary();
        od.Add("i", 1);
        od.Add("j", 2);

        TimeSpan sp;

        Dictionary<string, int> vars = new Dictionary<string, int>();
        vars.Add("var1", 0);
        vars.Add("var2", 0);
        Jace.CalculationEngine ce = new Jace.CalculationEngine();
        Func<Dictionary<string, int>, int> fence = null;
        try
        {
            fence = ce.Build("(var1+var2) & 0fh");
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.ToString());
        }

        int num = 10000000;
        st = DateTime.Now;
        int[] result = new int[num];
        for (int i = 0; i < num; i++)
        {
            result[i] = fence.Invoke(vars);
            vars["var1"] = i;
        }
        sp = (DateTime.Now - st);
        MsgBox.OK(string.Format("Elapsed time = {0:F2} sec", sp.TotalMilliseconds / 1000.0));
    }

    public class TestExpr
    {
        public static int RetVal()
        {
            return 10;
        }
    }

    #endregion Experimental crap

    private delegate int ExprFunc();
}
