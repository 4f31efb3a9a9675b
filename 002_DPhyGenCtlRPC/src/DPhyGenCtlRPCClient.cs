using System;
using System.Runtime.InteropServices;
using BelriTia;

namespace DPhyGenCtlRPC {
	/// <summary>
	/// Client of a running DPhyGenCtl: RPCClient carries the calls over TCP, RPCScript packs the
	/// typed commands. Every call returns the server's return code (less than 0 = error) and the
	/// server's error and status messages.
	/// </summary>
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public class DPhyGenCtlRPCClient : RPCClient, IDPhyGenCtlRPCClientInterface
	{
		private RPCScript m_script;

		public DPhyGenCtlRPCClient()
		{
			// The base class's RPCCommand is handed to RPCScript once here, and every call below
			// uses this same m_script.
			m_script = new RPCScript(RPCCommand);
		}

		public int RPCCmd(int cmdCode, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, ref errMsg, ref statusMsg);
		}

		public int RPCCmdI(int cmdCode, int arg1, ref string errMsg, ref string statusMsg)
		{
			// Each fixed-type wrapper picks its RPCScript overload at compile time from its
			// declared argument types.
			return m_script.RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
		}

		public int RPCCmdF(int cmdCode, float arg1, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
		}

		public int RPCCmdS(int cmdCode, string arg1, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
		}

		public int RPCCmdII(int cmdCode, int arg1, int arg2, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIF(int cmdCode, int arg1, float arg2, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIS(int cmdCode, int arg1, string arg2, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIII(int cmdCode, int arg1, int arg2, int arg3, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIIS(int cmdCode, int arg1, int arg2, string arg3, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
		}

		public int RPCCmdSIS(int cmdCode, string arg1, int arg2, string arg3, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIIBA(int cmdCode, int arg1, int arg2, byte[] arg3, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIIII(int cmdCode, int arg1, int arg2, int arg3, int arg4, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
		}

		public int RPCCmdIISS(int cmdCode, int arg1, int arg2, string arg3, string arg4, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
		}

		public int RPCCmdSISI(int cmdCode, string arg1, int arg2, string arg3, int arg4, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
		}

		public int RPCQueryIRetS(int cmdCode, int arg1, ref string respVal, ref string errMsg, ref string statusMsg)
		{
			// Queries call this class's generic RPCQuery rather than m_script, so the reply is
			// unpacked into respVal; here T1 is int and T2 is string.
			return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
		}

		public int RPCQuerySRetS(int cmdCode, string arg1, ref string respVal, ref string errMsg, ref string statusMsg)
		{
			return RPCQuery(cmdCode, arg1, ref respVal, ref errMsg, ref statusMsg);
		}

		public int RPCQueryRetBA(int cmdCode, ref byte[] respVal, ref string errMsg, ref string statusMsg)
		{
			// With no argument, this resolves to RPCQuery<T1> with T1 = byte[]; the IA variant
			// below does the same with int[].
			return RPCQuery(cmdCode, ref respVal, ref errMsg, ref statusMsg);
		}

		public int RPCQueryRetIA(int cmdCode, ref int[] respVal, ref string errMsg, ref string statusMsg)
		{
			return RPCQuery(cmdCode, ref respVal, ref errMsg, ref statusMsg);
		}

		public int RPCCmd<T1>(int cmdCode, T1 arg1, ref string errMsg, ref string statusMsg)
		{
			// T1 is fixed when this method is compiled, so the RPCScript overload called is one
			// that accepts any T1, not one chosen from the runtime type of arg1.
			return m_script.RPCCmd(cmdCode, arg1, ref errMsg, ref statusMsg);
		}

		public int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, ref errMsg, ref statusMsg);
		}

		public int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, ref errMsg, ref statusMsg);
		}

		public int RPCCmd<T1, T2, T3, T4>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, T4 arg4, ref string errMsg, ref string statusMsg)
		{
			return m_script.RPCCmd(cmdCode, arg1, arg2, arg3, arg4, ref errMsg, ref statusMsg);
		}

		// RPCScript's queries hand back the value still marshalled into a byte[]; it is unpacked
		// here. A reply without a value (e.g. after an error) leaves respVal as it was.
		public int RPCQuery<T1>(int cmdCode, ref T1 respVal, ref string errMsg, ref string statusMsg)
		{
			byte[] val = null;
			// T1 is given explicitly because no argument passed to RPCScript has type T1, so it
			// cannot be inferred.
			int retVal = m_script.RPCQuery<T1>(cmdCode, ref val, ref errMsg, ref statusMsg);
			UnpackValue(val, ref respVal);
			return retVal;
		}

		public int RPCQuery<T1, T2>(int cmdCode, T1 arg1, ref T2 respVal, ref string errMsg, ref string statusMsg)
		{
			byte[] val = null;
			// Here the type argument is inferred from arg1; T2 is not passed to RPCScript and only
			// shapes the unpacking.
			int retVal = m_script.RPCQuery(cmdCode, arg1, ref val, ref errMsg, ref statusMsg);
			UnpackValue(val, ref respVal);
			return retVal;
		}

		public int RPCQuery<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, ref T3 respVal, ref string errMsg, ref string statusMsg)
		{
			byte[] val = null;
			int retVal = m_script.RPCQuery(cmdCode, arg1, arg2, ref val, ref errMsg, ref statusMsg);
			UnpackValue(val, ref respVal);
			return retVal;
		}

