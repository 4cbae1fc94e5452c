/*
 * Warning dialog shown when a username/password registration is rejected. It shows a system
 * warning icon, a retry message and help text, with an OK button that closes it and a link label
 * that opens a help page, whose address is built from a product-name resource, through the shell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using EasyDataTransfer.Properties;

namespace EasyDataTransfer
{
    /// <summary>
    /// ユーザー名/パスワード受付失敗画面
    /// </summary>
    public class TerminalAcceptFailedDialog : Form
    {
        /// <summary>
        /// Disposed only when non-null. InitializeComponent in this class never assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbRegisterFailedMessage;
        private System.Windows.Forms.PictureBox pbWarningIcon;
        private System.Windows.Forms.Label lbRegisterHelpMessage;
        private System.Windows.Forms.Button btCloseRegisterFailedDialog;
        private System.Windows.Forms.LinkLabel llHelpSiteLink;

        /// <summary>ヘルプリンク</summary>
        public string helpsite = "http://mobile.example/support/software/" + Resources.Product_Name_URL + "/pclink.html";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TerminalAcceptFailedDialog()
        {
            LogOut.FUNC_IN("TerminalAcceptFailedDialog.TerminalAcceptFailedDialog()");

            InitializeComponent();
            // The icon is set in code from SystemIcons after InitializeComponent, which is what
            // creates pbWarningIcon; the designer code leaves its image empty.
            this.pbWarningIcon.Image = SystemIcons.Warning.ToBitmap();

            LogOut.FUNC_OUT("TerminalAcceptFailedDialog.TerminalAcceptFailedDialog()");
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void TerminalAcceptFailedDialog_Load(Object sender, EventArgs e)
        {
            // Only logs; the dialog needs no setup at load.
            LogOut.FUNC_IN("TerminalAcceptFailedDialog.TerminalAcceptDialog_Load()");

            LogOut.FUNC_OUT("TerminalAcceptFailedDialog.TerminalAcceptDialog_Load()");
        }

        /// <summary>
        /// 閉じるボタン押下
        /// </summary>
        /// <param name="sender">センダ</param>
        /// <param name="e">イベント</param>
        private void btCloseRegisterFailedDialog_Click(Object sender, EventArgs e)
        {
            LogOut.FUNC_IN("TerminalAcceptFailedDialog.btCloseRegisterFailedDialog_Click()");

            // Closing the form ends the dialog. No result value is set.
            this.Close();

            LogOut.FUNC_OUT("TerminalAcceptFailedDialog.btCloseRegisterFailedDialog_Click()");
        }

        /// <summary>
        /// Marks the link visited before trying to open it, so it shows as visited even if the
        /// launch fails.
        /// </summary>
        private void llHelpSiteLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            LogOut.FUNC_IN("TerminalAcceptFailedDialog.llHelpSiteLink_LinkClicked()");
            this.llHelpSiteLink.LinkVisited = true;
            try
            {
                // Process.Start with an address hands it to the system's default handler.
                Process.Start(helpsite);
            }
            catch (Exception ex)
            {
                // A launch failure is only logged, and the dialog stays open.
                LogOut.WriteLine(LogOut.LogType_Error, "TerminalAcceptFailedDialog.llHelpSiteLink_LinkClicked() " + ex.Message);
            }
            LogOut.FUNC_OUT("TerminalAcceptFailedDialog.llHelpSiteLink_LinkClicked()");
        }

        /// <summary>
        /// 破棄処理
        /// </summary>
        /// <param name="disposing">falseでない場合、含まれているリソースも解放される。false場合、解放されない。</param>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: managed components are released only on an explicit
            // Dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <remarks>
        /// 注意：
        ///   変更する場合、 このコードをコード エディタで変更しないでください。
        ///   Windows フォーム デザイナを使って変更してください。
        /// </remarks>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerminalAcceptFailedDialog));
            this.lbRegisterFailedMessage = new System.Windows.Forms.Label();
            this.pbWarningIcon = new System.Windows.Forms.PictureBox();
            this.lbRegisterHelpMessage = new System.Windows.Forms.Label();
            this.btCloseRegisterFailedDialog = new System.Windows.Forms.Button();
            this.llHelpSiteLink = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lbRegisterFailedMessage
            // 
            this.lbRegisterFailedMessage.AutoSize = true;
            this.lbRegisterFailedMessage.Location = new System.Drawing.Point(65, 15);
            this.lbRegisterFailedMessage.Name = "lbRegisterFailedMessage";
            this.lbRegisterFailedMessage.Size = new System.Drawing.Size(226, 24);
            this.lbRegisterFailedMessage.TabIndex = 0;
            this.lbRegisterFailedMessage.Text = "ユーザー名/パスワードの受付に失敗しました。\r\n再度ユーザー名/パスワードを入力してください。";
            // 
            // pbWarningIcon
            // 
            this.pbWarningIcon.Location = new System.Drawing.Point(12, 14);
            this.pbWarningIcon.Name = "pbWarningIcon";
            this.pbWarningIcon.Size = new System.Drawing.Size(50, 50);
            this.pbWarningIcon.TabIndex = 1;
            this.pbWarningIcon.TabStop = false;
            // 
            // lbRegisterHelpMessage
            // 
            this.lbRegisterHelpMessage.Location = new System.Drawing.Point(22, 67);
            this.lbRegisterHelpMessage.Name = "lbRegisterHelpMessage";
            this.lbRegisterHelpMessage.Size = new System.Drawing.Size(269, 93);
            this.lbRegisterHelpMessage.TabIndex = 2;
            this.lbRegisterHelpMessage.Text = "うまくいかない場合は、端末に既にユーザー名・パスワードが登録されている可能性があります。端末の「ユーザー名/Password初期化」を実行後に改めて登録してみてください。\r\n\r\n上記で解決しない場合や、「ユーザー名/Password初期化」の手順は、" +
    "\u3000\u3000\u3000 をご確認ください。";
            // 
            // btCloseRegisterFailedDialog
            // 
            this.btCloseRegisterFailedDialog.Location = new System.Drawing.Point(120, 163);
            this.btCloseRegisterFailedDialog.Name = "btCloseRegisterFailedDialog";
            this.btCloseRegisterFailedDialog.Size = new System.Drawing.Size(75, 21);
            this.btCloseRegisterFailedDialog.TabIndex = 3;
            this.btCloseRegisterFailedDialog.Text = "OK";
            this.btCloseRegisterFailedDialog.UseVisualStyleBackColor = true;
            this.btCloseRegisterFailedDialog.Click += new System.EventHandler(this.btCloseRegisterFailedDialog_Click);
            // 
            // llHelpSiteLink
            // 
            this.llHelpSiteLink.AutoSize = true;
            this.llHelpSiteLink.Location = new System.Drawing.Point(104, 139);
            this.llHelpSiteLink.Name = "llHelpSiteLink";
            this.llHelpSiteLink.Size = new System.Drawing.Size(30, 12);
            this.llHelpSiteLink.TabIndex = 4;
            this.llHelpSiteLink.TabStop = true;
            this.llHelpSiteLink.Text = "こちら";
            this.llHelpSiteLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llHelpSiteLink_LinkClicked);
            // 
            // TerminalAcceptFailedDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(314, 194);
            this.Controls.Add(this.llHelpSiteLink);
            this.Controls.Add(this.btCloseRegisterFailedDialog);
            this.Controls.Add(this.lbRegisterHelpMessage);
            this.Controls.Add(this.pbWarningIcon);
            this.Controls.Add(this.lbRegisterFailedMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TerminalAcceptFailedDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ユーザー名/パスワード受付失敗";
            this.Load += new System.EventHandler(this.TerminalAcceptFailedDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbWarningIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
