/*
 * Provides a shared base Form with two protected ShowMessage overloads. Each overload turns a
 * MessageType value into a modal MessageBox owned by the form and returns the user's DialogResult.
 * Body text, title, buttons and icon come from the project's resource strings. The one-argument
 * overload handles fixed-text messages and keeps showMessageFlag set while a box it opened is
 * showing; the two-argument overload splices caller text, such as a name, into resource text and
 * never touches the flag. Each overload returns DialogResult.None without showing anything for a
 * type its switch does not list, so a type must go to the overload that handles it.
 */
using System;
using System.Windows.Forms;

namespace EasyDataTransferUI
{
    /// <summary>
    /// Derived forms inherit the icon, the taskbar setting and the message helpers. A type added to
    /// MessageType needs a case in one of the two ShowMessage switches and matching resource
    /// strings, or it silently shows nothing.
    /// </summary>
    public class UIBaseForm : Form
    {
        /// <summary>
        /// メッセージボックス表示中の表示多重
        /// </summary>
        protected bool showMessageFlag;

        /// <summary>
        /// Container for designer-created components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public UIBaseForm()
        {
            // Entry and exit log calls bracket each method here with a fixed label string. If a
            // signature changes, change the label with it so the FUNC_IN and FUNC_OUT lines still
            // pair up in the log.
            EasyDataTransfer.LogOut.FUNC_IN("UIBaseForm.UIBaseForm()");

            //
            // InitializeComponent
            //
            InitializeComponent();

            EasyDataTransfer.LogOut.FUNC_OUT("UIBaseForm.UIBaseForm()");
        }

