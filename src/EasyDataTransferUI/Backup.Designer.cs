namespace EasyDataTransferUI
{
    partial class Backup
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Email");
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("SMS");
            System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem("連絡先");
            System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem("ブックマーク");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Backup));
            this.msBackup = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FinishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.miDataTransfer = new System.Windows.Forms.ToolStripMenuItem();
            this.miShow = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.label1 = new System.Windows.Forms.Label();
            this.BackupDataCategory = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.ExportPicture = new System.Windows.Forms.PictureBox();
            this.ImportPicture = new System.Windows.Forms.PictureBox();
            this.DeletePicture = new System.Windows.Forms.PictureBox();
            this.PCFileList = new System.Windows.Forms.ListView();
            this.FileName = new System.Windows.Forms.ColumnHeader();
            this.lbTerminalName = new System.Windows.Forms.Label();
            this.lbBackupFolder = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.msBackup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ExportPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeletePicture)).BeginInit();
            this.SuspendLayout();
            // 
            // msBackup
            // 
            this.msBackup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.msBackup.AutoSize = false;
            this.msBackup.BackColor = System.Drawing.SystemColors.Control;
            this.msBackup.Dock = System.Windows.Forms.DockStyle.None;
            this.msBackup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.msBackup.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.msBackup.Location = new System.Drawing.Point(0, 0);
            this.msBackup.Name = "msBackup";
            this.msBackup.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.msBackup.Size = new System.Drawing.Size(546, 24);
            this.msBackup.TabIndex = 0;
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExportToolStripMenuItem,
            this.ImportToolStripMenuItem,
            this.FinishToolStripMenuItem});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(51, 20);
            this.toolStripMenuItem1.Text = "ファイル";
            this.toolStripMenuItem1.DropDownOpening += new System.EventHandler(this.toolStripMenuItem1_DropDownOpening);
            // 
            // ExportToolStripMenuItem
            // 
            this.ExportToolStripMenuItem.Name = "ExportToolStripMenuItem";
            this.ExportToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.ExportToolStripMenuItem.Text = "エクスポート";
            this.ExportToolStripMenuItem.Click += new System.EventHandler(this.ExportToolStripMenuItem_Click);
            // 
            // ImportToolStripMenuItem
            // 
            this.ImportToolStripMenuItem.Name = "ImportToolStripMenuItem";
            this.ImportToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.ImportToolStripMenuItem.Text = "インポート";
            this.ImportToolStripMenuItem.Click += new System.EventHandler(this.ImportToolStripMenuItem_Click);
            // 
            // FinishToolStripMenuItem
            // 
            this.FinishToolStripMenuItem.Name = "FinishToolStripMenuItem";
            this.FinishToolStripMenuItem.Size = new System.Drawing.Size(144, 22);
            this.FinishToolStripMenuItem.Text = "バックアップ終了";
            this.FinishToolStripMenuItem.Click += new System.EventHandler(this.FinishToolStripMenuItem_Click);
            // 
            // miDataTransfer
            // 
            this.miDataTransfer.Name = "miDataTransfer";
            this.miDataTransfer.Size = new System.Drawing.Size(51, 20);
            this.miDataTransfer.Text = "ファイル";
            // 
            // miShow
            // 
            this.miShow.Name = "miShow";
            this.miShow.Size = new System.Drawing.Size(41, 20);
            this.miShow.Text = "表示";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusStrip1.Location = new System.Drawing.Point(0, 294);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStrip1.Size = new System.Drawing.Size(553, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(0, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(553, 2);
            this.label1.TabIndex = 9;
            // 
            // BackupDataCategory
            // 
            this.BackupDataCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BackupDataCategory.CheckBoxes = true;
            this.BackupDataCategory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.BackupDataCategory.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            listViewItem1.Checked = true;
            listViewItem1.StateImageIndex = 1;
            listViewItem2.Checked = true;
            listViewItem2.StateImageIndex = 1;
            listViewItem3.Checked = true;
            listViewItem3.StateImageIndex = 1;
            listViewItem4.Checked = true;
            listViewItem4.StateImageIndex = 1;
            this.BackupDataCategory.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3,
            listViewItem4});
            this.BackupDataCategory.Location = new System.Drawing.Point(5, 76);
            this.BackupDataCategory.Name = "BackupDataCategory";
            this.BackupDataCategory.Scrollable = false;
            this.BackupDataCategory.Size = new System.Drawing.Size(125, 215);
            this.BackupDataCategory.SmallImageList = this.imageList;
            this.BackupDataCategory.TabIndex = 10;
            this.BackupDataCategory.UseCompatibleStateImageBehavior = false;
            this.BackupDataCategory.View = System.Windows.Forms.View.Details;
            this.BackupDataCategory.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.BackupDataCategory_ItemChecked);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "カテゴリ";
            this.columnHeader1.Width = 120;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "icon_email.png");
            this.imageList.Images.SetKeyName(1, "icon_sms.png");
            this.imageList.Images.SetKeyName(2, "icon_address.png");
            this.imageList.Images.SetKeyName(3, "icon_bookmark.png");
            // 
            // ExportPicture
            // 
            this.ExportPicture.Image = global::EasyDataTransfer.Properties.Resources.export_disable;
            this.ExportPicture.Location = new System.Drawing.Point(136, 78);
            this.ExportPicture.Name = "ExportPicture";
            this.ExportPicture.Size = new System.Drawing.Size(72, 52);
            this.ExportPicture.TabIndex = 11;
            this.ExportPicture.TabStop = false;
            this.ExportPicture.MouseLeave += new System.EventHandler(this.ExportPictureMouseLeave);
            this.ExportPicture.Click += new System.EventHandler(this.ExportPicture_Click);
            this.ExportPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ExportPictureMouseDown);
            this.ExportPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ExportPictureMouseUp);
            this.ExportPicture.MouseEnter += new System.EventHandler(this.ExportPictureMouseEnter);
            // 
            // ImportPicture
            // 
            this.ImportPicture.Image = global::EasyDataTransfer.Properties.Resources.import_disable;
            this.ImportPicture.Location = new System.Drawing.Point(136, 136);
            this.ImportPicture.Name = "ImportPicture";
            this.ImportPicture.Size = new System.Drawing.Size(72, 52);
            this.ImportPicture.TabIndex = 12;
            this.ImportPicture.TabStop = false;
            this.ImportPicture.MouseLeave += new System.EventHandler(this.ImportPictureMouseLeave);
            this.ImportPicture.Click += new System.EventHandler(this.ImportPicture_Click);
            this.ImportPicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ImportPictureMouseDown);
            this.ImportPicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ImportPictureMouseUp);
            this.ImportPicture.MouseEnter += new System.EventHandler(this.ImportPictureMouseEnter);
            // 
            // DeletePicture
            // 
            this.DeletePicture.Image = global::EasyDataTransfer.Properties.Resources.delete_disable;
            this.DeletePicture.Location = new System.Drawing.Point(150, 209);
            this.DeletePicture.Name = "DeletePicture";
            this.DeletePicture.Size = new System.Drawing.Size(58, 33);
            this.DeletePicture.TabIndex = 13;
            this.DeletePicture.TabStop = false;
            this.DeletePicture.MouseLeave += new System.EventHandler(this.DeletePictureMouseLeave);
            this.DeletePicture.Click += new System.EventHandler(this.DeletePicture_Click);
            this.DeletePicture.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DeletePictureMouseDown);
            this.DeletePicture.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DeletePictureMouseUp);
            this.DeletePicture.MouseEnter += new System.EventHandler(this.DeletePictureMouseEnter);
            // 
            // PCFileList
            // 
            this.PCFileList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PCFileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FileName});
            this.PCFileList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.PCFileList.Location = new System.Drawing.Point(214, 76);
            this.PCFileList.Name = "PCFileList";
            this.PCFileList.Size = new System.Drawing.Size(332, 215);
            this.PCFileList.SmallImageList = this.imageList;
            this.PCFileList.TabIndex = 14;
            this.PCFileList.UseCompatibleStateImageBehavior = false;
            this.PCFileList.View = System.Windows.Forms.View.Details;
            this.PCFileList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.PCFileList_ItemSelectionChanged);
            // 
            // FileName
            // 
            this.FileName.Text = "ファイル名";
            this.FileName.Width = 100;
            // 
            // lbTerminalName
            // 
            this.lbTerminalName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbTerminalName.Location = new System.Drawing.Point(4, 29);
            this.lbTerminalName.Name = "lbTerminalName";
            this.lbTerminalName.Size = new System.Drawing.Size(125, 23);
            this.lbTerminalName.TabIndex = 15;
            this.lbTerminalName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbBackupFolder
            // 
            this.lbBackupFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbBackupFolder.AutoEllipsis = true;
            this.lbBackupFolder.BackColor = System.Drawing.SystemColors.Control;
            this.lbBackupFolder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbBackupFolder.Location = new System.Drawing.Point(214, 29);
            this.lbBackupFolder.Name = "lbBackupFolder";
            this.lbBackupFolder.Size = new System.Drawing.Size(284, 23);
            this.lbBackupFolder.TabIndex = 16;
            this.lbBackupFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(500, 29);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(46, 23);
            this.button1.TabIndex = 17;
            this.button1.Text = "参照";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label3
            // 
            this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label3.Location = new System.Drawing.Point(4, 55);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(125, 20);
            this.label3.TabIndex = 18;
            this.label3.Text = "カテゴリ";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label2.Location = new System.Drawing.Point(214, 55);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(332, 20);
            this.label2.TabIndex = 19;
            this.label2.Text = "ファイル名";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "icon_email.png");
            this.imageList1.Images.SetKeyName(1, "icon_sms.png");
            this.imageList1.Images.SetKeyName(2, "icon_address.png");
            this.imageList1.Images.SetKeyName(3, "icon_bookmark.png");
            // 
            // Backup
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(552, 316);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.ExportPicture);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lbBackupFolder);
            this.Controls.Add(this.lbTerminalName);
            this.Controls.Add(this.PCFileList);
            this.Controls.Add(this.DeletePicture);
            this.Controls.Add(this.ImportPicture);
            this.Controls.Add(this.BackupDataCategory);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.msBackup);
            this.MainMenuStrip = this.msBackup;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MinimumSize = new System.Drawing.Size(300, 300);
            this.Name = "Backup";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "バックアップ";
            this.Load += new System.EventHandler(this.Backup_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Backup_Paint);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Backup_FormClosed);
            this.msBackup.ResumeLayout(false);
            this.msBackup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ExportPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ImportPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DeletePicture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MenuStrip msBackup;
        private System.Windows.Forms.ToolStripMenuItem miDataTransfer;
        private System.Windows.Forms.ToolStripMenuItem miShow;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView BackupDataCategory;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.PictureBox ExportPicture;
        private System.Windows.Forms.PictureBox ImportPicture;
        private System.Windows.Forms.PictureBox DeletePicture;
        private System.Windows.Forms.ListView PCFileList;
        private System.Windows.Forms.ColumnHeader FileName;
        private System.Windows.Forms.Label lbTerminalName;
        private System.Windows.Forms.Label lbBackupFolder;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem ExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ImportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FinishToolStripMenuItem;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ImageList imageList1;
    }
}
