/*
 * Shows the drag-and-drop help dialog, and when OK is pressed, saves the "don't show next time"
 * checkbox to the shared settings before the dialog closes.
 */
namespace EasyDataTransferUI
{
    using System;
    using System.Windows.Forms;
    public partial class DragDropHelp : UIBaseForm
    {
        /// <summary>
        /// The shared Settings instance, fetched once when the form is created.
        /// </summary>
        private EasyDataTransfer.Settings s = EasyDataTransfer.Settings.GetInstance();
        /// <summary>
        /// ドラッグアンドドロップのヘルプを表示するコンストラクタ
        /// </summary>
        public DragDropHelp()
        {
            EasyDataTransfer.LogOut.FUNC_IN("DragDropHelp.DragDropHelp()");
            InitializeComponent();
            EasyDataTransfer.LogOut.FUNC_OUT("DragDropHelp.DragDropHelp()");
        }
        /// <summary>
        /// OKボタンを押したら閉じるイベントハンドラ
        /// </summary>
        /// <param name="sender">OKボタン</param>
        /// <param name="e">Clickイベント</param>
        private void btOK_Click(object sender, EventArgs e)
        {
            EasyDataTransfer.LogOut.FUNC_IN("DragDropHelp.btOK_Click()");
            // The setting is saved before DialogResult is set, because setting it closes a dialog
            // opened with ShowDialog.
            s.SetDragDropHelpCheck(this.cbAfterNext.Checked);
            this.DialogResult = DialogResult.OK;
            EasyDataTransfer.LogOut.FUNC_OUT("DragDropHelp.btOK_Click()");
        }
    }
}
