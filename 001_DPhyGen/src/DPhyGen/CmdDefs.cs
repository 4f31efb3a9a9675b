/*
 * Builds the static catalogue of command definitions offered for the CSI and DSI standards and for
 * DCS commands, and answers lookups into it. The static constructor fills five lists once, in a
 * fixed order, before any member of the class is used. PHY, miscellaneous and custom entries go
 * into both the CSI and DSI lists through AddCSIDSICmdDef, while packet entries go into only one
 * list. The FindCmdDef overloads, FindNonPktCmdCmdDef and the DCS finders walk a list from the
 * front and return a new object constructed from the first match, so the order of additions
 * decides which entry wins when codes repeat. ParentGroupName turns the GROUP_ numbers stored in
 * each entry into display text, and the two Is... helpers classify commands by DCS code or by
 * definition name.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DPhyGen
{
/// <summary>
/// Static-only registry: the private constructor blocks instances, and every list and lookup is
/// reached through the type itself. The lists are public and mutable, so any code that adds or
/// removes entries changes what every later lookup returns.
/// </summary>
public class CmdDefs
{
	/// <summary>
	/// Group numbers stored in each definition's parentGroup and turned into text by
	/// ParentGroupName. The CSI packet groups are numbered 2 to 11, the DSI groups 30 to 37 and the
	/// DCS groups 60 and 61. GROUP_PHY, GROUP_MISC and GROUP_CUSTOM are used in both lists, and
	/// GROUP_CUSTOM is also used by the custom DCS entry.
	/// </summary>
	public const int GROUP_PHY = 1;
	public const int GROUP_CSI_FRAME = 2;
	public const int GROUP_CSI_GENERIC = 3;
	public const int GROUP_MISC =4;
	public const int GROUP_CSI_NONVIDEO =5;
	public const int GROUP_CSI_VIDEO_RGB =6;
	public const int GROUP_CSI_VIDEO_YUV =7;
	public const int GROUP_CSI_VIDEO_USER =8;
	public const int GROUP_CSI_VIDEO_RAW =9;
	public const int GROUP_CSI_VIDEO_COMPRESSED =10;
	public const int GROUP_CUSTOM =11;
	public const int GROUP_DSI_FRAME =30;
	public const int GROUP_DSI_NONVIDEO =32;
	public const int GROUP_DSI_VIDEO_RGB =33;
	public const int GROUP_DSI_VIDEO_YCBCR =34;
	public const int GROUP_DSI_DCS =35;
	public const int GROUP_DSI_VIDEO_COMPRESSED =37;
	public const int GROUP_DCS_WRITE =60;
	public const int GROUP_DCS_READ =61;

	/// <summary>
	/// CSI definitions, searched when a lookup is given standard 1. Entries added through
	/// AddCSIDSICmdDef are the very objects that the static constructor builds.
	/// </summary>
	public static List<CmdDef> m_CSICmdDefList = new List<CmdDef>();
	/// <summary>
	/// DSI definitions, searched when a lookup is given standard 0, and the only list that
	/// FindNonPktCmdCmdDef searches. Entries that are shared with CSI are held here as separate
	/// objects, built with the CmdDef(CmdDef) constructor.
	/// </summary>
	public static List<CmdDef> m_DSICmdDefList = new List<CmdDef>();

	/// <summary>
	/// The three DCS lists are searched in short-write, long-write, read order by the combined
	/// FindDCSCmdDef overloads. An entry's list, not its parentGroup, decides which single-list
	/// finder can reach it.
	/// </summary>
	public static List<DCSCmdDef> m_DCSShortWriteCmdDefList = new List<DCSCmdDef>();
	public static List<DCSCmdDef> m_DCSLongWriteCmdDefList = new List<DCSCmdDef>();
	public static List<DCSCmdDef> m_DCSReadCmdDefList = new List<DCSCmdDef>();

	/// <summary>
	/// Private, so CmdDefs is never instantiated; all state lives in the static lists.
	/// </summary>
	private CmdDefs()
	{
	}

	//********************************************************
	// STATIC
	//********************************************************
	static CmdDefs()
	{
		// The field initializers have already created empty lists before this body runs, so these
		// calls leave the CSI and DSI lists empty. The DCS lists are not cleared here.
		m_CSICmdDefList.Clear();
		m_DSICmdDefList.Clear();

		//================================================================
		// PHY COMMANDS
		//================================================================
		CmdDef cmdDef = new CmdDef( true );
		// Every PHY entry uses cmdCode 0xFE and is told apart only by nonPktCmd. A lookup by code
		// 0xFE therefore always returns the first such entry in the list, this Reset Trigger, and
		// FindNonPktCmdCmdDef is needed to reach any of the others.
		cmdDef.name = "Reset Trigger";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 4;
		cmdDef.parentGroup = GROUP_PHY;
		// Puts this object into the CSI list and a separately constructed CmdDef into the DSI
		// list, so that FindNonPktCmdCmdDef can find it while searching the DSI list alone.
		AddCSIDSICmdDef( cmdDef );

		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Trigger 1";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 5;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Trigger 2";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 6;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Trigger 3";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 7;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Escape Command";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 8;
		// argCnt counts the argument slots. Here only slot 0 gets a label, so argNames[0] is the
		// only index written for this command.
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "CmdByte[7:0]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Send BTA";
		cmdDef.cmdCode = 0xFE;
		// Note the ordering of nonPktCmd values: they are not sequential in list order, and each
		// is unique among the 0xFE entries, so a nonPktCmd lookup has exactly one match.
		cmdDef.nonPktCmd = 2;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Wait For BTA";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 12;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "ULPS";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 10;
		// ULPS takes one argument, labelled as a lane mask in slot 0, unlike the argument-free
		// trigger commands above it.
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "LaneMask[4:0]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Skew Calibration";
		cmdDef.cmdCode = 0xFE;
		// Both calibration entries take a single argument labelled UI and differ only in name and
		// nonPktCmd (29 and 36).
		cmdDef.nonPktCmd = 29;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "UI";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Alternate Calibration";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 36;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "UI";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "TGR Data Sequence";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 25;
		// The TGR sequences take two slots: a loop count in slot 0 and a parameter list in slot 1.
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "LoopCnt";
		cmdDef.argNames[1] = "Params[]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "TGR Bit Sequence";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 26;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "LoopCnt";
		cmdDef.argNames[1] = "Params[]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "PRBS9 Sequence";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 22;
		// Five argument slots: four per-lane seeds in slots 0 to 3 and a word count in slot 4. The
		// PRBS11 and PRBS18 entries repeat this layout, and PRBS18 changes only the seed labels to
		// 18-bit ranges.
		cmdDef.argCnt = 5;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "L0_Seed[15:0]";
		cmdDef.argNames[1] = "L1_Seed[15:0]";
		cmdDef.argNames[2] = "L2_Seed[15:0]";
		cmdDef.argNames[3] = "L3_Seed[15:0]";
		cmdDef.argNames[4] = "WordCnt";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "PRBS11 Sequence";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 23;
		cmdDef.argCnt = 5;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "L0_Seed[15:0]";
		cmdDef.argNames[1] = "L1_Seed[15:0]";
		cmdDef.argNames[2] = "L2_Seed[15:0]";
		cmdDef.argNames[3] = "L3_Seed[15:0]";
		cmdDef.argNames[4] = "WordCnt";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "PRBS18 Sequence";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 24;
		cmdDef.argCnt = 5;
		cmdDef.parentGroup = GROUP_PHY;
		cmdDef.argNames[0] = "L0_Seed[17:0]";
		cmdDef.argNames[1] = "L1_Seed[17:0]";
		cmdDef.argNames[2] = "L2_Seed[17:0]";
		cmdDef.argNames[3] = "L3_Seed[17:0]";
		cmdDef.argNames[4] = "WordCnt";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Clock On";
		cmdDef.cmdCode = 0xFE;
		// Clock On and Clock Off take no arguments, so argCnt keeps whatever value the
		// CmdDef(true) constructor gives it.
		cmdDef.nonPktCmd = 13;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Clock Off";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 14;
		cmdDef.parentGroup = GROUP_PHY;
		AddCSIDSICmdDef( cmdDef );
		
		//================================================================
		// FRAME
		//================================================================
		cmdDef = new CmdDef();
		cmdDef.name = "Frame Start";
		// From here the packet entries are built with new CmdDef() and added to the CSI list only.
		// This code leaves argNames[0] unlabelled and puts the visible label in slot 1, while
		// argCnt counts both slots.
		cmdDef.cmdCode = 0x00;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "FrameNum[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Frame End";
		cmdDef.cmdCode = 0x01;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "FrameNum[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Line Start";
		cmdDef.cmdCode = 0x02;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "LineNum[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Line End";
		cmdDef.cmdCode = 0x03;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "LineNum[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		//================================================================
		// GENERIC
		//================================================================
		cmdDef = new CmdDef();
		// The eight generic short packets use consecutive codes 0x08 to 0x0F and the same single
		// labelled argument in slot 1.
		cmdDef.name = "Generic Short Pkt1";
		cmdDef.cmdCode = 0x08;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt2";
		cmdDef.cmdCode = 0x09;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt3";
		cmdDef.cmdCode = 0x0A;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt4";
		cmdDef.cmdCode = 0x0B;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt5";
		cmdDef.cmdCode = 0x0C;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt6";
		cmdDef.cmdCode = 0x0D;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt7";
		cmdDef.cmdCode = 0x0E;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short Pkt8";
		cmdDef.cmdCode = 0x0F;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_GENERIC;
		cmdDef.argNames[1] = "Value[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Null Packet";
		cmdDef.cmdCode = 0x10;
		cmdDef.argCnt = 2;
		// Although listed among the generic entries, Null and Blanking packets carry
		// GROUP_CSI_FRAME, so ParentGroupName reports them as "Frame Packets".
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "WordCount[15:0]";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Blanking Packet";
		cmdDef.cmdCode = 0x11;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CSI_FRAME;
		cmdDef.argNames[1] = "WordCount[15:0]";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Long Packet (Non-Image Data)";
		cmdDef.cmdCode = 0x12;
		// enableFn is set on every CSI long-data entry from here on. FindCmdDef(int, bool, int)
		// looks at enableFn only for codes 502 and 504, so for these CSI codes it has no effect on
		// lookups.
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_NONVIDEO;
		m_CSICmdDefList.Add( cmdDef );

		//================================================================
		// VIDEO (NON DSI)
		//================================================================
		cmdDef = new CmdDef();
		cmdDef.name = "Legacy YUV420 8-bit (Non-Interlaced)";
		cmdDef.cmdCode = 0x1A;
		cmdDef.enableFn = true;
		// Each video format entry takes three slots: slot 0 unlabelled, slot 1 a frame count and
		// slot 2 a video error.
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_YUV;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "YUV422 8-bit (Non-Interlaced)";
		cmdDef.cmdCode = 0x1E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_YUV;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "YUV422 10-bit (Non-Interlaced)";
		cmdDef.cmdCode = 0x1F;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_YUV;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "RGB444";
		cmdDef.cmdCode = 0x20;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "RGB555";
		cmdDef.cmdCode = 0x21;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "RGB565";
		cmdDef.cmdCode = 0x22;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "RGB666";
		cmdDef.cmdCode = 0x23;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "RGB888";
		cmdDef.cmdCode = 0x24;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw6";
		// Raw formats use codes 0x28 to 0x2F with the same three-slot layout as the RGB and YUV
		// entries.
		cmdDef.cmdCode = 0x28;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw7";
		cmdDef.cmdCode = 0x29;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw8";
		cmdDef.cmdCode = 0x2A;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw10";
		cmdDef.cmdCode = 0x2B;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw12";
		cmdDef.cmdCode = 0x2C;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw14";
		cmdDef.cmdCode = 0x2D;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Raw16";
		cmdDef.cmdCode = 0x2E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Raw20";
		cmdDef.cmdCode = 0x2F;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_RAW;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 10-8-10";
		// Compressed raw entries use codes 0xF4 to 0xF9, and their third slot is labelled User
		// DataType instead of Video Error.
		cmdDef.cmdCode = 0xF4;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 10-7-10";
		cmdDef.cmdCode = 0xF5;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 10-6-10";
		cmdDef.cmdCode = 0xF6;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 12-8-12";
		cmdDef.cmdCode = 0xF7;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 12-7-12";
		cmdDef.cmdCode = 0xF8;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Compressed Raw 12-6-12";
		cmdDef.cmdCode = 0xF9;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "User DataType";
		m_CSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 1";
		// The eight user types use codes 0x30 to 0x37 with a single unlabelled slot.
		cmdDef.cmdCode = 0x30;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 2";
		cmdDef.cmdCode = 0x31;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 3";
		cmdDef.cmdCode = 0x32;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 4";
		cmdDef.cmdCode = 0x33;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 5";
		cmdDef.cmdCode = 0x34;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 6";
		cmdDef.cmdCode = 0x35;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 7";
		cmdDef.cmdCode = 0x36;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "User 8-bit Type 8";
		cmdDef.cmdCode = 0x37;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CSI_VIDEO_USER;
		m_CSICmdDefList.Add( cmdDef );		
		
		//================================================================
		// FRAME
		//================================================================
		cmdDef = new CmdDef();
		cmdDef.name = "End of Transmission Pkt";
		// The DSI list starts here. Code 0x08 here does not clash with CSI Generic Short Pkt1,
		// because each lookup searches only the list chosen by standard. This entry carries
		// GROUP_PHY, so it is shown under "Phy Commands".
		cmdDef.cmdCode = 0x08;
		cmdDef.parentGroup = GROUP_PHY;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "VSync Start";
		// The sync and peripheral-control entries below set no argCnt and rely on the default from
		// the CmdDef() constructor.
		cmdDef.cmdCode = 0x01;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "VSync End";
		cmdDef.cmdCode = 0x11;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "HSync Start";
		cmdDef.cmdCode = 0x21;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "HSync End";
		cmdDef.cmdCode = 0x31;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		m_DSICmdDefList.Add( cmdDef );
		
		//================================================================
		// NON VIDEO COMMANDS
		//================================================================
		cmdDef = new CmdDef();
		cmdDef.name = "Color Mode Off";
		// Color Mode Off takes code 0x02, which Ack and Error Report reuses further down. Because
		// this entry is added first, FindCmdDef(0x02, 0) always returns Color Mode Off.
		cmdDef.cmdCode = 0x02;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Color Mode On";
		cmdDef.cmdCode = 0x12;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Shutdown Peripheral";
		cmdDef.cmdCode = 0x22;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Turn On Peripheral";
		cmdDef.cmdCode = 0x32;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Ack and Error Report";
		// Shares 0x02 with Color Mode Off and so can never be reached by code 0x02. It is reached
		// by name, or through FindCmdDef(505, 0), which maps 505 to this name.
		cmdDef.cmdCode = 0x02;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "ErrorBits[15:0]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Read Request";
		// The generic request, write and response entries take a parameter list in slot 1 with
		// slot 0 unlabelled.
		cmdDef.cmdCode = 0x04;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Params[]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short or Long Write";
		cmdDef.cmdCode = 0x03;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Params[]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Long Write (from file)";
		// The "(from file)" entries set enableFn and no argCnt. Their arguments are not described
		// by this table.
		cmdDef.cmdCode = 0x29;
		cmdDef.enableFn = true;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Generic Short or Long Read Response";
		// Also returned for the special codes 501, and for 502 when enableFn is false, through the
		// name mapping in FindCmdDef(int, int).
		cmdDef.cmdCode = 0x10;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Params[]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Generic Long Read Response (from file)";
		// Reached by code 0x1A, by name, or by FindCmdDef(502, true, 0).
		cmdDef.cmdCode = 0x1A;
		cmdDef.enableFn = true;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "DCS Read Request";
		// The DCS request and short write take the DCS command byte in slot 1. The byte's meaning
		// comes from the DCS lists built further down.
		cmdDef.cmdCode = 0x06;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_DCS;
		cmdDef.argNames[1] = "DCSCmd[7:0]";
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "DCS Short Write";
		cmdDef.cmdCode = 0x05;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_DCS;
		cmdDef.argNames[1] = "DCSCmd[7:0]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "DCS Long Write";
		cmdDef.cmdCode = 0x39;
		// DCS Long Write is the only DCS packet entry here that sets enableFn as well as an
		// argument slot.
		cmdDef.enableFn = true;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_DCS;
		cmdDef.argNames[1] = "DCSCmd[7:0]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "DCS Short or Long Read Response";
		// Returned for the special codes 503, and for 504 when enableFn is false.
		cmdDef.cmdCode = 0x20;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_DCS;
		cmdDef.argNames[1] = "Params[]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "DCS Long Read Response (from file)";
		// Uses code 0x1C, which Packed Pixel Stream (24-bit, YCbCr 422) reuses later. Because this
		// entry is added first, FindCmdDef(0x1C, 0) returns it, and the pixel-stream entry can
		// then only be found by name.
		cmdDef.cmdCode = 0x1C;
		cmdDef.enableFn = true;
		cmdDef.parentGroup = GROUP_DSI_DCS;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Set Max Return Pkt Size";
		cmdDef.cmdCode = 0x37;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Size[15:0]";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Scrambling Mode";
		cmdDef.cmdCode = 0x27;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Mode[15:0]";
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Compression Mode";
		cmdDef.cmdCode = 0x07;
		// Compression Mode takes two labelled data slots, 1 and 2, with slot 0 unlabelled, so
		// argCnt is 3.
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		cmdDef.argNames[1] = "Data0";
		cmdDef.argNames[2] = "Data1";
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Picture Parameter Set";
		cmdDef.cmdCode = 0x0A;
		cmdDef.enableFn = true;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Execute Queue";
		cmdDef.cmdCode = 0x16;
		cmdDef.parentGroup = GROUP_DSI_NONVIDEO;
		m_DSICmdDefList.Add( cmdDef );
		
		//================================================================
		// VIDEO MODES (NON-CSI2)
		//================================================================
		cmdDef = new CmdDef();
		cmdDef.name = "Null Packet";
		// Same name as the CSI Null Packet but a different code. A name lookup stays correct
		// because it searches only the list chosen by standard.
		cmdDef.cmdCode = 0x09;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		cmdDef.argNames[1] = "WordCount[15:0]";
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Blanking Packet";
		cmdDef.cmdCode = 0x19;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_DSI_FRAME;
		cmdDef.argNames[1] = "WordCount[15:0]";
		m_DSICmdDefList.Add( cmdDef );

		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (16-bit, YCbCr 422)";
		cmdDef.cmdCode = 0x2C;
		cmdDef.enableFn = true;
		// The YCbCr pixel streams take four slots, adding an Interlaced flag in slot 2 before
		// Video Error. The RGB streams below take only three.
		cmdDef.argCnt = 4;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_YCBCR;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Interlaced";
		cmdDef.argNames[3] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Loosely Packed Pixel Stream (20-bit, YCbCr 422)";
		cmdDef.cmdCode = 0x0C;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 4;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_YCBCR;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Interlaced";
		cmdDef.argNames[3] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (24-bit, YCbCr 422)";
		// Shadowed by code: DCS Long Read Response (from file) holds 0x1C earlier in this list, so
		// this entry is found only by its name.
		cmdDef.cmdCode = 0x1C;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 4;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_YCBCR;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Interlaced";
		cmdDef.argNames[3] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (16-bit, RGB 5-6-5)";
		cmdDef.cmdCode = 0x0E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (18-bit, RGB 6-6-6)";
		cmdDef.cmdCode = 0x1E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Loosely Packed Pixel Stream (18-bit, RGB 6-6-6)";
		cmdDef.cmdCode = 0x2E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (24-bit, RGB 8-8-8)";
		cmdDef.cmdCode = 0x3E;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (30-bit, RGB 10-10-10)";
		cmdDef.cmdCode = 0x0D;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Packed Pixel Stream (36-bit, RGB 12-12-12)";
		cmdDef.cmdCode = 0x1D;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_RGB;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		
		cmdDef = new CmdDef();
		// The only entry in GROUP_DSI_VIDEO_COMPRESSED. It uses the same three-slot layout as the
		// RGB streams.
		cmdDef.name = "Compressed Pixel Stream";
		cmdDef.cmdCode = 0x0B;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_DSI_VIDEO_COMPRESSED;
		cmdDef.argNames[1] = "Frame Count";
		cmdDef.argNames[2] = "Video Error";
		m_DSICmdDefList.Add( cmdDef );
		
		//================================================================
		// MISC
		//================================================================
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "LP Delay";
		// The miscellaneous 0xFE entries are again added to both lists, and each gets its own
		// nonPktCmd. Delay entries take a delay in slot 0 and an LP value in slot 1.
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 9;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (us)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		AddCSIDSICmdDef( cmdDef );

		cmdDef = new CmdDef( true ); 
		cmdDef.name = "LP Delay (UI)";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 30;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (UI)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		AddCSIDSICmdDef( cmdDef );

		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Delay To Pos";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 20;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (us)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		AddCSIDSICmdDef( cmdDef );

		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Delay To Pos (UI)";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 31;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (UI)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Assert Trigger";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 19;
		// The trigger and insertion-point entries add a third slot after the delay and LP value.
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (us)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		cmdDef.argNames[2] = "Trig Cmd";
		AddCSIDSICmdDef( cmdDef );

		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Cmd Insertion Point";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 18;
		cmdDef.argCnt = 3;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Delay (us)";
		cmdDef.argNames[1] = "LPValue[9:0]";
		cmdDef.argNames[2] = "Discard";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Wait Ext Event";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 16;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "LPValue[9:0]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Mark Zero Pos";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 21;
		// argCnt is set to 0 explicitly for the argument-free markers, rather than left to the
		// CmdDef(true) default.
		cmdDef.argCnt = 0;
		cmdDef.parentGroup = GROUP_MISC;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true );
		cmdDef.name = "Loop Start";
		cmdDef.cmdCode = 0xFE;
		// Loop Start (32) and Loop End (33) are separate definitions. Nothing in this table pairs
		// them.
		cmdDef.nonPktCmd = 32;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_MISC;
		cmdDef.argNames[0] = "Loop Count";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef( true ); 
		cmdDef.name = "Loop End";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 33;
		cmdDef.argCnt = 0;
		cmdDef.parentGroup = GROUP_MISC;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef();
		// Built with new CmdDef() rather than CmdDef(true), but it still carries 0xFE and a
		// nonPktCmd and goes into both lists, so FindNonPktCmdCmdDef(28) finds it.
		cmdDef.name = "File Command";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 28;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 0;
		cmdDef.parentGroup = GROUP_MISC;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "PG File";
		cmdDef.cmdCode = 0xFE;
		cmdDef.nonPktCmd = 34;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 0;
		cmdDef.parentGroup = GROUP_MISC;
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "RPC Script";
		// RPC Script uses its own code 0xFA and sets no nonPktCmd, so FindNonPktCmdCmdDef skips
		// it; it is found by code or name.
		cmdDef.cmdCode = 0xFA;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 0;
		cmdDef.parentGroup = GROUP_MISC;
		AddCSIDSICmdDef( cmdDef );

		//================================================================
		// CUSTOM CMDS
		//================================================================		
		cmdDef = new CmdDef();
		cmdDef.name = "Custom Short or Long Command";
		// Custom commands are shared by CSI and DSI and take a DataID in slot 0 and parameters in
		// slot 1. The from-file variant keeps only the DataID slot.
		cmdDef.cmdCode = 0xFC;
		cmdDef.argCnt = 2;
		cmdDef.parentGroup = GROUP_CUSTOM;
		cmdDef.argNames[0] = "DataID[9:0]";
		cmdDef.argNames[1] = "Params[]";
		AddCSIDSICmdDef( cmdDef );
		
		cmdDef = new CmdDef();
		cmdDef.name = "Custom Long Command (from file)";
		cmdDef.cmdCode = 0xF3;
		cmdDef.enableFn = true;
		cmdDef.argCnt = 1;
		cmdDef.parentGroup = GROUP_CUSTOM;
		cmdDef.argNames[0] = "DataID[9:0]";
		AddCSIDSICmdDef( cmdDef );

		//================================================================
		// DCS COMMANDS
		//================================================================		
		DCSCmdDef dcsCmdDef;
		// DCS entries hold a DCSCmd code, an argument count with labels from slot 0, and a
		// modeMask. Which DCS list an entry goes into decides which single-list finder returns it.
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Enter Idle Mode";
		dcsCmdDef.DCSCmd = 0x39;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Enter Invert Mode";
		dcsCmdDef.DCSCmd = 0x21;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Enter Normal Mode";
		dcsCmdDef.DCSCmd = 0x13;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Enter Partial Mode";
		dcsCmdDef.DCSCmd = 0x12;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Enter Sleep Mode";
		dcsCmdDef.DCSCmd = 0x10;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Exit Idle Mode";
		dcsCmdDef.DCSCmd = 0x38;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Exit Invert Mode";
		dcsCmdDef.DCSCmd = 0x20;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Exit Sleep Mode";
		dcsCmdDef.DCSCmd = 0x11;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "NOP";
		dcsCmdDef.DCSCmd = 0x00;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Address Mode";
		dcsCmdDef.DCSCmd = 0x36;
		// Short writes with one argument label slot 0 with an 8-bit field, apart from Set Tear On,
		// whose slot 0 is labelled M[0].
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Mode[7:0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Display Off";
		dcsCmdDef.DCSCmd = 0x28;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Display On";
		dcsCmdDef.DCSCmd = 0x29;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Gamma Curve";
		dcsCmdDef.DCSCmd = 0x26;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "GammaCurve[7:0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Pixel Format";
		dcsCmdDef.DCSCmd = 0x3A;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Format[7:0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Tear Off";
		dcsCmdDef.DCSCmd = 0x34;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Tear On";
		dcsCmdDef.DCSCmd = 0x35;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "M[0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set VSync Timing";
		dcsCmdDef.DCSCmd = 0x40;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Timing[7:0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Soft Reset";
		dcsCmdDef.DCSCmd = 0x01;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		// LONG WRITES:
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set 3D Control";
		dcsCmdDef.DCSCmd = 0x3D;
		// The long-write entries label their arguments with 16-bit fields, and some take two or
		// three of them.
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Control[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Scroll Start";
		dcsCmdDef.DCSCmd = 0x37;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "VertScrollPtr[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Tear Scanline";
		dcsCmdDef.DCSCmd = 0x44;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Line[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Column Address";
		dcsCmdDef.DCSCmd = 0x2A;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "StartColumn[15:0]";
		dcsCmdDef.argNames[1] = "EndColumn[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Page Address";
		dcsCmdDef.DCSCmd = 0x2B;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "StartPage[15:0]";
		dcsCmdDef.argNames[1] = "EndPage[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Partial Columns";
		dcsCmdDef.DCSCmd = 0x31;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "StartCol[15:0]";
		dcsCmdDef.argNames[1] = "EndCol[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Partial Rows";
		dcsCmdDef.DCSCmd = 0x30;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "StartRow[15:0]";
		dcsCmdDef.argNames[1] = "EndRow[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Scroll Area";
		dcsCmdDef.DCSCmd = 0x33;
		dcsCmdDef.argCnt = 3;
		// Set Scroll Area is one of the few entries with modeMask 4 and takes three 16-bit values.
		dcsCmdDef.modeMask = 4;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "TopFixedArea[15:0]";
		dcsCmdDef.argNames[1] = "VertScrollArea[15:0]";
		dcsCmdDef.argNames[2] = "BotFixedArea[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set CABC Min Brightness";
		dcsCmdDef.DCSCmd = 0x5E;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 4;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Brightness[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Set Display Brightness";
		dcsCmdDef.DCSCmd = 0x51;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 4;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Brightness[15:0]";
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Write Control Display";
		dcsCmdDef.DCSCmd = 0x53;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 4;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "Ctl[7:0]";
		// Although they appear after the long-write entries, Write Control Display and Write Power
		// Save are added to the short-write list. FindShortWriteDCSCmdDef finds them, and
		// FindLongWriteDCSCmdDef does not.
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Write Power Save";
		dcsCmdDef.DCSCmd = 0x55;
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.modeMask = 4;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "PS[7:0]";
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Write LUT";
		dcsCmdDef.DCSCmd = 0x2D;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 1;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		// Write LUT, Write Memory Continue and Write Memory Start are the three codes (0x2D, 0x3C,
		// 0x2C) for which IsDCSLongCmdWithoutFile returns false.
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Write Memory Continue";
		dcsCmdDef.DCSCmd = 0x3C;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		// Both memory writes label their slots File Offset and Write Len instead of register
		// fields.
		dcsCmdDef.argNames[0] = "File Offset";
		dcsCmdDef.argNames[1] = "Write Len";
		m_DCSLongWriteCmdDefList.Add(dcsCmdDef);

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Write Memory Start";
		dcsCmdDef.DCSCmd = 0x2C;
		dcsCmdDef.argCnt = 2;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_WRITE;
		dcsCmdDef.argNames[0] = "File Offset";
		dcsCmdDef.argNames[1] = "Write Len";
		m_DCSLongWriteCmdDefList.Add(dcsCmdDef);

		// Read commands
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get 3D Control";
		dcsCmdDef.DCSCmd = 0x3F;
		// Every read entry takes no arguments; they differ in DCSCmd and modeMask.
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Address Mode";
		dcsCmdDef.DCSCmd = 0x0B;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Blue Channel";
		dcsCmdDef.DCSCmd = 0x08;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 6;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Compression Mode";
		dcsCmdDef.DCSCmd = 0x03;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 6;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Diagnostic Result";
		dcsCmdDef.DCSCmd = 0x0F;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Display Mode";
		dcsCmdDef.DCSCmd = 0x0D;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Green Channel";
		dcsCmdDef.DCSCmd = 0x07;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 6;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Pixel Format";
		dcsCmdDef.DCSCmd = 0x0C;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Power Mode";
		dcsCmdDef.DCSCmd = 0x0A;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Red Channel";
		dcsCmdDef.DCSCmd = 0x06;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 6;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Scanline";
		dcsCmdDef.DCSCmd = 0x45;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Signal Mode";
		dcsCmdDef.DCSCmd = 0x0E;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get CABC Min Brightness";
		dcsCmdDef.DCSCmd = 0x5F;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Control Display";
		dcsCmdDef.DCSCmd = 0x54;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Display Brightness";
		dcsCmdDef.DCSCmd = 0x52;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Error Count On DSI";
		dcsCmdDef.DCSCmd = 0x05;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Image Checksum CT";
		dcsCmdDef.DCSCmd = 0x15;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Image Checksum RGB";
		dcsCmdDef.DCSCmd = 0x14;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Get Power Save";
		dcsCmdDef.DCSCmd = 0x56;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read DDB Continue";
		dcsCmdDef.DCSCmd = 0xA8;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read DDB Start";
		dcsCmdDef.DCSCmd = 0xA1;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 7;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read Memory Continue";
		dcsCmdDef.DCSCmd = 0x3E;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read Memory Start";
		dcsCmdDef.DCSCmd = 0x2E;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read PPS Continue";
		dcsCmdDef.DCSCmd = 0xA9;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );

		dcsCmdDef = new DCSCmdDef();
		dcsCmdDef.name = "Read PPS Start";
		dcsCmdDef.DCSCmd = 0xA2;
		dcsCmdDef.argCnt = 0;
		dcsCmdDef.modeMask = 3;
		dcsCmdDef.parentGroup = GROUP_DCS_READ;
		m_DCSReadCmdDefList.Add( dcsCmdDef );
		
		//================================================================
		// CUSTOM DCS Cmd
		//================================================================
		dcsCmdDef = new DCSCmdDef();
		// DCSCmd 0xFF marks the custom entry. No modeMask is set here, so it keeps the DCSCmdDef
		// constructor's value.
		dcsCmdDef.name = "Custom DCS Command";
		dcsCmdDef.argCnt = 1;
		dcsCmdDef.DCSCmd = 0xFF;
		dcsCmdDef.parentGroup = GROUP_CUSTOM;
		dcsCmdDef.argNames[0] = "Params[]";
		// The same object goes into all three DCS lists. FindDCSCmdDef(0xFF) and
		// FindDCSCmdDef("Custom DCS Command") return an entry built from the short-write list,
		// since that list is searched first.
		m_DCSShortWriteCmdDefList.Add( dcsCmdDef );
		m_DCSLongWriteCmdDefList.Add( dcsCmdDef );
		m_DCSReadCmdDefList.Add( dcsCmdDef );
	}
	
	//**********************************************************
	// STATIC
	//**********************************************************
	public static bool IsDCSLongCmdWithoutFile( int DCSCmd )
	{
		// Returns false only for the three memory and LUT long writes, and true for any other
		// value, including codes that are not long writes. Example: 0x2A gives true, while 0x2C
		// gives false.
		if( DCSCmd ==0x2C || DCSCmd == 0x3c || DCSCmd == 0x2D )
			return false;
		return true;
	}

	/// <summary>
	/// Classifies a command by its definition's name, not by its code, so renaming any of the five
	/// cases below changes the result.
	/// </summary>
	public static bool IsPeripheralCmd( Cmd cmd )
	{
		bool periph_cmd = false;
		
		// cmd and cmd.cmdDef must not be null, or this dereference throws. A null name matches no
		// case and yields false.
		switch( cmd.cmdDef.name )
		{
			// All five names exist only in the DSI list, so no CSI definition is ever classed as a
			// peripheral command.
			case "Ack and Error Report":
			case "Generic Short or Long Read Response":
			case "Generic Long Read Response (from file)":
			case "DCS Short or Long Read Response":
			case "DCS Long Read Response (from file)":
				periph_cmd = true;
				break;
		}
		
		return periph_cmd;
	}

	//**********************************************************
	// STATIC
	//**********************************************************
	public static void AddCSIDSICmdDef( CmdDef cmdDef ) 
	{ 
		// The CSI list receives the caller's object itself. Callers that change cmdDef after this
		// call therefore change the CSI entry.
		m_CSICmdDefList.Add( cmdDef ); 
		// The DSI list gets a separate object built with the CmdDef(CmdDef) constructor, so later
		// edits to the CSI entry's object are not seen through it.
		CmdDef cmdDefDSI = new CmdDef( cmdDef );
		m_DSICmdDefList.Add( cmdDefDSI ); 
	}
	
	//**********************************************************
	// STATIC
	//**********************************************************
	public static CmdDef FindCmdDef( string cmdName, int standard )
	{
		// standard 1 selects the CSI list and 0 the DSI list; any other value returns null. Names
		// are compared with ordinal, case-sensitive string equality.
		if( standard == 1 ) { // CSI
			foreach( CmdDef cmdDef in m_CSICmdDefList ) {
				// Returns a new CmdDef built from the first entry with this name, not the stored
				// entry itself.
				if( cmdDef.name == cmdName )
					return new CmdDef( cmdDef );
			}
		}
		else if( standard == 0 ) { // DSI
			foreach( CmdDef cmdDef in m_DSICmdDefList ) {
				if( cmdDef.name == cmdName )
					return new CmdDef( cmdDef );
			}
		}
		
		return null;
	}

	public static CmdDef FindCmdDef( int cmdCode, bool enableFn, int standard )
	{
		// Codes 502 and 504 with enableFn select the "(from file)" responses by name. With
		// standard 0, FindCmdDef(502, true, 0) returns Generic Long Read Response (from file).
		// With standard 1 these names do not exist, so the result is null.
		if( cmdCode == 502 && enableFn == true )
			return FindCmdDef( "Generic Long Read Response (from file)", standard );
		else if( cmdCode == 504 && enableFn == true )
			return FindCmdDef( "DCS Long Read Response (from file)", standard );

		// For every other case, including 502 or 504 with enableFn false, the plain code lookup
		// decides.
		return FindCmdDef( cmdCode, standard );
	}
	
	public static CmdDef FindCmdDef( int cmdCode, int standard )
	{
		// CSI looks up by code directly. Every CSI entry has a code no higher than 0xFE, so the
		// special codes 501 to 505 return null here.
		if( standard == 1 ) { // CSI
			foreach( CmdDef cmdDef in m_CSICmdDefList ) {
				if( cmdDef.cmdCode == cmdCode )
					return new CmdDef( cmdDef );
			}
		}
		else if( standard == 0 ) { // DSI
			
			// DSI first maps the special codes 501 to 505 to response names. Both 501 and 502 map
			// to the generic response, and both 503 and 504 map to the DCS response.
			string cmd_name = "";
			if( cmdCode == 505 )
				cmd_name = "Ack and Error Report";
			else if( cmdCode == 501 )
				cmd_name = "Generic Short or Long Read Response";
			else if( cmdCode == 502 )
				cmd_name = "Generic Short or Long Read Response";
			else if( cmdCode == 503 )
				cmd_name = "DCS Short or Long Read Response";
			else if( cmdCode == 504 )
				cmd_name = "DCS Short or Long Read Response";
	
			// When a special code matched, the lookup switches to the name overload; for example,
			// FindCmdDef(505, 0) reaches Ack and Error Report, which code 0x02 cannot.
			if( cmd_name != "" ) 
			{
				return FindCmdDef( cmd_name, standard );
			}
			
			// Otherwise the first DSI entry with this code wins. Codes 0x02 and 0x1C each have two
			// entries, and 0xFE always yields Reset Trigger.
			foreach( CmdDef cmdDef in m_DSICmdDefList ) {
				if( cmdDef.cmdCode == cmdCode )
					return new CmdDef( cmdDef );
			}
		}
		
		return null;
	}

	// Non packet commands are kept in same index for CSI and DSI
	public static CmdDef FindNonPktCmdCmdDef( int nonPktCmd )
	{
			// Searches the DSI list alone, which serves CSI as well because every 0xFE entry is
			// added through AddCSIDSICmdDef. The 0xFE check keeps non-0xFE entries, whose
			// nonPktCmd this code never sets, from matching.
			foreach( CmdDef cmdDef in m_DSICmdDefList ) {
				if( cmdDef.cmdCode == 0xFE && cmdDef.nonPktCmd == nonPktCmd )
				return new CmdDef( cmdDef );
			}

		// Returns null when no 0xFE entry carries this nonPktCmd.
		return null;
	}

	/// <summary>
	/// Tries short writes, then long writes, then reads, and returns the first hit. Only 0xFF
	/// appears in more than one list, so the order matters only for the custom entry.
	/// </summary>
	public static DCSCmdDef FindDCSCmdDef( int dcsCmd )
	{
		DCSCmdDef dcsCmdDef =  null;

		dcsCmdDef = FindShortWriteDCSCmdDef( dcsCmd );

		if( dcsCmdDef != null )
			return dcsCmdDef;
		
		dcsCmdDef = FindLongWriteDCSCmdDef( dcsCmd );

		if( dcsCmdDef != null )
			return dcsCmdDef;

		dcsCmdDef = FindReadDCSCmdDef( dcsCmd );

		if( dcsCmdDef != null )
			return dcsCmdDef;

		return null;
	}

	/// <summary>
	/// Same search order as the code overload, but matching on the exact, case-sensitive name.
	/// </summary>
	public static DCSCmdDef FindDCSCmdDef( string dcsCmdName )
	{
		DCSCmdDef dcsCmdDef =  null;

		dcsCmdDef = FindShortWriteDCSCmdDef( dcsCmdName );

		if( dcsCmdDef != null )
			return dcsCmdDef;
		
		dcsCmdDef = FindLongWriteDCSCmdDef( dcsCmdName );

		if( dcsCmdDef != null )
			return dcsCmdDef;

		dcsCmdDef = FindReadDCSCmdDef( dcsCmdName );

		if( dcsCmdDef != null )
			return dcsCmdDef;

		return null;
	}
	
	
	/// <summary>
	/// Each single-list finder returns a new DCSCmdDef built from the first match, or null when
	/// none matches.
	/// </summary>
	public static DCSCmdDef FindShortWriteDCSCmdDef( int dcsCmd )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSShortWriteCmdDefList ) {
			if( dcsCmdDef.DCSCmd == dcsCmd )
				return new DCSCmdDef( dcsCmdDef );
		}
		return null;
	}

	public static DCSCmdDef FindLongWriteDCSCmdDef( int dcsCmd )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSLongWriteCmdDefList ) {
			if( dcsCmdDef.DCSCmd == dcsCmd )
				return new DCSCmdDef( dcsCmdDef );
		}
		return null;
	}
	
	public static DCSCmdDef FindReadDCSCmdDef( int dcsCmd )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSReadCmdDefList ) {
			if( dcsCmdDef.DCSCmd == dcsCmd )
				return new DCSCmdDef( dcsCmdDef );
		}
		
		return null;
	}


	/// <summary>
	/// The name-based finders mirror the code-based ones and differ only in the field they compare.
	/// </summary>
	public static DCSCmdDef FindShortWriteDCSCmdDef( string dcsCmdName )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSShortWriteCmdDefList ) {
			if( dcsCmdDef.name == dcsCmdName )
				return new DCSCmdDef( dcsCmdDef );
		}
		return null;
	}

	public static DCSCmdDef FindLongWriteDCSCmdDef( string dcsCmdName )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSLongWriteCmdDefList ) {
			if( dcsCmdDef.name == dcsCmdName )
				return new DCSCmdDef( dcsCmdDef );
		}
		return null;
	}

	public static DCSCmdDef FindReadDCSCmdDef( string dcsCmdName )
	{
		foreach( DCSCmdDef dcsCmdDef in m_DCSReadCmdDefList ) {
			if( dcsCmdDef.name == dcsCmdName )
				return new DCSCmdDef( dcsCmdDef );
		}
		
		return null;
	}
	
	/// <summary>
	/// Maps a group number to display text. CSI and DSI groups of the same kind share text, for
	/// example "Frame Packets" for both 2 and 30, so the text alone does not identify the standard.
	/// </summary>
	public static string ParentGroupName( int groupNum )
	{
		if( groupNum == GROUP_PHY )
				return "Phy Commands";
			else if( groupNum == GROUP_CSI_FRAME )
				return "Frame Packets";
			else if( groupNum == GROUP_CSI_GENERIC )
				return "Generic Short Packets";
			else if( groupNum == GROUP_MISC )
				return "Miscellaneous Commands";
			else if( groupNum == GROUP_CSI_NONVIDEO )
				return "Non-video Packets";
			else if( groupNum == GROUP_CSI_VIDEO_RGB )
				return "RGB Formats";
			else if( groupNum == GROUP_CSI_VIDEO_YUV )
				return "YUV Formats";
			else if( groupNum == GROUP_CSI_VIDEO_USER )
				return "User Formats";
			else if( groupNum == GROUP_CSI_VIDEO_RAW )
				return "Raw Formats";
			else if( groupNum == GROUP_CSI_VIDEO_COMPRESSED )
				return "Compressed Formats";
			else if( groupNum == GROUP_CUSTOM )
				return "Custom Packets";
			else if( groupNum == GROUP_DSI_FRAME )
				return "Frame Packets";
			else if( groupNum == GROUP_DSI_NONVIDEO )
				return "Non-video Packets";
			else if( groupNum == GROUP_DSI_VIDEO_RGB )
				return "RGB Formats";
			else if( groupNum == GROUP_DSI_VIDEO_YCBCR )
				return "YCBCR Formats";
			else if( groupNum == GROUP_DSI_VIDEO_COMPRESSED )
				return "Compressed Formats";
			else if( groupNum == GROUP_DSI_DCS )
				return "DCS Packets";
			else if( groupNum == GROUP_DCS_WRITE )
				return "DCS Write Packets";
			// GROUP_DCS_READ and any number not tested above, such as 31 or 36, return an empty
			// string.
			return "";
	}
	
}

}
