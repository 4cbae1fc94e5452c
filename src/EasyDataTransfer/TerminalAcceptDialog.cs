/*
 * Holds the user at a fixed-size dialog until they tick a checkbox confirming they accepted the
 * registration notice on the device; the OK button, disabled by the designer, becomes usable only
 * while the box is ticked and closes the form.
 */
namespace EasyDataTransfer {
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// 端末アカウント許可ダイアログのクラスです。
    /// </summary>
    public partial class TerminalAcceptDialog : EasyDataTransferUI.UIBaseForm {
        /// <summary>
        /// 端末アカウント許可ダイアログ初期化
        /// </summary>
        public TerminalAcceptDialog() {
            LogOut.FUNC_IN("TerminalAcceptDialog.TerminalAcceptDialog()");
            InitializeComponent();

            // Needs InitializeComponent to have run first, since that is where pbInformationIcon
            // is created.
            this.pbInformationIcon.Image = System.Drawing.SystemIcons.Information.ToBitmap();

            LogOut.FUNC_OUT("TerminalAcceptDialog.TerminalAcceptDialog()");
        }

        private void TerminalAcceptDialog_Load(Object sender, EventArgs e) {
            LogOut.FUNC_IN("TerminalAcceptDialog.TerminalAcceptDialog_Load()");

            LogOut.FUNC_OUT("TerminalAcceptDialog.TerminalAcceptDialog_Load()");
        }

        private void cbConfirmRegister_CheckedChanged(object sender, EventArgs e) {
            LogOut.FUNC_IN("TerminalAcceptDialog.cbConfirmRegister_CheckedChanged()");

            // Unticking disables OK again, so it is clickable only while the box stays ticked.
            if (cbConfirmRegister.Checked == true) {
                btRegisterComplete.Enabled = true;
            } else {
                btRegisterComplete.Enabled = false;
            }

            LogOut.FUNC_OUT("TerminalAcceptDialog.cbConfirmRegister_CheckedChanged()");
        }

        private void btRegisterComplete_Click(object sender, EventArgs e) {
            // Reachable only after the box is ticked; no DialogResult is set before closing.
            Close();
        }
    }
}
