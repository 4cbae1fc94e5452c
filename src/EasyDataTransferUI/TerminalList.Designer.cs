namespace EasyDataTransferUI{
	partial class TerminalList{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing){
			if(disposing && (components != null)){
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent(){
			this.lbTerminalList = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// lbTerminalList
			// 
			this.lbTerminalList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbTerminalList.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lbTerminalList.FormattingEnabled = true;
			this.lbTerminalList.ItemHeight = 15;
			this.lbTerminalList.Items.AddRange(new object[] {
				"端末名1",
				"端末名2",
				"端末名3",
				"端末名4",
				"端末名5"});
			this.lbTerminalList.Location = new System.Drawing.Point(0, 0);
			this.lbTerminalList.Name = "lbTerminalList";
			this.lbTerminalList.Size = new System.Drawing.Size(164, 49);
			this.lbTerminalList.TabIndex = 1;
			this.lbTerminalList.MouseLeave += new System.EventHandler(this.lbTerminalList_MouseLeave);
			this.lbTerminalList.Click += new System.EventHandler(this.lbTerminalList_Click);
			// 
			// TerminalList
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(164, 52);
			this.ControlBox = false;
			this.Controls.Add(this.lbTerminalList);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TerminalList";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "";
			this.Load += new System.EventHandler(this.TerminalList_Load);
			this.Shown += new System.EventHandler(this.TerminalList_Shown);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.ListBox lbTerminalList;
	}
}
