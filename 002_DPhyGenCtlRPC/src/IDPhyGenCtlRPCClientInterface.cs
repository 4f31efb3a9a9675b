/*
 * Declares the COM-visible contract a client uses to reach a host and port and send numbered
 * commands, each returning an int status and handing back error and status text through the two
 * trailing ref strings. Commands come in fixed-signature variants whose name suffix spells the
 * argument types, generic variants, queries that also return a value through a ref parameter, and
 * MIPI command builders with or without deliberate impairments.
 */
using System;
using System.Runtime.Remoting;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace DPhyGenCtlRPC {
	/// <summary>
	/// The fixed GUID is the interface's COM identity, so COM clients already bound to it stop
	/// matching if it changes.
	/// </summary>
	[Guid("28497F60-C3A9-4f98-9350-0F9A0991234A")]
	[ComVisible(true)]
	public interface IDPhyGenCtlRPCClientInterface {
		int Connect(string hostName, int port);
		void Disconnect();
		int RPCCmd(int cmdCode, ref string errMsg, ref string statusMsg);
		int RPCCmdI(int cmdCode, int arg1, ref string errMsg, ref string statusMsg);
		int RPCCmdF(int cmdCode, float arg1, ref string errMsg, ref string statusMsg);
		int RPCCmdS(int cmdCode, string arg1, ref string errMsg, ref string statusMsg);
		int RPCCmdII(int cmdCode, int arg1, int arg2, ref string errMsg, ref string statusMsg);
		int RPCCmdIF(int cmdCode, int arg1, float arg2, ref string errMsg, ref string statusMsg);
		int RPCCmdIS(int cmdCode, int arg1, string arg2, ref string errMsg, ref string statusMsg);
		int RPCCmdIII(int cmdCode, int arg1, int arg2, int arg3, ref string errMsg, ref string statusMsg);
		int RPCCmdIIS(int cmdCode, int arg1, int arg2, string arg3, ref string errMsg, ref string statusMsg);
		int RPCCmdSIS(int cmdCode, string arg1, int arg2, string arg3, ref string errMsg, ref string statusMsg);
		/// <summary>
		/// BA stands for a byte array argument, here following two ints.
		/// </summary>
		int RPCCmdIIBA(int cmdCode, int arg1, int arg2, byte[] arg3, ref string errMsg, ref string statusMsg);
		int RPCCmdIIII(int cmdCode, int arg1, int arg2, int arg3, int arg4, ref string errMsg, ref string statusMsg);
		int RPCCmdIISS(int cmdCode, int arg1, int arg2, string arg3, string arg4, ref string errMsg, ref string statusMsg);
		int RPCCmdSISI(int cmdCode, string arg1, int arg2, string arg3, int arg4, ref string errMsg, ref string statusMsg);

		/// <summary>
		/// Queries put their result in respVal, and the suffix after Ret names its type: S for
		/// string, BA for byte array, IA for int array.
		/// </summary>
		int RPCQueryIRetS(int cmdCode, int arg1, ref string respVal, ref string errMsg, ref string statusMsg);
		int RPCQuerySRetS(int cmdCode, string arg1, ref string respVal, ref string errMsg, ref string statusMsg);
		int RPCQueryRetBA(int cmdCode, ref Byte[] respVal, ref string errMsg, ref string statusMsg);
		int RPCQueryRetIA(int cmdCode, ref int[] respVal, ref string errMsg, ref string statusMsg);

		// fancy generic methods
		int RPCCmd<T1>(int cmdCode, T1 arg1, ref string errMsg, ref string statusMsg);
		/// <summary>
		/// Generic overloads cover the same one to four argument shapes without a fixed type per
		/// position, but COM cannot call generic methods, so only .NET callers can use them.
		/// </summary>
		int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2, ref string errMsg, ref string statusMsg);
		int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, ref string errMsg, ref string statusMsg);
		int RPCCmd<T1, T2, T3, T4>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, T4 arg4, ref string errMsg, ref string statusMsg);
		/// <summary>
		/// In the generic queries the last type parameter is the response type, and any before it
		/// are argument types.
		/// </summary>
		int RPCQuery<T1>(int cmdCode, ref T1 respVal, ref string errMsg, ref string statusMsg);
		int RPCQuery<T1, T2>(int cmdCode, T1 arg1, ref T2 respVal, ref string errMsg, ref string statusMsg);
		int RPCQuery<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, ref T3 respVal, ref string errMsg, ref string statusMsg);

		/// <summary>
		/// Takes a file name and a byte array as payload inputs next to three plain integer
		/// arguments.
		/// </summary>
		int MIPICmd(
			int cmdCode, 
			int DCSCmdCode, bool BTA, int DTMode, int VC, 
			int arg1, int arg2, int arg3, 
			string fn, Byte[] data,
			ref string errMsg, ref string statusMsg);

		/// <summary>
		/// Same parameters as MIPICmd, preceded by a name for the command.
		/// </summary>
		int AddMIPICmd(string cmdName, 
			int cmdCode, 
			int DCSCmdCode, bool BTA, int DTMode, int VC, 
			int arg1, int arg2, int arg3,
			string fn, Byte[] data, 
			ref string errMsg, ref string statusMsg );

		/// <summary>
		/// Adds four integers to the MIPICmd parameters: custom header and CRC values plus an error
		/// byte offset and mask.
		/// </summary>
		int ImpairedMIPICmd(
			int cmdCode,
			int DCSCmdCode, bool BTA, int DTMode, int VC, 
			int arg1, int arg2, int arg3, 
			int customPHCRC, int customCRC, int errByteOff, int errByteMask,
			string fn, Byte[] data, 
			ref string errMsg, ref string statusMsg );

		int AddImpairedMIPICmd(string cmdName, 
			int cmdCode, 
			int DCSCmdCode, bool BTA, int DTMode, int VC, 
			int arg1, int arg2, int arg3, 
			int customECC, int customCRC, int errByteOff, int errByteMask,
			string fn, Byte[] data, 
			ref string errMsg, ref string statusMsg );
	}

}