        /// <summary>
        /// メッセージボックス
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected DialogResult ShowMessage(MessageType type)
        {
            EasyDataTransfer.LogOut.FUNC_IN("UIBaseForm.ShowMessage(MessageType)");

            // Every switch path assigns this, including default, so it is never read unassigned.
            DialogResult result;
            // Records whether an outer caller had already set the flag when this call began; only
            // a call that found the flag clear may clear it afterwards.
            bool haveFlag = false;

            // Example: a first call finds the flag false, sets it, and clears it once its box
            // closes. A call made while that box is still open finds the flag true, sets haveFlag,
            // and leaves the flag true for the outer call to reset.
            if (!showMessageFlag)
            {
                showMessageFlag = true;
            }
            else
            {
                haveFlag = true;
            }

            // Each case shows a box owned by this form, so the box stays above the form and the
            // call blocks until the user closes it. Info cases use the Asterisk icon, Warning
            // cases use Exclamation, and the version box uses no icon.
            switch (type)
            {
                //none
                case MessageType.None_VersionInfo:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.VersionInfo_Message, EasyDataTransfer.Properties.Resources.VersionInfo_Title, MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;

                //information
                case MessageType.Info_FirstSettings:
                    // Informational cases follow one pattern: the resource <Name>_Message is the
                    // body, <Name>_Title is the title, and the box offers either OK or Yes/No.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.FirstSettings_Message, EasyDataTransfer.Properties.Resources.FirstSettings_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_TerminalAccept:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalAccept_Message, EasyDataTransfer.Properties.Resources.TerminalAccept_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_TerminalAcceptComplete:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalAcceptComplete_Message, EasyDataTransfer.Properties.Resources.TerminalAcceptComplete_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_TerminalChangeConnected:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalChangeConnected_Message, EasyDataTransfer.Properties.Resources.TerminalChangeConnected_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_TerminalChangePairing:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalChangePairing_Message, EasyDataTransfer.Properties.Resources.TerminalChangePairing_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_DisconnectComplete:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.DisconnectComplete_Message, EasyDataTransfer.Properties.Resources.DisconnectComplete_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_AbortConfirm:
                    // Yes/No box, so the result is Yes or No and callers can branch on it.
                    // CancelCheck, the three AppCloseCheck variants, ImportCheck and ChangeCheck
                    // work the same way.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.AbortConfirm_Message, EasyDataTransfer.Properties.Resources.AbortConfirm_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_CancelCheck:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.CancelCheck_Message, EasyDataTransfer.Properties.Resources.CancelCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_NoInputSettingsParam:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.NoInputSettingsParam_Message, EasyDataTransfer.Properties.Resources.NoInputSettingsParam_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_InputShortPassword:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.InputShortPassword_Message, EasyDataTransfer.Properties.Resources.InputShortPassword_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_IDPWCleared:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.IDPWCleared_Message, EasyDataTransfer.Properties.Resources.IDPWCleared_Title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_AppCloseCheck:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.AppCloseCheck_Message, EasyDataTransfer.Properties.Resources.AppCloseCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_AppCloseCheckConnecting:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.AppCloseCheckConnecting_Message, EasyDataTransfer.Properties.Resources.AppCloseCheckConnecting_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Info_AppCloseCheckTransfer:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.AppCloseCheckTransfer_Message, EasyDataTransfer.Properties.Resources.AppCloseCheckTransfer_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;

                //warning
                case MessageType.Warning_SendingFailed:
                    // Warning cases mirror the Info pattern with the Exclamation icon. All of them
                    // offer only OK, except ImportCheck, which asks Yes/No.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SendingFailed_Message, EasyDataTransfer.Properties.Resources.SendingFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_TerminalAcceptFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalAcceptFailed_Message, EasyDataTransfer.Properties.Resources.TerminalAcceptFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_TerminalAcceptIDPWFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalAcceptIDPWFailed_Message, EasyDataTransfer.Properties.Resources.TerminalAcceptIDPWFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_IDPWChanged:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.IDPWChanged_Message, EasyDataTransfer.Properties.Resources.IDPWChanged_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_TerminalChangeFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.TerminalChangeFailed_Message, EasyDataTransfer.Properties.Resources.TerminalChangeFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_ChangeNetBIOSNameFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ChangeNetBIOSNameFailed_Message, EasyDataTransfer.Properties.Resources.ChangeNetBIOSNameFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_DataTransferFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.DataTransferFailed_Message, EasyDataTransfer.Properties.Resources.DataTransferFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_DataFileTransferCancel:
                    // Resource names do not always match the enum name. This case uses
                    // CancelComplete, FileListFailed uses GetFileListFailed, and OpenPortalFailed
                    // uses PortalOpenFailed, so search the resources by the names written here.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.CancelComplete_Message, EasyDataTransfer.Properties.Resources.CancelComplete_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_FileListFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.GetFileListFailed_Message, EasyDataTransfer.Properties.Resources.GetFileListFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_OpenPortalFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.PortalOpenFailed_Message, EasyDataTransfer.Properties.Resources.PortalOpenFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_ImportFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ImportFailed_Message, EasyDataTransfer.Properties.Resources.ImportFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_LocalfileDeleteFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.LocalfileDeleteFailed_Message, EasyDataTransfer.Properties.Resources.LocalfileDeleteFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_RemoteFileDeleteFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.RemoteFileDeleteFailed_Message, EasyDataTransfer.Properties.Resources.RemoteFileDeleteFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_ExportDialogFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ExportDialogFailed_Message, EasyDataTransfer.Properties.Resources.ExportDialogFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_ImportDialogFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ImportDialogFailed_Message, EasyDataTransfer.Properties.Resources.ImportDialogFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_ImportCheck:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ImportCheck_Message, EasyDataTransfer.Properties.Resources.ImportCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_SettingsSaveFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SettingsSaveFailed_Message, EasyDataTransfer.Properties.Resources.SettingsSaveFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;

                // This value is declared among the Info members of the enum but handled here; case
                // order in a switch has no effect.
                case MessageType.Info_ChangeCheck:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.ChangeCheck_Message, EasyDataTransfer.Properties.Resources.ChangeCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    break;
                case MessageType.Warning_Uninput:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.Uninput_Message, EasyDataTransfer.Properties.Resources.Uninput_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_IllegalFileName:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.IllegalFileName_Message, EasyDataTransfer.Properties.Resources.IllegalFileName_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_BackupBatteryInterrupt:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.BackupBatteryInterrupt_Message, EasyDataTransfer.Properties.Resources.BackupBatteryInterrupt_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_BackupExInterrupt:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.BackupExInterrupt_Message, EasyDataTransfer.Properties.Resources.BackupExInterrupt_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_BackupExStartFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.BackupExStartFailed_Message, EasyDataTransfer.Properties.Resources.BackupExStartFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_BackupExMakeFolderFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.BackupExMakeFolderFailed_Message, EasyDataTransfer.Properties.Resources.BackupExMakeFolderFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_RenameFileFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.RenameFileFailed_Message, EasyDataTransfer.Properties.Resources.RenameFileFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;

                // Any type not listed above shows nothing and returns None without a log entry.
                // This includes every type meant for the two-argument overload, such as
                // Warning_SingleFileTransferFailed.
                default:
                    result = DialogResult.None;
                    break;
            }

            // Clears the flag only if this call set it, so an inner call cannot reset the flag
            // while an outer box is still open.
            if (!haveFlag)
            {
                showMessageFlag = false;
            }

            // Logged on every path, since no case returns early.
            EasyDataTransfer.LogOut.FUNC_OUT("UIBaseForm.ShowMessage(MessageType)");

            // None means no box was shown, so it is neither Yes nor No.
            return result;

        }

