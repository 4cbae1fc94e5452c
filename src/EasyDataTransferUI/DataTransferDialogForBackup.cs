/*
 * Backs up still images and movies from the terminal's SD card into two local folders, showing
 * counters and a progress bar. When the dialog is shown, it pushes each non-empty list with its
 * folder onto a stack and sends a BackupEx start request. The start callback stores the backup ID
 * and starts the download loop on a new thread, which hands its work to the UI thread. Each pass
 * sends one file request. Each download callback records the result in the settings and in the
 * success or failure list, then fetches the next file, sends BackupEx finish, or cancels. Finish
 * and cancel report back through the same BackupEx callback, which then only re-enables buttons
 * and may close the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using EasyDataTransfer;

namespace EasyDataTransferUI {
	/// <summary>
	/// 画像・動画のデータをドラッグ＆ドロップ、クリップボードによるコピー・
	/// 切り取りを実行中に表示する画面を提供します。
	/// </summary>
	public class DataTransferDialogForBackup : DataTransferDialog {

		// バックアップ対象の静止画リスト
		private List<GFileInfo> backupFileInfoListImage;

		// バックアップ対象の動画リスト
		private List<GFileInfo> backupFileInfoListMovie;

		// 静止画保存先フォルダパス
		private string imageFolderPath;

		// 動画保存先フォルダパス
		private string movieFolderPath;

		// バックアップリクエスト情報スタック
		private Stack backupSDFileRequestArg;

		// バックアップ済みコンテンツリスト
		private ArrayList backupCompList;

		// バックアップ失敗コンテンツリスト
		private ArrayList backupFailList;

		// バックアップ実行時ID
		public string backupID;

		// 切断が原因での終了か
		private bool disconnFlag;

		/// <summary>
		/// バックアップ中止要因
		/// </summary>
		public enum BackupCancelReason {
			/// <summary>
			/// 無し
			/// </summary>
			None = 0,
			/// <summary>
			/// ユーザーの操作
			/// </summary>
			User = 1,
			/// <summary>
			/// バッテリー不足
			/// </summary>
			Battery = 2
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		private DataTransferDialogForBackup() {
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="imageFolder">静止画保存先。</param>
		/// <param name="movieFolder">動画保存先。</param>
		/// <exception cref="ArgumentException">
		/// fileInfoListの値が正しくありません。
		/// </exception>
		public DataTransferDialogForBackup(List<GFileInfo> imageFileInfoList, string imageFolder, List<GFileInfo> movieFileInfoList ,string movieFolder) {
			LogOut.FUNC_IN("DataTransferDialogForBackup(List<GFileInfo> , String , List<GFileInfo> , String)");
			InitializeComponent();
			lt = LocalTerminal.GetInstance();
			rt = RemoteTerminal.GetInstance();
			// An exception is thrown only when both lists are null or empty. One empty list is
			// allowed, and the Shown handler skips it.
			if (imageFileInfoList == null || imageFileInfoList.Count < 1) {
				if (movieFileInfoList == null || movieFileInfoList.Count < 1) {
					LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialogForBackup(List<GFileInfo> , String , List<GFileInfo> , String)");
					LogOut.FUNC_EXPOUT("DataTransferDialogForBackup(List<WFileInfo>, String, DataTransferKind)");
					throw new ArgumentException("fileInfoList Error");
				}
			}
			backupFileInfoListImage = imageFileInfoList;
			backupFileInfoListMovie = movieFileInfoList;
			imageFolderPath = imageFolder;
			movieFolderPath = movieFolder;
			// The request count starts at zero here and is recomputed from the list sizes in the
			// Shown handler.
			downloadRequestNum = 0;
			backupSDFileRequestArg = new Stack();
			backupCompList = new ArrayList();
			backupFailList = new ArrayList();
			getSDWFileInfoListRequestNum = new Queue();
			// Marking the kind as SD download lets the abort timer handler send the SD cancel and
			// the BackupEx cancel.
			dataTransferKind = DataTransferKind.downloadSD;

			// With the widget-minimum setting on, the dialog opens minimized, and it still gets a
			// taskbar entry.
			if (EasyDataTransfer.Properties.Settings.Default.WidgetMinimumFlag == true) {
				this.WindowState = FormWindowState.Minimized;
			}
			this.ShowInTaskbar = true;
			LogOut.FUNC_OUT("DataTransferDialogForBackup(List<GFileInfo> , String , List<GFileInfo> , Stringd)");
		}

		private delegate void InvokeDownloadGalleryFileRequestComplete(int res, GFileInfo localFileInfo, string remoteFilePath);
		/// <summary>
		/// SD カードからファイルのダウンロードを完了した際に呼び出されるコールバックです。
		/// </summary>
		/// <param name="res">RemoteTermininalクラスによる処理結果。</param>
		/// <param name="localFileInfo">ダウンロードが完了したファイルの情報。</param>
		/// <param name="remoteFilePath">端末上のバックアップフォルダに作成したファイルのパス。</param>
		private void DownloadGalleryFileRequestComplete(int res, GFileInfo localFileInfo, string remoteFilePath) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
			// Callbacks can arrive on another thread. The call is re-run on the UI thread through
			// Invoke, which waits for it to finish, and then this pass returns without doing
			// anything itself.
			if (this.InvokeRequired) {
				Object[] parms = new Object[3];
				parms[0] = res;
				parms[1] = localFileInfo;
				parms[2] = remoteFilePath;
				this.Invoke(new InvokeDownloadGalleryFileRequestComplete(DownloadGalleryFileRequestComplete), parms);
				LogOut.FUNC_OUT("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
				return;
			}
			Settings s = Settings.GetInstance();
			SettingInfo currenSettingInfo = s.GetCurrentTerminalInfo();
			// On success, the timestamp and path of the last backed-up file of the matching type
			// are written to the current terminal's settings and saved at once. The record
			// therefore advances file by file even if the backup stops later.
			if (res == RemoteTerminal.ResultOK) {
				if (localFileInfo.Type == GalleryType.Image) {
					currenSettingInfo.lastBackupImage.timeStamp = localFileInfo.CreateTime;
					currenSettingInfo.lastBackupImage.filePath = remoteFilePath;
				} else if (localFileInfo.Type == GalleryType.Movie) {
					currenSettingInfo.lastBackupMovie.timeStamp = localFileInfo.CreateTime;
					currenSettingInfo.lastBackupMovie.filePath = remoteFilePath;
				}
				s.Save();
				// The counters are kept only as label text. Progress is (completed + cancelled) /
				// downloadRequestNum * 100, so 3 done and 1 failed out of 8 gives 50.
				lbFileCompleteNum.Text = Convert.ToString(Convert.ToInt32(lbFileCompleteNum.Text) + 1);
				progressBar.Value = (int)((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum * 100);
				ArrayList compList = ArrayList.Synchronized(backupCompList);
				// The first 11 characters of the path are dropped before it is stored for the
				// detail list.
				compList.Add(remoteFilePath.Remove(0, 11));
				this.Update();
			} else {
				// Any non-OK result counts as cancelled and sets the failure title, before the
				// branches below decide whether to cancel or close.
				lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);
				this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferFailed_Title;
				ArrayList failList = ArrayList.Synchronized(backupFailList);
				failList.Add(remoteFilePath.Remove(0, 11));
				this.Update();
			}

			// While files remain, a pending user abort or a low battery stops the loop before the
			// next request is sent.
			if (downloadRequestNum != (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) {
				if (abortWaitFlg) {
					// The timer handler runs at once with null arguments. It clears abortWaitFlg,
					// sends the SD cancel and a BackupEx cancel with reason User, and shows the
					// cancel message.
					abortWaitTimer_Elapsed(null, null);
					LogOut.FUNC_OUT("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
					return;
				} else if (currenSettingInfo.backupSetting.batteryLimit == true && EasyDataTransfer.Properties.Settings.Default.BatteryLevel <= 15) {
					this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferInterrupt_Title;
					if (cbAfterClose.Checked == false || EasyDataTransfer.Properties.Settings.Default.AutoOmakaseCopy == false) {
						ShowMessage(MessageType.Warning_BackupBatteryInterrupt);
					}
					StartBackupExCancelRequest(BackupCancelReason.Battery);
					LogOut.FUNC_OUT("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
					return;
				}
			}

			// Only a success moves the loop forward. Once every requested file is counted, the
			// finish request is sent after a one-second pause on the UI thread; otherwise the next
			// file is fetched on a new thread.
			if (res == RemoteTerminal.ResultOK) {
				if (downloadRequestNum == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) {
					// 転送完了
					LogOut.WriteLine(LogOut.LogType_Information, "Download Complete");
					this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferComplete_Text;
					Thread.Sleep(1000);
					StartBackupExFinishRequest();
				} else {
					StartLoadSDRequest();
				}
			} else if (res == RemoteTerminal.ResultDisconn) {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DownloadGalleryFileRequest() failed : " + res);
				btAbort.Enabled = false;
				btClose.Enabled = true;
				btDetail.Enabled = true;
				this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferFailed_Title;
				if (!cbAfterClose.Checked || EasyDataTransfer.Properties.Settings.Default.AutoOmakaseCopy == false) {
					ShowMessage(MessageType.Warning_DataTransferFailed);
				}
				disconnFlag = true;
				if (cbAfterClose.Checked) {
					this.DialogResult = DialogResult.Abort;
					this.Close();
				}
			} else {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DownloadGalleryFileRequest() failed : " + res);
				// If DialogResult already holds a value, this failure is only logged and nothing
				// else happens.
				if (this.DialogResult != DialogResult.None) {
					LogOut.FUNC_OUT("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
					return;
				}
				if (!cbAfterClose.Checked || EasyDataTransfer.Properties.Settings.Default.AutoOmakaseCopy == false) {
					// ResultBackupInterrupted gets the interrupted title and its own message; any
					// other error shows the generic failure message.
					if (res == RemoteTerminal.ResultBackupInterrupted) {
						this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferInterrupt_Title;
						ShowMessage(MessageType.Warning_BackupExInterrupt);
					} else {
						ShowMessage(MessageType.Warning_DataTransferFailed);
					}
				}
				// The backup is cancelled with reason None, and with auto-close the dialog then
				// ends with OK.
				StartBackupExCancelRequest(BackupCancelReason.None);
				if (cbAfterClose.Checked) {
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.DownloadGalleryFileRequestComplete()");
		}

		private delegate void InvokeBackupExRequestComplete(int res, string Id, Object requestInfo);
		/// <summary>
		/// BackupExの各種要求処理を完了した際に呼び出されるコールバックです。
		/// </summary>
		/// <param name="res">RemoteTermininalクラスによる処理結果。</param>
		/// <param name="Id">BackupExスタートでのバックアップ実行時ID。</param>
		/// <param name="requestInfo">BackupEx要求時の引数。</param>
		private void BackupExRequestComplete(int res, string Id, Object requestInfo) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.BackupExRequestComplete()");
			if (this.InvokeRequired) {
				Object[] parms = new Object[3];
				parms[0] = res;
				parms[1] = Id;
				parms[2] = requestInfo;
				this.Invoke(new InvokeBackupExRequestComplete(BackupExRequestComplete), parms);
				LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExRequestComplete()");
				return;
			}
			// backupID is set below after a successful start, so a non-null ID makes this the
			// reply to a finish or cancel request. The result is only logged, the buttons switch
			// to the finished state, and auto-close closes the dialog with OK.
			if (backupID != null) {
				if (res != RemoteTerminal.ResultOK) {
					LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.BackupExRequest() failed");
				}
				
				btAbort.Enabled = false;
				btClose.Enabled = true;
				btDetail.Enabled = true;
				if (cbAfterClose.Checked) {
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExRequestComplete()");
				return;
			}
			if (res == RemoteTerminal.ResultOK) {
				// The stored ID is passed to every later download, finish and cancel request, and
				// downloading starts on a new thread.
				backupID = Id;
				StartLoadSDRequest();
			} else {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.BackupExStartRequest() failed : " + res);
				btAbort.Enabled = false;
				btClose.Enabled = true;
				// Details stay disabled because nothing was transferred.
				btDetail.Enabled = false;
				this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferFailed_Title;
				if (!cbAfterClose.Checked || EasyDataTransfer.Properties.Settings.Default.AutoOmakaseCopy == false) {
					ShowMessage(MessageType.Warning_BackupExStartFailed);
				}
				// A failed start always closes the dialog, returning Abort for a disconnection and
				// OK otherwise.
				if (res == RemoteTerminal.ResultDisconn) {
					this.DialogResult = DialogResult.Abort;
				} else {
					this.DialogResult = DialogResult.OK;
				}
				this.Close();
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExRequestComplete()");
		}

		/// <summary>
		/// 処理対象ファイルの一覧画面を開閉するボタンが選択されたとき呼び出されます。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		protected override void btDetail_Click(object sender, EventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.btDetail_Click()");
			// Swapping the button's back and fore colours shows whether the detail area is open.
			Color tempColor = this.btDetail.BackColor;
			Color tempForeColor = this.btDetail.ForeColor;
			this.btDetail.BackColor = tempForeColor;
			this.btDetail.ForeColor = tempColor;
			// Hiding keeps the stored lists. Showing rebuilds both list views from them each time,
			// skipping null, empty and non-string entries.
			if (lbListTitle.Visible) {
				lbListTitle.Visible = false;
				lvUploadComp.Visible = false;
				lbListFailerTitle.Visible = false;
				lvTransferFail.Visible = false;
			} else {
				lvUploadComp.Items.Clear();
				foreach (Object obj in backupCompList) {
					if (!String.IsNullOrEmpty(obj as string)) {
						lvUploadComp.Items.Add(obj as string);
					}
				}
				lvUploadComp.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

				lvTransferFail.Items.Clear();
				foreach (Object obj in backupFailList) {
					if (!String.IsNullOrEmpty(obj as string)) {
						lvTransferFail.Items.Add(obj as string);
					}
				}
				lvTransferFail.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				lbListTitle.Visible = true;
				lvUploadComp.Visible = true;
				lbListFailerTitle.Visible = true;
				lvTransferFail.Visible = true;
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.btDetail_Click()");
		}

		/// <summary>
		/// ダイアログが表示される前に発生します。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		protected override void DataTransferDialog_Load(object sender, EventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.DataTransferDialog_Load()");
			// The close-after option is restored from the saved setting; the form-closing handler
			// writes it back.
			cbAfterClose.Checked = EasyDataTransfer.Properties.Settings.Default.DataTransferDialogCloseFlag;
			lbListTitle.Visible = false;
			lvUploadComp.Visible = false;
			// Details stay disabled until a finish, cancel or failure path enables them.
			btDetail.Enabled = false;
			btDetail.Visible = true;
			// The counters stay hidden until the Shown handler has filled in the target count.
			lbFileTargetNum.Visible = false;
			lbFileCompleteNum.Visible = false;
			lbFileCancelNum.Visible = false;
			LogOut.FUNC_OUT("DataTransferDialogForBackup.DataTransferDialog_Load()");
		}

		/// <summary>
		/// ダイアログが初めて表示される直前に発生します。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		protected override void DataTransferDialog_Shown(object sender, EventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.DataTransferDialog_Shown()");
			downloadRequestNum = 0;

			// Movies are pushed before images, and each list goes above its folder path. Popping
			// therefore yields images first, and always a list followed by its folder.
			if (backupFileInfoListMovie != null && backupFileInfoListMovie.Count > 0) {
				backupSDFileRequestArg.Push(movieFolderPath);
				backupSDFileRequestArg.Push(backupFileInfoListMovie);
				downloadRequestNum += backupFileInfoListMovie.Count;
			}
			if (backupFileInfoListImage != null && backupFileInfoListImage.Count > 0) {
				backupSDFileRequestArg.Push(imageFolderPath);
				backupSDFileRequestArg.Push(backupFileInfoListImage);
				downloadRequestNum += backupFileInfoListImage.Count;
			}
			lbFileTargetNum.Text = Convert.ToString(downloadRequestNum);
			lbFileTargetNum.Visible = true;
			lbFileCompleteNum.Visible = true;
			lbFileCancelNum.Visible = true;

			// The start request runs on a new thread that hands back to the UI thread. Downloads
			// begin only from its callback.
			StartBackupExStartRequest();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.DataTransferDialog_Shown()");
		}

		/// <summary>
		/// ダイアログが閉じる直前に発生します。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ</param>
		protected override void DataTransferDialog_FormClosing(object sender, FormClosingEventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.DataTransferDialog_FormClosing()");
			EasyDataTransfer.Properties.Settings.Default.DataTransferDialogCloseFlag = cbAfterClose.Checked;
			// Closing always sends an SD load cancel to the remote terminal, whether or not a
			// download is still running.
			rt.LoadSDFileCancelRequest();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.DataTransferDialog_FormClosing()");
		}

		private delegate void InvokeLoadSDRequest();
		/// <summary>
		/// SD カードからのファイルのダウンロードに関する処理を行います。
		/// </summary>
		protected override void LoadSDRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.LoadSDRequest()");
			// StartLoadSDRequest runs this on a worker thread, so the body is repeated on the UI
			// thread through Invoke.
			if (this.InvokeRequired) {
				this.Invoke(new InvokeLoadSDRequest(LoadSDRequest));
				LogOut.FUNC_OUT("DataTransferDialogForBackup.LoadSDRequest()");
				return;
			}
			// An empty stack means nothing is left, so progress is set to full and the finish
			// request is sent.
			Stack sDFileRequestArgLocal = Stack.Synchronized(backupSDFileRequestArg); 
			if (sDFileRequestArgLocal.Count == 0) {
				DialogResult = DialogResult.OK;
				progressBar.Value = 100;
				this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferComplete_Text;
				StartBackupExFinishRequest();
				LogOut.FUNC_OUT("DataTransferDialogForBackup.LoadSDRequest()");
				return;
			}
			// Each call sends at most one download request. It pops a list and its folder and
			// takes the first file. If files remain, the list is pushed back under the same folder
			// for the next call.
			while (sDFileRequestArgLocal.Count != 0) {
			    List<GFileInfo> workFileInfo = (List<GFileInfo>)sDFileRequestArgLocal.Pop();
			    String workFolderPath = (String)sDFileRequestArgLocal.Pop();
                ArrayList errorList = new ArrayList();
			    if (workFileInfo.Count > 0) {
				    foreach (GFileInfo work in workFileInfo) {
					    // The local path joins the folder with the name part of the remote path
					    // split on '/', then passes through checkNameConflict.
					    String remoteFilePath = workFolderPath + "\\" + Utilities.GetNamePart(work.Path, '/');
						// ファイル名競合処理
						remoteFilePath = Utilities.checkNameConflict(remoteFilePath);
						// 作成予定のファイルが存在する場合削除する
						try { 
							// Any file at the final path is deleted first. A too-long path counts
							// the file as cancelled, updates progress and skips to the next file,
							// while other exceptions are only logged and the download goes ahead.
							File.Delete(remoteFilePath);
						} catch (PathTooLongException) {
							lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);
							progressBar.Value = (int)((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum * 100);
							LogOut.WriteLine(LogOut.LogType_Information, "Warning_PathTooLong");
							errorList.Add(work);
							continue;
						} catch (Exception ex) {
							LogOut.WriteLine(LogOut.LogType_Error, "例外が発生しました。（" + ex.GetType() + "）");
							LogOut.WriteLine(LogOut.LogType_Error, ex.Message);
						}
                        // Files skipped for too-long paths go to the failure list, with the first
                        // 11 characters dropped, and leave the pending list once a later file in
                        // the same pass reaches this point.
                        if (errorList.Count > 0)  {
							foreach (GFileInfo errorWork in errorList) {
								if (workFileInfo.Contains(errorWork)) {
									ArrayList failList = ArrayList.Synchronized(backupFailList);
									failList.Add(errorWork.Path.Remove(0, 11));
									workFileInfo.Remove(errorWork);
								}
							}
						}
					    // The file leaves the pending list before its request is sent. Every path
					    // after a removal returns before the foreach moves on, so the enumerator
					    // is never advanced over a changed list.
					    workFileInfo.Remove(work);
					    // If the request cannot be sent, the dialog result becomes No, the title
					    // shows failure, and the backup is cancelled with reason None.
					    if (!rt.DownloadGalleryFileRequest(work, remoteFilePath, backupID, new RemoteTerminal.DownloadGalleryFileRequestCompleteDelegate(DownloadGalleryFileRequestComplete))) {
						    LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.LoadSDFileRequest() failed");
						    DialogResult = DialogResult.No;
						    this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferFailed_Title;
						    StartBackupExCancelRequest(BackupCancelReason.None);
						    LogOut.FUNC_OUT("DataTransferDialogForBackup.LoadSDRequest()");
						    return;
					    }
					    if (workFileInfo.Count > 0) {
						    sDFileRequestArgLocal.Push(workFolderPath);
						    sDFileRequestArgLocal.Push(workFileInfo);
					    }
					    // This returns after one request; the download callback calls
					    // StartLoadSDRequest again for the next file.
					    LogOut.FUNC_OUT("DataTransferDialogForBackup.LoadSDRequest()");
					    return;
				    }
                
				    // This is reached only when every file in the popped list failed with a
				    // too-long path. They are recorded as failures and the loop moves on to the
				    // next list.
				    if (errorList.Count > 0) {
					    foreach (GFileInfo errorWork in errorList) {
						    if (workFileInfo.Contains(errorWork)) {
							    ArrayList failList = ArrayList.Synchronized(backupFailList);
							    failList.Add(errorWork.Path.Remove(0, 11));
							    workFileInfo.Remove(errorWork);
						    }
					    }
				    }
			    }
			}
			// When every list ends that way, no download is pending, so the finish request is sent
			// from here.
			LogOut.WriteLine(LogOut.LogType_Information, "Download Complete");
			this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferComplete_Text;
			StartBackupExFinishRequest();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.LoadSDRequest()");
        }

		/// <summary>
		/// SD カードからのファイルのダウンロードに関する処理を別スレッドで開始します。
		/// </summary>
		protected override void StartLoadSDRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.StartLoadSDRequest()");
			// A new thread is made for each call, and LoadSDRequest immediately hands its work to
			// the UI thread.
			Thread t = new Thread(new ThreadStart(LoadSDRequest));
			t.Start();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.StartLoadSDRequest()");
		}

		private delegate void InvokeBackupExStartRequest();
		/// <summary>
		/// BackupExスタートの実行要求を行います。
		/// </summary>
		private void BackupExStartRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.BackupExStartRequest()");
			if (this.InvokeRequired) {
				this.Invoke(new InvokeBackupExStartRequest(BackupExStartRequest));
				LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExStartRequest()");
				return;
			}
			// The start request carries the total file count. Any return other than 1 counts as
			// failure, which sets No, may show the failure message, and closes the dialog.
			if (rt.BackupExStartRequest(downloadRequestNum, new RemoteTerminal.BackupExRequestCompleteDelegate(BackupExRequestComplete), null) != 1) {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.BackupExStartRequest() failed");
				DialogResult = DialogResult.No;
				if (!cbAfterClose.Checked || EasyDataTransfer.Properties.Settings.Default.AutoOmakaseCopy == false) {
					ShowMessage(MessageType.Warning_DataTransferFailed);
				}
				Close();
				LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExStartRequest()");
				return;
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExStartRequest()");
		}

		/// <summary>
		/// BackupExスタートの実行要求を別スレッドで開始します。
		/// </summary>
		private void StartBackupExStartRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.StartBackupExStartRequest()");
			Thread t = new Thread(new ThreadStart(BackupExStartRequest));
			t.Start();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.StartBackupExStartRequest()");
		}

		private delegate void InvokeBackupExCancelRequest();
		/// <summary>
		/// BackupExキャンセルの実行要求を行います。
		/// </summary>
		/// <param name="reason">バックアップキャンセル原因。</param>
		private void BackupExCancelRequest(int reason) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.BackupExCancelRequest()");
			// This runs on the calling thread and switches the buttons to the finished state
			// before the request is sent.
			btAbort.Enabled = false;
			btClose.Enabled = true;
			btDetail.Enabled = true;
			// The reason is sent with the request. If the call returns anything other than 1, the
			// dialog closes here only when auto-close is checked.
			if (rt.BackupExCancelRequest(backupID, new RemoteTerminal.BackupExRequestCompleteDelegate(BackupExRequestComplete), reason) != 1) {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.BackupExCancelRequest() failed");
				if (cbAfterClose.Checked) {
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExCancelRequest()");
		}

		/// <summary>
		/// BackupExキャンセルの実行要求を開始します。
		/// </summary>
		/// <param name="reason">バックアップキャンセル原因。</param>
		public void StartBackupExCancelRequest(BackupCancelReason reason) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.StartBackupExCancelRequest()");
			// The enum is cast to int, so None, User and Battery are sent as 0, 1 and 2.
			BackupExCancelRequest((int)reason);
			LogOut.FUNC_OUT("DataTransferDialogForBackup.StartBackupExCancelRequest()");
		}

		private delegate void InvokeBackupExFinishRequest();
		/// <summary>
		/// BackupExフィニッシュの実行要求を行います。
		/// </summary>
		private void BackupExFinishRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.BackupExFinishRequest()");
			btAbort.Enabled = false;
			btClose.Enabled = true;
			btDetail.Enabled = true;
			// If the call returns anything other than 1, the dialog closes with OK when auto-close
			// is checked; otherwise it stays open with Close enabled.
			if (rt.BackupExFinishRequest(backupID, new RemoteTerminal.BackupExRequestCompleteDelegate(BackupExRequestComplete), null) != 1) {
				LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.BackupExFinishRequest() failed");
				if (cbAfterClose.Checked) {
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExFinishRequest()");
		}

		/// <summary>
		/// BackupExフィニッシュの実行要求を開始します。
		/// </summary>
		private void StartBackupExFinishRequest() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.BackupExFinishRequest()");
			// Unlike the start request, finish runs on the current thread, which is the UI thread
			// on both call paths shown here.
			BackupExFinishRequest();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.BackupExFinishRequest()");
		}

		/// <summary>
		/// バックアップを中止する処理。
		/// </summary>
		/// <returns>中止操作が実行されたか（確認メッセージで「はい」が選択されたか）。</returns>
		protected override bool AbortProcess() {
			LogOut.FUNC_IN("DataTransferDialogForBackup.AbortProcess()");
			bool retFlg = false;
			// This acts only when abortFlg is set. Yes returns true and sets the interrupted
			// title. No clears abortFlg and re-enables Abort while Close is still disabled.
			if (abortFlg) {
				if (DialogResult.Yes == ShowMessage(MessageType.Info_AbortConfirm)) {
					this.Text = global::EasyDataTransfer.Properties.Resources.DataTransferInterrupt_Title;
					retFlg = true;
				} else {
					LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");
					abortFlg = false;
					// 「閉じる」が無効なら「中断」は有効に戻す
					if (!btClose.Enabled) {
						btAbort.Enabled = true;
					}
				}
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.AbortProcess()");
			return retFlg;
		}
		
		/// <summary>
		/// 「閉じる」ボタンが選択されたとき呼び出されます。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		protected override void btClose_Click(object sender, EventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.btClose_Click()");
			// disconnFlag is set by a disconnected download and makes the dialog return Abort
			// instead of OK.
			if (disconnFlag) {
				DialogResult = DialogResult.Abort;
			} else {
				DialogResult = DialogResult.OK;
			}
			Close();
			LogOut.FUNC_OUT("DataTransferDialogForBackup.btClose_Click()");
		}

		/// <summary>
		/// ファイル転送中に中断処理のキャンセル時刻になると呼び出されます。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		protected override void abortWaitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
			LogOut.FUNC_IN("DataTransferDialogForBackup.timer1_Tick()");
			// The download callback also calls this directly with null arguments. The flag is
			// cleared before anything else, so the cancel requests and message run once per
			// pending abort.
			abortWaitTimer.Stop();
			if (abortWaitFlg) {
				abortWaitFlg = false;
				if (dataTransferKind == DataTransferKind.downloadSD) {
					rt.LoadSDFileCancelRequest();
					StartBackupExCancelRequest(BackupCancelReason.User);
				}
				ShowMessage(MessageType.Warning_DataFileTransferCancel);
			}
			LogOut.FUNC_OUT("DataTransferDialogForBackup.timer1_Tick()");
		}
	}
}
