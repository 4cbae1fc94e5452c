/*
 * Copy-progress variant of DataTransferDialog. It only rewords the inherited counters, checkbox
 * and list title for copying, and sets its own title and size.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EasyDataTransfer;

namespace EasyDataTransferUI
{
    /// <summary>
    /// ファイルコピー実行中画面
    /// </summary>
    public class DataCopyDialog : DataTransferDialog
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileInfoList">fileInfoList</param>
        /// <param name="folderPath">folderPath</param>
        /// <param name="dataTransferKind">dataTransferKind</param>
        public DataCopyDialog(List<WFileInfo> fileInfoList, string folderPath, DataTransferDialog.DataTransferKind dataTransferKind)
            : base(fileInfoList, folderPath, dataTransferKind)
        {
            // These controls belong to the base dialog and already exist once the base constructor
            // has run, so they can be relabelled before InitializeComponent.
            lbFileTarget.Text = "コピー対象ファイル数：";
            lbFileComplete.Text = "コピー済みファイル数：";
            lbFileCancel.Text = "コピー中止ファイル数：";
            cbAfterClose.Text = "ファイルコピー終了後、この画面を閉じる：";
            lbListTitle.Text = "コピー済ファイル一覧";

            InitializeComponent();
        }

        private void InitializeComponent()
        {

            this.SuspendLayout();
            // 
            // DataCopyDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "DataCopyDialog";
            this.Text = "ファイルコピー実行中";
            this.ResumeLayout(false);

        }
    }
}
