/*
 * Turns the shared transfer dialog into a file-move dialog. The base constructor takes the files,
 * the destination folder and the transfer kind. This class then gives the counter, close-after and
 * list-title labels move wording, and InitializeComponent sets its window title, name and client
 * size.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EasyDataTransfer;

namespace EasyDataTransferUI {
	/// <summary>
	/// ファイル移動用ダイアログを表示します。
	/// </summary>
	public class DataMoveDialog : DataTransferDialog {
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="fileInfoList">移動対象のファイル情報。</param>
		/// <param name="folderPath">移動先のフォルダパス。</param>
		/// <param name="dataTransferKind">移動種別。</param>
		public DataMoveDialog(List<WFileInfo> fileInfoList, string folderPath, DataTransferKind dataTransferKind) : base(fileInfoList, folderPath, dataTransferKind) {
			lbFileTarget.Text  = "移動対象ファイル数：";
			lbFileComplete.Text = "移動済みファイル数：";
			lbFileCancel.Text  = "移動中止ファイル数：";
			cbAfterClose.Text  = "ファイル移動終了後、この画面を閉じる：";
			lbListTitle.Text   = "移動済ファイル一覧";

			InitializeComponent();
		}

		private void InitializeComponent() {
			this.SuspendLayout();
			// 
			// DataMoveDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.ClientSize          = new System.Drawing.Size(292, 266);
			this.Name                = "DataMoveDialog";
			this.Text                = "ファイル移動実行中";
			this.ResumeLayout(false);
		}
	}
}