        /// <summary>
        /// メッセージボックス
        /// </summary>
        /// <param name="type"></param>
        /// <param name="message"></param>
        /// <returns></returns>

        protected DialogResult ShowMessage(MessageType type, string message)
        {

            EasyDataTransfer.LogOut.FUNC_IN("UIBaseForm.ShowMessage(MessageType, String)");

            // Pre-set to None so the default branch, which assigns nothing, still returns a value.
            // This overload never reads or changes showMessageFlag.
            DialogResult result = DialogResult.None;


            // The caller's message is concatenated into the resource text with no separator, so
            // any spacing or line break must come from the resources or the caller. A null message
            // concatenates as an empty string.
            switch (type)
            {
                // Example: with message "a.txt", the body is SingleFileTransferFailed_Message
                // followed directly by "a.txt".
                case MessageType.Warning_SingleFileTransferFailed:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferFailed_Message + message, EasyDataTransfer.Properties.Resources.SingleFileTransferFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;

                case MessageType.Warning_PluralFileTransferFailed:
                    // Plural variants reuse the single-file text and append
                    // PluralFileTransferFailed_Message after the caller text. They offer Yes/No,
                    // while the single variants offer only OK.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferFailed_Message + message + EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Message, EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_SingleFileTransferTooLarge:
                    // Too-large messages borrow the transfer-failed titles:
                    // SingleFileTransferFailed_Title here, and PluralFileTransferFailed_Title in
                    // the plural case.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferTooLarge_Message + message, EasyDataTransfer.Properties.Resources.SingleFileTransferFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_PluralFileTransferTooLarge:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferTooLarge_Message + message + EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Message, EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_FileNameOverlapOccured:
                    // The caller text sits between two resource parts, for example Message1 +
                    // "a.txt" + Message2.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.FileNameOverlapOccured_Message1 + message + EasyDataTransfer.Properties.Resources.FileNameOverlapOccured_Message2, EasyDataTransfer.Properties.Resources.FileNameOverlapOccured_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_PathTooLongFailed:
                    // The title is the running executable's file name without folder or extension,
                    // so a program named Sync.exe gets the title "Sync". The body wraps the caller
                    // text between two resource parts.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.PathTooLongFailed_Message1 + message + EasyDataTransfer.Properties.Resources.PathTooLongFailed_Message2, System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_SingleFileDeleteCheck:
                    // In both delete checks the caller text comes first, followed by the resource
                    // text, and the box asks Yes/No.
                    result = MessageBox.Show(this, message + EasyDataTransfer.Properties.Resources.SingleFileDeleteCheck_Message, EasyDataTransfer.Properties.Resources.SingleFileDeleteCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_MultipleFileDeleteCheck:
                    result = MessageBox.Show(this, message + EasyDataTransfer.Properties.Resources.MultipleFileDeleteCheck_Message, EasyDataTransfer.Properties.Resources.MultipleFileDeleteCheck_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_SingleDataTransferFailedByReadOnly:
                    // Read-only failures reuse SingleFileTransferFailed_Title. The multi variant
                    // below follows the plural pattern, appending PluralFileTransferFailed_Message
                    // and offering Yes/No.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferFailedByReadOnly_Message + message, EasyDataTransfer.Properties.Resources.SingleFileTransferFailed_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;

                case MessageType.Warning_MultiDataTransferFailedByReadOnly:
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.SingleFileTransferFailedByReadOnly_Message + message + EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Message, EasyDataTransfer.Properties.Resources.PluralFileTransferFailed_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    break;
                case MessageType.Warning_RenameFileExists:
                    // Per the enum comment, the caller text here is the new name, appended after
                    // RenameFileExists_Message.
                    result = MessageBox.Show(this, EasyDataTransfer.Properties.Resources.RenameFileExists_Message + message, EasyDataTransfer.Properties.Resources.RenameFileExists_Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                default:
                    // Any other type logs an error and returns None without a box, including every
                    // type the one-argument overload handles. Concatenating an enum gives its
                    // member name, for example "type = Info_FirstSettings".
                    EasyDataTransfer.LogOut.WriteLine(EasyDataTransfer.LogOut.LogType_Error, "UIBaseForm.ShowMessage(MessageType, String) type = " + type);
                    break;
            }

            EasyDataTransfer.LogOut.FUNC_OUT("UIBaseForm.ShowMessage(MessageType, String)");
            
            return result;
        }

        /// <summary>
        /// Releases the designer container when disposing explicitly, then lets Form release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Both conditions matter: disposing is false on the finalizer path, where other
            // managed objects must not be touched, and components may be null.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Runs on both the disposing and the finalizer paths, so the base Form always gets its
            // cleanup call.
            base.Dispose(disposing);
        }

        #region Windowsフォーム デザイナによって生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
        /// 変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIBaseForm));
            this.SuspendLayout();
            // 
            // UIBaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UIBaseForm";
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.ResumeLayout(false);

        }
        #endregion


        /// <summary>
        /// Members get implicit values from 0 in declaration order, so None_VersionInfo is 0. An
        /// uninitialized MessageType passed to the one-argument overload therefore shows the
        /// version box. Inserting a member renumbers every member after it, which matters only
        /// where values are stored or compared as numbers.
        /// </summary>
        protected enum MessageType
        {
            /// <summary>
            /// The only type shown with no icon; handled by the one-argument overload.
            /// </summary>
            None_VersionInfo,

            /// <summary>
            /// Every Info value is handled by the one-argument overload.
            /// </summary>
            Info_FirstSettings,
            Info_TerminalAccept,
            Info_TerminalAcceptComplete,
            Info_TerminalChangeConnected,
            Info_TerminalChangePairing,
            Info_DisconnectComplete,
            Info_AbortConfirm,
            Info_CancelCheck,
            Info_NoInputSettingsParam,
            Info_InputShortPassword,
            Info_IDPWCleared,
            Info_AppCloseCheck,
            Info_AppCloseCheckConnecting,
            Info_AppCloseCheckTransfer,
            Info_ChangeCheck,

            /// <summary>
            /// Warning values are split between the overloads. The Single/Plural transfer,
            /// FileNameOverlapOccured, PathTooLongFailed, the two delete checks, the two ReadOnly
            /// members and RenameFileExists need the two-argument overload. The rest go to the
            /// one-argument overload.
            /// </summary>
            Warning_SendingFailed,
            Warning_TerminalAcceptFailed,
            Warning_TerminalAcceptIDPWFailed,
            Warning_IDPWChanged,
            Warning_TerminalChangeFailed,
            Warning_ChangeNetBIOSNameFailed,
            Warning_DataTransferFailed,
            Warning_SingleFileTransferFailed,
            Warning_PluralFileTransferFailed,
            Warning_SingleFileTransferTooLarge,
            Warning_PluralFileTransferTooLarge,
            Warning_DataFileTransferCancel,
            Warning_FileListFailed,
            Warning_OpenPortalFailed,
            Warning_ImportFailed,
            Warning_LocalfileDeleteFailed,
            Warning_RemoteFileDeleteFailed,
            Warning_FileNameOverlapOccured,
            Warning_PathTooLongFailed,
            Warning_ExportDialogFailed,
            Warning_ImportDialogFailed,
            Warning_SingleFileDeleteCheck,
            Warning_MultipleFileDeleteCheck,
            Warning_ImportCheck,
            Warning_SettingsSaveFailed,
            Warning_Uninput,
            Warning_IllegalFileName,
            Warning_RenameFileFailed,
            Warning_BackupBatteryInterrupt,
            Warning_BackupExInterrupt,
            Warning_BackupExStartFailed,
            Warning_BackupExMakeFolderFailed,

            /// <summary>
            /// Both need the two-argument overload; the caller text follows the read-only resource
            /// text.
            /// </summary>
            Warning_SingleDataTransferFailedByReadOnly,
            Warning_MultiDataTransferFailedByReadOnly,
            /// <summary>
            /// The message text is the new name.
            /// </summary>
            Warning_RenameFileExists,


        }
    }
}