		private static void UnpackValue<T>(byte[] val, ref T respVal)
		{
			// ParseArgs receives respVal by ref and fills it from the bytes; for the RetS, RetBA
			// and RetIA wrappers, T is string, byte[] and int[].
			if (val != null)
				MyMarshal.ParseArgs(val, ref respVal);
		}

		public int MIPICmd(int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
			int arg1, int arg2, int arg3, string fn, byte[] data, ref string errMsg, ref string statusMsg)
		{
			// All arguments, including fn and data, are forwarded unchanged; AddMIPICmd below
			// takes the same list after a leading cmdName.
			return m_script.MIPICmd(cmdCode, DCSCmdCode, BTA, DTMode, VC, arg1, arg2, arg3, fn, data, ref errMsg, ref statusMsg);
		}

		public int AddMIPICmd(string cmdName, int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
			int arg1, int arg2, int arg3, string fn, byte[] data, ref string errMsg, ref string statusMsg)
		{
			return m_script.AddMIPICmd(cmdName, cmdCode, DCSCmdCode, BTA, DTMode, VC, arg1, arg2, arg3, fn, data, ref errMsg, ref statusMsg);
		}

		public int ImpairedMIPICmd(int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
			int arg1, int arg2, int arg3, int customPHCRC, int customCRC, int errByteOff, int errByteMask,
			string fn, byte[] data, ref string errMsg, ref string statusMsg)
		{
			// Takes the same argument list as MIPICmd plus four impairment values: customPHCRC,
			// customCRC, errByteOff and errByteMask, forwarded in that order.
			return m_script.ImpairedMIPICmd(cmdCode, DCSCmdCode, BTA, DTMode, VC, arg1, arg2, arg3,
				customPHCRC, customCRC, errByteOff, errByteMask, fn, data, ref errMsg, ref statusMsg);
		}

		public int AddImpairedMIPICmd(string cmdName, int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
			int arg1, int arg2, int arg3, int customECC, int customCRC, int errByteOff, int errByteMask,
			string fn, byte[] data, ref string errMsg, ref string statusMsg)
		{
			// The first impairment value is named customECC here and customPHCRC in
			// ImpairedMIPICmd; both go to the same position in their RPCScript call.
			return m_script.AddImpairedMIPICmd(cmdName, cmdCode, DCSCmdCode, BTA, DTMode, VC, arg1, arg2, arg3,
				customECC, customCRC, errByteOff, errByteMask, fn, data, ref errMsg, ref statusMsg);
		}
	}
}
