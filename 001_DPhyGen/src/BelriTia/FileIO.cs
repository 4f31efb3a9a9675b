/*
 * Static helpers for finding, copying, reading and writing files, for driving the common file
 * dialogs, and for splitting text into tokens and byte data. Directory scans gather FileInfo
 * objects recursively and can be filtered while reporting whole-percent progress, either through
 * the nested Progress class or through the static counters; Worker adapts such a scan to a
 * background-worker callback whose abort check feeds the static m_progressAbort flag. Byte and
 * double I/O funnel into FileReadBytesHelper and the six-argument FileWriteBytes and
 * FileWriteDoubles, which return a count on success and an error code otherwise. Hex input goes
 * through ReadTextFile, SplitFileByLine and SplitLineIntoTokens: the file is read as hex bytes
 * after a #ASCII line and as raw binary otherwise, and the formatting helpers turn those bytes
 * into display text. Memory-initialization output is written line by line through
 * FileAppendString, which reopens the file for each append.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text;
using System.IO;
using System.Windows.Forms;

using System.Security.AccessControl;
using System.Security.Principal;



namespace BelriTia
{
    /// <summary>
    /// Every member used by the scanning, I/O and parsing paths is static, so the progress fields
    /// below are shared by every caller in the process.
    /// </summary>
    class FileIO
    {

        /// <summary>
        /// Counters read and advanced by CallFilterWithProgress; no percentage is reported while
        /// m_progressTotal is 0 or less.
        /// </summary>
        public static int m_progressTotal = 0;
        public static int m_progressInx = 0;
        public static int m_progressPct = 0;
        /// <summary>
        /// Shared abort flag: the filtered GetDirFileNames clears it at the start of a scan,
        /// Worker's progress callback sets it from IsAborted, and both CallFilterWithProgress and
        /// the filtered GetDirFileNames stop accepting files once it is true. Concurrent scans
        /// therefore see each other's aborts.
        /// </summary>
        public static bool m_progressAbort = false;
        public static ProgressDlg m_progressDlg;

        /// <summary>
        /// Appends to list, in place, the files in topLevelDir that match each wildcard pattern,
        /// then recurses into every subdirectory. The patterns are DirectoryInfo.GetFiles wildcards
        /// such as "*.cs", not regular expressions, and a file matched by two patterns is added
        /// twice.
        /// </summary>
        public static void AddDirFileInfos( List<FileInfo> list, string topLevelDir, string[] fileRegExprs )
        {
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(topLevelDir);

                foreach( string pat in fileRegExprs )
                {
                    // Patterns are applied one by one, so the list is grouped by pattern within
                    // each directory rather than sorted by name.
                    FileInfo[] files = dirInfo.GetFiles(pat, SearchOption.TopDirectoryOnly );
                    list.AddRange(files);
                }
                foreach( DirectoryInfo di in dirInfo.GetDirectories() )
                {
                    AddDirFileInfos(list, di.FullName, fileRegExprs);
                }

            }
            catch (Exception)
            {
                // Any exception, such as an unreadable or missing directory, silently ends the
                // scan of this directory and its remaining subdirectories. Files already added
                // stay in the list, so the caller gets a partial result and no error.
                return;
            }

        } //AddDirFileInfos

        /// <summary>
        /// Builds a new list and fills it through AddDirFileInfos, which walks the whole tree under
        /// topLevelDir. A missing top directory yields an empty list.
        /// </summary>
        public static List<FileInfo> GetDirFileInfos(string topLevelDir, string[] fileRegExprs, bool includeSubDirs)
        {

            DirectoryInfo dirInfo = new DirectoryInfo(topLevelDir);
            List<FileInfo> list = new List<FileInfo>();

            AddDirFileInfos(list, topLevelDir, fileRegExprs);
            return list;
        }

        // returns file names with fullpath
        public static List<string> GetDirFileNames(string topLevelDir, string[] fileRegExprs, bool includeSubDirs)
        {
            // Projects the scan results to full path strings, keeping the order in which
            // AddDirFileInfos found them.
            return GetDirFileInfos(topLevelDir, fileRegExprs, includeSubDirs).Select(fi => fi.FullName).ToList();
        }

        /// <summary>
        /// Reports progress through the static counters and then applies the filter, treating a
        /// null filter as accepting every file. The percentage uses integer division on the index
        /// before it is incremented: with m_progressTotal 4, successive calls compute 0, 25, 50 and
        /// 75, so 0 and 100 are never reported. Returns false for every file once m_progressAbort
        /// is set.
        /// </summary>
        public static bool CallFilterWithProgress( FileInfo fi, Func<FileInfo, bool> filter, 
                                                   Action<int> reportProgress )
        {
            if( m_progressTotal > 0 )
            {
                int pct = 100 * m_progressInx++ / m_progressTotal;
                // Reporting only when the integer percentage rises keeps the callback to at most
                // about 100 calls, however many files there are.
                if( pct > m_progressPct )
                {
                    reportProgress(pct);
                    m_progressPct = pct;
                }
            }
            if( m_progressAbort )
                return false;

            return filter==null || filter(fi);
        }

        // returns file names with fullpath
        public static List<string> GetDirFileNames(string topLevelDir, string[] fileRegExprs, bool includeSubDirs, 
                                                        Func<FileInfo, bool> filter, Action<int> reportProgress )
        {
            // Scans first, so the file count is known and a Progress object can turn each filter
            // call into a percentage.
            List<FileInfo> fileInfos = GetDirFileInfos(topLevelDir, fileRegExprs, includeSubDirs);
            Progress prog = new Progress(fileInfos.Count, reportProgress);
            // The shared flag is cleared before filtering; a stale abort left by an earlier scan
            // would otherwise reject every file.
            m_progressAbort = false;
            // The Where clause runs lazily inside ToList, one file at a time: UpdateProgress fires
            // the callback first, which may set m_progressAbort, and files after an abort are
            // still visited but left out. The filter is invoked directly, so it must not be null
            // here, unlike in CallFilterWithProgress.
            return fileInfos.Where( fi => prog.UpdateProgress() && !m_progressAbort && filter(fi)).Select(fi => fi.FullName).ToList();
        }


        // this method matches the WorkDelegate in MyBGWorker, and can be passed to MyBGWorker object
        public static object Worker(object args,
                                    Func<bool> IsAborted,
                                    Action<int> UpdatePctComplete)
        {
            // args must be the top directory as a string. The scan keeps .cs files that are longer
            // than 1000 bytes and were written within the last month, measured from the time each
            // file is tested.
            return GetDirFileNames((string)args, new string[] { "*.cs" }, true, 
                                    fi => fi.Length > 1000 && 
                                           fi.LastWriteTime > DateTime.Now.AddMonths(-1),
                                    pct => {
                                               // IsAborted is polled only when the reported
                                               // percentage rises. With 1000 files that is about
                                               // every 10 files, so an abort takes effect within
                                               // roughly one percent of the list.
                                               m_progressAbort = IsAborted();
                                               UpdatePctComplete(pct);
                                           });
        }

        void Status( int pctComplete, int workState, object result )
        {
            string message = String.Format("Work State: {0}\nPercent Complete: {1}", workState, pctComplete);
            if( workState == 2 )
 	            String.Concat("Aborted... return value is ", ((int)result).ToString());
            else if( workState == 3 )
 	            String.Concat("Completed... return value is ", ((int)result).ToString());
        }

        public static void Test()
        {
            string[] list = SplitLineIntoTokens("*.pdf *.txt", true );
            string d = AppDir();

            string topLevelDir = @"c:\jobs";
            string newTopLevelDir = @"c:\bkupJobs";
            MyBGWorker t = new MyBGWorker(Worker, null, "Directory Search", "Finding files",false);
            t.Start(topLevelDir, 100000);
            m_progressAbort = false;
            m_progressDlg = new ProgressDlg("FileIO Progress", ()=>m_progressAbort = true, "Pct Complete" );
            m_progressDlg.Show();
            m_progressDlg.Hide();

            DirectoryInfo dirInfo = new DirectoryInfo(topLevelDir);
            string[] fileRegExprs = { "*.txt", "*.cs" };
         
            List<FileInfo> list2 = new List<FileInfo>();

            foreach( string pat in fileRegExprs )
            {
                FileInfo[] files = dirInfo.GetFiles(pat, SearchOption.AllDirectories );
                list2.AddRange(files);
            }


            List<string> list1 = list2.Select( fi => fi.FullName ).ToList();
            List<string> list3 = null;
            DirTreeCopy(list1, topLevelDir, newTopLevelDir, ref list3 );

        }

        // copies for one dir tree (srcTopLevelDir,...) to another tree (tgtTopLevelDir,...)
        // the list of source files (srcFiles) should have full paths, and should start with srcTopLevelDir
        // returns a new list of dest files and created dirs
        public static int DirTreeCopy(List<string> srcFiles, string srcTopLevelDir, string tgtTopLevelDir, ref List<string> dstFiles)
        {
            int stripTgtDir;
            
            // The target root is created up front but never added to dstFiles, so only the
            // subdirectories that this call creates are listed.
            if (!new DirectoryInfo(tgtTopLevelDir).Exists)
                Directory.CreateDirectory(tgtTopLevelDir);

            stripTgtDir = srcTopLevelDir.Length;

            // The ref list is reused when the caller passes one, so whatever it held before is
            // cleared.
            if (dstFiles == null)
                dstFiles = new List<string>();
            else
                dstFiles.Clear();

            foreach( string srcFile in srcFiles )
            {
                try
                {
                    // StartsWith here is case- and culture-sensitive, so a file whose path differs
                    // from srcTopLevelDir only in letter case is skipped without an error.
                    if (!srcFile.StartsWith(srcTopLevelDir))
                        continue;

                    string seg = Path.GetDirectoryName(srcFile).SafeEndString(stripTgtDir);

                    FileInfo fi = new FileInfo(srcFile);

                    // copy subdirs
                    string tgtDir = tgtTopLevelDir + seg;
                    if (!Directory.Exists(tgtDir ) )
                    {
                        Directory.CreateDirectory(tgtDir);
                        dstFiles.Add(tgtDir);
                    }

                    string tgtFile = Path.Combine( tgtDir, fi.Name);
                    // Copying never overwrites. The first existing target file stops the whole
                    // copy, leaving the files already copied in place and listed in dstFiles.
                    if (File.Exists( tgtFile ) )
                        return ERR.RErr( -1, "Error in DirTreeCopy (file already exists)");
                    else
                        File.Copy( srcFile, tgtFile );

                    dstFiles.Add(tgtFile);
                }
                catch (IOException ex)
                {
                    Console.WriteLine(ex.ToString());
                    return ERR.RErr(-1, "Error in DirTreeCopy (" + ex.ToString() + ")");
                }

            }

            return 0;
        }

        private void MyLengthyOperation()
        {
        }

        #region directory and file names
        public static string ConfigDir()
        {
            // Application.CommonAppDataPath ends with a product-version folder, so taking its
            // parent gives a folder that is shared across versions. A backslash is appended so
            // that file names can be concatenated directly.
            return Directory.GetParent(Application.CommonAppDataPath).FullName + @"\";
        }

        public static string AppDir()
        {
            return Application.StartupPath;
        }

        public static string TempDir()
        {
            return Path.GetTempPath();

        }
        public static string TempFile()
        {
            return TempFileWithExt(".txt");
        }

        /// <summary>
        /// Builds a random temp file name, such as "tmp12345.txt" in the temp folder; GetTempPath
        /// already ends with a separator. Any existing file with that name is deleted, so the
        /// caller receives a path that does not yet exist. ext must include its dot.
        /// </summary>
        public static string TempFileWithExt(string ext)
        {
            // A new Random is seeded from the clock on each call, so calls made very close
            // together can produce the same name.
            Random r = new Random();
            string filename = Path.GetTempPath() + @"tmp" + r.Next().ToString() + ext;
            if( File.Exists(filename) )
                File.Delete(filename);
            return filename;
        }

        /// <summary>
        /// Return directory part of file name (including trailing backslash). 
        /// If no dir is specified for file name the returns empty.
        /// </summary>
        /// <param name="fn"></param>
        /// <returns></returns>
        public static string GetDir(string fn)
        {
            string dir = "";

            try
            {
                // GetFullPath resolves relative names against the current directory: "a.txt"
                // yields the current directory plus a separator. A path that cannot be parsed
                // throws, and the catch leaves dir empty.
                dir = Path.GetDirectoryName(Path.GetFullPath(fn));
            }
            catch { }

            // The separator is added only when it is missing: for "c:\x.txt", GetDirectoryName
            // already returns "c:\", so it is not doubled.
            if (dir != "" )
                if (!dir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    dir = dir + Path.DirectorySeparatorChar;

            return dir;
        }

        /// <summary>
        /// Unlike ReplaceExt, this keeps a relative path relative: "data\b.txt" with ".csv" becomes
        /// "data\b.csv", and "b.txt" becomes "b.csv". newExt must include its dot, and the
        /// directory is always joined with a backslash. On any exception, fn is returned unchanged.
        /// </summary>
        public static string SetFileExtension(string fn, string newExt)
        {
            try
            {
                string dir = Path.GetDirectoryName(fn);
                string newFn = Path.GetFileNameWithoutExtension(fn)+ newExt;
                if( dir!="" )
                    newFn = dir + "\\" + newFn;
                return newFn;
            }
            catch
            {
                return fn;
            }
        }

        public static string SafeGetDirectoryName(string fn)
        {
            try
            {
                return Path.GetDirectoryName(fn);
            }
            catch
            {
                // Falls back to the application folder when the name cannot be parsed, so callers
                // always get a usable directory string.
                return AppDir();
            }
        }

        /// <param name="newExt">must include "."</param>
        public static string ReplaceExt(string fn, string newExt)
        {
            string dir = GetDir(fn);
            string name = Path.GetFileNameWithoutExtension(fn);

            return dir + name + newExt;
        }



        public static bool BrowseSaveFile(string initFile, string forceExt, ref string fn, params string[] ext)
        {
            return BrowseSaveFile(initFile, forceExt, /* overwritePrompt = */ true, ref fn, ext);
        }

        /// <summary>
        /// Turns bare extensions into a dialog filter: ext {"txt","csv"} gives "TXT Files|*.txt|CSV
        /// Files|*.csv|All Files|*.*". "All Files" is always the last entry, and with no extensions
        /// it is the only one.
        /// </summary>
        public static bool BrowseSaveFile(string initFile, string forceExt, bool overwritePrompt, ref string fn, params string[] ext)
        {
            string filter = "";

            if (ext != null)
                for (int i = 0; i < ext.Length; i++)
                {
                    if (i > 0)
                        filter += "|";
                    filter += ext[i].ToUpper() + " Files|*." + ext[i];
                }

            if (filter != "")
                filter += "|";
            filter += "All Files|*.*";

            return BrowseSaveFile(initFile, filter, forceExt, overwritePrompt, ref fn );
        }

        public static bool BrowseSaveFile(string initFile, string filter, string forceExt, ref string saveFn)
        {
            return BrowseSaveFile(initFile, filter, forceExt, /* overwritePrompt = */ true, ref saveFn);
        }

        /// <summary>
        /// fn is assigned only when the user confirms, so on cancel the caller's value is untouched
        /// and the method returns false.
        /// </summary>
        public static bool BrowseSaveFile(string initFile, string filter,
                                           string forceExt, bool overwritePrompt, ref string saveFn)
        {
            SaveFileDialog browse = new SaveFileDialog();

            browse.Filter = filter;

            browse.InitialDirectory = GetDir(initFile);
            browse.FileName = Path.GetFileName(initFile);

            browse.OverwritePrompt = overwritePrompt;

            if (browse.ShowDialog() != DialogResult.OK)
                return false;

            saveFn = browse.FileName;

            // forceExt is appended only when the chosen name does not already end with it. The
            // comparison is case-sensitive, so "A.TXT" with ".txt" becomes "A.TXT.txt".
            if (forceExt != null && forceExt != "")
            {
                if (!saveFn.EndsWith(forceExt))
                    saveFn = saveFn + forceExt;
            }

            return true;
        }

        /// <summary>
        /// Builds the same filter string as BrowseSaveFile's extension overload, then opens the
        /// dialog.
        /// </summary>
        public static bool BrowseOpenFile(string initFile, bool checkFileExists, ref string fn, params string[] ext)
        {
            string filter = "";

            if (ext != null)
                for (int i = 0; i < ext.Length; i++)
                {
                    if (i > 0)
                        filter += "|";
                    filter += ext[i].ToUpper() + " Files|*." + ext[i];
                }

            if (filter != "")
                filter += "|";
            filter += "All Files|*.*";

            return BrowseOpenFile(initFile, checkFileExists, filter, ref fn);
        }

        public static bool BrowseOpenFile(string initFile, bool checkFileExists, string filter, ref string fn)
        {
            OpenFileDialog browse = new OpenFileDialog();

            browse.Filter = filter;
            browse.CheckFileExists = checkFileExists;

            browse.InitialDirectory = GetDir(initFile);
            // If the initial name cannot be parsed, the dialog simply opens without a preset file
            // name instead of failing.
            try
            {
                browse.FileName = Path.GetFileName(initFile);
            }
            catch { }

            if (browse.ShowDialog() != DialogResult.OK)
                return false;

            fn = browse.FileName;

            return true;
        }

        /// <summary>
        /// Adds an Allow rule giving the Everyone group full control of the directory, inherited by
        /// its subfolders and files. NoPropagateInherit limits that inheritance to the directory's
        /// immediate children. Returns false only when the platform has no ACL support; a missing
        /// directory or denied access throws to the caller.
        /// </summary>
        public static bool GrantFullAccess(string fullPath)
        {
            DirectoryInfo dirinfo = new DirectoryInfo(fullPath);
            DirectorySecurity security;
            try { security = dirinfo.GetAccessControl(); }
            catch (PlatformNotSupportedException) { return false; }     // no Windows ACLs (Mono)
            SecurityIdentifier i = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            security.AddAccessRule(new FileSystemAccessRule(i, 
                                                        FileSystemRights.FullControl, 
                                                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, 
                                                        PropagationFlags.NoPropagateInherit, 
                                                        AccessControlType.Allow));

            dirinfo.SetAccessControl(security);
             
            return true;
        }

        /// <returns>0 if OK, <0 if error</returns>
        public static int Delete(string fn)
        {
            return Delete(fn, true);
        }

        /// <summary>
        /// A file that does not exist counts as deleted and returns 0. When logErr is false, a
        /// failure returns -1 without reporting through ERR.
        /// </summary>
        public static int Delete(string fn, bool logErr)
        {
            try
            {
                if (File.Exists(fn))
                    File.Delete(fn);
                return 0;
            }
            catch
            {
                if (logErr)
                    ERR.RErr(-1, "Error: can't delete file " + fn);
                return -1;
            }

        }


        /// <returns>0 if OK, <0 if error</returns>
        public static int Copy(string srcFn, string dstFn)
        {
            // A missing source returns 0 without copying anything. An existing destination makes
            // File.Copy throw, because it does not overwrite, and that is reported as an error.
            try
            {
                if (File.Exists(srcFn))
                    File.Copy(srcFn, dstFn);
                return 0;
            }
            catch
            {
                return ERR.RErr(-1, "Error: can't copy file " + srcFn + "to " + dstFn);
            }

        }

        #endregion directory and file names

        /// <summary>
        /// Returns 0 both for a missing or unreadable file and for an empty one, so callers cannot
        /// tell these cases apart from the result.
        /// </summary>
        public static int FileLen(string fn)
        {
            if (!File.Exists(fn))
                return 0;
            try
            {
                FileInfo fi = new FileInfo(fn);
                return (int)fi.Length;
            }
            catch
            {
            }
            return 0;
        }

        /// <returns>-1 error, 0 no error</returns>
        public static int FileModifiedDate(string fn, out DateTime dt)
        {
            // dt is set before the try so that it holds the current time whenever -1 is returned.
            dt = DateTime.Now;
            FileInfo fi = null;
            try
            {
                // FileInfo does not throw for a path that does not exist, so a missing file still
                // returns 0; only a path that cannot be parsed reaches the catch.
                fi = new FileInfo(fn);
                dt = fi.LastWriteTime;
            }
            catch
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Treats names that start with '#' or "//" as internal markers rather than real files; fn
        /// must not be empty.
        /// </summary>
        public static bool IsInternalFile(string fn)
        {
            if( fn == null )
                return false;

            return fn[0] == '#' || fn.StartsWith("//");
        }

        /// <summary>
        /// Scans the file in blocks of up to 1000 bytes and rejects it on the first NUL or any byte
        /// of 128 or above; an empty file counts as ASCII. A 2500-byte file is read as 1000, 1000
        /// and 500 bytes, and the step past the end of the last partial block ends the loop.
        /// </summary>
        public static bool IsASCIIFile(string fn)
        {
            if (fn == null || !File.Exists(fn))
                return false;
            int iLen = FileLen(fn);
            byte[] block = new byte[1000];
            int n = 0;
            while (n < iLen)
            {
                int tot = iLen - n;
                if (tot > block.Length)
                    tot = block.Length;
                if (FileReadUpToBytes(fn, n, block, 0, tot) < 0)
                    return false;
                for (int i = 0; i < tot; i++)
                {
                    if (block[i] >= 128 || block[i] == 0)
                        return false;
                }
                n = n + block.Length;
            }

            return true;
        }

        public static int DebugWriteMatlabFile(string baseFn, double[] data)
        {
            return 0;
        }

        public static int FileWriteDoubles(string fn, double[] data, int len)
        {
            return FileWriteDoubles(fn, 0, data, 0, len, FileMode.OpenOrCreate);
        }

        public static int FileWriteDoubles(string fn, double[] data)
        {
            int tot = (data == null ? 0 : data.Length);
            return FileWriteDoubles(fn, 0, data, 0, tot, FileMode.OpenOrCreate);
        }


        public static int FileWriteDoubles(string fn, double[] data, int len, FileMode mode)
        {
            return FileWriteDoubles(fn, 0, data, 0, len, mode);
        }

        /// <summary>
        /// Writes len doubles from data, starting at dataOffset, as 8-byte little-endian values
        /// through BinaryWriter, so 100 doubles produce 800 bytes. Returns len on success and -107
        /// on any exception; with len 0 the result is an empty file.
        /// </summary>
        public static int FileWriteDoubles(string fn, int fileOffset, double[] data, int dataOffset, int len, FileMode mode)
        {
            FileStream f = null;
            BinaryWriter bw = null;

            // The target is deleted before it is opened, so every mode here writes into a new file
            // and nothing of the old content survives.
            if (File.Exists(fn) )
                File.Delete(fn);

            try
            {
                f = new FileStream(fn, mode, FileAccess.Write);
                // Append mode does not allow seeking, so fileOffset is applied only in the other
                // modes.
                if (mode != FileMode.Append)
                    f.Position = fileOffset;
                bw = new BinaryWriter(f);

                for (int i = 0; i < len; i++)
                    bw.Write((double)data[i + dataOffset]);

            }
            catch
            {
                return -107;
            }
            finally
            {
                if (f != null)
                    f.Close();
                if (bw != null)
                    bw.Close();
                if (f != null)
                    f.Dispose();
            }

            return len;
        }

        public static int FileReadBytes(string fn, out byte[] data)
        {
            return FileReadBytes(fn, 0, 0, out data);
        }

        /// <summary>
        /// maxLen 0 means "to the end of the file". For a 1000-byte file: offset 200 with maxLen
        /// 300 reads 300 bytes, offset 200 with maxLen 0 reads 800, and offset 900 with maxLen 300
        /// reads the remaining 100. When nothing is left to read, it returns 0 and data stays null.
        /// </summary>
        public static int FileReadBytes(string fn, int fileOffset, int maxLen, out byte[] data)
        {
            data = null;
            if (!File.Exists(fn))
                return -105;

            int fileLen = FileLen(fn);
            if (maxLen > 0 && fileLen > (fileOffset + maxLen))
                fileLen = maxLen;
            else
                fileLen -= fileOffset;

            if (fileLen > 0)
            {
                data = new byte[fileLen];
                return FileReadBytes(fn, fileOffset, data, 0, fileLen);
            }
            else
                return 0;
        }

        public static int FileReadBytes(string fn, byte[] data, int len)
        {
            return FileReadBytes(fn, 0, data, 0, len);
        }

        public static int FileReadBytes(string fn, int fileOffset, byte[] data, int dataOffset, int len)
        {
            return FileReadBytesHelper(fn, fileOffset, data, dataOffset, len, true);
        }

        public static int FileReadUpToBytes(string fn, byte[] data, int maxLen)
        {
            return FileReadUpToBytes(fn, 0, data, 0, maxLen);
        }

        public static int FileReadUpToBytes(string fn, int fileOffset, byte[] data, int dataOffset, int maxLen)
        {
            return FileReadBytesHelper(fn, fileOffset, data, dataOffset, maxLen, false);
        }

        /// <summary>
        /// Shared reader. exact=true requires the whole range fileOffset..fileOffset+len to exist
        /// and a full read, otherwise it returns -107; exact=false only requires fileOffset to lie
        /// within the file and returns the number of bytes actually read. A missing file returns
        /// -105, and a range past the end returns ERR.RErr's result for -106.
        /// </summary>
        private static int FileReadBytesHelper(string fn, int fileOffset, byte[] data, int dataOffset, int len, bool exact)
        {
            FileStream f = null;
            BinaryReader br = null;
            int totRead = 0;

            if (!File.Exists(fn))
                return -105;

            try
            {
                f = new FileStream(fn, FileMode.Open, FileAccess.Read);
                if ((exact && f.Length < (fileOffset + len)) ||
                    (!exact && f.Length < fileOffset))
                {
                    return ERR.RErr(-106, "Unexpected end of file while reading " + fn);
                }
                

                f.Position = fileOffset;
                br = new BinaryReader(f);
                totRead = br.Read(data, dataOffset, len);
            }
            catch
            {
                return -107;
            }
            finally
            {
                if (f != null)
                    f.Close();
                if (br != null)
                    br.Close();
            }

            if (exact && totRead != len)
                return -107;
            else
                return totRead;
        }

        /// <summary>
        /// Starts a memory-initialization text file: the old file is deleted, then the DEPTH,
        /// WIDTH, hex radix, CONTENT and BEGIN lines are appended one at a time. It returns -108
        /// when data holds fewer than depth words, and otherwise the first failing append's code.
        /// </summary>
        private static int FileWriteMIFHeader<T>(string fn, int width, int depth, T[] data)
        {
            if (data.Length < depth)
                return -108;

            if (File.Exists(fn))
                File.Delete(fn);

            int ret = FileAppendString(fn, "DEPTH = " + depth.ToString() + @";", true);
            if (ret < 0)
                return ret;
            ret = FileAppendString(fn, "WIDTH = " + width.ToString() + @";", true);
            if (ret < 0)
                return ret;
            ret = FileAppendString(fn, "ADDRESS_RADIX = HEX;", true);
            if (ret < 0)
                return ret;
            ret = FileAppendString(fn, "DATA_RADIX = HEX;", true);
            if (ret < 0)
                return ret;
            ret = FileAppendString(fn, "CONTENT", true);
            if (ret < 0)
                return ret;
            ret = FileAppendString(fn, "BEGIN", true);
            if (ret < 0)
                return ret;

            return 0;
        }

        public static int FileWriteMIF(string fn, int width, int depth, uint[] data)
        {
            int ret = FileWriteMIFHeader<uint>(fn, width, depth, data);
            if (ret < 0)
                return ret;

            // The digit count is width divided by 4, rounded up: width 10 gives (10+3)/4 = 3, so
            // "X3", and value 0x1A at address 5 is written as "005:01A;". These are minimum
            // widths, so larger values or addresses simply take more digits.
            string hexFormat = "X" + ((width + 3) / 4).ToString(); // rounds up to nearest whole hex digit

            for (int i = 0; i < depth; i++)
            {
                // Addresses are padded to at least three hex digits in this overload and four in
                // the ulong one.
                string hexData = i.ToString("X3") + ":" + data[i].ToString(hexFormat) + ";";
                ret = FileAppendString(fn, hexData, true);
                if (ret < 0)
                    return ret;
            }

            ret = FileAppendString(fn, "END;", true);
            if (ret < 0)
                return ret;

            return 0;
        }

        public static int FileWriteMIF(string fn, int width, int depth, ulong[] data)
        {
            int ret = FileWriteMIFHeader<ulong>(fn, width, depth, data);
            if (ret < 0)
                return ret;

            string hexFormat = "X" + ((width + 3) / 4).ToString(); // rounds up to nearest whole hex digit

            for (int i = 0; i < depth; i++)
            {
                string hexData = i.ToString("X4") + ":" + data[i].ToString(hexFormat) + ";";
                ret = FileAppendString(fn, hexData, true);
                if (ret < 0)
                    return ret;
            }

            ret = FileAppendString(fn, "END;", true);
            if (ret < 0)
                return ret;

            return 0;
        }


        /// <summary>
        /// Text is encoded as ASCII, so any non-ASCII character is written as '?'. With newLine, a
        /// CRLF is added first and included in the returned byte count.
        /// </summary>
        public static int FileAppendString(string fn, string data, bool newLine = true)
        {
            if (newLine)
                data = data + "\r\n";
            byte[] byteBuf = Encoding.ASCII.GetBytes(data);
            return FileAppendBytes(fn, byteBuf, byteBuf.Length);
        }

        public static int FileAppendBytes(string fn, byte[] data)
        {
            return FileWriteBytes(fn, 0, data, 0, data.Length, FileMode.Append);
        }

        public static int FileAppendBytes(string fn, byte[] data, int len)
        {
            return FileWriteBytes(fn, 0, data, 0, len, FileMode.Append);
        }

        public static int FileWriteBytes(string fn, byte[] data, int len)
        {
            return FileWriteBytes(fn, 0, data, 0, len, FileMode.OpenOrCreate);
        }

        public static int FileWriteBytes(string fn, byte[] data)
        {
            return FileWriteBytes(fn, 0, data, 0, data.Length, FileMode.OpenOrCreate);
        }

        public static int FileWriteBytes(string fn, byte[] data, int len, FileMode mode)
        {
            return FileWriteBytes(fn, 0, data, 0, len, mode);
        }

        /// <summary>
        /// Shared writer; returns len on success and -107 on any exception. OpenOrCreate writes in
        /// place without truncating, so bytes of an existing file beyond fileOffset+len are left as
        /// they were.
        /// </summary>
        public static int FileWriteBytes(string fn, int fileOffset, byte[] data, int dataOffset, int len, FileMode mode)
        {
            FileStream f = null;
            BinaryWriter bw = null;

            try
            {
                f = new FileStream(fn, mode, FileAccess.Write);
                if (mode != FileMode.Append)
                    f.Position = fileOffset;
                bw = new BinaryWriter(f);

                bw.Write(data, dataOffset, len);
            }
            catch
            {
                return -107;
            }
            finally
            {
                if (f != null)
                    f.Close();
                if (bw != null)
                    bw.Close();
            }

            return len;
        }



        #region hex file handling
        /// <summary>
        /// Returns null both when the file does not exist and when reading fails, so callers cannot
        /// tell the two apart.
        /// </summary>
        public static StringBuilder ReadTextFile(string FileName)
        {
            StreamReader sr = null;

            if (!File.Exists(FileName))
                return null;

            try
            {
                sr = new StreamReader(FileName);
                StringBuilder sb = new StringBuilder();

                // Each pass allocates a fresh 32768-character buffer and appends it whole to the
                // builder.
                for( char[] cbuf=new char[32768]; sr.ReadBlock(cbuf, 0, cbuf.Length) > 0; cbuf=new char[32768])
                    sb.Append(cbuf);

                return sb;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
        }

        public static string[] SplitFileByLine(string FileName)
        {
            return SplitFileByLine(FileName, new char[] { '\n' });
        }

        /// <summary>
        /// CRLF is normalized to LF before splitting, so the default '\n' separator handles both
        /// line endings. The appended " \n " terminates the last line and adds a final blank
        /// element: "a\r\nb" splits into "a", "b " and " ". Trailing blanks vanish once a line is
        /// tokenized.
        /// </summary>
        public static string[] SplitFileByLine(string FileName, params char[] separators)
        {
            StringBuilder sb = ReadTextFile(FileName);
            if (sb == null)
                return null;

            sb = sb.Replace("\r\n", "\n");
            sb.Append(" \n ");

            return sb.ToString().Split(separators);
        }

        public static string[] SplitLineIntoTokens(string line, bool allowQuotedTokens)
        {
            // Space, comma, tab, '=' and NUL all separate tokens, so "A=1, B" yields "A", "1" and
            // "B". Runs of separators produce no empty tokens.
            char[] separators = { ' ', ',', '\t', '=', '\0' };
            return SplitLineIntoTokens(line, separators, allowQuotedTokens);
        }

        /// <summary>
        /// Returns null for a null line. Without quote handling it is a plain split that drops
        /// empty tokens. With quote handling, text inside double quotes becomes one token with its
        /// separators kept, and the quotes are removed.
        /// </summary>
        public static string[] SplitLineIntoTokens(string line, char[] separators, bool allowQuotedTokens)
        {
            string[] splitArr;
            List<string> list = new List<string>();

            if (line == null)
                return null;

            line = line.Trim();
            if (!allowQuotedTokens)
            {
                splitArr = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                return splitArr;
            }

            list.Clear();

            string s;
            int startInx = 0;
            while (true)
            {
                // Worked trace for the input a="x y", b: the first quote is at index 2, so "a=" is
                // split into "a"; the closing quote is at 6, so "x y" is added whole; scanning
                // resumes at 7, and ", b" gives "b". The result is a, x y, b.
                int inx1 = line.IndexOf('"', startInx);
                if (inx1 >= 0)
                {
                    s = line.Substring(startInx, inx1 - startInx);
                    splitArr = s.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < splitArr.Length; i++)
                        list.Add(splitArr[i]);
                }
                else
                {
                    s = line.Substring(startInx);
                    splitArr = s.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < splitArr.Length; i++)
                        list.Add(splitArr[i]);
                    break;
                }

                int inx2 = line.IndexOf('"', inx1 + 1);
                // A pair of adjacent quotes adds an empty token, since the substring between them
                // has length 0.
                if (inx2 >= 0)
                {
                    s = line.Substring(inx1 + 1, inx2 - inx1 - 1);
                    list.Add(s);
                }
                else
                {
                    // An unmatched opening quote makes the rest of the line a single token and
                    // ends the scan.
                    s = line.Substring(inx1 + 1);
                    list.Add(s);
                    break;
                }

                startInx = inx2 + 1;
            } // while

            splitArr = list.ToArray();

            return splitArr;
        }

        // isAscii - returns true only if we had/are reading a valid Ascii file
        // data - on input, current data buffer
        //        on output - buffer holding the data that was read (resized to its length)
        // dataLen - on output - len of valid data that was read
        // 0 - OK, <0 error, -305 - hex file with syntax error
        public static int ReadAsciiHexFile(string hexFn, ref bool isAscii, ref byte[] data, ref int dataLen)
        {
            int n = 0;
            int v = 0;
            string[] splitArr = null;

            isAscii = false;
            string[] arrLines = SplitFileByLine(hexFn);
            if (arrLines == null)
                return 0;

            for (int j = 0; j < arrLines.Length; j++)
            {
                string errMsg = string.Format("Error parsing file {0} at line {1}:", hexFn, (j + 1).ToString());
                string errExtra = string.Format("\"{0}\"", arrLines[j]);

                splitArr = SplitLineIntoTokens(arrLines[j], true);
                // Only the first token is checked for "//", so a line is skipped as a comment only
                // when it begins with one.
                if (splitArr.Length == 0 || splitArr[0].StartsWith(@"//"))
                    continue;

                if (splitArr[0] == @"#ASCII")
                {
                    isAscii = true;
                    n = 0;
                    data = new byte[100000];
                    continue;
                }

                if (!isAscii)
                    continue;

                // process line in hex file
                for (int i = 0; i < splitArr.Length; i++)
                {
                    // The buffer doubles when it is full (100000, then 200000 bytes), so no line
                    // length or file size limit is imposed.
                    if (n == data.Length)	// need to make data buffer bigger
                        Array.Resize(ref data, 2 * data.Length);
                    if (!Util.ParseHexInt(splitArr[i], ref v))
                    {
                        ERR.m_errorMsg = errMsg + string.Format("\nInvalid hex value: {0}\n", splitArr[i]) + errExtra;
                        ERR.m_errorCode = -305; // parse error in hex file
                        return ERR.m_errorCode;
                    }
                    // Each token must hold a single byte value from 0 to FF; a larger value stops
                    // parsing with -192, while a token that does not parse as hex stops it with
                    // -305.
                    if (v < 0 || v > 0xFF) // invalid ascii hex data value
                    {
                        ERR.m_errorMsg = errMsg + string.Format("\nHex value out of range: {0}\n", splitArr[i]) + errExtra;
                        ERR.m_errorCode = -192; // parse error in hex file
                        return ERR.m_errorCode;
                    }
                    data[n++] = (byte)v;
                }

            }

            dataLen = n;
            // The buffer is trimmed to the parsed count. When no marker was found, the count is 0
            // and data becomes an empty array.
            Array.Resize(ref data, dataLen);

            return 0;
        }


        /// <summary>
        /// len is the parsed byte count for a file with a "#ASCII" marker and the raw file size
        /// otherwise. Parse errors are returned only when the file was recognized as ASCII hex.
        /// </summary>
        public static int HexFileLen(string fileName, ref int len, ref bool isAscii)
        {
            int bufLen = 0;
            byte[] data = null;
            if (!File.Exists(fileName))
            {
                ERR.m_errorCode = -105; // file doesn't exist
                ERR.m_errorMsg = "File " + fileName + " does not exist";
                return ERR.m_errorCode;
            }

            if (ReadAsciiHexFile(fileName, ref isAscii, ref data, ref bufLen) < 0)
            {
                if (isAscii)
                    return ERR.m_errorCode;
            }
            if (!isAscii)
                len = FileIO.FileLen(fileName);
            else
                len = bufLen;

            return 0;
        }

        /// <summary>
        /// For a file without a "#ASCII" marker, hexOffset and hexMaxLen go to FileReadBytes, so a
        /// hexMaxLen of 0 reads to the end. For an ASCII-hex file the parsed bytes are sliced in
        /// memory instead.
        /// </summary>
        public static int ReadHexFile(string fileName, int hexOffset, int hexMaxLen, out byte[] data)
        {
            bool isAscii = false;
            int bufLen = 0;
            data = null;
            if (!File.Exists(fileName))
            {
                ERR.m_errorCode = -105; // file doesn't exist
                ERR.m_errorMsg = "File " + fileName + " does not exist";
                return ERR.m_errorCode;
            }

            if (ReadAsciiHexFile(fileName, ref isAscii, ref data, ref bufLen) < 0)
            {
                if (isAscii)
                    return ERR.m_errorCode;
            }

            if (!isAscii)
            {
                // read as binary file and copy into data
                int ret = FileIO.FileReadBytes(fileName, hexOffset, hexMaxLen, out data);
                if (ret < 0)
                {
                    ERR.m_errorCode = ret;
                    ERR.m_errorMsg = "Can't read file " + fileName;
                    return ret;
                }
            }
            else
            {
                // copy from buffer data to match offset/max_len
                hexOffset = hexOffset.Clip(0, data.Length - 1);
                int end = hexOffset + hexMaxLen;
                end = end.Min(data.Length);
                if (end >= hexOffset)
                {
                    byte[] data1 = new byte[end - hexOffset];
                    Array.Copy(data, hexOffset, data1, 0, end - hexOffset);
                    data = data1;
                }
                else // invalid range specified
                {
                    data = new byte[0];
                }

            }

            // This catches a binary read that found nothing left after hexOffset, where
            // FileReadBytes returns 0 and leaves data null.
            if (data == null)
            {
                ERR.m_errorCode = -104;
                ERR.m_errorMsg = "Cant'read file " + fileName;
                return ERR.m_errorCode;
            }
            else
                return 0;
        }

        #endregion hex file handling


        #region data formatting
        /// <summary>
        /// Formats at most maxDataLen values, each followed by a space: in hex, with maxHexDigits
        /// 4, the value 26 becomes "001Ah ". truncated reports whether some values were left out; a
        /// null array gives "" with truncated false.
        /// </summary>
        public static string FormatIntListData(int[] data, bool hex, int maxDataLen, int maxHexDigits, ref bool truncated)
        {
            truncated = false;
            if (data == null)
                return "";

            int len = maxDataLen;
            if (data.Length < len)
                len = data.Length;
            StringBuilder sb = new StringBuilder("");

            for (int i = 0; i < len; i++)
            {
                if (hex)
                    sb.Append(data[i].ToString("X" + maxHexDigits.ToString()) + "h ");
                else
                    sb.Append(data[i].ToString() + " ");
            }

            truncated = len < data.Length;
            return sb.ToString();
        }

        /// <summary>
        /// Same as FormatIntListData, but every byte uses two hex digits: 10 becomes "0Ah ".
        /// </summary>
        public static string FormatByteListData(byte[] data, bool hex, int maxDataLen, ref bool truncated)
        {
            truncated = false;
            if (data == null)
                return "";

            int len = maxDataLen;
            if (data.Length < len)
                len = data.Length;
            StringBuilder sb = new StringBuilder("");

            for (int i = 0; i < len; i++)
            {
                if (hex)
                    sb.Append(data[i].ToString("X2") + "h ");
                else
                    sb.Append(data[i].ToString() + " ");
            }

            truncated = len < data.Length;
            return sb.ToString();
        }

        /// <summary>
        /// bytes is set to the number of bytes actually shown, which is maxDisplayLen when the
        /// output was truncated. On a read error, all three outputs are cleared and the error code
        /// is returned.
        /// </summary>
        public static int FormatHexDataFromFile(string fileName, bool hex, int maxDisplayLen,
                                              int hexOffset, int hexMaxLen, ref string text, ref bool truncated, ref int bytes)
        {
            byte[] data;

            int ret = ReadHexFile(fileName, hexOffset, hexMaxLen, out data);
            if (ret < 0)
            {
                text = "";
                truncated = false;
                bytes = 0;
                return ret;
            }

            text = FormatByteListData(data, hex, maxDisplayLen, ref truncated);
            if (truncated)
                bytes = maxDisplayLen;
            else
                bytes = data.Length;

            return 0;
        }

        #endregion data formatting

        #region ProgressClass
        /// <summary>
        /// Per-scan version of the static progress counters, so that a scan such as the filtered
        /// GetDirFileNames does not share its counts with other calls.
        /// </summary>
        public class Progress
        {
            public int m_progressTotal;
            public int m_progressInx;
            public int m_progressPct;
            public bool m_progressAbort;
            public Action<int> m_reportProgress;

            public Progress(int progressTotal, Action<int> reportProgress)
            {
                Init(progressTotal, reportProgress);
            }

            /// <summary>
            /// Resets every counter, so one instance can be reused for another run with a new
            /// total.
            /// </summary>
            public void Init(int progressTotal, Action<int> reportProgress)
            {
                m_progressTotal = progressTotal;
                m_progressPct = 0;
                m_progressInx = 0;
                m_progressAbort = false;
                m_reportProgress = reportProgress;
            }

            /// <summary>
            /// Returns false only after m_progressAbort has been set on this instance; otherwise it
            /// returns true and advances the count. With a total of 4, successive calls compute 0,
            /// 25, 50 and 75, and only the rises are reported: 0 and 100 never reach the callback.
            /// With a total of 0 or less, nothing is reported, but it still returns true.
            /// </summary>
            public bool UpdateProgress()
            {
                if (m_progressAbort)
                    return false;

                if (m_progressTotal > 0)
                {
                    int pct = 100 * m_progressInx++ / m_progressTotal;
                    if (pct > m_progressPct)
                    {
                        m_progressPct = pct;
                        if( m_reportProgress != null )
                            m_reportProgress(pct);
                    }
                }

                return true;
            }
        }
        #endregion ProgressClass
    }

};
