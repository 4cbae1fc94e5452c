/*
 * Holds one terminal's connection and notification settings plus backup options, marked
 * serializable so the whole object can be saved and reloaded. The password is kept only in
 * encrypted form: the TerminalPW setter runs Protect and the getter runs Unprotect, both using
 * Windows DPAPI in current-user scope, so a stored value only decrypts for the same Windows user.
 * The backup fields are optional so that older saved files still load, with their defaults
 * restored by SetBackupDefaults.
 */
namespace EasyDataTransfer
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Cryptography;
    using System.Text;
    [Serializable()]
    public class SettingInfo
    {
        /// <summary>
        /// パスワード 暗号化用奴 適当
        /// </summary>
        private byte[] entropy = new byte[] { 0, 0, 0, 0 };
        /// <summary>
        /// PCの端末名
        /// </summary>
        public string TerminalName;
        /// <summary>
        /// アプリケーションのportNumber
        /// </summary>
        public string TerminalID;
        /// <summary>
        /// パスワード
        /// </summary>
        private string terminalPW;

        /// <summary>
        /// Every read decrypts and every write re-encrypts, so the plain password is never held in
        /// a field; the getter never returns null, because any failure comes back as an empty
        /// string.
        /// </summary>
        public string TerminalPW
        {
            get
            {
                return Unprotect();
            }
            set
            {
                Protect(value);
            }
        }

        public bool NotifyMail;
        public bool NotifySMS;

        public bool NotifyGmail;
        public bool NotifyEmail;
        public bool NotifyPhonecall;
        public bool NotifySchedule;
        public int NotifyInterval;

        /// <summary>
        /// 静止画・動画バックアップの設定
        /// </summary>
        [Serializable()]
        public struct BackupSetting
        {
            public bool all;            ///< 手動コピーで全データ（falseは差分）
            public bool image;          ///< 静止画
            public bool movie;          ///< 動画
            public bool batteryLimit;   ///< 電池残量15%以下で中止
            public string saveFolder;   ///< 保存先フォルダ
        }

        /// <summary>
        /// 前回バックアップした最後のファイル（差分の起点）
        /// </summary>
        [Serializable()]
        public struct LastBackup
        {
            public DateTime timeStamp;  ///< 撮影日時
            public string filePath;     ///< 端末上のパス（null:前回のバックアップなし）
        }

        // No screen sets these in this version; the defaults make a manual backup work.
        [OptionalField]
        public BackupSetting backupSetting = DefaultBackupSetting();
        /// <summary>
        /// When an older file lacks these, they keep their default value, whose null filePath marks
        /// that no earlier backup exists as a starting point for a differential copy.
        /// </summary>
        [OptionalField]
        public LastBackup lastBackupImage;
        [OptionalField]
        public LastBackup lastBackupMovie;

        /// <summary>
        /// all stays false, so a manual copy defaults to differential; image, movie and the battery
        /// cut-off are switched on, and files go to Settings.DefaultBackupDirectory.
        /// </summary>
        private static BackupSetting DefaultBackupSetting()
        {
            BackupSetting setting = new BackupSetting();
            setting.image = true;
            setting.movie = true;
            setting.batteryLimit = true;
            setting.saveFolder = Settings.DefaultBackupDirectory;
            return setting;
        }

        /// <summary>
        /// 古い設定ファイルにない項目は既定値にする
        /// </summary>
        [OnDeserializing]
        private void SetBackupDefaults(StreamingContext context)
        {
            // Field initializers do not run during deserialization, so this runs before the stored
            // fields are read; a file without backupSetting keeps these defaults, and a file that
            // has it overwrites them.
            backupSetting = DefaultBackupSetting();
        }

        private void Protect(string pass)
        {
            LogOut.FUNC_IN("SettingInfo.Protect()");
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(pass);
                // entropy must be the same bytes here and in Unprotect, or a stored password fails
                // to decrypt and reads back as an empty string.
                byte[] encData = ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
                terminalPW = Convert.ToBase64String(encData);
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "Encrypt Password error : " + e.Message);
                // A failed encryption, such as a null pass making GetBytes throw, replaces any
                // earlier stored password with an empty string.
                terminalPW = "";
            }
            LogOut.FUNC_OUT("SettingInfo.Protect()");
        }

        private string Unprotect()
        {
            LogOut.FUNC_IN("SettingInfo.Unprotect()");
            string pass = null;
            try
            {
                // If no password was ever set, terminalPW is null and FromBase64String throws,
                // which lands in the catch and yields an empty string.
                byte[] encData = Convert.FromBase64String(terminalPW);
                byte[] data = ProtectedData.Unprotect(encData, entropy, DataProtectionScope.CurrentUser);
                pass = Encoding.UTF8.GetString(data);
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "Decrypt Password error : " + e.Message);
                pass = "";
            }
            LogOut.FUNC_OUT("SettingInfo.Unprotect()");
            return pass;
        }
    }
}
