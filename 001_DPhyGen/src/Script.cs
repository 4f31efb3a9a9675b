/*
 * Parses a line-based script into m_argList and m_dataList. A line starting with the token #
 * selects a command and mode, and later lines feed that command: hex tokens or file segments are
 * appended to m_curData. NewCurrentCmd seals the running buffer into m_dataList whenever a new
 * command starts, and ReadScript calls it once more at the end to seal the last one. Each hex or
 * file command adds an Arg whose value is the index of its buffer in m_dataList. Failures put a
 * message in ERR.m_errorMsg and return -1.
 */
using System;
using System.Collections.Generic;
using BelriTia;
using System.IO;

public class Script
{
   /// <summary>
   /// The mode decides how non-command lines are read. MODE_UNINITIALIZED means no # command has
   /// been seen yet, so any data line is an error.
   /// </summary>
   public const int MODE_UNINITIALIZED = -1;
   public const int MODE_ARG_VAL       = 0;
   public const int MODE_HEX_BYTE      = 1;
   public const int MODE_FILE          = 2;

   public const int ACTION_NONE          = 0;
   public const int ACTION_TIMING_CONFIG = 1;
   public const int ACTION_PG_CONFIG     = 2;
   public const int ACTION_ADD_CMD       = 3;
   public const int ACTION_SEND_DATA     = 4;

   /// <summary>
   /// m_curData grows by doubling and may be longer than its content. m_curDataInx counts the valid
   /// bytes until NewCurrentCmd trims the buffer.
   /// </summary>
   public ArgList        m_argList      = new ArgList();
   public int            m_curMode;
   public byte[]         m_curData;
   public int            m_curDataInx;
   public List<byte[]>   m_dataList     = new List<byte[]>();

   public Script()
   {
   }

   /// <summary>
   /// First seals the previous buffer if the old mode collected bytes, then opens a fresh buffer
   /// and adds an Arg only when the new mode collects bytes. TIMING_CONFIG and PG_CONFIG therefore
   /// add no Arg, and their name is dropped. Always returns 0.
   /// </summary>
   public int NewCurrentCmd(int newMode, int action, string name)
   {
      Arg a = new Arg();
      a.m_name = name;
      if (m_curMode == MODE_HEX_BYTE || m_curMode == MODE_FILE)
      {
         // Trimming to m_curDataInx drops the unused tail left by doubling; 5 bytes held in an
         // 8-byte buffer are stored as 5.
         Array.Resize(ref m_curData, m_curDataInx);
         m_dataList.Add(m_curData);
      }
      if (newMode == MODE_HEX_BYTE || newMode == MODE_FILE)
      {
         // The count before this buffer is added equals the index it will take when sealed. The
         // first hex command gets "0" and the next gets "1".
         a.m_value    = m_dataList.Count.ToString();
         a.m_argType  = typeof(Byte[]);
         a.m_action   = action;
         m_argList.Add(a);
         // Starts at 4 bytes; appends double it as needed.
         m_curData    = new byte[4];
         m_curDataInx = 0;
      }
      m_curMode = newMode;
      return 0;
   }

