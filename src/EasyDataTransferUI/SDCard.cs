/*
 * Shows a remote SD card as a folder tree and a file list, and moves files between it and the PC.
 * The tree starts from one fixed root node. Each folder's contents are fetched through WaitDialog
 * when the folder is selected or expanded, then cached in its WFileInfo.FileList until
 * RefreshFileList clears it and reselects the node. Downloads and uploads go through
 * DataTransferDialog in doBackupSD and doRestoreSD, and subscribers are told through the callback
 * when a transfer starts and stops. Dragging files out downloads them into a temporary folder only
 * at the moment of the drop. Any step reporting Abort calls DisconnClose, and once DialogResult is
 * set the form closes itself on its next paint.
 */
using EasyDataTransfer;
using EasyDataTransfer.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace EasyDataTransferUI
{
    /// <summary>
    /// SDカード画面クラスです。
    /// </summary>
    public class SDCard : UIBaseForm
    {
        #region プリプロセッサ

		/// <summary>
		/// Status codes passed as int to SDCardCallbackDelegate. Disconnected is sent with a null
		/// object when the form closes with DialogResult.Abort. TransferStartStop is sent with true
		/// just before a transfer dialog opens and with false right after it is disposed.
		/// </summary>
		public enum InfoSTS
		{
			Disconnected = 300,
			TransferStartStop = 301
		}

		#endregion //プリプロセッサ

		#region デリゲート

		/// <summary>
		/// Signature for outside subscribers: info_sts carries an InfoSTS value cast to int, and
		/// obj depends on it (a bool for TransferStartStop, null for Disconnected).
		/// </summary>
		public delegate void SDCardCallbackDelegate(int info_sts, object obj);
		/// <summary>
		/// Used by RefreshFileList to re-enter itself on the UI thread through Control.Invoke.
		/// </summary>
		private delegate void InvokeRefreshFileList();
		/// <summary>
		/// Used by doRestoreSD to re-enter itself on the UI thread with the same arguments when it
		/// is called from the upload worker thread.
		/// </summary>
		private delegate void InvokedoRestoreSD(List<WFileInfo> files, string uploadPath);

		#endregion //デリゲート

		#region メソッド

		public SDCard()
        {
			LogOut.FUNC_IN("SDCard.SDCard()");
			this.InitializeComponent();
			LogOut.FUNC_OUT("SDCard.SDCard()");
		}

		/// <summary>
		/// Handlers are combined with +=, so each call adds one more subscriber; adding the same
		/// handler twice makes it run twice per notification.
		/// </summary>
		public void SetSDCardCallback(SDCardCallbackDelegate callback)
		{
			LogOut.FUNC_IN("SDCard.SetSDCardCallback()");
			this.sdcard_CB += callback;
			LogOut.FUNC_OUT("SDCard.SetSDCardCallback()");
		}

		/// <summary>
		/// Runs the subscribers synchronously on the calling thread; with no subscriber the
		/// notification is dropped.
		/// </summary>
		private void callSDCardCallback(InfoSTS info_sts, object obj)
		{
			LogOut.FUNC_IN("SDCard.callSDCardCallback()");
			if (this.sdcard_CB != null)
			{
				this.sdcard_CB((int)info_sts, obj);
			}
			LogOut.FUNC_OUT("SDCard.callSDCardCallback()");
		}
        /// <summary>
        /// Downloads files from the card into a PC folder. A null or empty list, or an empty path,
        /// does nothing. There is no InvokeRequired check, so this must be called on the UI thread,
        /// as the save menu and lvSDCardFiles_QueryContinueDrag do.
        /// </summary>
        private void doBackupSD(List<WFileInfo> files, string downloadPath)
        {
			LogOut.FUNC_IN("SDCard.doBackupSD()");
			if ((files != null) && (files.Count > 0) && !String.IsNullOrEmpty(downloadPath))
			{
				try
				{
					// SDカードのファイルをPCに保存
					DataTransferDialog dtDialog = new DataTransferDialog(files, downloadPath, DataTransferDialog.DataTransferKind.downloadSD);
					// Subscribers hear that a transfer is running before the modal dialog blocks
					// this thread, and hear that it ended only after the dialog is disposed.
					callSDCardCallback(InfoSTS.TransferStartStop, true);
					DialogResult result = dtDialog.ShowDialog(this);
					dtDialog.Dispose();
					callSDCardCallback(InfoSTS.TransferStartStop, false);
					// Abort ends the method before the refresh. DisconnClose also clears
					// itemDragDataObject, which makes a pending drag-out drop cancel.
					if (result == DialogResult.Abort)
					{
						// 切断要求
						this.DisconnClose();
						LogOut.FUNC_OUT("SDCard.doBackupSD()");
						return;
					}
				}
				catch (Exception ex)
				{
                    // A failed transfer is logged and reported, but the tree is still refreshed
                    // below.
                    LogOut.WriteLine(LogOut.LogType_Error, "SDCard.doBackupSD() " + ex.Message);
					this.ShowMessage(UIBaseForm.MessageType.Warning_DataTransferFailed);
				}

				if (!this.IsDisposed)
				{
					// SDカードのファイルリストを再取得
					Thread t = new Thread(this.RefreshFileList);
					// The refresh starts on a new thread, and RefreshFileList marshals back with
					// Invoke, so it runs when the UI thread next handles its message queue rather
					// than inside this call; doRestoreSD refreshes directly instead.
					t.Start();
				}
			}
			LogOut.FUNC_OUT("SDCard.doBackupSD()");
		}

        /// <summary>
        /// Uploads PC files or folders into the card folder uploadPath. When reached from the
        /// upload worker thread, it re-invokes itself on the UI thread, and that worker blocks
        /// until the whole transfer and refresh finish. A null or empty list, or an empty path,
        /// does nothing.
        /// </summary>
        private void doRestoreSD(List<WFileInfo> files, string uploadPath)
		{
			LogOut.FUNC_IN("SDCard.doRestoreSD()");
			if (this.InvokeRequired)
			{
				this.Invoke(new InvokedoRestoreSD(this.doRestoreSD), files, uploadPath);
				LogOut.FUNC_OUT("SDCard.doRestoreSD()");
				return;
			}
			if ((files != null) && (files.Count > 0) && !String.IsNullOrEmpty(uploadPath))
            {
				try
				{
					// PCのファイルをSDカードに保存
					DataTransferDialog dtDialog = new DataTransferDialog(files, uploadPath, DataTransferDialog.DataTransferKind.uploadSD);
					callSDCardCallback(InfoSTS.TransferStartStop, true);
					DialogResult result = dtDialog.ShowDialog(this);
					dtDialog.Dispose();
					callSDCardCallback(InfoSTS.TransferStartStop, false);
					if (result == DialogResult.Abort)
					{
						// 切断要求
						this.DisconnClose();
						LogOut.FUNC_OUT("SDCard.doRestoreSD()");
						return;
					}
				}
				catch (Exception ex)
				{
                    LogOut.WriteLine(LogOut.LogType_Error, "SDCard.doRestoreSD() " + ex.Message);
					this.ShowMessage(UIBaseForm.MessageType.Warning_DataTransferFailed);
				}

				// Unlike doBackupSD, the refresh here is synchronous, because this point is always
				// reached on the UI thread.
				if (!this.IsDisposed)
				{
					// SDカードのファイルリストを再取得
					this.RefreshFileList();
				}
			}
			LogOut.FUNC_OUT("SDCard.doRestoreSD()");
		}

        /// <summary>
        /// Fetches the contents of a folder node, or of the selected node when currNode is null,
        /// and rebuilds its child nodes two levels deep. Each child folder gets a node, and each of
        /// that folder's own sub-folders gets one too. Returns the WaitDialog result, or No when
        /// there is no node, a fetch is already running, the tag is not a WFileInfo, or the entry
        /// is not a folder.
        /// </summary>
        private DialogResult getFileList(TreeNode currNode)
		{
			LogOut.FUNC_IN("SDCard.getFileList()");
			DialogResult ret = DialogResult.No;
			if (currNode == null)
			{
				currNode = this.tvSDCard.SelectedNode;
			}
			if ((currNode != null) && !this.executingGetFileList)
			{
				// A nested call made while the wait dialog is up returns No at once instead of
				// starting a second fetch.
				this.executingGetFileList = true;
				WFileInfo file = currNode.Tag as WFileInfo;
				if (file != null)
				{
					if (file.FolderFlag)
					{
						// ファイルリストを取得
						WaitDialog waitDialog = new WaitDialog();
						ret = waitDialog.WaitForFileList(this, file, 2);
						// Cancel rebuilds the nodes from file.FileList just as OK does.
						if ((ret == DialogResult.OK) || (ret == DialogResult.Cancel))
						{
							// ノードを作成
							currNode.Nodes.Clear();
							if (file.FileList != null)
							{
								foreach (WFileInfo fileItem in file.FileList)
								{
									if (fileItem.FolderFlag)
									{
										// Only folders become tree nodes; files appear only in the
										// list view that tvSDCard_AfterSelect fills.
										TreeNode expandNode = currNode.Nodes.Add(Utilities.GetNamePart(fileItem.Path, '/'));
										expandNode.ImageKey = "icon_folder";
										expandNode.Tag = fileItem;
										expandNode.Nodes.Clear();
										if (fileItem.FileList != null)
										{
											foreach (WFileInfo fileItemExpand in fileItem.FileList)
											{
												if (fileItemExpand.FolderFlag)
												{
													TreeNode expandNodeInner = expandNode.Nodes.Add(Utilities.GetNamePart(fileItemExpand.Path, '/'));
													expandNodeInner.ImageKey = "icon_folder";
													expandNodeInner.Tag = fileItemExpand;
												}
											}
										}
									}
								}
							}
						}
						else if (ret == DialogResult.No)
						{
							// 処理失敗
							currNode.Nodes.Clear();
							this.ShowMessage(UIBaseForm.MessageType.Warning_FileListFailed);
						}
						else if (ret == DialogResult.Abort)
						{
							// 切断要求
							this.DisconnClose();
						}
					}
				}
				this.executingGetFileList = false;
			}
			LogOut.FUNC_OUT("SDCard.getFileList()");
			return ret;
		}
        /// <summary>
        /// Forces the selected folder to be fetched again. Clearing its cached FileList and
        /// reselecting the node makes tvSDCard_AfterSelect see a null FileList and call
        /// getFileList. It may be called from any thread, since it marshals itself onto the UI
        /// thread first.
        /// </summary>
        public void RefreshFileList()
		{
			LogOut.FUNC_IN("SDCard.RefreshFileList()");
			if (this.InvokeRequired)
			{
				this.Invoke(new InvokeRefreshFileList(this.RefreshFileList));
				LogOut.FUNC_OUT("SDCard.RefreshFileList()");
				return;
			}
			TreeNode currNode = this.tvSDCard.SelectedNode;
			WFileInfo file = (currNode != null) ? (currNode.Tag as WFileInfo) : null;
			if (file != null)
			{
				file.FileList = null;
				// Assigning the node that is already selected raises no AfterSelect, so the
				// selection is cleared first and then restored.
				this.tvSDCard.SelectedNode = null;
				this.tvSDCard.SelectedNode = currNode;
			}
			LogOut.FUNC_OUT("SDCard.RefreshFileList()");
		}
		/// <summary>
		/// Deletes the selected list items on the card after a confirmation, and any answer but Yes
		/// cancels. The prompt names the file for one item and gives the count for more; three
		/// selected items pass "3". Items whose Tag is not a WFileInfo are skipped. Whatever the
		/// delete result, the folder is fetched again unless the form has been disposed.
		/// </summary>
		private void doDeleteFile()
		{
			LogOut.FUNC_IN("SDCard.doDeleteFile()");
			// ファイルを削除
			ListView.SelectedListViewItemCollection selectedItems = this.lvSDCardFiles.SelectedItems;
			if ((selectedItems != null) && (selectedItems.Count > 0))
			{
				// 削除確認
				MessageType msgType;
				string msgArg;
				int cnt = selectedItems.Count;
				if (cnt == 1)
				{
					msgArg = selectedItems[0].Text;
					msgType = MessageType.Warning_SingleFileDeleteCheck;
				}
				else
				{
					msgArg = cnt.ToString();
					msgType = MessageType.Warning_MultipleFileDeleteCheck;
				}
				DialogResult result = this.ShowMessage(msgType, msgArg);
				if (result != DialogResult.Yes)
				{
					LogOut.FUNC_OUT("SDCard.doDeleteFile()");
					return;
				}
				List<WFileInfo> deleteFileList = new List<WFileInfo>();
				foreach (ListViewItem item in selectedItems)
				{
					WFileInfo file = item.Tag as WFileInfo;
					if (file != null)
					{
						deleteFileList.Add(file);
					}
				}
				// SDカードのファイルを削除
				WaitDialog waitDialog = new WaitDialog();
				DialogResult ret = waitDialog.WaitForDeleteFile(this, deleteFileList);
				if (ret == DialogResult.No)
				{
					// 失敗
					this.ShowMessage(UIBaseForm.MessageType.Warning_RemoteFileDeleteFailed);
				}
				else if (ret == DialogResult.Abort)
				{
					// 切断要求
					this.DisconnClose();
				}
				if (!this.IsDisposed)
				{
					// SDカードのファイルリストを再取得
					this.RefreshFileList();
				}
			}
			LogOut.FUNC_OUT("SDCard.doDeleteFile()");
		}
		/// <summary>
		/// The first reason wins. An existing OK or Abort result is kept, so a later disconnect
		/// never overwrites it. A drop still waiting for its download is cancelled.
		/// </summary>
		public void DisconnClose()
		{
			LogOut.FUNC_IN("SDCard.DisconnClose()");
			this.itemDragDataObject = null;
			if (this.DialogResult == DialogResult.None)
			{
				this.DialogResult = DialogResult.Abort;
				// Invalidate leads to SDCard_Paint, which performs the actual close.
				this.Invalidate();
			}
			LogOut.FUNC_OUT("SDCard.DisconnClose()");
		}

		/// <summary>
		/// Sets the result unconditionally, unlike DisconnClose, which keeps an earlier result. The
		/// close itself happens in SDCard_Paint, triggered by Invalidate.
		/// </summary>
		public void CloseWith(DialogResult result)
		{
			LogOut.FUNC_IN("SDCard.CloseWith()");
			this.DialogResult = result;
			this.Invalidate();
			LogOut.FUNC_OUT("SDCard.CloseWith()");
		}

		#endregion //メソッド

		#region ハンドラ

		//--------------------------
		// メニュー
		//--------------------------
		// [ファイル]-[場所を指定して保存]メニュー押下時
		private void miSaveFile_Click(object sender, EventArgs e)
		{
			// Downloads the selected list items to a folder the user picks. SelectedPath is read
			// even on cancel but used only when the dialog returns OK; with nothing selected,
			// doBackupSD gets an empty list and does nothing.
			LogOut.FUNC_IN("SDCard.miSaveFile_Click()");

			List<WFileInfo> downloadFiles = null;
			DialogResult result = saveFolderBrowser.ShowDialog(this);
			string downloadPath = saveFolderBrowser.SelectedPath;
			if (result == DialogResult.OK)
			{
				downloadFiles = new List<WFileInfo>();
				foreach (ListViewItem item in this.lvSDCardFiles.SelectedItems)
				{
					WFileInfo file = item.Tag as WFileInfo;
					if (file != null)
					{
						downloadFiles.Add(file);
					}
				}

				// ファイルをPCに保存
				this.doBackupSD(downloadFiles, downloadPath);
			}
			LogOut.FUNC_OUT("SDCard.miSaveFile_Click()");
		}

		// [ファイル]-[ファイル追加]メニュー押下時
		private void miAddFile_Click(object sender, EventArgs e)
		{
			// Uploads the files picked in the open dialog into the folder selected in the tree;
			// without a selected node carrying a WFileInfo, the dialog is not shown. Each path is
			// marked as a folder if it exists as a directory and is flagged as local. The upload
			// runs directly on the UI thread.
			LogOut.FUNC_IN("SDCard.miAddFile_Click()");

			WFileInfo currFile = null;
			TreeNode currNode = this.tvSDCard.SelectedNode;
			if (currNode != null)
			{
				currFile = currNode.Tag as WFileInfo;
			}
			if (currFile != null)
			{
				DialogResult result = this.openFileDialog.ShowDialog(this);
				string[] files = this.openFileDialog.FileNames;
				if ((result == DialogResult.OK) && (files != null) && (files.Length > 0))
				{
					WFileInfo file;
					List<WFileInfo> uploadFileList = new List<WFileInfo>();
					foreach (string path in files)
					{
						file = new WFileInfo();
						file.Path = path;
						file.FolderFlag = Directory.Exists(path);
						file.LocalFlag = true;
						uploadFileList.Add(file);
					}

					// PCのファイルをSDカードに保存
					this.doRestoreSD(uploadFileList, currFile.Path);
				}

			}
			LogOut.FUNC_OUT("SDCard.miAddFile_Click()");
		}

		// [ファイル]-[閉じる]メニュー押下時
		private void miClose_Click(object sender, EventArgs e)
		{
			// Closing goes through the deferred path: the result is set here, and Invalidate makes
			// SDCard_Paint hide and close the form.
			LogOut.FUNC_IN("SDCard.miClose_Click()");
			this.DialogResult = DialogResult.OK;
			this.Invalidate();
			LogOut.FUNC_OUT("SDCard.miClose_Click()");
		}
		//--------------------------
		// ファイル一覧
		//--------------------------
		// ファイル一覧へのドラッグ開始時
		private void lvSDCardFiles_DragEnter(object sender, DragEventArgs e)
		{
			// Rejects the drag only when a folder is selected in the tree and
			// Utilities.CheckDragFileEnter refuses the data; in every other case e.Effect is left
			// as it is.
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_DragEnter()");
			WFileInfo currFile = null;
			if (this.tvSDCard.SelectedNode != null)
			{
				currFile = this.tvSDCard.SelectedNode.Tag as WFileInfo;
			}
			if ((currFile != null) && !Utilities.CheckDragFileEnter(e))
			{
				e.Effect = DragDropEffects.None;
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_DragEnter()");
		}
		// ファイル一覧へのドロップ時
		private void lvSDCardFiles_DragDrop(object sender, DragEventArgs e)
		{
			// Turns the dropped paths into local WFileInfo entries, as miAddFile_Click does, and
			// targets the folder selected in the tree. The upload is handed to a worker thread,
			// and doRestoreSD then marshals back with Invoke, so the transfer is not run inside
			// this drop handler.
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_DragDrop()");
			string[] files;
			WFileInfo currFile = null;
			TreeNode currNode = tvSDCard.SelectedNode;
			if (currNode != null)
			{
				currFile = currNode.Tag as WFileInfo;
			}
			if (currFile != null)
			{
				if ((files = Utilities.GetDropFile(e)) != null && files.Length > 0)
				{
					WFileInfo file;
					List<WFileInfo> uploadFileList = new List<WFileInfo>();
					foreach (string path in files)
					{
						file = new WFileInfo();
						file.Path = path;
						file.FolderFlag = Directory.Exists(path);
						file.LocalFlag = true;
						uploadFileList.Add(file);
					}
					this.UploadThreadStart(uploadFileList, currFile.Path);
				}
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_DragDrop()");
		}

		// ファイル一覧からのドラッグ開始時
		private void lvSDCardFiles_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Starts dragging the selected items out as a FileDrop. Each path is DownloadTmpPath,
			// a backslash, and the name part of the card path cut at '/'. These files do not exist
			// yet when the drag starts; lvSDCardFiles_QueryContinueDrag downloads them at the
			// moment of the drop and replaces the data.
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_ItemDrag()");
			WFileInfo file;
			List<WFileInfo> downloadFileList = new List<WFileInfo>();
			foreach (ListViewItem item in this.lvSDCardFiles.SelectedItems)
			{
				file = item.Tag as WFileInfo;
				if (file != null)
				{
					downloadFileList.Add(file);
				}
			}
			if (downloadFileList.Count > 0)
            {
				string downloadTemp = LocalTerminal.GetInstance().DownloadTmpPath;
				string[] array = new string[downloadFileList.Count];
				for (int i = 0; i < downloadFileList.Count; i++)
				{
					array[i] = downloadTemp + @"\" + Utilities.GetNamePart(downloadFileList[i].Path, '/');
				}
				// The data object is kept in a field so QueryContinueDrag can swap in the
				// downloaded paths. DoDragDrop blocks until the drag ends and offers only Move.
				this.itemDragDataObject = new DataObject(DataFormats.FileDrop, array);
				this.lvSDCardFiles.DoDragDrop(this.itemDragDataObject, DragDropEffects.Move);
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_ItemDrag()");
		}
		// ファイル一覧からのドラッグ中フィードバック時
		private void lvSDCardFiles_GiveFeedback(object sender, GiveFeedbackEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_GiveFeedback()");
			// Remembers the effect the current target accepts, since QueryContinueDragEventArgs
			// has no effect of its own and the download runs only when Move is accepted.
			this.ddEffects = e.Effect;
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_GiveFeedback()");
		}
		// ファイル一覧からのドラッグ中継続時
		private void lvSDCardFiles_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_QueryContinueDrag()");
			// Downloads only when the user drops on a target that accepts Move; other actions,
			// such as Continue or Cancel, pass through untouched.
			if ((e.Action == DragAction.Drop) && ((this.ddEffects & DragDropEffects.Move) == DragDropEffects.Move))
			{
				WFileInfo file;
				List<WFileInfo> downloadFileList = new List<WFileInfo>();
				foreach (ListViewItem item in this.lvSDCardFiles.SelectedItems)
				{
					file = item.Tag as WFileInfo;
					if (file != null)
					{
						downloadFileList.Add(file);
					}
				}
				// The temporary folder is emptied first, so the listing taken after the download
				// holds only this drop's files.
				string downloadPath = LocalTerminal.GetInstance().DownloadTmpPath;
				if (Directory.Exists(downloadPath))
				{
					try
					{
						Directory.Delete(downloadPath, true);
					}
					catch (Exception ex)
					{
                        LogOut.WriteLine(LogOut.LogType_Error, "SDCard.lvSDCardFiles_QueryContinueDrag() " + ex.Message);
						// Files of an earlier drag would be handed over with the new ones.
						e.Action = DragAction.Cancel;
						this.itemDragDataObject = null;
						LogOut.FUNC_OUT("SDCard.lvSDCardFiles_QueryContinueDrag()");
						return;
					}
				}
				else if (File.Exists(downloadPath))
				{
					// A plain file at the temp path is removed so the folder can be created. If
					// that removal fails, it is only logged, and CreateDirectory below then throws
					// and cancels the drop.
					try
					{
						File.Delete(downloadPath);
					}
					catch (Exception ex)
					{
                        LogOut.WriteLine(LogOut.LogType_Error, "SDCard.lvSDCardFiles_QueryContinueDrag() " + ex.Message);
					}
				}
				try
				{
                    Directory.CreateDirectory(downloadPath);
				}
				catch (Exception ex)
				{
                    LogOut.WriteLine(LogOut.LogType_Error, "SDCard.lvSDCardFiles_QueryContinueDrag() " + ex.Message);
					e.Action = DragAction.Cancel;
					this.itemDragDataObject = null;
					LogOut.FUNC_OUT("SDCard.lvSDCardFiles_QueryContinueDrag()");
					return;
				}
				// The download runs synchronously inside this drag callback, with its own modal
				// DataTransferDialog.
				this.doBackupSD(downloadFileList, downloadPath);
				// A null object here means DisconnClose ran during the transfer, so the drop is
				// cancelled.
				if (this.itemDragDataObject == null)
				{
					e.Action = DragAction.Cancel;
				}
				else
				{
					// The data is rebuilt from what is actually in the temp folder rather than
					// from the names prepared in ItemDrag, with directories first and then files.
					// For example, 2 folders and 3 files give 5 paths, with the files at indexes 2
					// to 4. An empty folder cancels the drop.
					string[] downloadFileDir = Directory.GetDirectories(downloadPath);
					string[] downloadFileName = Directory.GetFiles(downloadPath);
					int cnt = downloadFileDir.Length + downloadFileName.Length;
					if (cnt > 0)
					{
						string[] dataObject = new string[cnt];
						downloadFileDir.CopyTo(dataObject, 0);
						downloadFileName.CopyTo(dataObject, downloadFileDir.Length);
						this.itemDragDataObject.SetData(DataFormats.FileDrop, dataObject);
					}
					else
					{
						e.Action = DragAction.Cancel;
					}
					// Cleared so no later QueryContinueDrag reuses this data object.
					this.itemDragDataObject = null;
				}
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_QueryContinueDrag()");
		}
		//--------------------------
		// フォーム
		//--------------------------
		// 画面ロード時
		private void SDCard_Load(object sender, EventArgs e)
		{
			// Replaces the designer's sample tree with a single root node for "/mnt/sdcard", with
			// '/' as PathSeparator to match card paths. The tree and the list share one 17x16,
			// 32-bit ImageList whose keys icon_folder, icon_folder_open and icon_file are used by
			// the handlers below.
			LogOut.FUNC_IN("SDCard.SDCard_Load()");
			this.tvSDCard.Nodes.Clear();
			this.tvSDCard.PathSeparator = "/";
			ImageList iconList = new ImageList();  //インスタンス化
			iconList.ColorDepth = ColorDepth.Depth32Bit; //ビット数を決める
			iconList.ImageSize = new Size(17, 16);  // イメージのサイズを決める
			Bitmap iconImage = new Bitmap(Resources.icon_folder);  //使用する画像をこの中から選ぶ
			iconList.Images.Add("icon_folder", iconImage);           //イメージリストにアイコン画像1を加える
			iconImage = new Bitmap(Resources.icon_folder_open);
			iconList.Images.Add("icon_folder_open", iconImage);
			iconImage = new Bitmap(Resources.icon_file);
			iconList.Images.Add("icon_file", iconImage);

			this.tvSDCard.ImageList = iconList;
			this.lvSDCardFiles.SmallImageList = iconList;
			WFileInfo topFile = new WFileInfo();
			topFile.Path = "/mnt/sdcard";
			topFile.FolderFlag = true;
			topFile.LocalFlag = false;
			topFile.FileSize = 0;
			topFile.TimeStamp = DateTime.MinValue;
			TreeNode node = this.tvSDCard.Nodes.Add(Utilities.GetNamePart(topFile.Path, '/'));
			node.ImageKey = "icon_folder";
			node.Tag = topFile;
			this.tvSDCard.SelectedNode = null;
			// The first fetch must return OK. Any other result, Cancel included, becomes the
			// form's DialogResult, and the form closes at once.
			DialogResult ret = this.getFileList(node);
			if (ret != DialogResult.OK)
			{
				this.DialogResult = ret;
				this.Close();
				LogOut.FUNC_OUT("SDCard.SDCard_Load()");
				return;
			}
			//使用ディレクトリ
			EasyDataTransfer.Settings setting = EasyDataTransfer.Settings.GetInstance();
			// Both PC-side dialogs start in the configured backup directory.
			this.saveFolderBrowser.SelectedPath = setting.GetBackupDirectory();
            this.openFileDialog.InitialDirectory = setting.GetBackupDirectory();
			SettingInfo info = setting.GetCurrentTerminalInfo();
			if ((info != null) && !string.IsNullOrEmpty(info.TerminalName))
			{
				this.toolStripStatusLabel2.Text = info.TerminalName;
			}
			else
			{
				this.toolStripStatusLabel2.Text = "";
			}
			// Deletion is switched off for this screen: the menu item and the button are hidden,
			// and the Delete-key handler wired in InitializeComponent is detached.
			miDelFile.Visible = false;
			btDelete.Visible = false;
			this.lvSDCardFiles.KeyUp -= new System.Windows.Forms.KeyEventHandler(this.lvSDCardFiles_KeyUp);
			LogOut.FUNC_OUT("SDCard.SDCard_Load()");
		}

		private void SDCard_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Only a close with DialogResult.Abort sends Disconnected, whether Abort was set by
			// DisconnClose, CloseWith or the first fetch in SDCard_Load.
			LogOut.FUNC_IN("SDCard.SDCard_FormClosed()");
			if (this.DialogResult == DialogResult.Abort)
			{
				callSDCardCallback(InfoSTS.Disconnected, null);
			}
			LogOut.FUNC_OUT("SDCard.SDCard_FormClosed()");
		}
		//ツリー展開時
		private void tvSDCard_AfterExpand(object sender, TreeViewEventArgs e)
		{
			// Fetches the expanded folder again every time it opens. Abort leaves the node alone.
			// Any other non-OK result, including No when a fetch is already running, empties the
			// file list but still shows the open-folder icon.
			LogOut.FUNC_IN("SDCard.tvSDCard_AfterExpand()");
			if (!this.IsDisposed)
			{
				DialogResult ret = this.getFileList(e.Node);
				if (ret != DialogResult.Abort)
				{
					if (ret != DialogResult.OK)
					{
						this.lvSDCardFiles.Items.Clear();
					}
					e.Node.ImageKey = "icon_folder_open";
					e.Node.SelectedImageKey = "icon_folder_open";
				}
			}
			LogOut.FUNC_OUT("SDCard.tvSDCard_AfterExpand()");
		}
		//ツリー折畳時
		private void tvSDCard_AfterCollapse(object sender, TreeViewEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.tvSDCard_AfterCollapse()");
			e.Node.ImageKey = "icon_folder";
			e.Node.SelectedImageKey = "icon_folder";
			LogOut.FUNC_OUT("SDCard.tvSDCard_AfterCollapse()");
		}

		//ツリー選択時
		private void tvSDCard_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Fills the list with the selected folder's cached entries, fetching them first only
			// when FileList is null, so revisiting a folder reuses the cache. The menu items
			// follow the outcome: adding needs a listed folder, and saving also needs a selection
			// in the list.
			LogOut.FUNC_IN("SDCard.tvSDCard_AfterSelect()");
			this.lvSDCardFiles.Items.Clear();
			TreeNode selectednode = e.Node;
			WFileInfo currFile = (selectednode != null) ? (selectednode.Tag as WFileInfo) : null;
			if ((currFile != null) && (currFile.FileList == null))
			{
				// IsDisposed is tested first, so no fetch starts on a disposed form; on Abort the
				// list stays empty.
				if (this.IsDisposed || (this.getFileList(selectednode) == DialogResult.Abort))
				{
					LogOut.FUNC_OUT("SDCard.tvSDCard_AfterSelect()");
					return;
				}
			}
			if ((currFile != null) && (currFile.FileList != null))
			{
				foreach (WFileInfo file in currFile.FileList)
				{
					ListViewItem item = this.lvSDCardFiles.Items.Add(Utilities.GetNamePart(file.Path, '/'));
					item.Tag = file;
					if (file.FolderFlag)
					{
						item.ImageKey = "icon_folder";
					}
					else
					{
						item.ImageKey = "icon_file";
					}
				}
				this.miAddFile.Enabled = true;
				ListView.SelectedListViewItemCollection selectedItems = this.lvSDCardFiles.SelectedItems;
				if ((selectedItems != null) && (selectedItems.Count > 0))
				{
					this.miSaveFile.Enabled = true;
				}
				else
				{
					this.miSaveFile.Enabled = false;
				}
			}
			else
			{
				this.miAddFile.Enabled = false;
				this.miSaveFile.Enabled = false;
			}
			this.lvSDCardFiles.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
			LogOut.FUNC_OUT("SDCard.tvSDCard_AfterSelect()");
		}

		//ツリークリック時
		private void tvSDCard_MouseClick(object sender, MouseEventArgs e)
		{
			// Clicking a node whose contents are not cached reselects it, even when it is already
			// selected, so AfterSelect fetches it; a cached node is left to the tree's normal
			// selection.
			LogOut.FUNC_IN("SDCard.tvSDCard_MouseClick()");
			TreeViewHitTestInfo hitInfo = this.tvSDCard.HitTest(new Point(e.X, e.Y));
			TreeNode node = (hitInfo != null) ? hitInfo.Node : null;
			WFileInfo file = (node != null) ? (node.Tag as WFileInfo) : null;
			if (file != null && file.FileList == null)
			{
				this.tvSDCard.SelectedNode = null;
				this.tvSDCard.SelectedNode = node;
			}
			LogOut.FUNC_OUT("SDCard.tvSDCard_MouseClick()");
		}

		// ファイル一覧のアイテムがダブルクリックされた際のイベントハンドラ
		private void lvSDCardFiles_DoubleClick(object sender, EventArgs e)
		{
			// Opens the first selected item that is a folder. It expands the current tree node,
			// which fetches its children again through tvSDCard_AfterExpand, then selects the
			// child node whose text equals the item's text. Files are ignored.
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_DoubleClick()");
			ListViewItem hitInfo = null;
			foreach (ListViewItem item in this.lvSDCardFiles.SelectedItems)
			{
				WFileInfo file = item.Tag as WFileInfo;
				if ((file != null) && file.FolderFlag)
				{
					hitInfo = item;
					break;
				}
			}
			if (hitInfo != null)
			{
				this.tvSDCard.SelectedNode.Expand();
				foreach (TreeNode subNode in this.tvSDCard.SelectedNode.Nodes)
				{
					if (subNode.Text == hitInfo.Text)
					{
						this.tvSDCard.SelectedNode = subNode;
						break;
					}
				}
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_DoubleClick()");
		}

		private void lvSDCardFiles_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_ItemSelectionChanged()");
			// Saving and deleting stay enabled only while at least one item is selected.
			ListView.SelectedListViewItemCollection selectedItems = this.lvSDCardFiles.SelectedItems;
			if ((selectedItems != null) && (selectedItems.Count > 0))
			{
				this.miSaveFile.Enabled = true;
				this.miDelFile.Enabled = true;
			}
			else
			{
				this.miSaveFile.Enabled = false;
				this.miDelFile.Enabled = false;
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_ItemSelectionChanged()");
		}

		/// <summary>
		/// Performs the deferred close for every path that sets DialogResult and calls Invalidate.
		/// Hiding the form first makes the Visible test fail on later paints, so they do not call
		/// Close again.
		/// </summary>
		private void SDCard_Paint(object sender, PaintEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.SDCard_Paint()");
			if ((this.DialogResult != DialogResult.None) && this.Visible)
			{
				this.Visible = false;
				this.Close();
			}
			LogOut.FUNC_OUT("SDCard.SDCard_Paint()");
		}

		/// <summary>
		/// The menu item, the button and the Delete key all go through doDeleteFile.
		/// </summary>
		private void miDelFile_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SDCard.miDelFile_Click()");
			this.doDeleteFile();
			LogOut.FUNC_OUT("SDCard.miDelFile_Click()");
		}

		private void btDelete_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SDCard.btDelete_Click()");
			this.doDeleteFile();
			LogOut.FUNC_OUT("SDCard.btDelete_Click()");
		}

		/// <summary>
		/// SDCard_Load detaches this handler, so it runs only if it is attached again.
		/// </summary>
		private void lvSDCardFiles_KeyUp(object sender, KeyEventArgs e)
		{
			LogOut.FUNC_IN("SDCard.lvSDCardFiles_KeyUp()");
			if (e.KeyCode == Keys.Delete)
			{
				this.doDeleteFile();
			}
			LogOut.FUNC_OUT("SDCard.lvSDCardFiles_KeyUp()");
		}

		#endregion //ハンドラ

		#region UI制御

		/// <summary>
		/// ドラッグ＆ドロップ成功後のスレッド用
		/// </summary>
		/// <param name="fileList">ファイルリスト</param>
		/// <param name="remotePath">転送先パス</param>
		private void UploadThreadStart(List<WFileInfo> fileList, string remotePath)
		{
			// A Thread takes a single object argument, so the list and the target path travel in a
			// Queue in that order, and UploadThreadFunc dequeues them in the same order.
			LogOut.FUNC_IN("SDCard.UploadThreadStart()");
			Queue arg = new Queue();
			arg.Enqueue(fileList);
			arg.Enqueue(remotePath);
			Thread t = new Thread(this.UploadThreadFunc);
			t.Start(arg);
			LogOut.FUNC_OUT("SDCard.UploadThreadStart()");
		}

		/// <summary>
		/// Runs on the worker thread. doRestoreSD marshals onto the UI thread at once, so this
		/// thread only waits for the upload to finish.
		/// </summary>
		private void UploadThreadFunc(object obj)
		{
			LogOut.FUNC_IN("SDCard.UploadThreadFunc()");
			Queue arg = (Queue)obj;
			List<WFileInfo> fileList = (List<WFileInfo>)arg.Dequeue();
			string remotePath = (string)arg.Dequeue();
			this.doRestoreSD(fileList, remotePath);
			LogOut.FUNC_OUT("SDCard.UploadThreadFunc()");
		}
		#endregion //UI制御

		#region デザイナ

		/// <summary>
		/// Disposes the designer's component container when managed resources are being released,
		/// then lets the base form clean up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer-built layout. The sample tree nodes and list items made here are replaced at
		/// runtime: SDCard_Load clears the tree, and tvSDCard_AfterSelect clears the list before
		/// filling it. The event handlers of this form are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("PictureSD");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("SDイメージ");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("ImageBox", new System.Windows.Forms.TreeNode[] {
				treeNode2});
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("SDビデオ");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("HDムービー／その他");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("SDカード", new System.Windows.Forms.TreeNode[] {
				treeNode1,
				treeNode3,
				treeNode4,
				treeNode5});
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
				"image0001.jpg",
				"15kB"}, -1);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
				"image0002.jpg",
				"22kB"}, -1);
			this.msSDCard = new System.Windows.Forms.MenuStrip();
			this.miFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miAddFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miDelFile = new System.Windows.Forms.ToolStripMenuItem();
			this.miClose = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.scSDCard = new System.Windows.Forms.SplitContainer();
			this.label3 = new System.Windows.Forms.Label();
			this.tvSDCard = new System.Windows.Forms.TreeView();
			this.label2 = new System.Windows.Forms.Label();
			this.lvSDCardFiles = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
			this.label1 = new System.Windows.Forms.Label();
			this.btDelete = new System.Windows.Forms.Button();
			this.msSDCard.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.scSDCard.Panel1.SuspendLayout();
			this.scSDCard.Panel2.SuspendLayout();
			this.scSDCard.SuspendLayout();
			this.SuspendLayout();
			// 
			// msSDCard
			// 
			this.msSDCard.BackColor = System.Drawing.SystemColors.Control;
			this.msSDCard.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.miFile});
			this.msSDCard.Location = new System.Drawing.Point(0, 0);
			this.msSDCard.Name = "msSDCard";
			this.msSDCard.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
			this.msSDCard.Size = new System.Drawing.Size(592, 24);
			this.msSDCard.TabIndex = 0;
			this.msSDCard.Text = "menuStrip1";
			// 
			// miFile
			// 
			this.miFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.miSaveFile,
				this.miAddFile,
				this.miDelFile,
				this.miClose});
			this.miFile.Name = "miFile";
			this.miFile.Size = new System.Drawing.Size(51, 20);
			this.miFile.Text = "ファイル";
			// 
			// miSaveFile
			// 
			this.miSaveFile.Name = "miSaveFile";
			this.miSaveFile.Size = new System.Drawing.Size(169, 22);
			this.miSaveFile.Text = "場所を指定して保存";
			this.miSaveFile.Click += new System.EventHandler(this.miSaveFile_Click);
			// 
			// miAddFile
			// 
			this.miAddFile.Name = "miAddFile";
			this.miAddFile.Size = new System.Drawing.Size(169, 22);
			this.miAddFile.Text = "ファイル追加";
			this.miAddFile.Click += new System.EventHandler(this.miAddFile_Click);
			// 
			// miDelFile
			// 
			this.miDelFile.Name = "miDelFile";
			this.miDelFile.Size = new System.Drawing.Size(169, 22);
			this.miDelFile.Text = "ファイル削除";
			this.miDelFile.Click += new System.EventHandler(this.miDelFile_Click);
			// 
			// miClose
			// 
			this.miClose.Name = "miClose";
			this.miClose.Size = new System.Drawing.Size(169, 22);
			this.miClose.Text = "閉じる";
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.toolStripStatusLabel1,
				this.toolStripStatusLabel2});
			this.statusStrip1.Location = new System.Drawing.Point(0, 344);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
			this.statusStrip1.Size = new System.Drawing.Size(592, 22);
			this.statusStrip1.TabIndex = 1;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(47, 17);
			this.toolStripStatusLabel1.Text = "接続中：";
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(29, 17);
			this.toolStripStatusLabel2.Text = "端末";
			// 
			// scSDCard
			// 
			this.scSDCard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.scSDCard.Location = new System.Drawing.Point(0, 29);
			this.scSDCard.Margin = new System.Windows.Forms.Padding(2);
			this.scSDCard.Name = "scSDCard";
			// 
			// scSDCard.Panel1
			// 
			this.scSDCard.Panel1.Controls.Add(this.label3);
			this.scSDCard.Panel1.Controls.Add(this.tvSDCard);
			this.scSDCard.Panel1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 1);
			// 
			// scSDCard.Panel2
			// 
			this.scSDCard.Panel2.Controls.Add(this.label2);
			this.scSDCard.Panel2.Controls.Add(this.lvSDCardFiles);
			this.scSDCard.Panel2.Padding = new System.Windows.Forms.Padding(0, 0, 5, 1);
			this.scSDCard.Size = new System.Drawing.Size(592, 313);
			this.scSDCard.SplitterDistance = 295;
			this.scSDCard.SplitterWidth = 3;
			this.scSDCard.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(5, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(290, 20);
			this.label3.TabIndex = 1;
			this.label3.Text = "フォルダ";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tvSDCard
			// 
			this.tvSDCard.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tvSDCard.HideSelection = false;
			this.tvSDCard.Location = new System.Drawing.Point(5, 20);
			this.tvSDCard.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.tvSDCard.Name = "tvSDCard";
			treeNode1.Name = "ノード1";
			treeNode1.Text = "PictureSD";
			treeNode2.Name = "ノード0";
			treeNode2.Text = "SDイメージ";
			treeNode3.Name = "ノード2";
			treeNode3.Text = "ImageBox";
			treeNode4.Name = "ノード1";
			treeNode4.Text = "SDビデオ";
			treeNode5.Name = "ノード2";
			treeNode5.Text = "HDムービー／その他";
			treeNode6.Name = "ノード0";
			treeNode6.Text = "SDカード";
			this.tvSDCard.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
				treeNode6});
			this.tvSDCard.Size = new System.Drawing.Size(290, 292);
			this.tvSDCard.TabIndex = 0;
			this.tvSDCard.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvSDCard_AfterCollapse);
			this.tvSDCard.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tvSDCard_MouseClick);
			this.tvSDCard.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSDCard_AfterSelect);
			this.tvSDCard.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvSDCard_AfterExpand);
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Margin = new System.Windows.Forms.Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(289, 20);
			this.label2.TabIndex = 1;
			this.label2.Text = "名前";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvSDCardFiles
			// 
			this.lvSDCardFiles.AllowDrop = true;
			this.lvSDCardFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvSDCardFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1});
			this.lvSDCardFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvSDCardFiles.HideSelection = false;
			this.lvSDCardFiles.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
				listViewItem1,
				listViewItem2});
			this.lvSDCardFiles.Location = new System.Drawing.Point(0, 20);
			this.lvSDCardFiles.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.lvSDCardFiles.Name = "lvSDCardFiles";
			this.lvSDCardFiles.Size = new System.Drawing.Size(289, 292);
			this.lvSDCardFiles.TabIndex = 0;
			this.lvSDCardFiles.TabStop = false;
			this.lvSDCardFiles.UseCompatibleStateImageBehavior = false;
			this.lvSDCardFiles.View = System.Windows.Forms.View.Details;
			this.lvSDCardFiles.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.lvSDCardFiles_QueryContinueDrag);
			this.lvSDCardFiles.DoubleClick += new System.EventHandler(this.lvSDCardFiles_DoubleClick);
			this.lvSDCardFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.lvSDCardFiles_DragDrop);
			this.lvSDCardFiles.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvSDCardFiles_ItemSelectionChanged);
			this.lvSDCardFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.lvSDCardFiles_DragEnter);
			this.lvSDCardFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvSDCardFiles_KeyUp);
			this.lvSDCardFiles.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.lvSDCardFiles_GiveFeedback);
			this.lvSDCardFiles.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.lvSDCardFiles_ItemDrag);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "名前";
			this.columnHeader1.Width = 80;
			// 
			// openFileDialog
			// 
			this.openFileDialog.AddExtension = false;
			this.openFileDialog.Filter = "すべてのファイル|*.*";
			this.openFileDialog.Multiselect = true;
			this.openFileDialog.Title = "開く";
			// 
			// saveFolderBrowser
			// 
			this.saveFolderBrowser.Description = "選択中のファイルをPCに保存";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(0, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(592, 2);
			this.label1.TabIndex = 2;
			// 
			// btDelete
			// 
			this.btDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btDelete.Location = new System.Drawing.Point(537, 0);
			this.btDelete.Name = "btDelete";
			this.btDelete.Size = new System.Drawing.Size(50, 24);
			this.btDelete.TabIndex = 3;
			this.btDelete.Text = "削除";
			this.btDelete.UseVisualStyleBackColor = true;
			this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
			// 
			// SDCard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(592, 366);
			this.Controls.Add(this.btDelete);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.scSDCard);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.msSDCard);
			this.MainMenuStrip = this.msSDCard;
			this.Margin = new System.Windows.Forms.Padding(2);
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "SDCard";
			this.ShowInTaskbar = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SDカード";
			this.Load += new System.EventHandler(this.SDCard_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SDCard_Paint);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SDCard_FormClosed);
			this.msSDCard.ResumeLayout(false);
			this.msSDCard.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.scSDCard.Panel1.ResumeLayout(false);
			this.scSDCard.Panel2.ResumeLayout(false);
			this.scSDCard.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion //デザイナ

		#region UI･コントロール変数

		//--------------------------------------
		// デリゲート
		//--------------------------------------
		private SDCardCallbackDelegate sdcard_CB;
		//--------------------------------------
		// ドラッグ＆ドロップ
		//--------------------------------------
		private DataObject itemDragDataObject;
		/// <summary>
		/// Last effect reported by GiveFeedback during a drag out, read when the drop happens.
		/// itemDragDataObject above holds the current drag's data until the drop replaces it or a
		/// disconnect or failure clears it.
		/// </summary>
		private DragDropEffects ddEffects;

        //--------------------------------------
        // 非同期処理
        //--------------------------------------
        private volatile bool executingGetFileList;

		//--------------------------------------
		// コントロール
		//--------------------------------------
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuStrip msSDCard;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.SplitContainer scSDCard;
		/// <summary>
		/// Each node's Tag is the WFileInfo of a card folder whose FileList caches its contents;
		/// null means not fetched yet.
		/// </summary>
		private System.Windows.Forms.TreeView tvSDCard;
		/// <summary>
		/// Each item's Tag is the WFileInfo of one entry of the folder selected in the tree.
		/// </summary>
		private System.Windows.Forms.ListView lvSDCardFiles;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ToolStripMenuItem miFile;
		private System.Windows.Forms.ToolStripMenuItem miSaveFile;
		private System.Windows.Forms.ToolStripMenuItem miAddFile;
		private System.Windows.Forms.ToolStripMenuItem miClose;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.FolderBrowserDialog saveFolderBrowser;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btDelete;
		private System.Windows.Forms.ToolStripMenuItem miDelFile;

		#endregion //UI･コントロール変数

	}
}
