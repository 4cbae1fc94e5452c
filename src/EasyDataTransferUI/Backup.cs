/*
 * Backs up terminal data to dated files in a local folder and restores it from them, one file per
 * data category. Export builds a path for each checked category row and passes the list to a
 * transfer dialog. The file list (PCFileList) is refilled from the folder by updatePCFileList and
 * addFileList, which keep filesInfo in the same order as the rows; import and delete then work
 * from the selected rows. The flags categoryChecked and backupdataSelected, set by the list change
 * handlers, gate the picture buttons and menu items. DisconnClose and CloseWith set DialogResult
 * and repaint, Backup_Paint then closes the form, and Backup_FormClosed raises Disconnected when
 * the result is Abort.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using EasyDataTransfer;
using Properties = EasyDataTransfer.Properties;

namespace EasyDataTransferUI
{
    /// <summary>
    /// バックアップ画面
    /// </summary>
    public partial class Backup : UIBaseForm
    {
        // データ情報
        private string[] categoryNameTable = { Properties.Resources.TURTLE_PCMail_Text,
                                               Properties.Resources.TURTLE_CMail_Text,
                                               Properties.Resources.Ward_Contact_Text,
                                               Properties.Resources.Ward_BookMark_Text };
        /// <summary>
        /// File extensions indexed like categoryNameTable, so index i is also row i of
        /// BackupDataCategory and categoryEnum value i. Rows 0 and 1 share "vmg", so the extension
        /// alone cannot tell them apart; getCategory uses the name segment instead.
        /// </summary>
        private string[] extensionNameTable = { "vmg",
                                                "vmg",
                                                "vcf",
                                                "vbm" };

        // そのほか
        private Settings settings;
        /// <summary>
        /// Current terminal info read in Backup_Load; only its TerminalName is used here.
        /// </summary>
        private SettingInfo sInfo;
        /// <summary>
        /// expIn, impIn and delIn record whether the pointer is over the matching picture, so
        /// MouseUp can choose the hover or the normal image.
        /// </summary>
        private bool expIn;
        private bool impIn;
        private bool delIn;
        private LocalTerminal lTerminal = null;
        private RemoteTerminal rTerminal = null;
        /// <summary>
        /// True while at least one category row is checked; gates every export path and the export
        /// picture's hover and click images.
        /// </summary>
        private bool categoryChecked;
        /// <summary>
        /// True while at least one row of PCFileList is selected; gates import, delete and their
        /// picture images.
        /// </summary>
        private bool backupdataSelected;
        /// <summary>
        /// WFileInfo of each file accepted by addFileList, appended in the same order as the
        /// PCFileList rows and cleared together with them.
        /// </summary>
        private List<WFileInfo> filesInfo;
        /// <summary>
        /// Multicast delegate filled by SetBackupCallback; null until the first registration.
        /// </summary>
        private BackupCallbackDelegate backup_CB = null;
        /// <summary>
        /// Event codes passed to the callback as int: Disconnected is 200 and TransferStartStop is
        /// 201.
        /// </summary>
        public enum InfoSTS : int
        {
            Disconnected = 200,
            TransferStartStop = Disconnected + 1,
        }
        /// <summary>
        /// Minimum and Maximum bound the valid category indices 0 to 3, which match the row order
        /// in BackupDataCategory and the table indices.
        /// </summary>
        private enum categoryEnum
        {
            Minimum = -1,
            EMail = 0,
            SMS = 1,
            Contact = 2,
            Bookmark = 3,
            Maximum = 4
        };

        /// <summary>
        /// Receives an InfoSTS value cast to int, plus a bool for TransferStartStop or null for
        /// Disconnected.
        /// </summary>
        public delegate void BackupCallbackDelegate(int info_sts, Object obj);
        
        /// <summary>
        /// バックアップ画面のコンストラクタ
        /// </summary>
        public Backup()
        {
            LogOut.FUNC_IN("Backup.Backup()");
            InitializeComponent();
            // Settings, LocalTerminal and RemoteTerminal are obtained through GetInstance and are
            // not created by this form.
            settings = Settings.GetInstance();
            this.filesInfo = new List<WFileInfo>();
            this.lTerminal = LocalTerminal.GetInstance();
            this.rTerminal = RemoteTerminal.GetInstance();

            // Restores the saved check state of each category row; Backup_Load applies the same
            // values again.
            Settings.BackupCategory bc = settings.GetBackupCategory();
            this.BackupDataCategory.Items[0].Checked = bc.email;
            this.BackupDataCategory.Items[1].Checked = bc.sms;
            this.BackupDataCategory.Items[2].Checked = bc.pbook;
            this.BackupDataCategory.Items[3].Checked = bc.bmark;
            // Gives row i icon i, so the icon order must match the category order; 4 is the fixed
            // number of designer rows and table entries.
            for( int i = 0 ; i < 4 ; ++i ){
                this.BackupDataCategory.Items[i].ImageIndex = i;
            }
            LogOut.FUNC_OUT("Backup.Backup()");
        }

        /// <summary>
        /// Uses +=, so callbacks accumulate, and registering the same delegate twice makes it run
        /// twice per event.
        /// </summary>
        public void SetBackupCallback(BackupCallbackDelegate callback)
        {
            LogOut.FUNC_IN("Backup.SetBackupCallback()");
            this.backup_CB += callback;
            LogOut.FUNC_OUT("Backup.SetBackupCallback()");
        }

        /// <summary>
        /// Does nothing when no callback has been registered.
        /// </summary>
        private void callBackupCallback(InfoSTS info_sts, Object obj)
        {
            LogOut.FUNC_IN("Backup.callBackupCallback()");
            if (this.backup_CB != null)
            {
                this.backup_CB((int)info_sts, obj);   // Backup系CallbackのデリゲートはIntでinfo_stsを受け取る
            }
            LogOut.FUNC_OUT("Backup.callBackupCallback()");
        }

        /// <summary>
        /// エクスポート
        /// </summary>
        private void doExport()
        {
            // Writes one export target for each checked row and shows the transfer dialog modally;
            // the file list is refreshed afterwards unless a disconnect is reported.
            LogOut.FUNC_IN("Backup.doExport()");
            DateTime dateTime;              // 当日の日時格納用
            List<VObjectFileInfo> vofInfos = new List<VObjectFileInfo>();
            VObjectFileInfo fInfo;
            ListView.CheckedListViewItemCollection dataCollection = this.BackupDataCategory.CheckedItems;

            // エクスポートするデータ情報閲覧
            foreach (ListViewItem item in dataCollection)
            {
                fInfo = new VObjectFileInfo();
                // DateTime.Now is read again for each item, so the date part is taken per file.
                dateTime = DateTime.Now;
                // Pattern is folder\terminal_category_yyyyMMdd.ext. For example, row 2 checked
                // with folder D and terminal name T gives D\T_<row 2 category name>_yyyyMMdd.vcf.
                // getCategory later reads the segment between the first two underscores, so it
                // finds the category only when the cleaned terminal name holds no underscore.
                fInfo.Path = this.lbBackupFolder.Text + "\\" +
                Utilities.DeleteIllegalChar(this.lbTerminalName.Text) + "_" +
                this.categoryNameTable[item.Index] + "_" +
                dateTime.ToString("yyyyMMdd") + "." +
                this.extensionNameTable[item.Index];
                fInfo.Path = Utilities.GetValidFilename(fInfo.Path);
                fInfo.LocalFlag = true;
                fInfo.FolderFlag = false;
                // item.Index is the row position, which matches categoryEnum because the rows keep
                // a fixed order; no other index occurs, so the default case is not reached.
                switch (item.Index)
                {
                    case (int)categoryEnum.EMail:
                        fInfo.bt = BackupType.Email;
                        break;
                    case (int)categoryEnum.SMS:
                        fInfo.bt = BackupType.SMS;
                        break;
                    case (int)categoryEnum.Contact:
                        fInfo.bt = BackupType.Contact;
                        break;
                    case (int)categoryEnum.Bookmark:
                        fInfo.bt = BackupType.Bookmark;
                        break;
                    default:
                        break;
                }
                vofInfos.Add(fInfo);
            }

            try
            {
                // TransferStartStop is raised with true before and false after the modal dialog,
                // so a listener can bracket the whole transfer.
                using (DataTransferDialog dtDialog = new DataTransferDialog(vofInfos, DataTransferDialog.DataTransferKind.backup))
                {
                    this.callBackupCallback(InfoSTS.TransferStartStop, true);
                    DialogResult result = dtDialog.ShowDialog(this);
                    this.callBackupCallback(InfoSTS.TransferStartStop, false);
                    // Abort from the dialog means the terminal disconnected: the form is marked to
                    // close and the list is not refreshed.
                    if (result == DialogResult.Abort)
                    {
                        // 端末側の切断が検出された場合
                        this.DisconnClose();
                        LogOut.FUNC_OUT("Backup.doExport()");
                        return;
                    }
                    // Reloads the folder so that the newly written files appear in the list.
                    this.updatePCFileList();
                }
            }
            catch (Exception ex)
            {
                // Any exception from creating or showing the dialog is logged and shown as a
                // warning, and the list is not refreshed.
                LogOut.WriteLine(LogOut.LogType_Error, "Backup.doExport() " + ex.Message);
                ShowMessage(MessageType.Warning_ExportDialogFailed);
                LogOut.FUNC_OUT("Backup.doExport()");
                return;
            }
            LogOut.FUNC_OUT("Backup.doExport()");
        }

        /// <summary>
        /// Empties PCFileList and filesInfo together and refills both from the folder shown in
        /// lbBackupFolder, so that row i and filesInfo[i] stay in step.
        /// </summary>
        private void updatePCFileList()
        {
            LogOut.FUNC_IN("Backup.updatePCFileList()");
            // The count is read once, and index 0 is removed that many times, which empties the
            // list.
            int iNextCount = this.PCFileList.Items.Count;
            // 連絡先リストから、一つずつ、消していく。
            for (int i = 0; i < iNextCount; ++i)
            {
                this.PCFileList.Items.RemoveAt(0);
            }

            // ファイルリストを更新
            this.filesInfo.Clear();

            // A null result leaves both the list and filesInfo empty.
            List<WFileInfo> temp = this.lTerminal.GetFileList( this.lbBackupFolder.Text );
            if (temp != null)
            {
                this.addFileList( temp );
            }
            LogOut.FUNC_OUT("Backup.updatePCFileList()");
        }

        /// <summary>
        /// インポート
        /// </summary>
        private void doImport()
        {
            // Restores the selected backup files after two checks: no category selected twice, and
            // the user's confirmation to overwrite.
            LogOut.FUNC_IN("Backup.doImport()");
            ListView.SelectedListViewItemCollection dataCollection = this.PCFileList.SelectedItems;
            List<VObjectFileInfo> vofInfos = new List<VObjectFileInfo>();
            string fullName;

            // インポートするデータ情報閲覧
            // カテゴリを重複してインポートしているかどうか判定
            for (int i = 0; i < categoryNameTable.Length; i++)
            {
                // For example, selecting two files of the same category from different dates gives
                // a count of 2, so a warning is shown and nothing is imported.
                if (pickupDataNum(dataCollection, categoryNameTable[i]) > 1)
                {
                    ShowMessage(MessageType.Warning_ImportFailed);
                    LogOut.FUNC_OUT("Backup.doImport()");
                    return;
                }
            }

            // 上書きOKかどうかの判定
            if (ShowMessage(MessageType.Warning_ImportCheck) != System.Windows.Forms.DialogResult.Yes)
            {
                // Any answer other than Yes to the overwrite warning ends the import without a
                // transfer.
                LogOut.FUNC_OUT("Backup.doImport()");
                return;
            }

            // 情報をクラス化する
            foreach (ListViewItem item in dataCollection)
            {
                // Every listed item passed getCategory in addFileList, so the table index is valid
                // here. The file name is rebuilt from the shown name and matched to filesInfo (all in
                // the backup folder) without regard to case, because the extension on disk may differ in case.
                fullName = item.Text + "." + this.extensionNameTable[getCategory(item.Text)];
                foreach (WFileInfo fsInfo in this.filesInfo)
                {
                    if (Path.GetFileName(fsInfo.Path).ToUpper() == fullName.ToUpper())
                    {
                        // The category is worked out again from the row text, and out-of-range
                        // values leave the inner loop before a VObjectFileInfo is built.
                        int category = getCategory( item.Text );
                        if (category <= (int)categoryEnum.Minimum || category >= (int)categoryEnum.Maximum)
                        {
                            break;
                        }
                        VObjectFileInfo vofInfo = new VObjectFileInfo();
                        vofInfo.Path = fsInfo.Path;
                        vofInfo.FolderFlag = fsInfo.FolderFlag;
                        vofInfo.LocalFlag = fsInfo.LocalFlag;
                        vofInfo.FileSize = fsInfo.FileSize;
                        vofInfo.TimeStamp = fsInfo.TimeStamp;
                        // The category index becomes the BackupType, in the same way as in
                        // doExport.
                        switch (category)
                        {
                            case (int)categoryEnum.EMail:
                                vofInfo.bt = BackupType.Email;
                                break;
                            case (int)categoryEnum.SMS:
                                vofInfo.bt = BackupType.SMS;
                                break;
                            case (int)categoryEnum.Contact:
                                vofInfo.bt = BackupType.Contact;
                                break;
                            case (int)categoryEnum.Bookmark:
                                vofInfo.bt = BackupType.Bookmark;
                                break;
                            default:
                                break;
                        }
                        // One entry is added for each filesInfo match, so files whose names differ
                        // only in case each add an entry.
                        vofInfos.Add(vofInfo);
                    }
                }
            }

            try
            {
                // Same dialog as export, but with the restore kind and the file info copied from
                // disk.
                using (DataTransferDialog dtDialog = new DataTransferDialog(vofInfos, DataTransferDialog.DataTransferKind.restore))
                {
                    this.callBackupCallback(InfoSTS.TransferStartStop, true);
                    DialogResult result = dtDialog.ShowDialog(this);
                    this.callBackupCallback(InfoSTS.TransferStartStop, false);
                    if (result == DialogResult.Abort)
                    {
                        // 端末側の切断が検出された場合
                        this.DisconnClose();
                        LogOut.FUNC_OUT("Backup.doImport()");
                        return;
                    }
                    // The list is reloaded only when the dialog returns a result other than OK or
                    // Abort.
                    if (result != DialogResult.OK)
                    {
                        updatePCFileList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures of the dialog are logged and shown as an import warning; the list is
                // left as it was.
                LogOut.WriteLine(LogOut.LogType_Error, "Backup.doImport() " + ex.Message);
                ShowMessage(MessageType.Warning_ImportDialogFailed);
                LogOut.FUNC_OUT("Backup.doImport()");
                return;
            }
            
            LogOut.FUNC_OUT("Backup.doImport()");
        }

        /// <summary>
        /// PCの切断を検出したときに呼ばれるメソッド
        /// </summary>
        public void DisconnClose()
        {
            // Sets Abort and invalidates the form; the resulting Paint hides and closes it, and
            // FormClosed then raises Disconnected to the callbacks.
            LogOut.FUNC_IN("Backup.DisconnClose()");
            this.DialogResult = DialogResult.Abort;
            this.Invalidate();
            LogOut.FUNC_OUT("Backup.DisconnClose()");

        }

        /// <summary>
        /// 受け取ったDialogResultを持って、画面を閉じる
        /// </summary>
        public void CloseWith(DialogResult result)
        {
            // Same closing path as DisconnClose, but FormClosed raises Disconnected only when the
            // result is Abort.
            LogOut.FUNC_IN("Backup.CloseWith()");
            this.DialogResult = result;
            this.Invalidate();
            LogOut.FUNC_OUT("Backup.CloseWith()");
        }

        #region.. ロードイベント
        /// <summary>
        /// ロードイベント
        /// </summary>
        private void Backup_Load(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.Backup_Load()");
            // Shows the current terminal name, which doExport also uses as the file name prefix.
            this.sInfo = this.settings.GetCurrentTerminalInfo();
            this.lbTerminalName.Text = this.sInfo.TerminalName;

            // チェックボックス
            Settings.BackupCategory bc = this.settings.GetBackupCategory();
            // Applies the saved check states again; they match those set in the constructor.
            this.BackupDataCategory.Items[0].Checked = bc.email;
            this.BackupDataCategory.Items[1].Checked = bc.sms;
            this.BackupDataCategory.Items[2].Checked = bc.pbook;
            this.BackupDataCategory.Items[3].Checked = bc.bmark;

            // フォルダパスを取得
            this.lbBackupFolder.Text = this.settings.GetBackupDirectory();

            // フォルダが存在していなければ、作る
            if (!Directory.Exists(this.lbBackupFolder.Text))
            {
                // If the stored folder is missing, the default folder replaces it and is saved,
                // and it is created if it is missing too. A stored folder that exists is not saved
                // again.
                this.lbBackupFolder.Text = Settings.DefaultBackupDirectory;
                this.settings.SetBackupDirectory(this.lbBackupFolder.Text);

                if (!Directory.Exists(this.lbBackupFolder.Text))
                {
                    Directory.CreateDirectory(this.lbBackupFolder.Text);
                }
            }

            // リストに入れる
            this.updatePCFileList();

            // Little用にメニューの文字列を変更
            this.BackupDataCategory.Items[0].Text = Properties.Resources.TURTLE_PCMail_Text;
            // Rows 0 and 1 get the same resource strings as categoryNameTable, so the row labels
            // match the category segment of the file names.
            this.BackupDataCategory.Items[1].Text = Properties.Resources.TURTLE_CMail_Text;

            // Little用画像リストを設定
            this.BackupDataCategory.SmallImageList = this.imageList1;
            // imageList1 carries the same key names in the same order as imageList, so the
            // ImageIndex values already set still pick the category icons.
            this.PCFileList.SmallImageList = this.imageList1;

            LogOut.FUNC_OUT("Backup.Backup_Load()");
        }

        /// <summary>
        /// 一つずつ入れるメソッド。
        /// 順番に入れると、カテゴリ以外でソートされてしまうので。
        /// </summary>
        /// <param name="infos"></param>
        private void addFileList(List<WFileInfo> infos)
        {
            // Adds only files whose extension is in extensionNameTable and whose name has a known
            // category segment; folders are skipped.
            LogOut.FUNC_IN("Backup.addFileList()");
            foreach (WFileInfo fsInfo in infos)
            {
                // .vmgの拡張子を除いたファイル名を取得する
                // 「PhoneModel_データ種別_YYYYMMDD.vmg」

                // ディレクトリだったら、処理しない
                if (fsInfo.FolderFlag == false)
                {
                    // 拡張子を切り捨てたフルパス
                    int ext_idx = fsInfo.Path.LastIndexOf(".");
                    // A path with no dot has no extension and is skipped.
                    if (ext_idx == -1)
                    {
                        continue;
                    }

                    // 拡張子を見て、対象かどうか判定する
                    string ext = fsInfo.Path.Substring(ext_idx + 1, fsInfo.Path.Length - (ext_idx + 1));
                    // Case-insensitive linear search; extIndex reaching the table length means the
                    // extension is not vmg, vcf or vbm.
                    int extIndex = 0;
                    for (; extIndex < this.extensionNameTable.Length; extIndex++)
                    {
                        if (ext.ToUpper() == this.extensionNameTable[extIndex].ToUpper())
                        {
                            break;
                        }
                    }
                    if (extIndex >= this.extensionNameTable.Length)
                    {
                        continue;
                    }

                    // 拡張子のないパス
                    string path = fsInfo.Path.Substring(0, ext_idx);
                    // ファイル名のみ
                    ext_idx = path.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                    // Keeps only the name after the last directory separator; when there is none,
                    // LastIndexOf gives -1, so +1 gives 0 and the whole string is kept. For
                    // example, ...\T_Cat_yyyyMMdd.vcf becomes T_Cat_yyyyMMdd.
                    path = path.Substring(ext_idx, path.Length - ext_idx);

                    // ファイル名からカテゴリを判定
                    int idx = getCategory(path);
                    // A name without a known category is skipped. Each accepted file adds a row
                    // with the name and icon idx, then its WFileInfo in the same order;
                    // AutoResizeColumns runs after each input entry, folders included.
                    if (idx == -1)
                    {
                        continue;
                    }

                    // リストビューに登録
                    this.PCFileList.Items.Add(path);

                    // 各データに合わせたアイコンを表示すう
                    this.PCFileList.Items[this.PCFileList.Items.Count-1].ImageIndex = idx;

                    // PCファイルリストにも入れて置く
                    this.filesInfo.Add(fsInfo);
                }
                // 表示調整
                this.PCFileList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            LogOut.FUNC_OUT("Backup.addFileList()");
        }

        #endregion

        #region.. 各種イベント
        /// <summary>
        /// エクスポート実行ボタン領域に、マウスが入った時の処理
        /// </summary>
        private void ExportPictureMouseEnter(object sender, EventArgs e)
        {
            // While no category is checked, the export picture keeps its disabled image and hover
            // is not recorded.
            LogOut.FUNC_IN("Backup.ExportPictureMouseEnter()");
            // 未選択だったら、処理しない。
            if (this.categoryChecked == false)
            {
                LogOut.FUNC_OUT("Backup.ExportPictureMouseEnter()");
                return;
            }
            this.ExportPicture.Image = Properties.Resources.export_hover;
            // Recorded so that ExportPictureMouseUp returns to the hover image while the pointer
            // is still inside.
            this.expIn = true;
            LogOut.FUNC_OUT("Backup.ExportPictureMouseEnter()");
        }

        /// <summary>
        /// エクスポート実行ボタン領域から、マウスが出た時の処理
        /// </summary>
        private void ExportPictureMouseLeave(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ExportPictureMouseLeave()");
            // 未選択だったら、処理しない。
            if (this.categoryChecked == false)
            {
                LogOut.FUNC_OUT("Backup.ExportPictureMouseLeave()");
                return;
            }
            // Clears the hover flag and shows the enabled image again.
            this.ExportPicture.Image = Properties.Resources.export_normal;
            this.expIn = false;
            LogOut.FUNC_OUT("Backup.ExportPictureMouseLeave()");
        }

        /// <summary>
        /// エクスポート実行ボタン領域のマウスクリックイベント
        /// </summary>
        private void ExportPictureMouseDown(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.ExportPictureMouseDown()");
            // 未選択だったら、処理しない。
            if (this.categoryChecked == false)
            {
                LogOut.FUNC_OUT("Backup.ExportPictureMouseDown()");
                return;
            }
            // Pressed image; it is replaced on MouseUp or on leave.
            this.ExportPicture.Image = Properties.Resources.export_click;
            LogOut.FUNC_OUT("Backup.ExportPictureMouseDown()");
        }

        /// <summary>
        /// エクスポート実行ボタン領域でマウスのボタンを離したときの処理
        /// </summary>
        private void ExportPictureMouseUp(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.ExportPictureMouseUp()");
            // 未選択だったら、処理しない。
            if (this.categoryChecked == false)
            {
                LogOut.FUNC_OUT("Backup.ExportPictureMouseUp()");
                return;
            }
            // After release, shows hover if the pointer is still over the picture, otherwise the
            // normal image.
            if (this.expIn)
            {
                this.ExportPicture.Image = Properties.Resources.export_hover;
            }
            else
            {
                this.ExportPicture.Image = Properties.Resources.export_normal;
            }
            LogOut.FUNC_OUT("Backup.ExportPictureMouseUp()");
        }

        /// <summary>
        /// インポート実行ボタン領域に、マウスが入った時の処理
        /// </summary>
        private void ImportPictureMouseEnter(object sender, EventArgs e)
        {
            // Import images change only while a file is selected; otherwise the disabled image set
            // by PCFileList_ItemSelectionChanged stays.
            LogOut.FUNC_IN("Backup.ImportPictureMouseEnter()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.ImportPictureMouseEnter()");
                return;
            }
            this.ImportPicture.Image = Properties.Resources.import_hover;
            // Used by ImportPictureMouseUp to choose the hover or the normal image.
            this.impIn = true;
            LogOut.FUNC_OUT("Backup.ImportPictureMouseEnter()");
        }

        /// <summary>
        /// インポート実行ボタン領域から、マウスが出た時の処理
        /// </summary>
        private void ImportPictureMouseLeave(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ImportPictureMouseLeave()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.ImportPictureMouseLeave()");
                return;
            }
            this.ImportPicture.Image = Properties.Resources.import_normal;
            this.impIn = false;
            LogOut.FUNC_OUT("Backup.ImportPictureMouseLeave()");
        }

        /// <summary>
        /// インポート実行ボタン領域のマウスクリックイベント
        /// </summary>
        private void ImportPictureMouseDown(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.ImportPictureMouseDown()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.ImportPictureMouseDown()");
                return;
            }
            // Pressed image for import, replaced again on MouseUp or on leave.
            this.ImportPicture.Image = Properties.Resources.import_click;
            LogOut.FUNC_OUT("Backup.ImportPictureMouseDown()");
        }

        /// <summary>
        /// インポート実行ボタン領域でマウスのボタンを離したときの処理
        /// </summary>
        private void ImportPictureMouseUp(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.ImportPictureMouseUp()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.ImportPictureMouseUp()");
                return;
            }
            // Same release logic as export, driven by impIn.
            if (this.impIn)
            {
                this.ImportPicture.Image = Properties.Resources.import_hover;
            }
            else
            {
                this.ImportPicture.Image = Properties.Resources.import_normal;
            }
            LogOut.FUNC_OUT("Backup.ImportPictureMouseUp()");
        }

        /// <summary>
        /// ファイル削除実行ボタン領域に、マウスが入った時の処理
        /// </summary>
        private void DeletePictureMouseEnter(object sender, EventArgs e)
        {
            // Delete is gated by the same flag as import, since both act on the selected files.
            LogOut.FUNC_IN("Backup.DeletePictureMouseEnter()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.DeletePictureMouseEnter()");
                return;
            }
            this.DeletePicture.Image = Properties.Resources.delete_hover;
            // Used by DeletePictureMouseUp to choose the hover or the normal image.
            this.delIn = true;
            LogOut.FUNC_OUT("Backup.DeletePictureMouseEnter()");
        }

        /// <summary>
        /// ファイル削除実行ボタン領域から、マウスが出た時の処理
        /// </summary>
        private void DeletePictureMouseLeave(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.DeletePictureMouseLeave()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.DeletePictureMouseLeave()");
                return;
            }
            this.DeletePicture.Image = Properties.Resources.delete_normal;
            this.delIn = false;
            LogOut.FUNC_OUT("Backup.DeletePictureMouseLeave()");
        }

        /// <summary>
        /// ファイル削除実行ボタン領域のマウスクリックイベント
        /// </summary>
        private void DeletePictureMouseDown(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.DeletePictureMouseDown()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.DeletePictureMouseDown()");
                return;
            }
            // Pressed image for delete, replaced again on MouseUp or on leave.
            this.DeletePicture.Image = Properties.Resources.delete_click;
            LogOut.FUNC_OUT("Backup.DeletePictureMouseDown()");
        }

        /// <summary>
        /// ファイル削除実行ボタン領域でマウスのボタンを離したときの処理
        /// </summary>
        private void DeletePictureMouseUp(object sender, MouseEventArgs e)
        {
            LogOut.FUNC_IN("Backup.DeletePictureMouseUp()");
            // 未選択だったら、処理しない。
            if (this.backupdataSelected == false)
            {
                LogOut.FUNC_OUT("Backup.DeletePictureMouseUp()");
                return;
            }
            // Same release logic as the other pictures, driven by delIn.
            if (this.delIn)
            {
                this.DeletePicture.Image = Properties.Resources.delete_hover;
            }
            else
            {
                this.DeletePicture.Image = Properties.Resources.delete_normal;
            }
            LogOut.FUNC_OUT("Backup.DeletePictureMouseUp()");
        }
        #endregion

        #region.. 各リストの選択状態が変わったイベント
        /// <summary>
        /// 保存ファイルリストの選択が変更された
        /// </summary>
        private void PCFileList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The event is raised for each item whose selection changes, so the total selected
            // count is checked each time rather than the one item in e. This sets both the flag
            // and the enabled images of import and delete.
            LogOut.FUNC_IN("Backup.PCFileList_ItemSelectionChanged()");
            // 1つ以上選択されていたら、「インポート」ボタンを押せる状態にする
            if (this.PCFileList.SelectedIndices.Count > 0)
            {
                this.backupdataSelected = true;
                this.ImportPicture.Image = Properties.Resources.import_normal;
                this.DeletePicture.Image = Properties.Resources.delete_normal;
            }
            // 選択されていなければ、「インポート」ボタンを押せない状態にする
            else
            {
                this.backupdataSelected = false;
                this.ImportPicture.Image = Properties.Resources.import_disable;
                this.DeletePicture.Image = Properties.Resources.delete_disable;
            }
            LogOut.FUNC_OUT("Backup.PCFileList_ItemSelectionChanged()");
        }

        /// <summary>
        /// バックアップデータ種別の選択が変更された
        /// </summary>
        private void BackupDataCategory_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checks the total checked count, so unchecking one of several rows leaves export
            // enabled. Then saves the current check states.
            LogOut.FUNC_IN("Backup.BackupDataCategory_ItemChecked()");
            // 1つ以上選択されていたら、「エクスポート」ボタンを押せる状態にする
            if (this.BackupDataCategory.CheckedIndices.Count > 0)
            {
                this.categoryChecked = true;
                this.ExportPicture.Image = Properties.Resources.export_normal;
            }
            // 選択されていなければ、「エクスポート」ボタンを押せない状態にする
            else
            {
                this.categoryChecked = false;
                this.ExportPicture.Image = Properties.Resources.export_disable;
            }
            // BackupDataCategory の選択状態を Settings に保存する
            ListView.CheckedListViewItemCollection dataCollection = this.BackupDataCategory.CheckedItems;
            // Only checked rows set a field to true; the result is saved after every change to a
            // check box.
            Settings.BackupCategory bc = new Settings.BackupCategory();
            foreach (ListViewItem item in dataCollection)
            {
                switch (item.Index)
                {
                case (int)categoryEnum.EMail:
                    bc.email = true;
                    break;
                case (int)categoryEnum.SMS:
                    bc.sms = true;
                    break;
                case (int)categoryEnum.Contact:
                    bc.pbook = true;
                    break;
                case (int)categoryEnum.Bookmark:
                    bc.bmark = true;
                    break;
                }
            }
            this.settings.SetBackupCategory(bc);

            LogOut.FUNC_OUT("Backup.BackupDataCategory_ItemChecked()");
        }
        #endregion

        /// <summary>
        /// 選択したアイテムの中にカテゴリが何個あるかチェック
        /// </summary>
        private int pickupDataNum(ListView.SelectedListViewItemCollection collection, string category)
        {
            // Counts the selected rows whose segment between the first two underscores equals the
            // category. For example, T_Cat_yyyyMMdd gives first=1 and last=5, so the segment is
            // Cat.
            LogOut.FUNC_IN("Backup.pickupDataNum()");
            int c = 0;
            foreach (ListViewItem item in collection)
            {
                int first = item.Text.IndexOf("_");
                if (first >= 1)
                {
                    int last = item.Text.IndexOf("_", first + 1);
                    // The first underscore must be at index 1 or later and the second at index 3
                    // or later. For example, A__B (first=1, last=2) and _A_ (first=0) are not
                    // counted.
                    if (last >= 3)        // 不正なファイル名でないか確認(「___」とか、「_A_」とか)
                    {
                        if (item.Text.Substring(first + 1, last - (first + 1)) == category)
                        {
                            c++;
                        }
                    }
                }
            }
            LogOut.FUNC_OUT("Backup.pickupDataNum()");
            return c;
        }

        /// <summary>
        /// ファイル名からカテゴリを取得
        /// </summary>
        private int getCategory(string name)
        {
            LogOut.FUNC_IN("Backup.getCategory()");
            // Returns the index in categoryNameTable of the segment between the first two
            // underscores, or -1 when either underscore is missing or the segment matches no
            // entry. The match is exact and case-sensitive. For example, T_Cat_yyyyMMdd with Cat
            // as entry 3 gives 3.
            int idx = (int)categoryEnum.Minimum;
            // ファイル名からカテゴリを抽出一する
            int first = name.IndexOf("_");
            int last = name.IndexOf("_", first + 1);
            if ((first == -1) || (last == -1))
            {
                LogOut.FUNC_OUT("Backup.getCategory()");
                return idx;
            }
            string cat = name.Substring(first + 1, (last - first - 1));
            for (int i = 0; i < categoryNameTable.Length; i++)
            {
                if (cat == categoryNameTable[i])
                {
                    idx = i;
                    break;
                }
            }
            LogOut.FUNC_OUT("Backup.getCategory()");
            return idx;
        }

        #region.. 各ボタンイベント
        /// <summary>
        /// Export is run only when a category is checked, so a click on the disabled image does
        /// nothing.
        /// </summary>
        private void ExportPicture_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ExportPicture_Click()");
            if (this.categoryChecked == true)
            {
                this.doExport();
            }
            LogOut.FUNC_OUT("Backup.ExportPicture_Click()");
        }

        /// <summary>
        /// The menu item checks the same flag, even though the drop-down also disables it.
        /// </summary>
        private void ExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ExportToolStripMenuItem_Click()");
            if (this.categoryChecked == true)
            {
                this.doExport();
            }
            LogOut.FUNC_OUT("Backup.ExportToolStripMenuItem_Click()");
        }

        /// <summary>
        /// The import menu item checks the same flag as the picture, even though the drop-down also
        /// disables it.
        /// </summary>
        private void ImportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ImportToolStripMenuItem_Click()");
            if (this.backupdataSelected == true)
            {
                this.doImport();
            }
            LogOut.FUNC_OUT("Backup.ImportToolStripMenuItem_Click()");
        }

        /// <summary>
        /// Import runs only while at least one file row is selected.
        /// </summary>
        private void ImportPicture_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.ImportPicture_Click()");
            if (this.backupdataSelected == true)
            {
                this.doImport();
            }
            LogOut.FUNC_OUT("Backup.ImportPicture_Click()");
        }

        /// <summary>
        /// Closes without setting DialogResult, so FormClosed raises no Disconnected.
        /// </summary>
        private void FinishToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.FinishToolStripMenuItem_Click()");
            Close();
            LogOut.FUNC_OUT("Backup.FinishToolStripMenuItem_Click()");
        }

        /// <summary>
        /// Asks for confirmation, then deletes each selected file from the folder stored in
        /// settings and removes its row.
        /// </summary>
        private void DeletePicture_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Backup.DeletePicture_Click()");
            if (this.backupdataSelected == true)
            {
                int ext_idx;
                string targetFileName;
                ListView.SelectedListViewItemCollection dataCollection = this.PCFileList.SelectedItems;
                MessageType mode;
                int selectedCount = dataCollection.Count;
                // One selection shows the file name in the confirmation; several show their count.
                if (selectedCount == 1)
                {
                    targetFileName = dataCollection[0].Text;
                    mode = MessageType.Warning_SingleFileDeleteCheck;
                }
                else
                {
                    targetFileName = selectedCount.ToString();
                    mode = MessageType.Warning_MultipleFileDeleteCheck;
                }
                if (ShowMessage(mode, targetFileName) != System.Windows.Forms.DialogResult.Yes)
                {
                    LogOut.FUNC_OUT("Backup.DeletePicture_Click()");
                    return;
                }
                string backupDir = settings.GetBackupDirectory();
                try
                {
                    foreach (ListViewItem item in dataCollection)
                    {
                        // Every listed row passed getCategory in addFileList, so the index is
                        // valid here. It picks the extension used to rebuild the file name on
                        // disk.
                        ext_idx = getCategory(item.Text);
                        targetFileName = backupDir + "\\" + item.Text + "." + extensionNameTable[ext_idx];
                        // The row is removed only after File.Delete returns. An exception stops
                        // the loop: rows handled before it are already gone, and the rest stay.
                        File.Delete(targetFileName);
                        item.Remove();
                    }
                }
                catch (Exception ex)
                {
                    LogOut.WriteLine(LogOut.LogType_Error, "Backup.DeletePicture_Click() " + ex.Message);
                    ShowMessage(MessageType.Warning_LocalfileDeleteFailed);
                    LogOut.FUNC_OUT("Backup.DeletePicture_Click()");
                    return;
                }
            }
            LogOut.FUNC_OUT("Backup.DeletePicture_Click()");
        }

        /// <summary>
        /// バックアップフォルダの参照ボタン処理
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The new folder is shown, listed and saved only when the dialog returns OK; the
            // dialog is disposed either way.
            LogOut.FUNC_IN("Backup.button1_Click()");
            FolderBrowserDialog fd = new FolderBrowserDialog();
            fd.SelectedPath = this.lbBackupFolder.Text;
            DialogResult res = fd.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                this.lbBackupFolder.Text = fd.SelectedPath;
                // 再度、更新をかけておく
                this.updatePCFileList();
                // Settingsに保存
                this.settings.SetBackupDirectory(fd.SelectedPath);
            }
            fd.Dispose();
            LogOut.FUNC_OUT("Backup.button1_Click()");
        }

        /// <summary>
        /// エクスポート、インポートの有効／無効を判定
        /// </summary>
        private void toolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
        {
            // Enables the export and import menu items each time the menu opens, so they match the
            // flags at that moment.
            LogOut.FUNC_IN("Backup.toolStripMenuItem1_DropDownOpening()");
            if (this.categoryChecked == true)
            {
                this.ExportToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.ExportToolStripMenuItem.Enabled = false;
            }
            if (this.backupdataSelected == true)
            {
                this.ImportToolStripMenuItem.Enabled = true;
            }
            else
            {
                this.ImportToolStripMenuItem.Enabled = false;
            }
            LogOut.FUNC_OUT("Backup.toolStripMenuItem1_DropDownOpening()");
        }
        #endregion

        private void Backup_Paint(object sender, PaintEventArgs e)
        {
            // Once DisconnClose or CloseWith has set a result, the next Paint hides and closes the
            // form. The Visible check makes this happen only once.
            LogOut.FUNC_IN("Backup.Backup_Paint()");
            if (this.DialogResult != DialogResult.None && this.Visible == true)
            {
                this.Visible = false;
                this.Close();
            }
            LogOut.FUNC_OUT("Backup.Backup_Paint()");
        }

        private void Backup_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only an Abort result notifies the callbacks of a disconnect; other closes raise
            // nothing.
            LogOut.FUNC_IN("Backup.Backup_FormClosed()");
            if (this.DialogResult == DialogResult.Abort)
            {
                this.callBackupCallback(InfoSTS.Disconnected, null);
            }
            LogOut.FUNC_OUT("Backup.Backup_FormClosed()");
        }
    }
}
