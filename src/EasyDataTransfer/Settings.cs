/*
 * Holds the program's user settings as one serializable SettingData object behind a lazily created
 * single Settings instance, and reads and writes it with BinaryFormatter in a .bin file under the
 * user's application data folder. GetInstance loads the file once on its first call and falls back
 * to defaults when the file is missing or unreadable; Load rereads it later and lets errors reach
 * the caller; Save writes the current state back. SettingsBinder limits which types
 * deserialization may create. The get and set methods change only the in-memory data, so nothing
 * reaches the disk until Save runs. Paired terminals are kept in a list ordered most recently
 * updated first, with one of them named as current.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace EasyDataTransfer
{
    /// <summary>
    /// 設定情報を保持する。シリアライズを前提。
    /// </summary>
    public class Settings
    {
        /// <summary>データの実体</summary>
        [Serializable()]
        public class SettingData
        {
            /// <summary>
            /// BackupCarrierMail is saved with the rest but is not part of BackupCategory, so
            /// GetBackupCategory and SetBackupCategory never read or write it.
            /// </summary>
            public bool BackupCarrierMail;
            public bool BackupEmail;
            public bool BackupSMS;
            public bool BackupPhonebook;
            public bool BackupBookmark;
            /// <summary>
            /// Raised by UpdateTerminalInfo only when a new terminal name is added; nothing in this
            /// class lowers it.
            /// </summary>
            public int NumOfPairingTerminal;
            /// <summary>
            /// バックアップの保存場所
            /// </summary>
            public string BackupDirectory = DefaultBackupDirectory;     ///< バックアップ先のフルパス
            /// <summary>
            /// Name used by GetCurrentTerminalInfo and as the default for RemoveTerminalInfo; null
            /// in a freshly built SettingData.
            /// </summary>
            public string CurrentTerminalName;
            public bool DragDropHelpCheck;
            /// <summary>
            /// Field initializers run for new SettingData() but not for BinaryFormatter, which
            /// fills fields from the file without calling a constructor, so a loaded object holds
            /// exactly the saved values.
            /// </summary>
            public List<SettingInfo> settingInfo = new List<SettingInfo>();             ///< 設定情報のリスト
            /// <summary>
            /// Defaults to FormWindowState.Normal, whose value is zero, so SetWidgetPoint accepts
            /// positions until another state is stored.
            /// </summary>
            public FormWindowState widgetState;
            public Point widgetPoint = new Point(0, 0);
            /// <summary>タブ毎の表示列設定（古い設定ファイルにはない）</summary>
            [OptionalField]
            public columnDispSetting[] columnDisp;
        }

        /// <summary>
        /// 表示列の設定（名前は常に表示）
        /// </summary>
        [Serializable()]
        public struct columnDispSetting
        {
            /// <summary>
            /// A false flag hides that column. new columnDispSetting() has every flag false, which
            /// is why GetColumnDisplaySetting sets them all true itself when nothing is saved.
            /// </summary>
            public bool size;
            public bool category;
            public bool modifyDate;
            public bool createTime;
            public bool title;
            public bool artist;
            public bool album;
            public bool duration;
            public bool track;
            public bool genre;
        }

        /// <summary>
        /// Not marked Serializable and never stored; it only carries four of the backup flags into
        /// and out of SettingData.
        /// </summary>
        public struct BackupCategory
        {
            public bool email;
            public bool sms;
            public bool pbook;
            public bool bmark;
        }

        /// <summary>
        /// 設定ファイルの読み込み時に、許可された型のみを復元する
        /// </summary>
        private sealed class SettingsBinder : SerializationBinder
        {
            /// <summary>
            /// Called by BinaryFormatter for each type named in the stream. Type.GetType is told
            /// not to throw, so an unknown type and a disallowed one both end in
            /// SerializationException, which aborts the whole Deserialize call.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type)) {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Checks recursively: an array by its element type, a generic type by every type
                // argument and then by its open definition. Example: List<string> passes because
                // string is listed and List<> sits in the core library's
                // System.Collections.Generic namespace; Point[] passes through Point; a generic
                // whose argument comes from any other library fails on that argument.
                if (type.IsArray) return IsAllowed(type.GetElementType());
                if (type.IsGenericType) {
                    foreach (Type arg in type.GetGenericArguments()) {
                        if (!IsAllowed(arg)) return false;
                    }
                    type = type.GetGenericTypeDefinition();
                }
                // Every type declared in this program's own assembly is allowed, which covers
                // SettingData and the structs in this class.
                if (type.Assembly == typeof(Settings).Assembly) return true;
                if (type.IsPrimitive || type.IsEnum) return true;
                if (type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal) ||
                    type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(Nullable<>)) return true;
                // Point and Size come from System.Drawing, so they must be named here; widgetPoint
                // is a Point.
                if (type == typeof(Point) || type == typeof(Size)) return true;
                // Anything else passes only if it sits in the same assembly as object and in the
                // System.Collections.Generic namespace, such as the open List<> definition.
                return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
            }
        }
        
        ///<summary>静的メンバを用意しシングルトン設計を実装する</summary>
        private static Settings settings = null;

        /// <summary>
        /// Static and evaluated once per process from the user's documents folder; it reaches
        /// BackupDirectory only when a SettingData is built with new.
        /// </summary>
        public static string DefaultBackupDirectory =
                 System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) +
                 "\\IS11CA PC Link Tool";
        ///<summary>
        ///SettingDataのデータの実体。
        ///private宣言でデータの実体への直接のアクセスは、禁止する
        ///</summary>
        private SettingData settingData;

        private Settings()
        {
            // Private so that GetInstance is the only way to create a Settings and the only place
            // settingData is first assigned.
            LogOut.FUNC_IN("Settings.Settings()");
            /**
             *・Singleton設計なので、外部からの直接のインスタンス化を防ぐ
             */
            LogOut.FUNC_OUT("Settings.Settings()");
        }

        /// <summary>
        /// Settingsを取得します。
        /// </summary>
        /// <returns>Settingsオブエクト</returns>
        /// <remarks>常にこのメソッドでインスタンスを作ります。</remarks>
        public static Settings GetInstance()
        {
            LogOut.FUNC_IN("Settings.GetInstance()");
            // The file is read only when the static instance is first made; later calls return the
            // same object without touching the disk, even if the file has changed since.
            if (settings == null) {
                settings = new Settings();
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Builds the application data folder, then the company name, then "IS11CA " plus
                // the product name, then the file name; Load and Save assemble the same path, so
                // all three use one file.
                path = String.Format("{0}\\{1}\\{2}\\{3}",
                                path,
                                Application.CompanyName,
                                "IS11CA " + Application.ProductName,
                                "IS11CA PC Link Tool.bin");
                if (File.Exists(path)) {
                    FileStream fs =null;
                    try {
                        //ファイルからSettings.SettingDataのインスタンスを取得
                        BinaryFormatter formatter = new BinaryFormatter();
                        // Without a binder the formatter would create any type named in the file;
                        // with it, a stream naming an unlisted type throws and lands in the catch
                        // below.
                        formatter.Binder = new SettingsBinder();
                        fs = new FileStream(path, FileMode.Open);
                        settings.settingData = (SettingData)formatter.Deserialize(fs);
                        fs.Close();
                    } catch (Exception ex) {
                        // Any open, format or binder error is logged and replaced by default
                        // settings, so a damaged file does not stop startup; the file stays on
                        // disk until the next Save overwrites it.
                        LogOut.WriteLine(LogOut.LogType_Error, "Settings.GetInstanse(): "+ex.Message);
                        settings.settingData = new SettingData();
                        if (fs != null) fs.Close();
                    }
                } else {
                    settings.settingData = new SettingData();
                }
            }
            LogOut.FUNC_OUT("Settings.GetInstance()");
            return settings;
        }

        /// <summary>
        /// 登録された端末名のリストを取得します
        /// </summary>
        /// <returns>名前のリスト</returns>
        public List<string> GetAllname()
        {
            LogOut.FUNC_IN("Settings.GetAllname()");
            List<string> sInfo = new List<string>();
            // Names come out in list order, which UpdateTerminalInfo keeps as most recently
            // updated first.
            for (int i = 0; i < settingData.settingInfo.Count; i++) {
                sInfo.Add(settingData.settingInfo[i].TerminalName);
            }
            LogOut.FUNC_OUT("Settings.GetAllname()");
            return sInfo;
        }

        /// <summary>
        /// 現在の接続端末のSettingInfoを返します
        /// </summary>
        /// <returns>SettingInfoのオブジェクト</returns>
        public SettingInfo GetCurrentTerminalInfo()
        {
            LogOut.FUNC_IN("Settings.GetCurrentTerminalInfo()");
            // Returns null when no terminal is current or the current name has no entry, for
            // example after RemoveTerminalInfo removed it.
            SettingInfo sInfo = GetTerminalInfo(settingData.CurrentTerminalName);
            LogOut.FUNC_OUT("Settings.GetCurrentTerminalInfo()");
            return sInfo;
        }

        /// <summary>
        /// 指定した端末名の設定情報を返します
        /// </summary>
        /// <param name="name">端末名</param>
        /// <returns>SettingInfoのオブジェクト</returns>
        public SettingInfo GetTerminalInfo(string name)
        {
            LogOut.FUNC_IN("Settings.GetTerminalInfo()");
            // Find returns the first entry whose name equals name by case-sensitive string
            // comparison, or null. It reads through the static instance, which is the same object
            // as this one.
            SettingInfo sInfo = settings.settingData.settingInfo.Find(delegate(SettingInfo item) { return item.TerminalName == name; });
            LogOut.FUNC_OUT("Settings.GetTerminalInfo()");
            return sInfo;
        }

        /// <summary>
        /// バックアップの対象情報を返します
        /// </summary>
        /// <returns>バックアップの対象情報</returns>
        public BackupCategory GetBackupCategory()
        {
            LogOut.FUNC_IN("Settings.GetBackupCategory()");
            BackupCategory category = new BackupCategory();
            category.email = settingData.BackupEmail;
            category.sms = settingData.BackupSMS;
            category.pbook = settingData.BackupPhonebook;
            category.bmark = settingData.BackupBookmark;
            LogOut.FUNC_OUT("Settings.GetBackupCategory()");
            return category;
        }
        /// <summary>
        /// バックアップの保管先ディレクトリのフルパスを返します
        /// </summary>
        /// <returns>フルパス</returns>
        public string GetBackupDirectory()
        {
            LogOut.FUNC_IN("Settings.GetBackupDirectory()");
            LogOut.FUNC_OUT("Settings.GetBackupDirectory()");
            return settingData.BackupDirectory;
        }

        /// <summary>
        /// 設定情報を更新します
        /// </summary>
        /// <param name="sInfo">SettingInfoオブジェクト</param>
        public void UpdateTerminalInfo(SettingInfo sInfo)
        {
            LogOut.FUNC_IN("Settings.UpdateTerminalInfo()");
            // Replaces by name: an existing entry is dropped before the new one goes in, so each
            // name appears at most once in the list.
            SettingInfo old = GetTerminalInfo(sInfo.TerminalName);
            if (old != null) {
                settingData.settingInfo.Remove(old);
            } else {
                // Counts only names not seen before. Example: list [A, B] with count 2; updating B
                // gives [B, A] and count 2; updating C then gives [C, B, A] and count 3.
                settingData.NumOfPairingTerminal++;
            }
            // Inserting at index 0 keeps the most recently updated terminal first, and the next
            // line also makes it the current terminal.
            settingData.settingInfo.Insert(0, sInfo);
            settingData.CurrentTerminalName = sInfo.TerminalName;
            LogOut.FUNC_OUT("Settings.UpdateTerminalInfo()");
        }

        /// <summary>
        /// 指定した端末名の設定情報を削除します
        /// </summary>
        /// <param name="terminalName">端末名</param>
        /// <returns>削除結果(true=削除した)</returns>
        public bool RemoveTerminalInfo(string terminalName)
        {
            LogOut.FUNC_IN("Settings.RemoveTerminalInfo()");
            bool rtc = false;
            // A null name means the current terminal; if there is none either, nothing is removed
            // and false is returned.
            if (terminalName == null) terminalName = settingData.CurrentTerminalName;
            if (terminalName != null) {
                SettingInfo info = GetTerminalInfo(terminalName);
                if (info != null) {
                    // CurrentTerminalName is not cleared here, so it can still name the removed
                    // terminal.
                    rtc = settingData.settingInfo.Remove(info);
                }
            }
            LogOut.FUNC_OUT("Settings.RemoveTerminalInfo() rtc="+rtc);
            return rtc;
        }

        /// <summary>
        /// 現在の接続端末名を指定されたものに変更する
        /// </summary>
        /// <param name="name">端末名</param>
        public void SetCurrentTerminalName(String name)
        {
            LogOut.FUNC_IN("Settings.SetCurrentTerminalName()");
            settingData.CurrentTerminalName = name;
            LogOut.FUNC_OUT("Settings.SetCurrentTerminalName()");
        }
        /// <summary>
        /// バックアップの対象を情報を指定されたものに変更する
        /// </summary>
        /// <param name="category">バックアップの対象情報</param>
        public void SetBackupCategory(BackupCategory category)
        {
            LogOut.FUNC_IN("Settings.SetBackupCategory()");
            settingData.BackupEmail = category.email;
            settingData.BackupSMS = category.sms;
            settingData.BackupPhonebook = category.pbook;
            settingData.BackupBookmark = category.bmark;
            LogOut.FUNC_OUT("Settings.SetBackupCategory()");
        }
        /// <summary>
        /// バックアップの保管先ディレクトリを変更する
        /// </summary>
        /// <param name="path">フルパス</param>
        public void SetBackupDirectory(string path)
        {
            LogOut.FUNC_IN("Settings.SetBackupDirectory()");
            settingData.BackupDirectory = path;
            LogOut.FUNC_OUT("Settings.SetBackupDirectory()");
        }

        /// <summary>
        /// Drag&DropのHelpを表示するかを設定する
        /// </summary>
        /// <param name="check">trueの場合はHelpを表示する、falseの場合はHelpを表示しない</param>
        public void SetDragDropHelpCheck(bool check)
        {
            LogOut.FUNC_IN("Settings.SetDragDropHelpCheck()");
            settingData.DragDropHelpCheck = check;
            LogOut.FUNC_OUT("Settings.SetDragDropHelpCheck()");
        }

        /// <summary>
        /// Drag&DropのHelpを表示するかどうかを取得する
        /// </summary>
        /// <returns>true=Helpを表示する、false=Helpを表示しない</returns>
        public bool GetDragDropHelpCheck()
        {
            LogOut.FUNC_IN("Settings.GetDragDropHelpCheck()");
            LogOut.FUNC_OUT("Settings.GetDragDropHelpCheck()");
            return settingData.DragDropHelpCheck;
        }
        /// <summary>
        /// タブの表示列設定を返します
        /// </summary>
        public columnDispSetting GetColumnDisplaySetting(TabType tab)
        {
            LogOut.FUNC_IN("Settings.GetColumnDisplaySetting()");
            columnDispSetting setting;
            // Files written before columnDisp existed load with it null; every column is then
            // shown.
            if (settingData.columnDisp == null)
            {
                // 未設定の場合は全列を表示
                setting = new columnDispSetting();
                setting.size = setting.category = setting.modifyDate = setting.createTime = setting.title = true;
                setting.artist = setting.album = setting.duration = setting.track = setting.genre = true;
            }
            else
            {
                // Returns a copy of the stored struct, so a caller's changes take effect only
                // through SetColumnDisplaySetting. The index is the numeric value of tab into an
                // array that SetColumnDisplaySetting builds in the order Folder, Image, Movie,
                // Music.
                setting = settingData.columnDisp[(int)tab];
            }
            LogOut.FUNC_OUT("Settings.GetColumnDisplaySetting()");
            return setting;
        }
        /// <summary>
        /// タブの表示列設定を変更する
        /// </summary>
        public void SetColumnDisplaySetting(columnDispSetting setting, TabType tab)
        {
            LogOut.FUNC_IN("Settings.SetColumnDisplaySetting()");
            if (settingData.columnDisp == null)
            {
                // The first change creates all four entries from the all-visible defaults, so the
                // tabs not being set here keep showing every column.
                settingData.columnDisp = new columnDispSetting[] { GetColumnDisplaySetting(TabType.Folder), GetColumnDisplaySetting(TabType.Image),
                                                                   GetColumnDisplaySetting(TabType.Movie), GetColumnDisplaySetting(TabType.Music) };
            }
            // Only one tab's entry is overwritten; a tab value outside the array's four slots
            // throws IndexOutOfRangeException.
            settingData.columnDisp[(int)tab] = setting;
            LogOut.FUNC_OUT("Settings.SetColumnDisplaySetting()");
        }
        public void SetWidgetPoint(Point point)
        {
            LogOut.FUNC_IN("Settings.SetWidgetPoint()");
            // The position is kept only while the stored state is Normal, so moves reported while
            // minimized or maximized do not replace the last normal position; SetWidgetState has
            // to run before SetWidgetPoint for this check to see the new state.
            if (settingData.widgetState == FormWindowState.Normal) {
                settingData.widgetPoint = point;
            }
            LogOut.FUNC_OUT("Settings.SetWidgetPoint()");
        }
        public Point GetWidgetPoint()
        {
            LogOut.FUNC_IN("Settings.GetWidgetPoint()");
            LogOut.FUNC_OUT("Settings.GetWidgetPoint()");
            return settingData.widgetPoint;
        }
        public void SetWidgetState(FormWindowState state)
        {
            LogOut.FUNC_IN("Settings.SetWidgetState()");
            settingData.widgetState = state;
            LogOut.FUNC_OUT("Settings.SetWidgetState()");
        }
        public FormWindowState GetWidgetState()
        {
            LogOut.FUNC_IN("Settings.GetWidgetState()");
            LogOut.FUNC_OUT("Settings.GetWidgetState()");
            return settingData.widgetState;
        }

        /// <summary>
        /// 読み込むのみ
        /// </summary>
        public void Load()
        {
            LogOut.FUNC_IN("Settings.Load()");
            // Rereads the same file as GetInstance into this instance and replaces settingData as
            // a whole, discarding any unsaved changes.
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            path = String.Format("{0}\\{1}\\{2}\\{3}",
                            path,
                            Application.CompanyName,
                            "IS11CA " + Application.ProductName,
                            "IS11CA PC Link Tool.bin");
            // A missing file leaves the in-memory data unchanged. Unlike GetInstance, read or type
            // errors propagate to the caller; the stream is closed either way.
            if (File.Exists(path)) {
                //ファイルからSettings.SettingDataのインスタンスを取得
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SettingsBinder();
                // The stream is opened outside the try, so a failure to open it throws before
                // there is anything to close.
                FileStream fs = new FileStream(path, FileMode.Open);
                try {
                    this.settingData = (SettingData)formatter.Deserialize(fs);
                } finally {
                    fs.Close();
                }
            }
            LogOut.FUNC_OUT("Settings.Load()");
        }

        /// <summary>
        /// ファイルに保存する
        /// </summary>
        public void Save()
        {
            LogOut.FUNC_IN("Settings.Save()");
            string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            //まずは自身のアプリケーション用のディレクトリがあるか確認
            //なければ作成する
            string path2;
            // Creates the application data folder if needed, then the program's subfolder below
            // it, so the FileStream below has a directory to write into.
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            path2 = String.Format("{0}\\{1}\\{2}", path, Application.CompanyName, "IS11CA " + Application.ProductName);
            if (!Directory.Exists(path2)) {
                Directory.CreateDirectory(path2);
            }
            path2 = path2 + "\\IS11CA PC Link Tool.bin";
            //Settings.dataは常に保存する
            //ファイルにシリアライズ
            BinaryFormatter formatter = new BinaryFormatter();
            // The data is serialized in memory first, so a failure there leaves the file as it
            // was; FileMode.Create truncates it only once there is something to write. The
            // stream is closed even when the write fails.
            MemoryStream ms = new MemoryStream();
            formatter.Serialize(ms, settingData);
            // FileMode.Create makes the file if it is missing and otherwise truncates it, so the
            // saved bytes fully replace the old content.
            FileStream fs = new FileStream(path2, FileMode.Create);
            try {
                ms.WriteTo(fs);
            } finally {
                fs.Close();
            }

            LogOut.FUNC_OUT("Settings.Save()");
        }
    }
}
