/*
 * Describes one file or folder on the device: path, folder and local flags, size, timestamp and an
 * optional child list. It can be filled field by field, or built from an XML element whose
 * modified, absolutePath, isDirectory and filesize tags are all required. FileName and TypeName
 * fall back to values derived from Path when not set, and PathOnly gives the parent folder.
 */
namespace EasyDataTransfer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    /// <summary>
    /// 端末からPCに転送したファイルのファイルリスト
    /// </summary>
    public class WFileInfo
    {
        public String Path; //ファイルパス
        public Boolean FolderFlag; //ディレクトリフラグ
        public Boolean LocalFlag; //ローカルディレクトリフラグ
        public long FileSize; //ファイルサイズ
        public DateTime TimeStamp; //最終更新日
        /// <summary>
        /// Left null by the XML constructor.
        /// </summary>
        public List<WFileInfo> FileList; //ファイルリスト
        private String fileName; //ファイル名
        private String typeName; //種類
        /// <summary>
        /// ファイル名（未設定ならPathの名前部分）
        /// </summary>
        public String FileName
        {
            // Assigning null restores the fallback: the name part of Path split on '/', as
            // computed by Utilities.GetNamePart.
            get { return fileName ?? Utilities.GetNamePart(Path, '/'); }
            set { fileName = value; }
        }
        /// <summary>
        /// 種類（未設定ならPathの拡張子から）
        /// </summary>
        public String TypeName
        {
            get { return typeName ?? Utilities.GetFileTypeName(Path); }
            set { typeName = value; }
        }
        /// <summary>
        /// フォルダ部分のパス（末尾の/なし）
        /// </summary>
        public String PathOnly
        {
            // Trailing slashes are ignored when finding the last separator. Example: "/a/b/" and
            // "/a/b.txt" both give "/a". Path must contain a '/' before its last segment;
            // otherwise LastIndexOf gives -1 and Substring throws.
            get { return Path.Substring(0, Path.TrimEnd('/').LastIndexOf('/')); }
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WFileInfo()
        {
            LogOut.FUNC_IN("WFileInfo.WFileInfo()");
            LogOut.FUNC_OUT("WFileInfo.WFileInfo()");
        }
        /// <summary>
        /// コンストラクタ(XmlElementを受け取る用)
        /// </summary>
        /// <param name="element">XmlElementオブジェクト</param>
        public WFileInfo(XmlElement element)
        {
            LogOut.FUNC_IN("WFileInfo.WFileInfo(XmlElement)");
            // This read happens before the try block, so a failure here skips the logging done by
            // the handlers below.
            String strObjName = element.GetElementsByTagName("modified")[0].InnerText;
            try
            {
                // Uses the same fixed offsets as GFileInfo: digits at 0–3, 5–6, 8–9, 11–12, 14–15
                // and 17–18, with seconds required.
                int year = Convert.ToInt32(strObjName.Substring(0, 4));
                int month = Convert.ToInt32(strObjName.Substring(5, 2));
                int day = Convert.ToInt32(strObjName.Substring(8, 2));
                int hour = Convert.ToInt32(strObjName.Substring(11, 2));
                int minute = Convert.ToInt32(strObjName.Substring(14, 2));
                int second = Convert.ToInt32(strObjName.Substring(17, 2));
                this.TimeStamp = new DateTime(year, month, day, hour, minute, second);
                this.Path = element.GetElementsByTagName("absolutePath")[0].InnerText;
                strObjName = element.GetElementsByTagName("isDirectory")[0].InnerText;
                // Only the exact lowercase text "true" marks a folder. Any other value, "True"
                // included, means a file.
                if (strObjName == "true")
                {
                    this.FolderFlag = true;
                }
                else
                {
                    this.FolderFlag = false;
                }
                this.FileSize = Convert.ToInt64(element.GetElementsByTagName("filesize")[0].InnerText);
            }
            catch (NullReferenceException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "NullReferenceException");
                LogOut.FUNC_EXPOUT("WFileInfo.WFileInfo(XmlElement)");
                throw e;
            }
            catch (ArgumentOutOfRangeException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "ArgumentOutOfRangeException");
                LogOut.FUNC_EXPOUT("WFileInfo.WFileInfo(XmlElement)");
                throw e;
            }
            catch (FormatException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "FormatException");
                LogOut.FUNC_EXPOUT("WFileInfo.WFileInfo(XmlElement)");
                throw e;
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "Exception");
                LogOut.FUNC_EXPOUT("WFileInfo.WFileInfo(XmlElement)");
                // Every handler logs and rethrows, so a failed parse never produces an object.
                throw e;
            }

            this.LocalFlag = false;
            this.FileList = null;
            LogOut.FUNC_OUT("WFileInfo.WFileInfo(XmlElement)");
        }
    }

    /// <summary>
    /// A WFileInfo that also carries a BackupType in bt, with no logic of its own.
    /// </summary>
    public class VObjectFileInfo : WFileInfo {
        public BackupType bt;
    }
}