   /// <summary>
   /// Clears both lists and the mode first, so each call starts from an empty state. If the file
   /// yields no lines, it returns 0 with both lists empty.
   /// </summary>
   public int ReadScript(string scriptFn)
   {
      int    val = 0, ret;
      bool   bRet;

      string[] tok;
      int    fileOffset = 0;
      int    len        = 0;

      string name     = "";
      string fileName = "";

      m_argList.Clear();
      m_dataList.Clear();
      m_curMode = MODE_UNINITIALIZED;

      string[] lines = FileIO.SplitFileByLine(scriptFn);
      if (lines == null) return 0;

      for (int lineInx = 0; lineInx < lines.Length; lineInx++)
      {
         string errPrefix = string.Format("Error parsing script {0} at line {1}:", scriptFn, (lineInx+1).ToString());
         string errLine   = string.Format("\"{0}\"", lines[lineInx]);

         tok = FileIO.SplitLineIntoTokens(lines[lineInx], true);
         // Blank lines and lines whose first token starts with // are skipped.
         if (tok.Length == 0 || tok[0].StartsWith("//")) continue;

         if (tok[0] == "#")
         {
            // we're in command mode...
            if (tok.Length == 1)
            {
               ERR.m_errorMsg = errPrefix+string.Format("\nExpected script command")+errLine;
               return -1;
            }
            name = "";
            // The optional third token is the name. PG_CONFIG and the SEND commands pass an empty
            // name and ignore it.
            if (tok.Length >= 3) name = tok[2];
            switch (tok[1].ToUpper())
            {
               case "TIMING_CONFIG":
               {
                  NewCurrentCmd(MODE_ARG_VAL     , ACTION_TIMING_CONFIG, name);
                  break;
               }
               case "PG_CONFIG":
               {
                  NewCurrentCmd(MODE_ARG_VAL     , ACTION_PG_CONFIG   , "");
                  break;
               }
               case "ADD_HEX_CMD":
               {
                  NewCurrentCmd(MODE_HEX_BYTE    , ACTION_ADD_CMD     , name);
                  break;
               }
               case "SEND_HEX_DATA":
               {
                  NewCurrentCmd(MODE_HEX_BYTE    , ACTION_SEND_DATA   , "");
                  break;
               }
               case "ADD_FILE_CMD":
               {
                  NewCurrentCmd(MODE_FILE        , ACTION_ADD_CMD     , name);
                  break;
               }
               case "SEND_FILE_DATA":
               {
                  NewCurrentCmd(MODE_FILE        , ACTION_SEND_DATA   , "");
                  break;
               }
               default:
               {
                  ERR.m_errorMsg = errPrefix+string.Format("\nInvalid script command: {0}\n", tok[1].ToUpper())+errLine;
                  return -1;
               }
            }
         }
         else
         {
            if (m_curMode == MODE_UNINITIALIZED)
            {
               ERR.m_errorMsg = errPrefix+string.Format("\nExpected single-char token: '#'\n")+errLine;
               return -1;
            }
            switch (m_curMode)
            {
               // Lines in this mode are accepted but not stored.
               case MODE_ARG_VAL:
               {
                  break;
               }
               case MODE_HEX_BYTE:
               {
                  for (int i = 0; i < tok.Length; i++)
                  {
                     // Grows before each write once full, so capacity goes 4, 8, 16.
                     if (m_curDataInx == m_curData.Length) Array.Resize(ref m_curData, 2*m_curData.Length);
                     bRet = Util.ParseHexInt(tok[i], ref val);
                     if (!bRet)
                     {
                        ERR.m_errorMsg = errPrefix+string.Format("\nInvalid hex value: {0}\n", tok[i])+errLine;
                        return -1;
                     }
                     // Only the low byte is kept, so a parsed value above 0xFF loses its upper
                     // bits.
                     m_curData[m_curDataInx++] = (Byte)(val);
                  }
                  break;
               }
               case MODE_FILE:
               {
                  // A file line is: name, optional offset (default 0), optional length (default
                  // -1, meaning to end of file).
                  fileName   = tok[0];
                  fileOffset = 0;
                  if (tok.Length > 1)
                  {
                     bRet = Util.ParseIntRadix(tok[1], 0, ref fileOffset);
                     if (!bRet)
                     {
                        ERR.m_errorMsg = errPrefix+string.Format("\nInvalid file offset: {0}\n", tok[1])+errLine;
                        return -1;
                     }
                  }
                  len = -1;
                  if (tok.Length > 2)
                  {
                     bRet = Util.ParseIntRadix(tok[2], 0, ref len);
                     if (!bRet)
                     {
                        ERR.m_errorMsg = errPrefix+string.Format("\nInvalid segment length: {0}\n", tok[2])+errLine;
                        return -1;
                     }
                  }
                  ret = AddDataFile(fileName, fileOffset, len);
                  if (ret < 0)
                  {
                     return ret;
                  }
                  break;
               }
               default: break;
            }
         }
      }
      // Seals the buffer of the last byte-collecting command. MODE_UNINITIALIZED adds no Arg.
      NewCurrentCmd(MODE_UNINITIALIZED, ACTION_NONE, "");
      return 0;
   }

   /// <summary>
   /// Appends a segment of fn to m_curData at m_curDataInx. It expects an open byte buffer, which
   /// NewCurrentCmd provides in file mode. Returns 0 on success and -1 if the file is missing or
   /// cannot be read.
   /// </summary>
   public int AddDataFile(string fn, int fileOffset, int len)
   {
      if (!File.Exists(fn))
      {
         ERR.m_errorMsg = string.Format("Can't open file {0}", fn);
         return -1;
      }
      // Length -1 means read from the offset to the end; a 100-byte file at offset 40 gives 60
      // bytes.
      if (len == -1) len = FileIO.FileLen(fn) - fileOffset;
      if (m_curDataInx + len > m_curData.Length)
      {
         // Grows to twice the needed size. With 4 bytes held and 60 to add, the buffer becomes
         // 128.
         Array.Resize(ref m_curData, 2*(m_curDataInx + len));
      }
      // A zero or negative length reads nothing and leaves m_curDataInx unchanged, yet still
      // returns 0.
      if (len > 0)
      {
         if (FileIO.FileReadBytes(fn, fileOffset, m_curData, m_curDataInx, len) < 0)
         {
            ERR.m_errorMsg = string.Format("Can't read file {0}", fn);
            return -1;
         }
         m_curDataInx += len;
      }
      return 0;
   }
}
