namespace EasyDataTransfer {
    partial class TerminalAcceptDialog {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.btRegisterComplete = new System.Windows.Forms.Button();
            this.cbConfirmRegister = new System.Windows.Forms.CheckBox();
            this.lbRegisterMessage = new System.Windows.Forms.Label();
            this.pbInformationIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbInformationIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btRegisterComplete
            // 
            this.btRegisterComplete.Enabled = false;
            this.btRegisterComplete.Location = new System.Drawing.Point(154, 85);
            this.btRegisterComplete.Name = "btRegisterComplete";
            this.btRegisterComplete.Size = new System.Drawing.Size(75, 23);
            this.btRegisterComplete.TabIndex = 2;
            this.btRegisterComplete.Text = "OK";
            this.btRegisterComplete.UseVisualStyleBackColor = true;
            this.btRegisterComplete.Click += new System.EventHandler(this.btRegisterComplete_Click);
            // 
            // cbConfirmRegister
            // 
            this.cbConfirmRegister.AutoSize = true;
            this.cbConfirmRegister.Location = new System.Drawing.Point(65, 58);
            this.cbConfirmRegister.Name = "cbConfirmRegister";
            this.cbConfirmRegister.Size = new System.Drawing.Size(303, 16);
            this.cbConfirmRegister.TabIndex = 1;
            this.cbConfirmRegister.Text = "端末側の「ユーザー登録通知」で「はい」を選択しましたか？";
            this.cbConfirmRegister.UseVisualStyleBackColor = true;
            this.cbConfirmRegister.CheckedChanged += new System.EventHandler(this.cbConfirmRegister_CheckedChanged);
            // 
            // lbRegisterMessage
            // 
            this.lbRegisterMessage.AutoSize = true;
            this.lbRegisterMessage.Location = new System.Drawing.Point(65, 15);
            this.lbRegisterMessage.Name = "lbRegisterMessage";
            this.lbRegisterMessage.Size = new System.Drawing.Size(285, 24);
            this.lbRegisterMessage.TabIndex = 0;
            this.lbRegisterMessage.Text = "端末側の通知バーに表示されている「ユーザー登録通知」で\r\n「はい」を選択し、登録してからOKを押してください。";
            // 
            // pbInformationIcon
            // 
            this.pbInformationIcon.Location = new System.Drawing.Point(12, 14);
            this.pbInformationIcon.Name = "pbInformationIcon";
            this.pbInformationIcon.Size = new System.Drawing.Size(50, 50);
            this.pbInformationIcon.TabIndex = 3;
            this.pbInformationIcon.TabStop = false;
            // 
            // TerminalAcceptDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(382, 121);
            this.Controls.Add(this.pbInformationIcon);
            this.Controls.Add(this.btRegisterComplete);
            this.Controls.Add(this.cbConfirmRegister);
            this.Controls.Add(this.lbRegisterMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TerminalAcceptDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ユーザー名/パスワード受付";
            this.Load += new System.EventHandler(this.TerminalAcceptDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbInformationIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lbRegisterMessage;
        private System.Windows.Forms.CheckBox cbConfirmRegister;
        private System.Windows.Forms.Button btRegisterComplete;
        private System.Windows.Forms.PictureBox pbInformationIcon;
    }
}
