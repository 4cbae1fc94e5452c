/*
 * Asks whether to overwrite a folder that already exists at the destination and reports the answer
 * through DialogResult: Yes, No, OK for overwrite-all, or Cancel. The caller sets dspFoldername
 * before showing the dialog. The Load handler builds the message from that name and shortens long
 * names. The Y, N and A keys act as shortcuts while the Yes or No button has focus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EasyDataTransfer;

namespace EasyDataTransferUI
{
    public class OverwriteFileDialog : UIBaseForm
    {
        private System.ComponentModel.IContainer components;
        protected Button btRename;
        protected Button btYes;
        protected Button btNo;
        protected Label filelabel;
        protected Button Cancel;
        protected Label filelabel1;
        /// <summary>
        /// Must be non-null before the form loads, because the Load handler reads its Length. It
        /// may be shortened in place there.
        /// </summary>
        public String dspFoldername;

        /// <summary>
        /// Releases designer components only when disposing explicitly.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// このメソッドの内容をコード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverwriteFileDialog));
            this.btYes = new System.Windows.Forms.Button();
            this.btRename = new System.Windows.Forms.Button();
            this.btNo = new System.Windows.Forms.Button();
            this.filelabel = new System.Windows.Forms.Label();
            this.Cancel = new System.Windows.Forms.Button();
            this.filelabel1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btYes
            // 
            this.btYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btYes.Location = new System.Drawing.Point(82, 86);
            this.btYes.Name = "btYes";
            this.btYes.Size = new System.Drawing.Size(75, 23);
            this.btYes.TabIndex = 0;
            this.btYes.Text = "はい(Y)";
            this.btYes.UseVisualStyleBackColor = true;
            this.btYes.Click += new System.EventHandler(this.btYes_Click);
            this.btYes.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filecheck_KeyPress);
            // 
            // btRename
            // 
            this.btRename.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btRename.AutoSize = true;
            this.btRename.Location = new System.Drawing.Point(161, 86);
            this.btRename.Name = "btRename";
            this.btRename.Size = new System.Drawing.Size(103, 23);
            this.btRename.TabIndex = 1;
            this.btRename.Text = "すべて上書き(A)";
            this.btRename.UseVisualStyleBackColor = true;
            this.btRename.Click += new System.EventHandler(this.btRename_Click);
            // 
            // btNo
            // 
            this.btNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btNo.Location = new System.Drawing.Point(268, 86);
            this.btNo.Name = "btNo";
            this.btNo.Size = new System.Drawing.Size(75, 23);
            this.btNo.TabIndex = 2;
            this.btNo.Text = "いいえ(N)";
            this.btNo.UseVisualStyleBackColor = true;
            this.btNo.Click += new System.EventHandler(this.btNo_Click);
            this.btNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.filecheck_KeyPress);
            // 
            // filelabel
            // 
            this.filelabel.AutoSize = true;
            this.filelabel.Location = new System.Drawing.Point(29, 20);
            this.filelabel.MaximumSize = new System.Drawing.Size(520, 150);
            this.filelabel.Name = "filelabel";
            this.filelabel.Size = new System.Drawing.Size(0, 12);
            this.filelabel.TabIndex = 3;
            // 
            // Cancel
            // 
            this.Cancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.Cancel.Location = new System.Drawing.Point(347, 86);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 4;
            this.Cancel.Text = "キャンセル";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // filelabel1
            // 
            this.filelabel1.AutoSize = true;
            this.filelabel1.Location = new System.Drawing.Point(29, 46);
            this.filelabel1.MaximumSize = new System.Drawing.Size(520, 150);
            this.filelabel1.Name = "filelabel1";
            this.filelabel1.Size = new System.Drawing.Size(0, 12);
            this.filelabel1.TabIndex = 5;
            // 
            // OverwriteFileDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(444, 117);
            this.Controls.Add(this.filelabel1);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.filelabel);
            this.Controls.Add(this.btYes);
            this.Controls.Add(this.btNo);
            this.Controls.Add(this.btRename);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(600, 250);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(8, 34);
            this.Name = "OverwriteFileDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "フォルダの上書き確認";
            this.Load += new System.EventHandler(this.OverwriteFileDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Controls exist only after InitializeComponent. The message text is filled later, on
        /// Load.
        /// </summary>
        public OverwriteFileDialog()
        {
            LogOut.FUNC_IN("OverwriteFileDialog()");

            InitializeComponent();

            LogOut.FUNC_OUT("OverwriteFileDialog()");
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void OverwriteFileDialog_Load(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog_Load()");
            // A name under 50 characters fits the message on one line. From 50 characters on, the
            // rest of the sentence moves to a second line, and a name longer than 65 is cut to 63
            // characters plus "...", giving 66. Example: an 80-character name shows its first 63
            // characters followed by the ellipsis.
            if (dspFoldername.Length < 50)
            {
                filelabel.Text = "このフォルダには既に '" + dspFoldername + "' フォルダが存在します。";
            }
            else
            {
                if (dspFoldername.Length > 65)
                {
                    dspFoldername = dspFoldername.Substring(0, 63) + "...";
                }
                filelabel.Text = "このフォルダには既に '" + dspFoldername + "' \r\nフォルダが存在します。";

            }
           // This second line is fixed and does not depend on the folder name.
           filelabel1.Text="現在のフォルダのファイルと移動またはコピーしようとしているフォルダのファイルが同じ　\r\n名前の場合、新しいファイルで上書きされます。フォルダを移動またはコピーしますか？";
            LogOut.FUNC_OUT("OverwriteFileDialog_Load()");
        }

        /// <summary>
        /// 選択yButton処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void filecheck_KeyPress(object sender, KeyPressEventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog.filecheck_KeyPress()");

            // Hooked only to btYes and btNo, so the shortcuts work only while one of those buttons
            // has focus. Other keys leave DialogResult unchanged.
            if (e.KeyChar == 'y' || e.KeyChar == 'Y')
            {
                this.DialogResult = DialogResult.Yes;
            }
            else if (e.KeyChar == 'n' || e.KeyChar == 'N')
            {
                this.DialogResult = DialogResult.No;
            }
            else if (e.KeyChar == 'a' || e.KeyChar == 'A')
            {
                // A gives OK, the same result as btRename's overwrite-all.
                this.DialogResult = DialogResult.OK;
            }

            LogOut.FUNC_OUT("OverwriteFileDialog.filecheck_KeyPress()");
        }

        /// <summary>
        /// はいButton処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void btYes_Click(Object sender, EventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog.btYes_Click()");
            // Assigning DialogResult on a form shown with ShowDialog closes it and returns this
            // value to the caller.
            this.DialogResult = DialogResult.Yes;
            LogOut.FUNC_OUT("OverwriteFileDialog.btYes_Click()");
        }

        /// <summary>
        /// すべて上書きButton処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void btRename_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog.btRename_Click()");
            // OK stands for overwrite-all, as the button text says. Despite its name, btRename
            // does not rename.
            this.DialogResult = DialogResult.OK;
            LogOut.FUNC_OUT("OverwriteFileDialog.btRename_Click()");
        }

        /// <summary>
        /// いいえButton処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void btNo_Click(Object sender, EventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog.btNo_Click()");
            this.DialogResult = DialogResult.No;
            LogOut.FUNC_OUT("OverwriteFileDialog.btNo_Click()");
        }

        /// <summary>
        /// キャンセルButton処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void btCancel_Click(Object sender, EventArgs e)
        {
            LogOut.FUNC_IN("OverwriteFileDialog.btCancel_Click()");
            // Cancel is kept distinct from No, so the caller can tell stopping the whole operation
            // from skipping this folder.
            this.DialogResult = DialogResult.Cancel;
            LogOut.FUNC_OUT("OverwriteFileDialog.btCancel_Click()");
        }
    }
}
