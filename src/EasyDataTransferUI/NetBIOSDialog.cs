/*
 * Dialog that lets the user rename this terminal's host name. On Load it takes the current
 * terminal record from the Settings singleton and shows its name. OK with a new, non-empty name
 * runs the change inside a modal WaitDialog using the terminal's ID and password. Only a result of
 * OK is written back to the settings. An empty or unchanged name, or no terminal record, closes
 * the dialog with Ignore.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EasyDataTransfer;

namespace EasyDataTransferUI
{
	public class NetBIOSDialog : UIBaseForm
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lbMessage;
		private System.Windows.Forms.TextBox tbNetBIOSName;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;

        private Settings s;
        /// <summary>
        /// Set in NetBIOSDialog_Load; it is null when there is no current terminal, which
        /// btOK_Click treats as nothing to change.
        /// </summary>
        private SettingInfo si;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
            this.lbMessage = new System.Windows.Forms.Label();
            this.tbNetBIOSName = new System.Windows.Forms.TextBox();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbMessage
            // 
            this.lbMessage.AutoSize = true;
            this.lbMessage.Location = new System.Drawing.Point(66, 14);
            this.lbMessage.Name = "lbMessage";
            this.lbMessage.Size = new System.Drawing.Size(136, 12);
            this.lbMessage.TabIndex = 0;
            this.lbMessage.Text = "ホスト名を入力してください。";
            // 
            // tbNetBIOSName
            // 
            this.tbNetBIOSName.Location = new System.Drawing.Point(68, 38);
            this.tbNetBIOSName.Name = "tbNetBIOSName";
            this.tbNetBIOSName.Size = new System.Drawing.Size(131, 19);
            this.tbNetBIOSName.TabIndex = 1;
            // 
            // btOK
            // 
            this.btOK.Location = new System.Drawing.Point(124, 67);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(205, 67);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "キャンセル";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // NetBIOSDialog
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(292, 102);
            this.ControlBox = false;
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tbNetBIOSName);
            this.Controls.Add(this.lbMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetBIOSDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ホスト名変更";
            this.Load += new System.EventHandler(this.NetBIOSDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
		}
		public NetBIOSDialog()
		{
            LogOut.FUNC_IN("NetBIOSDialog.NetBIOSDialog()");
 			InitializeComponent();
            LogOut.FUNC_OUT("NetBIOSDialog.NetBIOSDialog()");
		}

        private DialogResult ChangeNetBIOSName()
        {
            LogOut.FUNC_IN("NetBIOSDialog.ChangeNetBIOSName()");
            WaitDialog wd = new WaitDialog(WaitDialogType.ChangeNetBIOSName, null);
            wd.SetTerminalInfo(tbNetBIOSName.Text, si.TerminalID, si.TerminalPW);
            DialogResult res = wd.ShowDialog(this);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            wd.Dispose();
            if (res == DialogResult.OK)
            {
                // The stored name changes only after the wait dialog reports success.
                si.TerminalName = tbNetBIOSName.Text;
                s.UpdateTerminalInfo(si);
            }
            LogOut.FUNC_OUT("NetBIOSDialog.ChangeNetBIOSName()");
            return res;
        }

        private void btOK_Click(object sender, System.EventArgs e)
        {
            LogOut.FUNC_IN("NetBIOSDialog.btOK_Click()");
            if (tbNetBIOSName.Text != "" && si != null)
            {
                if (tbNetBIOSName.Text != si.TerminalName)
                {
                    DialogResult res = ChangeNetBIOSName();
                    // Setting a value other than None closes this modal dialog and becomes its
                    // ShowDialog result.
                    DialogResult = res;
                }
                else
                {
                    DialogResult = DialogResult.Ignore;
                }
            }
            else
            {
                DialogResult = DialogResult.Ignore;
            }
            LogOut.FUNC_OUT("NetBIOSDialog.btOK_Click()");
        }

        private void btCancel_Click(object sender, System.EventArgs e)
        {
            LogOut.FUNC_IN("NetBIOSDialog.btCancel_Click()");
            DialogResult = DialogResult.Cancel;
            LogOut.FUNC_OUT("NetBIOSDialog.btCancel_Click()");
        }

        private void NetBIOSDialog_Load(object sender, System.EventArgs e)
        {
            LogOut.FUNC_IN("NetBIOSDialog.NetBIOSDialog_Load()");
            try
            {
                s = Settings.GetInstance();
            }
            catch (Exception)
            {
            }
            si = s.GetCurrentTerminalInfo();
            if (si != null)
            {
                tbNetBIOSName.Text = si.TerminalName;
            }
            LogOut.FUNC_OUT("NetBIOSDialog.NetBIOSDialog_Load()");
        }
	}
}
