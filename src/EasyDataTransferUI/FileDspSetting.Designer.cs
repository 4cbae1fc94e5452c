namespace EasyDataTransferUI {
    partial class FileDspSetting {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(global::EasyDataTransfer.Properties.Resources.Column_Name_Text);
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.panel_CheckBox = new System.Windows.Forms.Panel();
            this.lvDispColumn = new System.Windows.Forms.ListView();
            this.btNonDisp = new System.Windows.Forms.Button();
            this.btDisp = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.panel_CheckBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(115, 197);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 4;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(202, 197);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "キャンセル";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // panel_CheckBox
            // 
            this.panel_CheckBox.AutoScroll = true;
            this.panel_CheckBox.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel_CheckBox.BackColor = System.Drawing.Color.White;
            this.panel_CheckBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_CheckBox.Controls.Add(this.lvDispColumn);
            this.panel_CheckBox.Location = new System.Drawing.Point(14, 65);
            this.panel_CheckBox.Name = "panel_CheckBox";
            this.panel_CheckBox.Size = new System.Drawing.Size(175, 116);
            this.panel_CheckBox.TabIndex = 6;
            // 
            // lvDispColumn
            // 
            this.lvDispColumn.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvDispColumn.CheckBoxes = true;
            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 1;
            this.lvDispColumn.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvDispColumn.Location = new System.Drawing.Point(3, 2);
            this.lvDispColumn.MultiSelect = false;
            this.lvDispColumn.Name = "lvDispColumn";
            this.lvDispColumn.Size = new System.Drawing.Size(167, 110);
            this.lvDispColumn.TabIndex = 2;
            this.lvDispColumn.UseCompatibleStateImageBehavior = false;
            this.lvDispColumn.View = System.Windows.Forms.View.List;
            this.lvDispColumn.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.lvDispColumn_ItemChecked);
            this.lvDispColumn.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDispColumn_ItemSelectionChanged);
            // 
            // btNonDisp
            // 
            this.btNonDisp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btNonDisp.Location = new System.Drawing.Point(202, 98);
            this.btNonDisp.Name = "btNonDisp";
            this.btNonDisp.Size = new System.Drawing.Size(75, 23);
            this.btNonDisp.TabIndex = 1;
            this.btNonDisp.Text = "非表示";
            this.btNonDisp.UseVisualStyleBackColor = true;
            this.btNonDisp.Click += new System.EventHandler(this.btDispOnOff_Click);
            // 
            // btDisp
            // 
            this.btDisp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDisp.Location = new System.Drawing.Point(202, 64);
            this.btDisp.Name = "btDisp";
            this.btDisp.Size = new System.Drawing.Size(75, 23);
            this.btDisp.TabIndex = 0;
            this.btDisp.Text = "表示";
            this.btDisp.UseVisualStyleBackColor = true;
            this.btDisp.Click += new System.EventHandler(this.btDispOnOff_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 47);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(31, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "表示:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "表示するファイル情報を選択してください。";
            // 
            // FileDspSetting
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(292, 232);
            this.Controls.Add(this.panel_CheckBox);
            this.Controls.Add(this.btNonDisp);
            this.Controls.Add(this.btDisp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileDspSetting";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "表示の設定";
            this.Load += new System.EventHandler(this.FileDspSetting_Load);
            this.panel_CheckBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btDisp;
        private System.Windows.Forms.Button btNonDisp;
        private System.Windows.Forms.Panel panel_CheckBox;
        private System.Windows.Forms.ListView lvDispColumn;
    }
}
