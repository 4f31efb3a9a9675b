/*
 * Displays the decoded fields of a DSC picture parameter set as name/value rows in a dialog, and
 * lets the user save the bytes to a .pps file. ShowPPS copies the caller's bytes into a PPSDesc,
 * parses them into named fields and rebuilds the buffer. It then turns each field into a row,
 * joining array fields into one string, and opens a modal dialog whose Save button calls SavePPS.
 * The two methods share only the static buffer that ShowPPS fills before the dialog opens and
 * SavePPS writes out.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BelriTia;
using static BelriTia.Util;

namespace TortaTo
{
	// shows the fields of a DSC picture parameter set and lets the user save the raw bytes
	class DSCSupport
	{
		/// <summary>
		/// Stays null until ShowPPS has run, then holds the most recently rebuilt buffer, so any
		/// later save writes the last parameter set shown.
		/// </summary>
		static byte[] m_ppsBuf;
		public static void SavePPS()
		{
			string fileName = "";
			// When BrowseSaveFile returns false, the method leaves early and nothing is written.
			if (!FileIO.BrowseSaveFile("", ".pps", ref fileName, new string[] { "pps" }))
				return;
			// If no buffer has been shown yet, the chosen file name is ignored and no file is
			// written.
			if (m_ppsBuf != null)
				FileIO.FileWriteBytes(fileName, m_ppsBuf);
		}
		public static void ShowPPS(Form parent, byte[] ppsBuf)
		{
			PPSDesc ppsDesc = new PPSDesc();
			// The caller's buffer must be no longer than ppsDesc.ppsBuf, or Array.Copy throws. A
			// shorter one leaves the remaining bytes as PPSDesc set them.
			Array.Copy(ppsBuf, ppsDesc.ppsBuf, ppsBuf.Length);

			ppsDesc.ParsePPSBuf();		// derive fields from ppsBuf	
			ppsDesc.BuildPPSBuf();		// fill back in the reserved bits

			int mismatch = 0;
			for (int i = 0; i < ppsBuf.Length; i++)
			{
				if (ppsBuf[i] != ppsDesc.ppsBuf[i])
					mismatch++;
			}

			// Each row pairs a display name with the field's text, and the rows appear in the
			// dialog in the order they are added.
			List<MyTuple<string, string>> ppsDescN = new List<MyTuple<string, string>>();
			ppsDescN.Add(new MyTuple<string, string>("Version Major", ppsDesc.dscVersionMajor.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Version Minor", ppsDesc.dscVersionMinor.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("PPS ID", ppsDesc.ppsID.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Bits Per Component", ppsDesc.bitsPerComponent.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Bits Per Pixel", ppsDesc.bitsPerPixel.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Picture Width", ppsDesc.picWidth.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Picture Height", ppsDesc.picHeight.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Slice Width", ppsDesc.sliceWidth.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Slice Height", ppsDesc.sliceHeight.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Chunk Size", ppsDesc.chunkSize.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Block Pred Enable", ppsDesc.blockPredEnable.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Convert RGB", ppsDesc.convertRGB.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Simple 422", ppsDesc.simple422.ToString()));
			// The native 4:2:2 and 4:2:0 flags are listed only when the minor version exceeds 1,
			// so version 1.2 shows them and 1.1 omits them.
			if (ppsDesc.dscVersionMinor > 1)
			{
				ppsDescN.Add(new MyTuple<string, string>("Native 422", ppsDesc.native422.ToString()));
				ppsDescN.Add(new MyTuple<string, string>("Native 420", ppsDesc.native420.ToString()));
			}
			ppsDescN.Add(new MyTuple<string, string>("VBR Enable", ppsDesc.vbrEnable.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Line Buffer Depth", ppsDesc.lineBufDepth.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Initial Xmit Delay", ppsDesc.initialXmitDelay.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Initial Dec Delay", ppsDesc.initialDecDelay.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Initial Scale Value", ppsDesc.initialScaleValue.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Scale Incr Interval", ppsDesc.scaleIncrementInterval.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Scale Decr Interval", ppsDesc.scaleDecrementInterval.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("First Line BPG Offset", ppsDesc.firstLineBpgOffset.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("NFL BPG Offset", ppsDesc.nflBpgOffset.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Slice BPG Offset", ppsDesc.sliceBpgOffset.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Initial Offset", ppsDesc.initialOffset.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Final Offset", ppsDesc.finalOffset.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Flatness Min Qp", ppsDesc.flatnessMinQp.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Flatness Max Qp", ppsDesc.flatnessMaxQp.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("Flatness Det Thresh", ppsDesc.flatnessDetThresh.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Model Size", ppsDesc.rcModelSize.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Edge Factor", ppsDesc.rcEdgeFactor.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Quant Incr Limit0", ppsDesc.rcQuantIncrLimit0.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Quant Incr Limit1", ppsDesc.rcQuantIncrLimit1.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Tgt Offset Hi", ppsDesc.rcTgtOffsetHi.ToString()));
			ppsDescN.Add(new MyTuple<string, string>("RC Tgt Offset Lo", ppsDesc.rcTgtOffsetLo.ToString()));
			// Array elements are joined with " ," between them, so {10, 20, 30} gives "10 ,20
			// ,30", and an empty array gives an empty string.
			string arrStr = "";
			for (int i = 0; i < ppsDesc.rcBufThresh.Length; i++)
			{
				if (i > 0)
					arrStr += " ,";
				arrStr += ppsDesc.rcBufThresh[i].ToString();
			}
			ppsDescN.Add(new MyTuple<string, string>("RC Buf Thresh", arrStr));
			// Reset before each array so the previous field's text is not carried over.
			arrStr = "";
			for (int i = 0; i < ppsDesc.rcMinQp.Length; i++)
			{
				if (i > 0)
					arrStr += " ,";
				arrStr += ppsDesc.rcMinQp[i].ToString();
			}
			ppsDescN.Add(new MyTuple<string, string>("RC Min Qp", arrStr));
			arrStr = "";
			for (int i = 0; i < ppsDesc.rcMaxQp.Length; i++)
			{
				if (i > 0)
					arrStr += " ,";
				arrStr += ppsDesc.rcMaxQp[i].ToString();
			}
			ppsDescN.Add(new MyTuple<string, string>("RC Max Qp", arrStr));
			arrStr = "";
			for (int i = 0; i < ppsDesc.rcOffset.Length; i++)
			{
				if (i > 0)
					arrStr += " ,";
				arrStr += ppsDesc.rcOffset[i].ToString();
			}
			ppsDescN.Add(new MyTuple<string, string>("RC Offset", arrStr));
			if (ppsDesc.dscVersionMinor > 1)
			{
				// added and formerly reserved in V1.2
				ppsDescN.Add(new MyTuple<string, string>("Second Line BPG Offset", ppsDesc.secondLineBpgOffset.ToString()));
				ppsDescN.Add(new MyTuple<string, string>("NSL BPG Offset", ppsDesc.nslBpgOffset.ToString()));
				ppsDescN.Add(new MyTuple<string, string>("Second Line Offset Adj", ppsDesc.secondLineOffsetAdj.ToString()));
			}
			
			// SavePPS is passed as the callback for the button labelled Save, so saving happens
			// while the dialog is still open.
			CustomControls.KeyHelpDlg box = new CustomControls.KeyHelpDlg("PPS Fields", ppsDescN, new string[] { "Field", "Value" },
			                                                              new Callback(SavePPS), "Save");
            // Assigned before ShowDialog because the modal dialog's Save callback reads it. The
            // value saved is the rebuilt buffer, not the caller's array.
            m_ppsBuf = ppsDesc.ppsBuf;
			box.ShowDialog(parent);
		}
	}
}
