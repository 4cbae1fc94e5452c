/*
 * Classifies and extracts what is dropped on a form (a web address, a file list or text). It also
 * creates and reads Windows shortcut files through the Windows Script Host COM objects, and turns
 * path strings into file names Windows will accept. Drop handling runs in two steps:
 * CheckDragEnter or CheckDragFileEnter sets the drag effect, then GetDropURL, GetDropFile or
 * GetDropText pull the payload. Each of those tries data formats in a fixed order and uses
 * judgeURLorFile to sort plain text. GetValidFilename chains deleteDotSpace, the reserved-name
 * pass of changeSubDirectory and checkNameConflict. Every method logs its entry and exit through
 * LogOut.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IWshRuntimeLibrary; // [参照の追加] - [.Net]タブ - [Interop.IWshRuntimeLibrary]

namespace EasyDataTransfer
{
	/// <summary>
	/// 双方のターミナルで使われるユーティリティクラスです。
	/// </summary>
	class Utilities
	{
		/// <summary>
		/// Accepts a drag in priority order: first an http or https address when the source allows
		/// Link, with the Unicode format tried before the ANSI one. Then a file list, then text,
		/// both of which need Copy. e.Effect is set only on success. When an address is offered but
		/// Link is not allowed, the file and text checks still run. Returns false with the effect
		/// untouched when nothing qualifies.
		/// </summary>
		public static bool CheckDragEnter(DragEventArgs e)
		{
            LogOut.FUNC_IN("Utilities.CheckDragEnter()");
            // Each format is decoded and scheme-checked; if the Unicode form is present but not
            // http, the ANSI form still gets its chance through the second operand.
            if ((e.Data.GetDataPresent("UniformResourceLocatorW") && IsHttpScheme(getDropURLW(e))) ||
                (e.Data.GetDataPresent("UniformResourceLocator") && IsHttpScheme(getDropURL(e))))
            {
                if ((e.AllowedEffect & DragDropEffects.Link) != 0)
                {
                    e.Effect = DragDropEffects.Link;
                    LogOut.FUNC_OUT("Utilities.CheckDragEnter() (url)");
                    return true;
                }
            }
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if ((e.AllowedEffect & DragDropEffects.Copy) != 0)
                {
                    e.Effect = DragDropEffects.Copy;
                    LogOut.FUNC_OUT("Utilities.CheckDragEnter() (file)");
                    return true;
                }
            }
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Data.GetData(DataFormats.Text);
                if ((e.AllowedEffect & DragDropEffects.Copy) != 0)
                {
                    e.Effect = DragDropEffects.Copy;
                    LogOut.FUNC_OUT("Utilities.CheckDragEnter() (text)");
                    return true;
                }
            }
            LogOut.FUNC_OUT("Utilities.CheckDragEnter() (unknown)");
            return false;
		}

        public static bool IsHttpScheme(string text)
        {
            LogOut.FUNC_IN("Utilities.IsHttpScheme()");
            bool scheme = false;

            if (text != null)
            {
                scheme = text.StartsWith("http://", StringComparison.CurrentCultureIgnoreCase) ||
                         text.StartsWith("https://", StringComparison.CurrentCultureIgnoreCase);
            }
            LogOut.FUNC_OUT("Utilities.IsHttpScheme()");
            return scheme;
        }


        /// <summary>
        /// File-only variant of CheckDragEnter, for targets that take nothing but dropped files.
        /// </summary>
        public static bool CheckDragFileEnter(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.CheckDragFileEnter()");
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                if ((e.AllowedEffect & DragDropEffects.Copy) != 0)
                {
                    e.Effect = DragDropEffects.Copy;
                    LogOut.FUNC_OUT("Utilities.CheckDragFileEnter() (file)");
                    return true;
                }
            }
            LogOut.FUNC_OUT("Utilities.CheckDragFileEnter() (unknown)");
            return false;
        }

        public static string GetDropURL(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.GetDropURL()");
            string url = null;
            // The first source giving non-null wins: Unicode address, ANSI address, a single
            // dropped .url file, then text classed as a URL. Returns null when none do.
            if ((url = getDropURLW(e)) != null ||
                (url = getDropURL(e)) != null ||
                (url = getDropURLFile(e)) != null ||
                (url = getDropURLText(e)) != null)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "Utilities.GetDropURL() url=" + url);
            }
            LogOut.FUNC_OUT("Utilities.GetDropURL()");
            return url;
        }

        public static string[] GetDropFile(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.GetDropFile()");
            string[] name;
            // The as cast yields null when FileDrop is absent; text is then accepted only when
            // judgeURLorFile classes it as a file path, giving a one-element array.
            if ((name = e.Data.GetData(DataFormats.FileDrop) as string[]) != null ||
                (name = getDropFileText(e)) != null)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "Utilities.GetDropFile() strAry[0]=" + name[0]);
            }
            LogOut.FUNC_OUT("Utilities.GetDropFile()");
            return name;
        }

        public static string GetDropText(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.GetDropText()");
            string text = e.Data.GetData(DataFormats.Text) as string;
            // Only free text is returned; a URL, a path or empty text gives null, so URL and file
            // drops never double as search text.
            if (judgeURLorFile(text) != dropType.srchText)
            {
                text = null;
            }

            LogOut.FUNC_OUT("Utilities.GetDropText()");
            return text;
        }

        /// <summary>
        /// Reads the "UniformResourceLocatorW" format as a stream of UTF-16 text; decoding errors
        /// are logged and give null.
        /// </summary>
        private static string getDropURLW(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.getDropURLW()");
            string url = null; 
            // "UniformResourceLocatorW"で取り出せるのはIE 4.0/5.0/6.0(以上?)でのみの模様
            MemoryStream stream = e.Data.GetData("UniformResourceLocatorW") as MemoryStream;
            if (stream != null)
            {
                byte[] sAry = stream.ToArray();
                if (sAry != null)
                {
                    try
                    {
                        url = Encoding.Unicode.GetString(sAry);
                        // The stream carries a NUL terminator and possibly bytes after it; cutting
                        // at the first '\0' keeps only the address.
                        int pos = url.IndexOf('\0');
                        if (pos >= 0)
                        {
                            url = url.Substring(0, pos);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "Utilities.getDropURLW() " + ex.Message);
                        url = null;
                    }
                }
            }
            LogOut.FUNC_OUT("Utilities.getDropURLW()");
            return url;
        }   

        /// <summary>
        /// Same as getDropURLW for the ANSI format, decoded with the system default code page.
        /// </summary>
        private static string getDropURL(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.getDropURL()");
            string url = null;
            MemoryStream stream = e.Data.GetData("UniformResourceLocator") as MemoryStream;  // Ansi
            if (stream != null)
            {
                byte[] sAry = stream.ToArray();
                if (sAry != null)
                {
                    try
                    {
                        url = Encoding.Default.GetString(sAry);
                        int pos = url.IndexOf('\0');
                        if (pos >= 0)
                        {
                            url = url.Substring(0, pos);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "Utilities.getDropURL() " + ex.Message);
                        url = null;
                    }
                }
            }
            LogOut.FUNC_OUT("Utilities.getDropURL()");
            return url;
        }

        /// <summary>
        /// Handles a drag of one Internet shortcut (.url) file by reading it as text. More than one
        /// file, another extension or an I/O error gives null.
        /// </summary>
        private static string getDropURLFile(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.getDropURLFile()");
            string url = null; 

            // ドラック元がインターネット ショートカット
            string[] sArys = e.Data.GetData(DataFormats.FileDrop) as string[];
            if ((sArys != null) && (sArys.Length == 1)) 
            {
                try 
                {
                    FileInfo fileInfo = new FileInfo(sArys[0]);
                    // ターゲットがインターネット ショートカット
                    if (fileInfo.Extension.Equals(".url", StringComparison.CurrentCultureIgnoreCase)) 
                    {
                        using (StreamReader sr = fileInfo.OpenText())
                        {
                            string line = null;
                            // Scans the lines, trimmed, until the first one that begins with
                            // "URL=" in any case; that line alone decides the result.
                            while ((line = sr.ReadLine()) != null) 
                            {
                                line = line.Trim();
                                if (line.StartsWith("URL=", StringComparison.CurrentCultureIgnoreCase)) 
                                {
                                    url = line.Substring(4);
                                    if (IsHttpScheme(url)) 
                                    {
                                        break;
                                    } 
                                    else 
                                    {
                                        // A non-http address ends the search with null; later URL=
                                        // lines are not consulted.
                                        url = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex) 
                {
                    LogOut.WriteLine(LogOut.LogType_Information, "Utilities.getDropURLFile() " + ex.Message);
                    url = null;
                }
            }
            LogOut.FUNC_OUT("Utilities.getDropURLFile()");
            return url;
        }

        private static string getDropURLText(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.getDropURLText()");
            string url = e.Data.GetData(DataFormats.Text) as string;

            if (judgeURLorFile(url) != dropType.url)
            {
                url = null;
            }
            LogOut.FUNC_OUT("Utilities.getDropURLText()");
            return url;
        }

        /// <summary>
        /// Turns text classed as a file path into a one-element array, stripping a file URI prefix.
        /// </summary>
        private static string[] getDropFileText(DragEventArgs e)
        {
            LogOut.FUNC_IN("Utilities.getDropFileText()");
            string[] strAry = null;

            string text = e.Data.GetData(DataFormats.Text) as string;

            if (judgeURLorFile(text) == dropType.file)
            {
                strAry = new string[1];
                if (text.StartsWith("file:///", StringComparison.CurrentCultureIgnoreCase))
                {
                    strAry[0] = text.Substring(8);
                }
                else if (text.StartsWith("file://", StringComparison.CurrentCultureIgnoreCase))
                {
                    strAry[0] = text.Substring(7);
                }
                else
                {
                    strAry[0] = text;
                }
            }
            LogOut.FUNC_OUT("Utilities.getDropFileText()");
            return strAry;
        }

        private enum dropType
        {
            url,        // リンク ( http://localhost/ , http://localhost/home/, ... )
            file,       // ファイル ( file://localhost/Dir/sub/file , c:\dir\file, \\server\Dir\sub\file )
            srchText,   // 検索文字列
            unknown,
        }

        private static dropType judgeURLorFile(string text)
        {
            LogOut.FUNC_IN("Utilities.judgeURLorFile() text=" + (text == null ? "(null)" : text));
            dropType type;

            if (text == null || text.Length <= 0)
            {
                type = dropType.unknown;
            }
            else if (IsHttpScheme(text))
            {
                type = dropType.url;
            }
            else if (text.StartsWith("file://", StringComparison.CurrentCultureIgnoreCase))
            {
                type = dropType.file;
            }
            else if (text.StartsWith("\\\\"))
            {
                type = dropType.file;
            }
            else if (text.Length >= 2 && char.IsLetter(text[0]) && text[1] == ':')
            {
                type = dropType.file;
            }
            else
            {
                type = dropType.srchText;
            }
            LogOut.FUNC_OUT("Utilities.judgeURLorFile() type=" + type.ToString());
            return type;
        }

        /// <summary>
		/// パスからファイル名部分を取り出す
		/// </summary>
		public static string GetNamePart(string path, char separ)
		{
            // Returns the last segment after separ, ignoring one trailing separator. With '/',
            // "a/b/c" gives "c", "a/b/" gives "b", "abc/" gives "abc", and "abc" is returned
            // whole. path must not be null.
            LogOut.FUNC_IN("Utilities.GetNamePart() path=" + path);
            int sep;
            string name;
            
            // セパレータがファイル名の中に含まれる場合は対応しない。
			if ((sep = path.LastIndexOf(separ)) < 0)
            {
				name = path;
			}
			else if (sep + 1 < path.Length)
            {
				name = path.Substring(sep + 1);
			}
            else
            {
                // Trailing-separator case: length indexes that separator, and the search restarts
                // just before it to find the previous one.
                int length = path.Length - 1;
                sep = path.LastIndexOf(separ, length - 1);
                if (sep < 0)
                {
                    name = path.Substring(0, length);
                }
                else
                {
                    name = path.Substring(sep + 1, length - sep - 1);
                }
            }
            LogOut.FUNC_OUT("Utilities.GetNamePart() name=" + name);
			return name;
		}

        /// <summary>
        /// ショートカットを作成
        /// </summary>
        /// <param name="sShortcutFilePath">作成する.lnkファイルのパス</param>
        /// <param name="sTargetPath">ショートカットの実体のパス</param>
        /// <param name="sArguments">引数</param>
        /// <param name="sWorkingDirectory">作業ディレクトリ</param>
        /// <param name="sHotkey">ホットキー</param>
        /// <param name="iWindowStyle">実行時のスタイル</param>
        /// <param name="sDescription">ショートカットの説明文</param>
        /// <param name="sIconLocation">アイコンファイルのパス(実体のパスを指定するとアイコンが変更されるので使用注意)</param>
        public static void CreateShortcutFile(string sShortcutFilePath
                                             ,string sTargetPath 
                                             ,string sArguments 
                                             , string sWorkingDirectory 
                                             , string sHotkey
                                             , int iWindowStyle
                                             , string sDescription 
                                             , string sIconLocation)
        {
            // WshShell.CreateShortcut builds the shortcut object in memory, loading it if the file
            // exists; nothing is written until Save. Exceptions from any setter or from Save reach
            // the caller. The finally block still releases both COM references, shortcut first,
            // without waiting for garbage collection.
            LogOut.FUNC_IN("Utilities.CreateShortcutFile()");
            WshShell shell = null;
            IWshShortcut shortcut = null;

            try
            {
                shell = new WshShell() ;

                shortcut = (IWshShortcut)shell.CreateShortcut(sShortcutFilePath) ;
                shortcut.TargetPath = sTargetPath ;
                shortcut.Arguments = sArguments ;
                shortcut.WorkingDirectory = sWorkingDirectory ;
                shortcut.Hotkey = sHotkey ;
                shortcut.WindowStyle = iWindowStyle ;
                shortcut.Description = sDescription ;
                shortcut.IconLocation = sIconLocation ;
                shortcut.Save() ;
            }
            finally
            {
                if (shortcut != null && System.Runtime.InteropServices.Marshal.IsComObject(shortcut))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(shortcut) ;
                }
                if (shell != null && System.Runtime.InteropServices.Marshal.IsComObject(shell))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(shell) ;
                }
            }
            LogOut.FUNC_OUT("Utilities.CreateShortcutFile()");
       }

        public static string GetShortcutFileTargetPath(string path)  
        {
            // Opens an existing .lnk through the same COM calls and reads its target.
            LogOut.FUNC_IN("Utilities.GetShortcutFileTargetPath()");
            WshShell shell = null;
            IWshShortcut shortcut = null;

            try
            {
                shell = new WshShell();

                shortcut = (IWshShortcut)shell.CreateShortcut(path);
                LogOut.FUNC_OUT("Utilities.GetShortcutFileTargetPath()");
                // The return value is evaluated before the finally block runs, so TargetPath is
                // read while the COM objects are still alive.
                return shortcut.TargetPath;
            }
            finally
            {
                if (shortcut != null && System.Runtime.InteropServices.Marshal.IsComObject(shortcut))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(shortcut);
                }
                if (shell != null && System.Runtime.InteropServices.Marshal.IsComObject(shell))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(shell);
                }
            }
        }

        public static string GetLegalFilename(string oldString)
        {
            LogOut.FUNC_IN("Utilities.GetLegalFilename()");
            // Trailing dots and spaces are stripped from every segment first, so "con. " becomes
            // "con" and is then caught as a device name.
            string newString = deleteDotSpace(oldString, 0);

            // Keys 0 to 21 hold the 22 reserved device names: AUX, CON, NUL, PRN, COM1 to COM9
            // (i-3 for i from 4 to 12) and LPT1 to LPT9 (i-12 for i from 13 to 21).
            Hashtable deviceFiles = new Hashtable();
            deviceFiles[0] = "AUX";
            deviceFiles[1] = "CON";
            deviceFiles[2] = "NUL";
            deviceFiles[3] = "PRN";
            int i;
            for(i = 4; i < 13; i++)
            {
                deviceFiles[i] = "COM" + (i-3);
            }
            for(i = 13; i < 22; i++)
            {
                deviceFiles[i] = "LPT" + (i-12);
            }
            // With a backslash present, checking starts at the first one, so the part before it
            // (such as a drive "C:") is never compared. Without one, the whole text is checked
            // from 0.
            int curLocation = newString.IndexOf("\\");
            if (curLocation == -1)
            {
                curLocation = 0;
            }
            // Every name is applied to the whole path in turn. Example: "dir\con.txt" becomes
            // "dir\con(1).txt" when no such file exists.
            for (int count = 0; count < deviceFiles.Count; count++)
            {
                newString = changeSubDirectory(newString, (string)deviceFiles[count], curLocation);
            }
            LogOut.FUNC_OUT("Utilities.GetLegalFilename()");
            return newString;
        }

        public static string GetValidFilename(string oldString)
        {
            LogOut.FUNC_IN("Utilities.GetValidFilename");
            // Two steps: reserved names are made legal, then a counter is added if the result
            // collides with an existing file.
            string newString = GetLegalFilename(oldString);
            newString = checkNameConflict(newString);
            LogOut.FUNC_OUT("Utilities.GetValidFilename");
            return newString;
        }

        /// <summary>
        /// ファイル名として使えるか（禁止文字なし、予約名・末尾のドットや空白なし）
        /// </summary>
        public static bool isLegalFileName(string name)
        {
            // True only when none of the cleaning steps would change the name. "a." (trailing
            // dot), "NUL" (device name) and "a:b" (forbidden ':') are all false.
            LogOut.FUNC_IN("Utilities.isLegalFileName()");
            // A single name, so the backslash is refused as well as DeleteIllegalChar's set.
            bool legal = name.IndexOf('\\') < 0 && DeleteIllegalChar(name) == name && GetLegalFilename(name) == name;
            LogOut.FUNC_OUT("Utilities.isLegalFileName()");
            return legal;
        }

        public static string DeleteIllegalChar(string oldName)
        {
            // Removes each character of the forbidden set. The scan runs from the end so that a
            // removal never shifts characters not yet visited. The backslash is kept, so full
            // paths pass through; "a:b?c" gives "abc".
            LogOut.FUNC_IN("Utilities.DeleteIllegalChar()");
            string illegalChars = "/:*?\"<>|";

            StringBuilder newName = new StringBuilder(oldName);

            for (int count = newName.Length - 1; count >= 0; count--)
            {
                if (illegalChars.IndexOf(newName[count]) >= 0)
                {
                    newName.Remove(count,1);
                }
            }
            LogOut.FUNC_OUT("Utilities.DeleteIllegalChar()");
            return newName.ToString();
        }

        /// <summary>
        /// 列の位置を取得する（Abs=タブ内の絶対位置、Rel=表示中の列での位置、なければ-1）
        /// </summary>
        public static int getColumnIndex(ColumnPosType posType, TabType tab, ColumnType column)
        {
            // Abs gives the position in the tab's full column list; Rel first removes the columns
            // the user has hidden. A column the tab lacks, or a hidden one under Rel, gives -1.
            // Example: on the Music tab, Title is 4 absolute and 3 relative when Size is hidden.
            LogOut.FUNC_IN("Utilities.getColumnIndex()");
            // Every tab has Name, Size, Category and ModifyDate; the optional columns of the tab
            // follow in ColumnType order.
            System.Collections.Generic.List<ColumnType> columns = new System.Collections.Generic.List<ColumnType>(
                new ColumnType[] { ColumnType.Name, ColumnType.Size, ColumnType.Category, ColumnType.ModifyDate });
            if (tab == TabType.Image || tab == TabType.Movie)
            {
                columns.Add(ColumnType.CreateTime);
            }
            else if (tab == TabType.Music)
            {
                columns.AddRange(new ColumnType[] { ColumnType.Title, ColumnType.Artist, ColumnType.Album,
                                                    ColumnType.Duration, ColumnType.Track, ColumnType.Genre });
            }
            if (posType == ColumnPosType.Rel && columns.Contains(column))
            {
                Settings.columnDispSetting st = Settings.GetInstance().GetColumnDisplaySetting(tab);
                // The array is indexed by (int)c, so its order must match the numeric values of
                // ColumnType; Name is always shown.
                bool[] shown = { true, st.size, st.category, st.modifyDate, st.createTime, st.title,
                                 st.artist, st.album, st.duration, st.track, st.genre };
                columns.RemoveAll(delegate(ColumnType c) { return !shown[(int)c]; });
            }
            int index = columns.IndexOf(column);
            LogOut.FUNC_OUT("Utilities.getColumnIndex() index=" + index);
            return index;
        }

        /// <summary>
        /// ファイルの種類名を取得する
        /// </summary>
        public static string GetFileTypeName(string extOrPath)
        {
            LogOut.FUNC_IN("Utilities.GetFileTypeName()");
            // Path.GetExtension keeps the leading dot, which Substring(1) drops: "photo.jpg" gives
            // "JPG ファイル", and no extension gives "ファイル".
            string ext = Path.GetExtension(extOrPath);
            string name = String.IsNullOrEmpty(ext) ? "ファイル" : ext.Substring(1).ToUpper() + " ファイル";
            LogOut.FUNC_OUT("Utilities.GetFileTypeName()");
            return name;
        }

        // Private methods ^^^^^^^^^^
        private static string deleteDotSpace(string oldFileName, int location)
        {
            // Strips trailing dots and spaces from each backslash-separated segment from location
            // on, recursing once per segment. For example, "a. \b.." gives "a\b", and a segment
            // of dots and spaces alone becomes empty.
            LogOut.FUNC_IN("Utilities.deleteDotSpace()");
            string newFileName = oldFileName;
            string tempFileName;
            // location marks where the current segment begins; segments before it were already
            // handled by outer calls.
            int sep = newFileName.IndexOf("\\", location);
            int cnt;
            if (sep == -1)
            {
                for (cnt = newFileName.Length - 1; cnt >= 0 && (newFileName[cnt] == '.' || newFileName[cnt] == ' '); cnt--)
                {
                    // NOP
                }
                newFileName = newFileName.Substring(0, cnt + 1);

                LogOut.FUNC_OUT("Utilities.deleteDotSpace()");
                return newFileName;
            }
            else
            {
                // The scan stops at location, so the backslash ending the previous segment is
                // never stripped.
                for (cnt = sep - 1; cnt >= location && (newFileName[cnt] == '.' || newFileName[cnt] == ' '); cnt--)
                {
                    // NOP
                }
                tempFileName = newFileName.Substring(0, cnt + 1) + newFileName.Substring(sep, newFileName.Length - sep);
                newFileName = deleteDotSpace(tempFileName, sep + 1);
            }
            LogOut.FUNC_OUT("Utilities.deleteDotSpace()");
            return newFileName;
        }

        public static string checkNameConflict(string oldFileName)
        {
            // Adds "(n)" before the last '.' of the file name, or at the end when it has none,
            // counting up from 1 until no file of that name exists. A free name is returned
            // unchanged. A dot in a folder name is no extension.
            LogOut.FUNC_IN("Utilities.checkNameConflict()");
            ulong tempCounter = 1;
            int extensionPosition = oldFileName.LastIndexOf(".") ;
            // A dot before the last '\' or '/' belongs to a folder: "dir.v2\readme" gets
            // "dir.v2\readme(1)", not "dir(1).v2\readme".
            if (extensionPosition < oldFileName.LastIndexOfAny(new char[] { '\\', '/' }))
            {
                extensionPosition = -1;
            }
            string checkStr = oldFileName;
            if(extensionPosition == -1)
            {
                while (System.IO.File.Exists(checkStr))
                {
                    checkStr = oldFileName + "(" + tempCounter + ")";
                    tempCounter++;
                }
            }
            else
            {
                string tempString1 = oldFileName.Substring(0, extensionPosition);
                string tempString2 = oldFileName.Substring(extensionPosition, oldFileName.Length - extensionPosition);
                // Each turn rebuilds from the original parts, so counters replace rather than pile
                // up: if "a.txt" and "a(1).txt" exist, the result is "a(2).txt".
                while (System.IO.File.Exists(checkStr))
                {
                    checkStr = tempString1 + "(" + tempCounter + ")" + tempString2;
                    tempCounter++;
                }
            }
            LogOut.FUNC_OUT("Utilities.checkNameConflict()");
            return checkStr;
        }

        private static string changeSubDirectory(string path, string target, int location)
        {
            // Walks the path one backslash-separated segment per recursive call, starting at
            // location. A segment equal to target is tagged with a counter; the comparison
            // upper-cases the path, so target must be upper case.
            LogOut.FUNC_IN("Utilities.changeSubDirectory()");
            int index;
            int counter = 1;
            string counterString = "(" + counter + ")";
            //Change location to a position that doesn't include '\'
            if(location < path.Length && path[location] == '\\')
            {
                // Steps over the separator so that location indexes the segment's first character.
                location++;
            }

            index = path.IndexOf("\\", location);
            //If directory,file or extension can't be found
            if (index == -1)
            {
                // Last segment: it is compared whole when it has no dot, otherwise only up to its
                // first dot, so "con.tar.gz" becomes "con(1).tar.gz".
                int index2 = path.IndexOf('.', location);
                //Change file name
                if (index2 == -1 && ((path.Length - location) == target.Length) && (path.Substring(location, target.Length).ToUpper() == target))
                {
                    string tempPath;
                    // The counter is tried from 1 upward until no file exists at the candidate
                    // path, so at least "(1)" is always added.
                    do
                    {
                        tempPath = path + "(" + counter + ")";
                        counter++;
                    } while (System.IO.File.Exists(tempPath));
                    path = tempPath;
                }
                //Change file extension
                else if ((index2 - location) == target.Length && path.Substring(location, target.Length).ToUpper() == target)
                {
                    string tempPath;
                    do
                    {
                        tempPath = path.Substring(0, index2) + "(" + counter + ")" + path.Substring(index2, path.Length - index2);
                        counter++;
                    } while (System.IO.File.Exists(tempPath));
                    path = tempPath;
                }
                LogOut.FUNC_OUT("Utilities.changeSubDirectory()");
                return path;
            }
            else
            {
                // A folder segment gets a fixed "(1)" after it without checking the disk. index is
                // moved past the inserted text so the recursion resumes at the same backslash.
                // Example: "x\aux\f.txt" becomes "x\aux(1)\f.txt".
                if ((index - location) == target.Length && path.Substring(location, target.Length).ToUpper() == target)
                {
                    path = path.Substring(0, index) + counterString + path.Substring(index, path.Length - index);
                    index += counterString.Length;
                }
                if (index > -1)
                {
                    path = changeSubDirectory(path, target, index);
                }
            }
            LogOut.FUNC_OUT("Utilities.changeSubDirectory()");
            return path;
        }
    }
}
