namespace EasyDataTransfer
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    [Serializable()]
    public class SettingInfo
    {
        /// <summary>
        /// パスワード 暗号化用奴 適当
        /// </summary>
        private byte[] entropy = new byte[] { (byte)0, (byte)0, (byte)0, (byte)0 };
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
        /// The getter decrypts on every read and the setter encrypts on every write; only the
        /// Base64 ciphertext is held in the field.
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

        private void Protect(string pass)
        {
            LogOut.FUNC_IN("SettingInfo.Protect()");
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(pass);
                // CurrentUser scope means the value decrypts only for the same Windows user that
                // encrypted it.
                byte[] encData = ProtectedData.Protect(data, entropy, DataProtectionScope.CurrentUser);
                terminalPW = Convert.ToBase64String(encData);
            }
            catch (Exception e)
            {
                LogOut.WriteLine(0, "Encrypt Password error : " + e.Message);
                // On failure the stored value becomes empty, so the password is lost silently.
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
                // A null, empty or foreign value fails here or in Unprotect, and the getter then
                // returns an empty string instead of throwing.
                byte[] encData = Convert.FromBase64String(terminalPW);
                byte[] data = ProtectedData.Unprotect(encData, entropy, DataProtectionScope.CurrentUser);
                pass = Encoding.UTF8.GetString(data);
            }
            catch (Exception e)
            {
                LogOut.WriteLine(0, "Decrypt Password error : " + e.Message);
                pass = "";
            }
            LogOut.FUNC_OUT("SettingInfo.Unprotect()");
            return pass;
        }
    }
}
