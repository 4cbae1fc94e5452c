namespace EasyDataTransferUI
{
    using System.ComponentModel;
    using System.Windows.Forms;

    partial class DragDropHelp
    {
        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.lbHelpMessage = new System.Windows.Forms.Label();
            this.cbAfterNext = new System.Windows.Forms.CheckBox();
            this.btOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbHelpMessage
            // 
            this.lbHelpMessage.AutoSize = true;
            this.lbHelpMessage.Location = new System.Drawing.Point(12, 24);
            this.lbHelpMessage.Name = "lbHelpMessage";
            this.lbHelpMessage.Size = new System.Drawing.Size(297, 24);
            this.lbHelpMessage.TabIndex = 0;
            this.lbHelpMessage.Text = "・ファイルをアプリにドラッグ＆ドロップすると端末に転送できます。\r\n・転送できるファイルサイズの上限は、100MBです。";
            // 
            // cbAfterNext
            // 
            this.cbAfterNext.AutoSize = true;
            this.cbAfterNext.Location = new System.Drawing.Point(91, 66);
            this.cbAfterNext.Name = "cbAfterNext";
            this.cbAfterNext.Size = new System.Drawing.Size(119, 16);
            this.cbAfterNext.TabIndex = 1;
            this.cbAfterNext.TabStop = false;
            this.cbAfterNext.Text = "次回から表示しない";
            this.cbAfterNext.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btOK.Location = new System.Drawing.Point(228, 62);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // DragDropHelp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(318, 97);
            this.ControlBox = false;
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.cbAfterNext);
            this.Controls.Add(this.lbHelpMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DragDropHelp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "操作説明";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private Label lbHelpMessage;
        private CheckBox cbAfterNext;
        private Button btOK;
    }
}
