/*
 * Gives the program one shared object for the local PC side: a per-user temporary download folder
 * path, a one-level listing of a local directory, and opening a terminal's web page. GetFileList
 * turns each folder and file into a WFileInfo marked as local, and returns null instead of
 * throwing when the directory cannot be read. DisplayPortal hands an http address built from a
 * terminal name to the operating system and reports the outcome as a bool. GetInstance returns the
 * single instance made by the static field initializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Diagnostics;

namespace EasyDataTransfer
{
    /// <summary>
    /// LocalTerminalのSinglteon実装クラス.
    /// </summary>
    /// <remarks>
    /// 1台のホストに複数の端末が接続されることはないので、Singleton設計で実装する.
    /// </remarks>
    public class LocalTerminal
    {

        /// <summary>
        /// Path for local filesystem temporary folder.
        /// </summary>
        public string DownloadTmpPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                                 "\\"+Application.CompanyName+"\\IS11CA "+Application.ProductName+"\\tmp";

        #region "メソッド"
        // Singleton publicプロパティ
        private static readonly LocalTerminal singleton_instance = new LocalTerminal();

        // コンストラクタ
        private LocalTerminal()
        {
        }

        /// <summary>
        /// LocalTerminalのインスタンスの取得.
        /// </summary>
        /// <returns>LocalTerminalのインスタンス</returns>
        public static LocalTerminal GetInstance()
        {
            // The instance is built once by the static readonly field initializer, so every call
            // returns the same object and the private constructor never runs again.
            LogOut.FUNC_IN("LocalTerminal.GetInstance()");
            LogOut.FUNC_OUT("LocalTerminal.GetInstance()");
            return singleton_instance;
        }

        #region MacLink
        /// <summary>
        /// 指定したディレクトリ配下の一覧(フォルダ・ファイル)を取得する
        /// </summary>
        /// <param name="path">ディレクトリ</param>
        /// <returns>ファイル情報リスト</returns>
        public List<WFileInfo> GetFileList(string path)
        {
            LogOut.FUNC_IN("LocalTerminal.GetFileList()");
            //リストを作成する
            List<WFileInfo> fileListBuf = new List<WFileInfo>();
            //ディレクトリ情報を取得する
            try {
                // Folders are listed before files, each group in the order the file system returns
                // it, and only the direct children of path are read, not subfolders.
                DirectoryInfo di = new DirectoryInfo(path);
                DirectoryInfo[] directories = di.GetDirectories();
                foreach (DirectoryInfo directory in directories) {
                    WFileInfo bufDirInfo = new WFileInfo();
                    bufDirInfo.Path = directory.FullName;
                    // Folders get a size of 0 and, like files, their creation time rather than
                    // their last write time.
                    bufDirInfo.FolderFlag = true;
                    bufDirInfo.LocalFlag = true;
                    bufDirInfo.FileSize = 0;
                    bufDirInfo.TimeStamp = directory.CreationTime;
                    fileListBuf.Add(bufDirInfo);
                }
                //ファイル取得
                FileInfo[] files = di.GetFiles();
                foreach (FileInfo file in files) {
                    WFileInfo bufFile = new WFileInfo();
                    bufFile.Path = file.FullName;
                    bufFile.FolderFlag = false;
                    bufFile.LocalFlag = true;
                    // Length is the file size in bytes; Path holds the full path, not just the
                    // name.
                    bufFile.FileSize = file.Length;
                    bufFile.TimeStamp = file.CreationTime;
                    fileListBuf.Add(bufFile);
                }
            } catch (UnauthorizedAccessException) {        //ディレクトリごとの権限がない場合
                // Any failure drops the entries gathered so far and returns null, so a caller can
                // tell an unreadable directory (null) from an empty one (an empty list).
                LogOut.WriteLine(LogOut.LogType_Information, "UnauthorizedAccessException");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            } catch (SecurityException) {
                LogOut.WriteLine(LogOut.LogType_Information, "SecurityException");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            } catch(DirectoryNotFoundException){             //ディレクトリが見つからない場合
                // DirectoryNotFoundException derives from IOException, so it has to be caught
                // before the IOException handler to be logged under its own name.
                LogOut.WriteLine(LogOut.LogType_Information, "DirectoryNotFoundException");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            } catch (IOException) {
                LogOut.WriteLine(LogOut.LogType_Information, "IOException");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            } catch (ArgumentNullException) {
                // A null path lands here; an empty or malformed path raises ArgumentException,
                // which only the final catch handles.
                LogOut.WriteLine(LogOut.LogType_Information, "ArgumentNullException");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            } catch (Exception) {
                LogOut.WriteLine(LogOut.LogType_Information, "Exception");
                LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
                return null;
            }
            LogOut.FUNC_OUT("LocalTerminal.GetFileList()");
            return fileListBuf;
        }

        public bool DisplayPortal(string termName)
        {
            LogOut.FUNC_IN("LocalTerminal.DisplayPortal() termName="+((termName==null)?"(null)":termName));
            try {
                string homePath = "http://"+termName+"/";
                Process.Start(homePath);
            } catch (Exception e) {
                LogOut.WriteLine(LogOut.LogType_Error, "LocalTerminal.DisplayPortal() "+e.Message);
                LogOut.FUNC_OUT("LocalTerminal.DisplayPortal() false");
                return false;
            }
            LogOut.FUNC_OUT("LocalTerminal.DisplayPortal() true");
            return true;
        }

        #endregion

        #endregion
    }
}
