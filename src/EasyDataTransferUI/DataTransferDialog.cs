/*
 * Runs one transfer session inside a modal progress dialog. The session is one of four kinds: a
 * backup or restore of a vObject list, a download of files and folders from the remote terminal's
 * SD storage to a PC folder, or an upload from the PC to SD. A constructor checks the input and
 * fixes the kind. The Shown handler sends the first remote request. Every completion callback
 * first re-invokes itself on the UI thread, then updates the completed and cancelled counters kept
 * as label text, and then either finishes, asks the user, or schedules the next step. Downloads
 * and uploads first request SD folder listings recursively and count the outstanding ones as
 * tokens in getSDWFileInfoListRequestNum. Pending work waits in queues of (list, folder path)
 * pairs until that count reaches zero, and then one request at a time is sent through
 * StartLoadSDRequest or StartSaveSDRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using EasyDataTransfer;
using EasyDataTransfer.Properties;

namespace EasyDataTransferUI
{
    /// <summary>
    /// ファイル転送実行中ダイアログ
    /// </summary>
    public class DataTransferDialog : UIBaseForm
    {
        //! ファイル転送実行中ダイアログ表示形態
        public enum DataTransferKind
        {
            /// <summary>
            /// Only the vObject constructor accepts backup and restore, and only the WFileInfo
            /// constructor accepts downloadSD and uploadSD. Any other value makes the constructor
            /// throw ArgumentException.
            /// </summary>
            backup,      //! バックアップ時
            restore,     //! リストア時
            downloadSD,  //! SDメモリからダウンロード時
            uploadSD     //! PCからアップロード時
        }

        //! ダウンロードするファイルの管理情報
        internal struct DownloadFileInfo
        {
            //! ダウンロード元ファイル情報
            internal WFileInfo remoteFile;
            //! ダウンロード先PCファイルパス
            internal string localPath;
            //! PCに同名ファイルが存在するかどうか
            internal bool overlapped;
        }

        /// <summary>
        /// Each delegate matches one callback or request method exactly. When that method is
        /// entered off the UI thread, it wraps itself in its delegate and calls Control.Invoke, so
        /// the real work always runs on the UI thread and may touch controls.
        /// </summary>
        private delegate void InvokeDeleteFileRequestComplete(int res, object requestInfo);
        private delegate void InvokeGetSDWFileInfoListRequestComplete(int requestRes, List<WFileInfo> remoteFileInfoList, object requestInfos);
        private delegate void InvokeGetvObjectRequestComplete(int res, VObjectFileInfo vObjectFileInfo);
        private delegate void InvokeLoadSDFileRequestComplete(int res, WFileInfo localFileInfo, string remoteFilePath);
        private delegate void InvokeLoadSDRequest();
        private delegate void InvokeSaveSDFileRequestComplete(int res, WFileInfo localFileInfo, string remoteFilePath);
        private delegate void InvokeSaveSDRequest();
        private delegate void InvokeSetvObjectRequestComplete(int res, string localFilePath);

        //! ローカル端末オブジェクト
        protected LocalTerminal lt = null;
        //! リモート端末オブジェクト
        protected RemoteTerminal rt = null;

        //! バックアップする/リストアするファイルの情報リスト
        private List<VObjectFileInfo> localvObjectFileInfoList = null;

        //! ファイル転送実行中ダイアログ表示形態
        protected DataTransferKind dataTransferKind;

        //! 転送する個数
        private int categoryNum;

        //! ダウンロードするファイルの情報リスト
        private List<WFileInfo> remoteFileInfoList = null;
        //! ダウンロードするファイルのうち、PCに存在しないファイルの情報リスト
        private List<WFileInfo> remoteOnlyFileInfoList = null;
        //! ダウンロードする際に保存するPCフォルダパス
        private string localFolderPath = null;
        //! ダウンロード予定のファイル数
        protected int downloadRequestNum = 0;
        //! ファイル一覧情報取得要求中の件数を取得する
        protected Queue getSDWFileInfoListRequestNum = null;
        //! ローカルに既に存在するダウンロードファイルを一時フォルダに退避したうえでの、SD→PCへのファイル転送処理要求にて設定する引数スタック
        private Queue loadSDFileRequestArg = null;

        //! アップロードするファイルの情報リスト
        private List<WFileInfo> localFileInfoList = null;
        //! アップロードする先のフォルダパス
        private string remoteFolderPath = null;
        //! アップロードするファイルの情報リストのうち、PC→SDのアップロード先に上書きされるファイル数
        private int overlapFileUploadRequestNum = 0;
        //! ローカルに既に存在するアップロードファイルを削除したうえでの、PC→ＳＤへのファイル転送処理要求にて設定する引数スタック
        private Queue overwriteSDFileRequestArg = null;
        //! アップロードするファイルのうち、上書きされないファイルの情報リスト
        private List<WFileInfo> nonOverlapFileInfoList = null;
        //! アップロードするファイルのうち、PC→SDのアップロード先で上書きされないファイル数
        private int nonOverlapFileUploadRequestNum = 0;
        //! ローカルに既に存在しないアップロードファイルに対して行う、PC→ＳＤへのファイル転送処理要求にて設定する引数スタック
        private Queue saveSDFileRequestArg = null;
        //! アップロードするフォルダ配下のファイル情報リストが格納されているハッシュテーブル
        private Hashtable nonOverlapFolderHashtable = null;
        //! アップロードするフォルダの件数を格納
        private int nonOverlapFolderUploadRequestNum = 0;
        //! アップロードが完了したフォルダの件数を格納
        private int folderUploadCompleteNum = 0;
        //! 上書きされないフォルダに対して行う、PC→ＳＤへのフォルダ作成要求にて設定する引数スタック
        private Queue saveSDFolderRequestArg = null;

        //! ダウンロードするファイルマネジメントリスト
        private ArrayList downloadFileList = null;

        //! アップロード完了したファイル一覧マネジメントリスト
        private ArrayList uploadCompList = null;

        /// <summary>
        /// 画像、音楽、動画、文書フォルダを表示するかどうか(表示する = true)
        /// </summary>
        private bool isVirtualDirectory = false;

        /// <summary>
        /// アップロードする画像データの情報リスト
        /// </summary>
        private List<WFileInfo> localImageFileInfoList = null;

        /// <summary>
        /// アップロードする動画データの情報リスト
        /// </summary>
        private List<WFileInfo> localMovieFileInfoList = null;

        /// <summary>
        /// アップロードする録音データの情報リスト
        /// </summary>
        private List<WFileInfo> localMusicFileInfoList = null;

        /// <summary>
        /// アップロードする文書データの情報リスト
        /// </summary>
        private List<WFileInfo> localDocumentFileInfoList = null;

        /// <summary>
        /// アップロードするその他データの情報リスト
        /// </summary>
        private List<WFileInfo> localOtherFileInfoList = null;

        //! 転送中止ボタンが押されたかどうか
        protected bool abortFlg = false;

        //! 中止が確認され、次の完了通知か待ちタイマーで中止するかどうか
        protected bool abortWaitFlg = false;

        //! 中止確認後、完了通知を待たずに中止するまでのタイマー（派生クラスのみ）
        protected System.Timers.Timer abortWaitTimer = null;

        /// <summary>
        /// Dispose releases this container only when it is not null. InitializeComponent does not
        /// add any control to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Static caption next to lbFileCompleteNum. Its text is fixed by the designer and no code
        /// changes it.
        /// </summary>
        protected System.Windows.Forms.Label lbFileComplete;
        /// <summary>
        /// The Text of this label is the running count of completed files. Callbacks read it with
        /// Convert.ToInt32, add one and write it back, so it must always hold a decimal integer.
        /// The designer sets it to "0".
        /// </summary>
        protected System.Windows.Forms.Label lbFileCompleteNum;
        /// <summary>
        /// Each callback sets the value to (completed + cancelled) / total * 100, cast to int so
        /// the fraction is cut off. For example, 1 of 3 done gives 33, and 3 of 3 gives 100.
        /// </summary>
        protected System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// Disabled in the designer. The finishing branches enable it, so the user can close the
        /// dialog by hand only after the transfer ends.
        /// </summary>
        protected System.Windows.Forms.Button btClose;
        /// <summary>
        /// btAbort_Click disables this button while an abort is pending. AbortProcess enables it
        /// again, whether the user confirms the abort or not.
        /// </summary>
        protected System.Windows.Forms.Button btAbort;
        protected System.Windows.Forms.Label lbFileCancel;
        /// <summary>
        /// Loaded from the saved setting in the Load handler and written back in FormClosing. When
        /// it is checked, a finished transfer sets DialogResult.OK and closes the dialog by itself.
        /// </summary>
        protected System.Windows.Forms.CheckBox cbAfterClose;
        /// <summary>
        /// Running count of cancelled or failed items, kept as text in the same way as
        /// lbFileCompleteNum. It is also the second term in every progress and completion formula,
        /// so any skipped item must be added here for the totals to reach their end.
        /// </summary>
        protected System.Windows.Forms.Label lbFileCancelNum;
        /// <summary>
        /// The Load handler shows this button only for uploadSD. It is enabled once an upload
        /// finishes and then toggles the list of uploaded files.
        /// </summary>
        protected System.Windows.Forms.Button btDetail;
        /// <summary>
        /// btDetail_Click fills this list from uploadCompList each time it is shown.
        /// </summary>
        protected System.Windows.Forms.ListView lvUploadComp;
        protected System.Windows.Forms.ListView lvTransferFail;
        /// <summary>
        /// Starts hidden in the designer, like lvTransferFail beneath it.
        /// </summary>
        protected System.Windows.Forms.Label lbListFailerTitle;
        protected System.Windows.Forms.Label lbListTitle;
        private System.Windows.Forms.ColumnHeader 転送済みファイル一覧;
        /// <summary>
        /// Static caption next to lbFileTargetNum.
        /// </summary>
        protected System.Windows.Forms.Label lbFileTarget;
        /// <summary>
        /// Shows the total number of items. It is only written for display; no formula reads it
        /// back.
        /// </summary>
        protected System.Windows.Forms.Label lbFileTargetNum;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        //! DataTransferDialog初期化処理（派生クラス用：中止は確認後、次の完了通知か待ちタイマーで行う）
        protected DataTransferDialog()
        {
            // The constructor argument is in milliseconds, so the timer is set to 10 seconds. The
            // public constructors do not call this constructor, so in those dialogs abortWaitTimer
            // stays null; btAbort_Click checks for that.
            abortWaitTimer = new System.Timers.Timer(10000);
            // With AutoReset false, each Start raises Elapsed at most once.
            abortWaitTimer.AutoReset = false;
            // Setting SynchronizingObject to the form makes Elapsed run on the UI thread, so the
            // handler may touch controls and call Close directly.
            abortWaitTimer.SynchronizingObject = this;
            // abortWaitTimer_Elapsed is virtual. The base handler only stops the timer; derived
            // classes override it to carry out the abort.
            abortWaitTimer.Elapsed += new System.Timers.ElapsedEventHandler(abortWaitTimer_Elapsed);
        }

        /// <summary>
        /// コンストラクタ（バックアップ元、リストア先がvObjectファイル時）
        /// </summary>
        /// <param name="localvObjectFileInfoList"></param>     コピー元のファイル群情報リスト
        /// <param name="dataTransferKind"></param>             ファイル転送実行中ダイアログ表示形態
        //! DataTransferDialog初期化処理
        public DataTransferDialog(List<VObjectFileInfo> localvObjectFileInfoList, DataTransferKind dataTransferKind)
        {
            // Constructor for backup and restore. It checks that the list is not empty and that
            // the kind is backup or restore, and throws ArgumentException otherwise. A null list
            // fails with NullReferenceException at the Count check.
            LogOut.FUNC_IN("DataTransferDialog(List<VObjectFileInfo>, DataTransferKind)");

            // Controls are built before any check, so they already exist if the constructor
            // throws.
            InitializeComponent();

            // インスタンス取得
            lt = LocalTerminal.GetInstance();
            // Both terminals come from GetInstance, so this dialog shares them with the rest of
            // the program. The cancel requests sent through rt act on whatever transfer that
            // shared object is running.
            rt = RemoteTerminal.GetInstance();

            // バックアップする/リストアするファイルの情報リストのファイル数チェック
            if (localvObjectFileInfoList.Count < 1)
            {
                // 異常終了
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<VObjectFileInfo>, DataTransferKind) localvObjectFileInfoList.Count = " + localvObjectFileInfoList.Count);
                // Logs the exit before throwing, so the trace log still pairs every FUNC_IN with
                // an exit record.
                LogOut.FUNC_EXPOUT("DataTransferDialog(List<VObjectFileInfo>, DataTransferKind)");
                // An empty list would leave categoryNum at 0. The progress and completion formulas
                // divide by it, so the empty list is refused here.
                throw new ArgumentException("localvObjectFileInfoList.Count = " + localvObjectFileInfoList.Count);
            }
            // The dialog keeps the caller's list object itself. Shown passes that object to
            // GetvObjectRequest or SetvObjectRequest.
            this.localvObjectFileInfoList = localvObjectFileInfoList;

            // ファイル転送実行中ダイアログ表示形態チェック
            if ((dataTransferKind != DataTransferKind.backup) && (dataTransferKind != DataTransferKind.restore))
            {
                // 異常終了
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<VObjectFileInfo>, DataTransferKind) (dataTransferKind != DataTransferKind.backup) && (dataTransferKind != DataTransferKind.restore)");
                LogOut.FUNC_EXPOUT("DataTransferDialog(List<VObjectFileInfo>, DataTransferKind)");
                // The exception message carries the rejected kind, for example "dataTransferKind =
                // downloadSD".
                throw new ArgumentException("dataTransferKind = " + dataTransferKind);
            }
            // categoryNum, set from the list count, is the denominator for the backup and restore
            // callbacks. With 4 entries, each finished or failed entry adds 25 to the bar.
            this.dataTransferKind = dataTransferKind;

            // カテゴリ数を求める
            this.categoryNum = localvObjectFileInfoList.Count;

            // At this point the kind is backup or restore, and localvObjectFileInfoList holds at
            // least one entry.
            LogOut.FUNC_OUT("DataTransferDialog(List<VObjectFileInfo>, DataTransferKind)");
        }


        /// <summary>
        /// コンストラクタ（ダウンロード元、アップロード先がファイル時）
        /// </summary>
        /// <param name="fileInfoList"></param>         転送元のファイル群情報リスト
        /// <param name="folderPath"></param>           転送先のフォルダパス
        /// <param name="dataTransferKind"></param>     ファイル転送実行中ダイアログ表示形態
        //! DataTransferDialog初期化処理
        public DataTransferDialog(List<WFileInfo> fileInfoList, string folderPath, DataTransferKind dataTransferKind)
        {
            // Constructor for SD download and upload. It refuses an empty list, an empty folder
            // path and any kind other than downloadSD or uploadSD. Then it sets up only the queues
            // and counters that the chosen kind uses; the others stay null.
            LogOut.FUNC_IN("DataTransferDialog(List<WFileInfo>, String, DataTransferKind)");

            InitializeComponent();

            // インスタンス取得
            lt = LocalTerminal.GetInstance();
            rt = RemoteTerminal.GetInstance();

            // バックアップする/リストアするファイルの情報リストのファイル数チェック
            if (fileInfoList.Count < 1)
            {
                // 異常終了
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<WFileInfo>, String, DataTransferKind) fileInfoList.Count = " + fileInfoList.Count);
                // Same empty-list rule as the vObject constructor. A null list fails earlier, at
                // the Count check, with NullReferenceException.
                LogOut.FUNC_EXPOUT("DataTransferDialog(List<WFileInfo>, String, DataTransferKind)");
                // Only the empty string is refused by the next check. A null folder path passes
                // it.
                throw new ArgumentException("fileInfoList.Count = " + fileInfoList.Count);
            }

            // バックアップする/リストアするフォルダパスチェック
            if (folderPath == "")
            {
                // 異常終了
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<WFileInfo>, String, DataTransferKind) folderPath = \"\"");
                // Logs the exit before throwing, matching the other rejected-input branches.
                LogOut.FUNC_EXPOUT("DataTransferDialog(List<WFileInfo>, String, DataTransferKind)");
                // For downloadSD the folder is the PC destination; for uploadSD it is the SD
                // destination or the "UploadFromWidget" literal.
                throw new ArgumentException("folderPath = \"\"");
            }

            // ファイル転送実行中ダイアログ表示形態チェック
            if ((dataTransferKind != DataTransferKind.downloadSD) && (dataTransferKind != DataTransferKind.uploadSD))
            {
                // 異常終了
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<VObjectFileInfo>, DataTransferKind) (dataTransferKind != DataTransferKind.downloadSD) && (dataTransferKind != DataTransferKind.uploadSD)");
                // Both log lines carry the vObject constructor's signature text, although they are
                // written by this constructor.
                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog(List<VObjectFileInfo>, DataTransferKind) dataTransferKind = " + dataTransferKind);
                LogOut.FUNC_EXPOUT("DataTransferDialog(List<WFileInfo>, String, DataTransferKind)");
                // The kind check comes after the list and path checks, so an empty list is
                // reported first even when the kind is also wrong.
                throw new ArgumentException("dataTransferKind = " + dataTransferKind);
            }

            // メンバ変数の以下の内容について、転送処理で使う情報が格納されているかチェック
            switch (dataTransferKind)
            {
                // For a download, the user's selection of SD files and folders is kept as given.
                // The queues and the count start empty and are filled by Shown and by the listing
                // callbacks.
                case DataTransferKind.downloadSD:
                    // 特記フィールドの初期化呼び出し
                    remoteFileInfoList = fileInfoList;
                    // Destination of the top level of the selection. Subfolders get their own
                    // local paths built under it.
                    localFolderPath = folderPath;
                    // Collects the plain files found at one folder level before they are queued as
                    // one batch.
                    remoteOnlyFileInfoList = new List<WFileInfo>();
                    // Used only for its Count. Each outstanding SD listing request adds one
                    // object, and each listing completion removes one.
                    getSDWFileInfoListRequestNum = new Queue();
                    // Total number of files to download. It grows as listings reveal files, and it
                    // is the denominator for download progress.
                    downloadRequestNum = 0;
                    // Holds alternating entries: a List<WFileInfo> batch, then the local folder
                    // path for that batch. Every reader dequeues two entries at a time, in that
                    // order.
                    loadSDFileRequestArg = new Queue();
                    // Holds a DownloadFileInfo for each file that was downloaded to the temporary
                    // folder because a file of the same name already existed.
                    // LoadSDFileRequestComplete finds the entry by remote path.
                    downloadFileList = new ArrayList();
                    break;
                // For an upload, the local selection and the SD destination are kept. All counters
                // start at zero because they are only known after the SD listings come back.
                case DataTransferKind.uploadSD:
                    // 特記フィールドの初期化呼び出し
                    localFileInfoList = fileInfoList;
                    // Destination on SD. In virtual-directory mode it holds the literal
                    // "UploadFromWidget", and Shown lists "/mnt/sdcard" instead.
                    remoteFolderPath = folderPath;
                    // Collects local files at one level that have no file of the same name in the
                    // SD listing. They are queued as one batch.
                    nonOverlapFileInfoList = new List<WFileInfo>();
                    // Maps the WFileInfo of each folder that must be created to the list of its
                    // children. SaveSDFileRequestComplete and countCancelFileNum look up lists by
                    // that same folder object.
                    nonOverlapFolderHashtable = new Hashtable();
                    // Counts local files that match an existing SD file and therefore need the
                    // delete-then-upload path.
                    overlapFileUploadRequestNum = 0;
                    // Counts local files with no SD file of the same name.
                    nonOverlapFileUploadRequestNum = 0;
                    // Counts the folders to create plus all entries beneath them. It is used both
                    // in the denominator and, after subtracting the folder count, in the displayed
                    // total.
                    nonOverlapFolderUploadRequestNum = 0;
                    // Counts folder-creation steps that have finished, including failed ones and
                    // subfolders cancelled with a failed parent. It sits next to completed and
                    // cancelled in every upload formula.
                    folderUploadCompleteNum = 0;
                    // Holds triples: the existing SD file, the local file that replaces it, and
                    // the SD folder path. SaveSDRequest dequeues all three together.
                    overwriteSDFileRequestArg = new Queue();
                    // Holds pairs of (List<WFileInfo> of new files, SD folder path). The list is
                    // taken apart one file per request.
                    saveSDFileRequestArg = new Queue();
                    // Holds pairs of (folder WFileInfo, SD parent path) for folders absent on SD.
                    // SaveSDRequest serves these before the other queues.
                    saveSDFolderRequestArg = new Queue();
                    // Collects the SD paths of uploaded files, with the first four characters
                    // removed. btDetail_Click lists them.
                    uploadCompList = new ArrayList();
                    // Virtual-directory mode is off unless the folder-path literal below switches
                    // it on.
                    isVirtualDirectory = false;

                    // 特記フィールドの初期化呼び出し（画像、音楽、動画、文書フォルダ）
                    if (remoteFolderPath == "UploadFromWidget")
                    {
                        // The literal "UploadFromWidget" switches on virtual-directory mode. The
                        // selection is sorted by extension into five category lists, which
                        // GetVirtualDirectoryFileList presents as a fixed folder tree under "VD:".
                        isVirtualDirectory = true;

                        // The five lists are created only in this mode.
                        // GetVirtualDirectoryFileList reads them, so it may only be called when
                        // isVirtualDirectory is true.
                        localImageFileInfoList = new List<WFileInfo>();
                        localMovieFileInfoList = new List<WFileInfo>();
                        localMusicFileInfoList = new List<WFileInfo>();
                        localDocumentFileInfoList = new List<WFileInfo>();
                        localOtherFileInfoList = new List<WFileInfo>();

                        // Every selected entry goes into exactly one category list, in the order
                        // of the selection.
                        foreach (WFileInfo nfileInfo in fileInfoList)
                        {
                            // The extension is lowercased, so ".JPG" matches ".jpg". A name
                            // without an extension gives "" and falls to the default case, so a
                            // folder with no dot in its name is filed under Others.
                            switch (Path.GetExtension(nfileInfo.Path).ToLower())
                            {
                                // Still-image extensions.
                                case ".jpg":
                                case ".jpeg":
                                case ".gif":
                                case ".png":
                                case ".bmp":
                                    // 画像フォルダへのアップロードデータに追加
                                    localImageFileInfoList.Add(nfileInfo);
                                    break;
                                // Video extensions.
                                case ".wmv":
                                case ".asf":
                                case ".3gp": 
                                case ".mp4":
                                    // 動画フォルダへのアップロードデータに追加
                                    localMovieFileInfoList.Add(nfileInfo);
                                    break;
                                // Audio and ringtone extensions.
                                case ".wav":
                                case ".wma":
                                case ".ogg":
                                case ".m4a":
                                case ".aac":
                                case ".mid":
                                case ".xmf":
                                case ".mxmf":
                                case ".rtttl":
                                case ".rtx":
                                case ".ota":
                                case ".imy":
                                case ".mp3":
                                    // 録音フォルダへのアップロードデータに追加
                                    localMusicFileInfoList.Add(nfileInfo);
                                    break;
                                // Office document, PDF and plain-text extensions.
                                case ".xls":
                                case ".xlsm":
                                case ".xla":
                                case ".xlt":
                                case ".xltm":
                                case ".xlsx":
                                case ".xltx":
                                case ".ppt":
                                case ".pptx":
                                case ".pps":
                                case ".pot":
                                case ".pptm":
                                case ".ppa":
                                case ".ppsm":
                                case ".potx":
                                case ".ppsx":
                                case ".doc":
                                case ".docx":
                                case ".docm":
                                case ".dot":
                                case ".dotx":
                                case ".dotm":
                                case ".pdf":
                                case ".txt":
                                    // 文書フォルダへのアップロードデータに追加
                                    localDocumentFileInfoList.Add(nfileInfo);
                                    break;
                                // Anything not listed above, including names without an extension.
                                default:
                                    // その他フォルダへのアップロードデータに追加
                                    localOtherFileInfoList.Add(nfileInfo);
                                    break;
                            }
                        }
                    }
                    // Nothing is sent to the terminal here. Shown sends the first listing request
                    // after the form appears.
                    break;
            }

            // 特記フィールドの初期化呼び出し（共通）
            getSDWFileInfoListRequestNum = new Queue();

            // インスタンス保持
            this.dataTransferKind = dataTransferKind;

            // The listing counter and the kind are now set for both modes.
            LogOut.FUNC_OUT("DataTransferDialog(List<WFileInfo>, String, DataTransferKind)");
        }


        /// <summary>
        /// ＲＭＴ－ＰＣ間ファイル転送処理要求完了時のコールバック
        /// </summary>
        /// <param name="res">ファイル転送処理要求結果</param>
        /// <param name="vObjectFileInfo">転送先vObjectファイル情報</param>
        //! GetvObjectリクエスト完了時のイベント処理
        private void GetvObjectRequestComplete(int res, VObjectFileInfo vObjectFileInfo)
        {
            // Completion for one backup item, called once per entry of the list given to
            // GetvObjectRequest. Success and failure both move the shared counters toward
            // categoryNum. The dialog finishes when completed plus cancelled equals categoryNum.
            LogOut.FUNC_IN("DataTransferDialog.GetvObjectRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                this.Invoke(new InvokeGetvObjectRequestComplete(this.GetvObjectRequestComplete), res, vObjectFileInfo);
                // Control.Invoke waits until the UI-thread call has returned, so the work is
                // already done when the background call logs and leaves.
                LogOut.FUNC_OUT("DataTransferDialog.GetvObjectRequestComplete()");
                return;
            }

            // 転送中止チェック
            if (AbortProcess())
            {
                // 処理終了
                LogOut.FUNC_OUT("DataTransferDialog.GetvObjectRequestComplete()");
                // AbortProcess returned true, so the user confirmed an abort, the cancel was sent
                // and the dialog was closed. This completion's result is therefore dropped.
                return;
            }

            // Worked example: with categoryNum 3 and one earlier failure, a second success gives
            // completed 2 and cancelled 1. The bar is (2+1)/3*100 = 100 and the finishing branch
            // runs.
            if (res == RemoteTerminal.ResultOK)
            {
                // 転送済みファイル数メッセージ更新
                lbFileCompleteNum.Text = Convert.ToString(Convert.ToInt32(lbFileCompleteNum.Text) + 1);

                // バックアップ進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / categoryNum) * 100);

                // ファイル転送実行中ダイアログ終了チェック
                if (categoryNum == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text)))
                {
                    // 完了ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Buckup Complete");

                    // ボタン活動状態制御
                    btAbort.Enabled = false;
                    // Without the auto-close checkbox the dialog stays open on the finished state.
                    // The user leaves through btClose, which returns OK.
                    btClose.Enabled = true;

                    // タイトルバー更新
                    this.Text = Resources.DataTransferComplete_Text;

                    // ファイル転送実行終了後、この画面を閉じる
                    if (cbAfterClose.Checked == true)
                    {
                        // 正常終了と擬する
                        this.DialogResult = DialogResult.OK;

                        // ダイアログ終了
                        this.Close();
                    }
                }
            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // ユーザーキャンセル

                // ダイアログ終了
                this.DialogResult = DialogResult.Abort;
                // Order of steps: DialogResult is set to Abort first, so any later failure
                // callback sees a non-None result and only returns. Then the cancel request is
                // sent, and then the dialog closes.
                rt.GetvObjectCancelRequest();//キャンセル通知送信
                
                
                // Close ends the modal loop, which returns the Abort set above.
                this.Close();

            }
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetvObjectRequest() failed");

                // 転送済みファイル数メッセージ更新
                if (this.DialogResult != DialogResult.None)
                {
                    // A non-None DialogResult means an earlier branch already decided the outcome.
                    // This failure is therefore neither counted nor reported again.
                    LogOut.FUNC_OUT("DataTransferDialog.GetvObjectRequestComplete()");
                    return;
                }
                // A failed item counts as cancelled, so the completion formula still reaches
                // categoryNum.
                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                // バックアップ進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / categoryNum) * 100);

                // バックアップ対象ファイルの中で残り転送ファイル数チェック
                if ((categoryNum - (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) == 0)
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_SingleFileTransferFailed, vObjectFileInfo.Path);
                    // The last outstanding item failed, so the dialog returns No and closes, even
                    // when earlier items succeeded.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                    // 確認ダイアログ表示
                    if (ShowMessage(MessageType.Warning_PluralFileTransferFailed, vObjectFileInfo.Path) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // The user refused to continue. DialogResult is set to Cancel, the backup
                        // cancel is sent, a notice is shown and the dialog closes. On Yes no new
                        // request is sent here, so progress depends on later completions for the
                        // list handed to GetvObjectRequest.
                        rt.GetvObjectCancelRequest();//キャンセル通知送信

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");

                        // 処理を継続する
                    }
                }
            }

            // Reached after the success and continue paths. The early-return paths log their own
            // exit.
            LogOut.FUNC_OUT("DataTransferDialog.GetvObjectRequestComplete()");
        }


        /// <summary>
        /// ＰＣ－ＲＭＴ間ファイル転送処理要求完了時のコールバック
        /// </summary>
        /// <param name="res">ファイル転送処理要求結果</param>
        /// <param name="localFilePath">転送先PCファイルパス</param>
        //! SetvObjectリクエスト完了時のイベント処理
        private void SetvObjectRequestComplete(int res, string localFilePath)
        {
            // Completion for one restore item, built the same way as GetvObjectRequestComplete.
            // The differences are that it sends SetvObjectCancelRequest and that a ResultTooLarge
            // failure selects the too-large warning texts.
            LogOut.FUNC_IN("DataTransferDialog.SetvObjectRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                this.Invoke(new InvokeSetvObjectRequestComplete(this.SetvObjectRequestComplete), res, localFilePath);
                // Invoke is synchronous, so by this point the UI-thread run of this method has
                // finished.
                LogOut.FUNC_OUT("DataTransferDialog.SetvObjectRequestComplete()");
                return;
            }

            // 転送中止チェック
            if (AbortProcess())
            {
                // 処理終了
                LogOut.FUNC_OUT("DataTransferDialog.SetvObjectRequestComplete()");
                // The abort was confirmed in AbortProcess, which already sent
                // SetvObjectCancelRequest and closed the dialog.
                return;
            }

            // Same counting as the backup callback. For example, with categoryNum 4 the first
            // success sets the bar to 25.
            if (res == RemoteTerminal.ResultOK)
            {
                // 転送済みファイル数メッセージ更新
                lbFileCompleteNum.Text = Convert.ToString(Convert.ToInt32(lbFileCompleteNum.Text) + 1);

                // リストア進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / categoryNum) * 100);

                // ファイル転送実行中ダイアログ終了チェック
                if (categoryNum == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text)))
                {
                    // 完了ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Restore Complete");

                    // ボタン活動状態制御
                    btAbort.Enabled = false;
                    // The dialog stays open on the finished state unless cbAfterClose is checked.
                    btClose.Enabled = true;

                    // タイトルバー更新
                    this.Text = Resources.DataTransferComplete_Text;

                    // ファイル転送実行終了後、この画面を閉じる
                    if (cbAfterClose.Checked == true)
                    {
                        // 正常終了と擬する
                        this.DialogResult = DialogResult.OK;

                        // ダイアログ終了
                        this.Close();
                    }
                }
            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // ユーザーキャンセル

                // ダイアログ終了
                this.DialogResult = DialogResult.Abort;
                // Abort is recorded before the cancel request and Close, so failure callbacks that
                // arrive afterwards return at the DialogResult guard.
                rt.SetvObjectCancelRequest();//キャンセル通知送信

                this.Close();

            }
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SetvObjectRequest() failed");

                // 転送済みファイル数メッセージ更新
                if (this.DialogResult != DialogResult.None)
                {
                    // Another branch has already decided the outcome, so this failure is ignored.
                    LogOut.FUNC_OUT("DataTransferDialog.SetvObjectRequestComplete()");
                    return;
                }
                // Counted as cancelled, so the remaining-count test below can reach zero.
                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                // リストア進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / categoryNum) * 100);

                // リストア対象ファイルの中で残り転送ファイル数チェック
                if ((categoryNum - (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) == 0)
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    MessageType tmpType = MessageType.Warning_SingleFileTransferFailed;
                    // ResultTooLarge is still a failure, but it gets its own message type. Other
                    // failure codes keep the generic text.
                    if (res == RemoteTerminal.ResultTooLarge)
                    {
                        tmpType = MessageType.Warning_SingleFileTransferTooLarge;
                    }
                    // The message names the local file path that this callback received.
                    ShowMessage(tmpType, localFilePath);
                    // DialogResult No was set above, so the caller sees the final failure as No.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                    // 確認ダイアログ表示
                    MessageType tmpType = MessageType.Warning_PluralFileTransferFailed;
                    // Same choice between the too-large and generic text for the continue-or-stop
                    // question.
                    if (res == RemoteTerminal.ResultTooLarge)
                    {
                        tmpType = MessageType.Warning_PluralFileTransferTooLarge;
                    }
                    // Only an explicit No stops the restore. Any other answer falls through to the
                    // continue branch.
                    if (ShowMessage(tmpType, localFilePath) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // The restore cancel is sent before the notice and Close, while
                        // DialogResult is already Cancel.
                        rt.SetvObjectCancelRequest();//キャンセル通知送信

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");

                        // 処理を継続する
                    }
                }
            }

            // The restore continues only through later completions of the original
            // SetvObjectRequest.
            LogOut.FUNC_OUT("DataTransferDialog.SetvObjectRequestComplete()");
        }


        /// <summary>
        /// ファイル情報一覧取得処理要求完了時のコールバック
        /// </summary>
        /// <param name="requestRes">ファイル情報一覧取得処理要求結果</param>
        /// <param name="remoteFileInfoList">ファイル群情報リスト</param>
        /// <param name="requestInfos">ファイル情報一覧取得処理要求に渡したデータリスト</param>
        //! SDWFileInfoListリクエスト完了時のイベント処理
        private void GetSDWFileInfoListRequestComplete(int requestRes, List<WFileInfo> remoteFileInfoList, object requestInfos)
        {
            // Handles one SD folder listing, for a download or an upload according to
            // requestInfos[0]. Folders found in the listing lead to new listing requests that come
            // back to this method. Each completion removes one token from
            // getSDWFileInfoListRequestNum. The completion that empties it shows the total and
            // starts the transfer chain.
            LogOut.FUNC_IN("DataTransferDialog.GetSDWFileInfoListRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                this.Invoke(new InvokeGetSDWFileInfoListRequestComplete(this.GetSDWFileInfoListRequestComplete), requestRes, remoteFileInfoList, requestInfos);
                // The UI-thread run has already handled the listing, including any new requests
                // and the token removal.
                LogOut.FUNC_OUT("DataTransferDialog.GetSDWFileInfoListRequestComplete()");
                return;
            }

            // ファイル情報一覧取得処理要求が成功の場合
            if (requestRes == RemoteTerminal.ResultOK)
            {
                // requestInfos is an object[] whose [0] is the kind. For downloadSD, [1] is the
                // local folder for this level. For uploadSD, [1] is the local list to compare and
                // [2] is the SD folder that was listed. The casts throw if that layout changes.
                switch ((DataTransferKind)((object[])requestInfos)[0])
                {
                    // The local variable below shadows the field localFolderPath. Each level uses
                    // the folder carried in its own request.
                    case DataTransferKind.downloadSD:
                        // ダウンロード要求の場合

                        // ダウンロード先PCフォルダパス取得
                        string localFolderPath = (string)((object[])requestInfos)[1];

                        // ダウンロード対象ファイルリストを精査
                        foreach (WFileInfo nremoteFileInfo in remoteFileInfoList)
                        {
                            // A subfolder in the listing gets a matching local folder, named with
                            // Utilities.GetLegalFilename applied to its last path segment. A new
                            // listing request is then sent with that folder as context, so each
                            // nesting level adds one more completion of this method.
                            if (nremoteFileInfo.FolderFlag == true)
                            {
                                // 取得情報がフォルダ要素のとき

                                // 指定フォルダ配下のフォルダ作成
                                string localFolder = localFolderPath + "\\" + Utilities.GetLegalFilename(Path.GetFileName(nremoteFileInfo.Path));
                                // The request result starts as ResultOK, so the two error branches
                                // below run only if the request or the directory creation failed.
                                int requestRes2 = RemoteTerminal.ResultOK;
                                // An exception from the directory code or from the request call is
                                // logged and treated as ResultError, which ends the transfer.
                                try
                                {
                                    // An existing local folder is reused as it is, and files in it
                                    // are then checked for name clashes in LoadSDRequest.
                                    if (!Directory.Exists(localFolder))
                                    {
                                        Directory.CreateDirectory(localFolder);
                                    }

                                    // ファイル情報一覧取得処理を再起要求する
                                    requestRes2 = rt.GetSDWFileInfoListRequest(nremoteFileInfo.Path, new RemoteTerminal.GetSDWFileInfoListRequestComplete_CB(GetSDWFileInfoListRequestComplete), new Object[] { DataTransferKind.downloadSD, localFolder });
                                }
                                catch (Exception ex)
                                {
                                    // 失敗ログ
                                    LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.GetSDWFileInfoListRequestComplete() failed :" + ex.Message);
                                    // Treated the same as a failed request: the dialog returns No
                                    // and closes.
                                    requestRes2 = RemoteTerminal.ResultError;
                                }

                                // ファイル情報一覧取得処理要求戻り値チェック
                                if (requestRes2 == RemoteTerminal.ResultError)
                                {
                                    //トランザクションID枯渇
                                    // 失敗ログ
                                    LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                    // ファイル転送戻り値保持
                                    this.DialogResult = DialogResult.No;

                                    // ダイアログ終了
                                    ShowMessage(MessageType.Warning_DataTransferFailed);
                                    // The token for this subfolder is still added below, even
                                    // though the dialog is closing.
                                    this.Close();
                                }
                                else if (requestRes2 == RemoteTerminal.ResultErrorPathSizeOver255)
                                {
                                    //Path長すぎ
                                    // 失敗ログ
                                    LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                    // ファイル転送戻り値保持
                                    this.DialogResult = DialogResult.No;

                                    // ダイアログ終了
                                    string path_tmp = nremoteFileInfo.Path;
                                    // Substring(4) removes "/mnt", so "/mnt/sdcard/DCIM" is shown
                                    // as "/sdcard/DCIM". The trailing space is appended to the
                                    // text before it is passed to the message.
                                    if (path_tmp.StartsWith("/mnt/"))
                                    {
                                        path_tmp = path_tmp.Substring(4);
                                    }
                                    ShowMessage(MessageType.Warning_PathTooLongFailed, path_tmp + " ");
                                    // Whatever the request returned, one token is added to the
                                    // listing counter for this subfolder.
                                    this.Close();
                                }

                                // ファイル一覧情報取得要求中の件数に加算
                                getSDWFileInfoListRequestNum.Enqueue(new Object());
                            }
                            else
                            {
                                // リモート端末（SDメモリ）に存在するファイルのみを保持しているリストを生成する。
                                // ファイル一覧情報要求が行われていないので、ここではキューに追加しない。
                                remoteOnlyFileInfoList.Add(nremoteFileInfo);
                                // A plain file is counted as soon as it is seen, so
                                // downloadRequestNum grows with every listing until all listings
                                // are done.
                                downloadRequestNum++;

                            }
                        }

                        // ファイル一覧情報取得要求中の件数から減算
                        getSDWFileInfoListRequestNum.Dequeue();

                        // By now this completion has removed its own token. Files found at this
                        // level go into the queue as one batch with this level's local folder, and
                        // an empty level queues nothing.
                        if (remoteOnlyFileInfoList.Count > 0)
                        {
                            // ダウンロード先に上書きされないファイルが存在する場合

                            // ダウンロード処理の実行に使用するための情報を、キューに追加する
                            loadSDFileRequestArg.Enqueue(remoteOnlyFileInfoList);
                            // The folder path is enqueued right after its list, keeping the
                            // list-then-path pairing that LoadSDRequest reads.
                            loadSDFileRequestArg.Enqueue(localFolderPath);

                        }

                        // Worked example: the selection holds folder A (with a.txt and subfolder
                        // B, which holds b.txt) and file c.txt. Shown counts c and adds A's token.
                        // A's completion adds B's token, counts a, removes A's token and queues
                        // [a], leaving 1 token. B's completion counts b, removes the last token
                        // and queues [b], so the count is 0, the target shows 3 and the download
                        // starts. Otherwise the list is replaced, so the next completion does not
                        // add to a batch already queued.
                        if (getSDWFileInfoListRequestNum.Count == 0)
                        {
                        
                            // ダイアログ表示
                            lbFileTargetNum.Text = Convert.ToString(downloadRequestNum);
                            // The counters were hidden in Load until the final total was known.
                            lbFileTargetNum.Visible = true;
                            lbFileCompleteNum.Visible = true;
                            lbFileCancelNum.Visible = true;

                            // ファイル転送リクエストを実行する。
                            StartLoadSDRequest();

                        }
                        else
                        {

                            // 取得ファイルリストを初期化
                            remoteOnlyFileInfoList = new List<WFileInfo>();
                        }

                        // After a download listing, the transfer starts only from the completion
                        // that empties the counter.
                        break;
                    // The local entries in requestInfos[1] are compared with the parameter
                    // remoteFileInfoList, which holds the SD listing just received. That parameter
                    // shadows the field of the same name.
                    case DataTransferKind.uploadSD:
                        // アップロード要求の場合

                        // アップロード対象ファイルリストを精査
                        foreach (WFileInfo nlocalFileInfo in (List<WFileInfo>)((object[])requestInfos)[1])
                        {
                            // A local folder either matches an SD folder, and its contents are
                            // compared one level deeper, or it does not, and the whole subtree is
                            // queued for creation.
                            if (nlocalFileInfo.FolderFlag)
                            {
                                // PC（アップロード対象）のフォルダが、SD（上書きされてしまう箇所）に存在するフォルダならば上書き。
                                // 存在しないフォルダならば、ファイル一覧情報を取得して、再度、ここの精査へ。
                                bool isOverwriteFolder = false;

                                // Names are compared by last path segment after ToUpper, so a
                                // local "C:\x\Photos" matches the SD folder "/mnt/sdcard/photos".
                                foreach (WFileInfo nobject in remoteFileInfoList)
                                {
                                    // Only SD folders can match a local folder. A file of the same
                                    // name does not count.
                                    if (nobject.FolderFlag == true &&
                                        Path.GetFileName(nlocalFileInfo.Path).ToUpper() == Path.GetFileName(nobject.Path).ToUpper())
                                    {
                                        // 存在するフォルダの場合は、ファイル一覧情報取得処理を再起呼出する
                                        // 取得したファイル（フォルダ）情報を使って、再度、アップロード対象ファイルリストの精査を実行
                                        List<WFileInfo> tmp_nx_localFileInfoList = new List<WFileInfo> ();

                                        // The children of the local folder come from the virtual
                                        // tree in virtual-directory mode, and from
                                        // LocalTerminal.GetFileList otherwise.
                                        if (isVirtualDirectory)
                                        {
                                            tmp_nx_localFileInfoList = GetVirtualDirectoryFileList(nlocalFileInfo.Path);
                                        }
                                        else
                                        {
                                            // The list returned here becomes requestInfos[1] of
                                            // the nested listing.
                                            tmp_nx_localFileInfoList = lt.GetFileList(nlocalFileInfo.Path);
                                        }

                                        // The matching SD folder is listed, with its path as the
                                        // new [2]. Nested files are then compared and uploaded
                                        // into that existing folder.
                                        int requestRes2 = rt.GetSDWFileInfoListRequest(nobject.Path, new RemoteTerminal.GetSDWFileInfoListRequestComplete_CB(GetSDWFileInfoListRequestComplete), new Object[] { DataTransferKind.uploadSD, tmp_nx_localFileInfoList, nobject.Path });

                                        // ファイル情報一覧取得処理要求戻り値チェック
                                        if (requestRes2 == RemoteTerminal.ResultError)
                                        {
                                            //トランザクションID枯渇
                                            // 失敗ログ
                                            LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                            // ファイル転送戻り値保持
                                            this.DialogResult = DialogResult.No;

                                            // ダイアログ終了
                                            ShowMessage(MessageType.Warning_DataTransferFailed);
                                            // The token is still added below and the loop
                                            // continues after Close.
                                            this.Close();
                                        }
                                        else if (requestRes2 == RemoteTerminal.ResultErrorPathSizeOver255)
                                        {
                                            //Path長すぎ
                                            // 失敗ログ
                                            LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                            // ファイル転送戻り値保持
                                            this.DialogResult = DialogResult.No;

                                            // ダイアログ終了
                                            string path_tmp = nobject.Path;
                                            // Same "/mnt" trimming as the download branch, applied
                                            // to the SD folder path.
                                            if (path_tmp.StartsWith("/mnt/"))
                                            {
                                                path_tmp = path_tmp.Substring(4);
                                            }
                                            ShowMessage(MessageType.Warning_PathTooLongFailed, path_tmp + " ");
                                            this.Close();
                                        }

                                        // アップロード確認ダイアログ表示用の件数を加算
                                        getSDWFileInfoListRequestNum.Enqueue(new Object());

                                        // 上書きするフォルダフラグをオン
                                        isOverwriteFolder = true;
                                        // Only the first matching SD folder is used.
                                        break;
                                    }
                                }

                                // No SD folder of that name exists. MakeNonOverlapFolderHashtable
                                // records the folder and every folder beneath it with their
                                // children, and adds their child counts to
                                // nonOverlapFolderUploadRequestNum.
                                if (isOverwriteFolder == false)
                                {
                                    // 存在しないフォルダの場合は、
                                    MakeNonOverlapFolderHashtable(nlocalFileInfo);
                                    // The folder and its SD parent path are queued as a pair.
                                    // SaveSDRequest creates such folders before it uploads any
                                    // file.
                                    saveSDFolderRequestArg.Enqueue(nlocalFileInfo);
                                    saveSDFolderRequestArg.Enqueue((string)((object[])requestInfos)[2]);
                                    // This adds one for the folder itself. The child counts were
                                    // added inside MakeNonOverlapFolderHashtable.
                                    nonOverlapFolderUploadRequestNum++;
                                }

                            }
                            else
                            {
                                // PC（アップロード対象）のファイルが、SD（上書きされてしまう箇所）に存在するファイルならば上書き。
                                // 存在しないファイルならば、SDには、存在しないファイルとしてリストに格納。
                                bool isOverwriteFile = false;
                                // A local file replaces only an SD entry that is not a folder and
                                // has the same name, ignoring case.
                                foreach (WFileInfo nobject in remoteFileInfoList)
                                {
                                    if (nobject.FolderFlag == false &&
                                        Path.GetFileName(nlocalFileInfo.Path).ToUpper() == Path.GetFileName(nobject.Path).ToUpper())
                                    {
                                        // The triple keeps both sides: the SD file to delete, the
                                        // local file to upload, and the folder to upload it into.
                                        overwriteSDFileRequestArg.Enqueue(nobject);
                                        overwriteSDFileRequestArg.Enqueue(nlocalFileInfo);
                                        overwriteSDFileRequestArg.Enqueue((string)((object[])requestInfos)[2]);
                                        // Files with a name match are counted apart from new
                                        // files, and both counts enter the total.
                                        overlapFileUploadRequestNum++;
                                        isOverwriteFile = true;
                                        break;
                                    }
                                }

                                // With no SD file of the same name, the local file is uploaded
                                // without asking.
                                if (isOverwriteFile == false)
                                {
                                    // Collected per listing level and queued below with the same
                                    // SD folder.
                                    nonOverlapFileInfoList.Add(nlocalFileInfo);
                                    nonOverlapFileUploadRequestNum++;
                                }
                            }
                        }

                        // ファイル情報一覧取得要求中の件数から減算
                        getSDWFileInfoListRequestNum.Dequeue();

                        // This completion's token was removed just above. An empty list of new
                        // files queues nothing.
                        if (nonOverlapFileInfoList.Count > 0)
                        {
                            // アップロード先に上書きされないファイルが存在する場合

                            // アップロード処理の実行に使用するための情報を、キューに追加する
                            saveSDFileRequestArg.Enqueue(nonOverlapFileInfoList);
                            // The SD folder from requestInfos[2] becomes the destination for this
                            // batch.
                            saveSDFileRequestArg.Enqueue((string)((object[])requestInfos)[2]);
                        }

                        // The displayed total subtracts the folder entries. Example: new folder F
                        // holds a, b and subfolder G, which holds c. Then 887 adds 1, F's children
                        // add 3 and G's child adds 1, so the folder counter is 5. The hashtable
                        // holds F and G, so 5 - 2 = 3 files are shown, plus any overwrite and new
                        // files.
                        if (getSDWFileInfoListRequestNum.Count == 0)
                        {
                            // ダイアログ表示
                            lbFileTargetNum.Text = Convert.ToString(overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + (nonOverlapFolderUploadRequestNum - nonOverlapFolderHashtable.Count));
                            // The counters become visible only once every listing has come back.
                            lbFileTargetNum.Visible = true;
                            lbFileCompleteNum.Visible = true;
                            lbFileCancelNum.Visible = true;

                            // ファイル転送リクエストを実行する。
                            StartSaveSDRequest();
                        }
                        else
                        {
                            // A fresh list keeps this level's queued batch apart from the next
                            // completion's files.
                            nonOverlapFileInfoList = new List<WFileInfo>();
                        }

                        // The upload starts only from the completion that empties the listing
                        // counter.
                        break;

                    // An unknown kind is only logged. The token is not removed, so the counter
                    // cannot reach zero through this completion.
                    default:
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() (DataTransferKind)((Object[])requestInfos)[0] = " + (DataTransferKind)((object[])requestInfos)[0]);
                        break;
                }
            }
            else if (requestRes == RemoteTerminal.ResultDisconn)
            {
                    // ユーザーキャンセル

                    // ダイアログ終了
                    this.DialogResult = DialogResult.Abort;
                    // In this branch the dialog closes as Abort without sending a cancel request.
                    this.Close();
            }
            // ファイル情報一覧取得処理要求が失敗の場合
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                // ファイル転送戻り値保持
                if (this.DialogResult == DialogResult.None)
                {
                    // Several listings may be outstanding. Only the first failure shows the
                    // message and closes the dialog; later ones find DialogResult set and only
                    // log.
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_DataTransferFailed);
                    this.Close();
                }
            }

            // All branches but the early return after Invoke end here.
            LogOut.FUNC_OUT("DataTransferDialog.GetSDWFileInfoListRequestComplete()");
        }


        /// <summary>
        /// ファイル転送処理要求完了時のコールバック
        /// </summary>
        /// <param name="res">ファイル転送処理要求結果</param>
        /// <param name="localFileInfo">転送に失敗した際のローカルファイル情報</param>
        /// <param name="remoteFilePath">転送に失敗する対象ファイルパス</param>
        //! LoadSDFileリクエスト完了時のイベント処理
        private void LoadSDFileRequestComplete(int res, WFileInfo localFileInfo, string remoteFilePath)
        {
            // Completion of one SD-to-PC file request. If the file had a local namesake, it
            // arrived in the temporary folder and is swapped into place. Then the file is counted
            // and the next request is scheduled, or the session finishes. Failures count as
            // cancelled and ask whether to continue.
            LogOut.FUNC_IN("DataTransferDialog.LoadSDFileRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                object[] args = { res, localFileInfo, remoteFilePath };
                // The arguments are packed into an object[] and passed to Invoke as its params
                // array.
                this.Invoke(new InvokeLoadSDFileRequestComplete(this.LoadSDFileRequestComplete), args);
                // The UI-thread run has already processed this completion.
                LogOut.FUNC_OUT("DataTransferDialog.LoadSDFileRequestComplete()");
                return;
            }

            // 転送中止チェック
            if (AbortProcess())
            {
                // 処理終了
                LogOut.FUNC_OUT("DataTransferDialog.LoadSDFileRequestComplete()");
                // The user confirmed the abort in AbortProcess. The download cancel was sent and
                // the dialog closed, so this result is dropped.
                return;
            }

            // 転送したファイルの情報を、ダウンロードファイルマネジメントリストから取り出す
            ArrayList list = ArrayList.Synchronized(this.downloadFileList);
            // DownloadFileInfo is a struct, so a file with no entry in downloadFileList keeps
            // overlapped false and skips the swap below. Those are the files downloaded straight
            // to their destination.
            DownloadFileInfo downFile = new DownloadFileInfo();
            downFile.overlapped = false;

            // Entries are matched by remote path. The loop breaks right after Remove, so the list
            // is not enumerated again after it changed; the enumerator would throw if it were.
            foreach (object listObj in list)
            {
                // Unboxes a copy of the struct only to compare the path.
                DownloadFileInfo handleObj = (DownloadFileInfo)listObj;
                if ((handleObj).remoteFile.Path.Equals(remoteFilePath))
                {
                    downFile = (DownloadFileInfo)listObj;
                    list.Remove(listObj);
                    break;
                }
            }


            // On success, a namesake file is swapped in first, then the file is counted. Example:
            // with downloadRequestNum 4, 2 completed and 1 cancelled, this success makes the bar
            // (3+1)/4*100 = 100 and runs the finishing branch.
            if (res == RemoteTerminal.ResultOK)
            {
                // ファイル転送成功

                // ダウンロード対象はPCに存在するかチェック
                if (downFile.overlapped)
                {
                    // PCに存在する場合

                    // MDL.TMPファイルに変換
                    string localPath = downFile.localPath;
                    // Swap for a namesake, when localFileInfo.Path is the copy in DownloadTmpPath.
                    // Take a.txt downloaded over D:\dl\a.txt: tmp\a.txt is renamed to tmp\MDL.TMP,
                    // D:\dl\a.txt is moved to tmp\a.txt, and tmp\MDL.TMP is moved to D:\dl\a.txt.
                    string moveFile1 = lt.DownloadTmpPath + "\\" + "MDL.TMP";
                    // The old local file moves to the temporary folder under its own file name.
                    string moveFile2 = lt.DownloadTmpPath + "\\" + Path.GetFileName(localFileInfo.Path);

                    // 既にMDL.TMPファイルがあるかチェック
                    try
                    {
                        // 同名ファイルの処理をとる前にMDL.TMPファイルがあったらリネーム失敗することがあるので
                        // あらかじめ存在しているMDL.TMPファイルを削除してから処理をとるようにする
                        if (File.Exists(moveFile1))
                        {
                            // File.Move throws when the target exists, so any MDL.TMP left from an
                            // earlier run is deleted first.
                            File.Delete(moveFile1);
                        }

                        // ファイル退避
                        if (File.Exists(localPath))
                        {
                            // The three moves have to run in this order. The first frees the
                            // downloaded file's name in the temporary folder, so the second can
                            // move the old file there.
                            File.Move(localFileInfo.Path, moveFile1);
                            File.Move(localPath, moveFile2);
                            File.Move(moveFile1, localPath);
                        }
                        else
                        {
                            // If the local file disappeared after the overwrite question, the
                            // downloaded copy is simply moved into place.
                            File.Move(localFileInfo.Path, localPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        // 退避時にエラーが発生した場合、同ファイルを戻す

                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.LoadSDFileRequestComplete() : " + ex.Message);

                        // When a move fails and nothing is at the local path, the old file saved
                        // as moveFile2 is moved back. If that move also throws, the exception
                        // leaves this handler.
                        if (!File.Exists(localPath))
                        {
                            File.Move(moveFile2, localPath);
                        }

                        // 確認ダイアログ表示
                        if (ShowMessage(MessageType.Warning_PluralFileTransferFailed, Path.GetFileName(localFileInfo.Path)) == DialogResult.No)
                        {
                            // ファイル転送キャンセルログ
                            LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                            // ファイル転送戻り値保持
                            this.DialogResult = DialogResult.Cancel;

                            // The user stopped after the swap failed. DialogResult is Cancel, the
                            // download cancel is sent, and the method returns before the temporary
                            // folder is reset.
                            rt.LoadSDFileCancelRequest();//キャンセル通知送信

                            // 通知ダイアログ表示
                            ShowMessage(MessageType.Warning_DataFileTransferCancel);

                            // ダイアログ終了
                            this.Close();

                            // メソッド終了
                            return;
                        }
                        else
                        {
                            // ファイル転送継続ログ
                            LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");

                            // 処理を継続する
                        }
                    }

                    // Tmpフォルダの初期化
                    try
                    {
                        // The temporary folder is deleted with its contents and created again
                        // empty. This also removes the old local file kept there as moveFile2, so
                        // the replaced version is not kept.
                        Directory.Delete(lt.DownloadTmpPath, true);
                        // The next overwrite download expects this folder to exist. LoadSDRequest
                        // also creates it when it is missing.
                        Directory.CreateDirectory(lt.DownloadTmpPath);
                    }
                    catch (Exception ex)
                    {

                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.LoadSDFileRequestComplete() : " + ex.Message);

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // Failing to reset the temporary folder ends the whole download with No.
                        this.Close();

                        // メソッド終了
                        return;
                    }
                }

                // 転送済みファイル数メッセージ更新
                lbFileCompleteNum.Text = Convert.ToString(Convert.ToInt32(lbFileCompleteNum.Text) + 1);

                // ダウンロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum) * 100);

                // ファイル転送実行中ダイアログ終了チェック
                if (downloadRequestNum == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text)))
                {
                    // 完了ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Download Complete");

                    // ボタン活動状態制御
                    btAbort.Enabled = false;
                    // Without cbAfterClose the dialog shows the finished state and waits for
                    // btClose.
                    btClose.Enabled = true;

                    // タイトルバー更新
                    this.Text = Resources.DataTransferComplete_Text;

                    // ファイル転送実行終了後、この画面を閉じる
                    if (cbAfterClose.Checked == true)
                    {
                        // 正常終了と擬する
                        this.DialogResult = DialogResult.OK;

                        // ダイアログ終了
                        this.Close();
                    }
                }
                else
                {
                    // 次のファイルを転送する

                    // ダウンロード処理へ
                    StartLoadSDRequest();
                }

            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // ユーザーキャンセル

                // ダイアログ終了
                this.DialogResult = DialogResult.Abort;
                // Abort is recorded before the cancel request and Close, so later failure
                // callbacks return at the guard.
                rt.LoadSDFileCancelRequest();//キャンセル通知送信


                // Ends the modal loop with Abort.
                this.Close();

            }
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.LoadSDFileRequest() failed");

                // 転送済みファイル数メッセージ更新
                if (this.DialogResult != DialogResult.None)
                {
                    // An outcome was already decided elsewhere, so this failure is ignored.
                    LogOut.FUNC_OUT("DataTransferDialog.LoadSDFileRequestComplete()");
                    return;
                }
                // A failed download counts as cancelled, so completed plus cancelled can still
                // reach downloadRequestNum.
                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                // ダウンロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum) * 100);

                // ダウンロード対象ファイルの中で残り転送ファイル数チェック
                if ((downloadRequestNum - (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) == 0)
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_SingleFileTransferFailed, Path.GetFileName(localFileInfo.Path));
                    // Last remaining file failed: the dialog returns No and closes, even after
                    // earlier successes.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                    // 確認ダイアログ表示
                    if (ShowMessage(MessageType.Warning_PluralFileTransferFailed, Path.GetFileName(localFileInfo.Path)) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // On No the download cancel is sent and the dialog closes with Cancel.
                        rt.LoadSDFileCancelRequest();//キャンセル通知送信

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");
                        // Continuing schedules the next queued file, because each request carries
                        // exactly one file.
                        StartLoadSDRequest();
                    }
                }
            }

            // Every path that does not close or continue ends here.
            LogOut.FUNC_OUT("DataTransferDialog.LoadSDFileRequestComplete()");
        }


        /// <summary>
        /// バーチャルディレクトリ構成のファイル一覧を返す
        /// </summary>
        /// <param name="path"></param> パス
        /// <returns></returns>
        //! ファイル一覧情報取得処理
        private List<WFileInfo> GetVirtualDirectoryFileList(string path)
        {
            // Provides the fixed tree that virtual-directory uploads use. "VD:" leads to private,
            // then NCMDT, then PC_DATA. PC_DATA lists one folder for each non-empty category, and
            // each category folder returns its category list. Any other path falls back to
            // LocalTerminal.GetFileList. It reads the five category lists, so it needs
            // virtual-directory mode.
            LogOut.FUNC_IN("DataTransferDialog.GetVirtualDirectoryFileList()");

            // Starts as an empty list, but every case below assigns or fills it.
            List<WFileInfo> retList = new List<WFileInfo>();

            // Paths must match these literals exactly, including the backslashes and case.
            switch (path)
            {
                // Uploadのルートディレクトリ
                case "VD:":
                    {
                        // "private"扱い
                        WFileInfo localPrivateFile = new WFileInfo();
                        // The single child of the root. Shown sends this list as the local side to
                        // compare with the "/mnt/sdcard" listing.
                        localPrivateFile.Path = "VD:" + "\\private";
                        localPrivateFile.FolderFlag = true;
                        retList.Add(localPrivateFile);

                        break;
                    }
                // Each fixed level has exactly one folder child, so the comparison walks down to
                // PC_DATA one listing at a time.
                case "VD:" + "\\private":
                    {
                        // "NCMDT"扱い
                        WFileInfo localNCMDTFile = new WFileInfo();
                        localNCMDTFile.Path = "VD:" + "\\private" + "\\NCMDT";
                        localNCMDTFile.FolderFlag = true;
                        retList.Add(localNCMDTFile);

                        break;
                    }
                case "VD:" + "\\private" + "\\NCMDT":
                    {
                        // "PC_DATA"扱い
                        WFileInfo localPC_DATAFile = new WFileInfo();
                        localPC_DATAFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA";
                        localPC_DATAFile.FolderFlag = true;
                        retList.Add(localPC_DATAFile);

                        break;
                    }
                // Only categories with at least one file get a folder, so empty categories create
                // nothing on SD.
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA":
                    {
                        // "Image"扱い
                        if (localImageFileInfoList.Count > 0)
                        {
                            WFileInfo localImageFile = new WFileInfo();
                            localImageFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Image";
                            localImageFile.FolderFlag = true;
                            retList.Add(localImageFile);
                        }

                        // "Movie"扱い
                        if (localMovieFileInfoList.Count > 0)
                        {
                            WFileInfo localMovieFile = new WFileInfo();
                            localMovieFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Movie";
                            localMovieFile.FolderFlag = true;
                            retList.Add(localMovieFile);
                        }

                        // "Music"扱い
                        if (localMusicFileInfoList.Count > 0)
                        {
                            WFileInfo localMusicFile = new WFileInfo();
                            localMusicFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Music";
                            localMusicFile.FolderFlag = true;
                            retList.Add(localMusicFile);
                        }

                        // "Documents"扱い
                        if (localDocumentFileInfoList.Count > 0)
                        {
                            WFileInfo localDocumentFile = new WFileInfo();
                            localDocumentFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Documents";
                            localDocumentFile.FolderFlag = true;
                            retList.Add(localDocumentFile);
                        }

                        // "Others"扱い
                        if (localOtherFileInfoList.Count > 0)
                        {
                            WFileInfo localOtherFile = new WFileInfo();
                            localOtherFile.Path = "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Others";
                            localOtherFile.FolderFlag = true;
                            retList.Add(localOtherFile);
                        }
                        break;
                    }
                // 以下、バーチャルディレクトリ配下の"Image"、"Movie"、"Music"、"Documents"、"Others"。
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Image":
                    {
                        // The category list object itself is returned, not a copy. When
                        // SaveSDRequest removes files from a queued list, this field list loses
                        // them too.
                        retList = localImageFileInfoList;
                        break;
                    }
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Movie":
                    {
                        retList = localMovieFileInfoList;
                        break;
                    }
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Music":
                    {
                        retList = localMusicFileInfoList;
                        break;
                    }
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Documents":
                    {
                        retList = localDocumentFileInfoList;
                        break;
                    }
                case "VD:" + "\\private" + "\\NCMDT" + "\\PC_DATA" + "\\Others":
                    {
                        retList = localOtherFileInfoList;
                        break;
                    }
                default:
                    {
                        // Real local paths, such as subfolders inside a category, are listed by
                        // LocalTerminal.
                        retList = lt.GetFileList(path);
                        break;
                    }
            }

            LogOut.FUNC_OUT("DataTransferDialog.GetVirtualDirectoryFileList()");

            // The caller gets either a new list or one of the shared category lists.
            return retList;
        }


        /// <summary>
        /// アップロードするフォルダ配下のファイル情報リストを作成する
        /// </summary>
        /// <param name="fileInfo"></param>         転送元のファイル群情報リスト
        //! dir情報作成
        private void MakeNonOverlapFolderHashtable(WFileInfo fileInfo)
        {
            // Records a folder that is absent on SD, with its child list, in
            // nonOverlapFolderHashtable, and repeats that for each subfolder. The recursion ends
            // at folders without subfolders.
            LogOut.FUNC_IN("DataTransferDialog.MakeNonOverlapFolderHashtable()");

            // Replaced just below by the listing result.
            List<WFileInfo> fileInfoList = new List<WFileInfo>();

            // ファイル情報一覧取得
            if (isVirtualDirectory)
            {
                // Virtual paths are resolved through the fixed tree, others through LocalTerminal.
                fileInfoList = GetVirtualDirectoryFileList(fileInfo.Path);
            }
            else
            {
                fileInfoList = lt.GetFileList(fileInfo.Path);
            }

            // フォルダ配下のファイル情報をハッシュテーブルに追加
            nonOverlapFolderHashtable.Add(fileInfo, fileInfoList);

            // The hashtable entry is added before this early return, so even an empty folder has a
            // list for later lookups. Hashtable.Add throws if the same key was added earlier. Each
            // non-empty folder then adds its child count to nonOverlapFolderUploadRequestNum.
            if (fileInfoList.Count < 1)
            {
                LogOut.FUNC_OUT("DataTransferDialog.MakeNonOverlapFolderHashtable()");
                // An empty folder adds nothing to the counter, so it nets to zero in the displayed
                // total.
                return;
            }

            // ファイル数取得
            nonOverlapFolderUploadRequestNum += fileInfoList.Count;

            // 取得した情報がフォルダの場合
            foreach (WFileInfo nfileInfo in fileInfoList)
            {
                // Recursing for subfolders makes every folder of the subtree a key of the
                // hashtable.
                if (nfileInfo.FolderFlag == true)
                {
                    // フォルダ配下のファイルリストを作成する
                    MakeNonOverlapFolderHashtable(nfileInfo);
                }
            }

            // The hashtable now holds this folder and all folders beneath it.
            LogOut.FUNC_OUT("DataTransferDialog.MakeNonOverlapFolderHashtable()");
        }


        /// <summary>
        /// ファイル削除要求終了時のコールバック
        /// </summary>
        /// <param name="res">ファイル削除要求結果</param>
        /// <param name="requestInfo">削除要求に渡したデータリスト</param>
        //! DeleteFileリクエスト完了時のイベント処理
        public void DeleteFileRequestComplete(int res, object requestInfo)
        {
            // Completion of the delete sent by SaveSDRequest for a file being overwritten.
            // requestInfo is an object[] holding the local file and its SD folder. On success,
            // that one file is uploaded and its completion arrives in SaveSDFileRequestComplete. A
            // delete refused as read-only, or a failure, counts the file as cancelled.
            LogOut.FUNC_IN("DataTransferDialog.DeleteFileRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                object[] args = { res, requestInfo };
                // The UI-thread run has handled the delete result.
                this.Invoke(new InvokeDeleteFileRequestComplete(this.DeleteFileRequestComplete), args);
                LogOut.FUNC_OUT("DataTransferDialog.DeleteFileRequestComplete()");
                return;
            }

            // The SD file is gone, so the local file can be uploaded under the same name.
            if (res == RemoteTerminal.ResultOK)
            {
                // SaveSDFileRequest takes a list, so the single file is wrapped in one.
                List<WFileInfo> tmpList = new List<WFileInfo>();
                // requestInfo[0] is the local WFileInfo and [1] the SD folder path, as packed by
                // SaveSDRequest.
                tmpList.Add((WFileInfo)((object[])requestInfo)[0]);

                // PC→SDのファイル転送処理要求を行う
                int res2 = rt.SaveSDFileRequest(tmpList, (string)((object[])requestInfo)[1], new RemoteTerminal.SaveSDFileRequestComplete_CB(SaveSDFileRequestComplete));


                // ファイル転送処理要求の戻り値がアウトオブリソース
                if (res2 == RemoteTerminal.ResultError)
                {
                    // 失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ファイル転送取消しリクエスト送信
                    rt.SaveSDFileCancelRequest();

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_DataTransferFailed);
                    // A failed upload request ends the session with No after the cancel is sent.
                    this.Close();

                }
                // ファイル転送処理要求の戻り値がパスが長過ぎる
                else if (res2 == RemoteTerminal.ResultErrorPathSizeOver255)
                {
                    // 失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ファイル転送取消しリクエスト送信
                    rt.SaveSDFileCancelRequest();

                    // ダイアログ終了
                    string path_info = "";
                    // tmpList was built with one entry just above, so the single-path branch is
                    // the one taken.
                    if (tmpList.Count <= 1)
                    {
                        // The local path is shown with a trailing space appended.
                        path_info = tmpList[0].Path + " ";
                    }
                    else
                    {
                        // The several-path form starts with a newline and puts each path on its
                        // own line.
                        path_info = "\n";
                        foreach (WFileInfo nFileInfo in tmpList)
                        {
                            path_info = path_info + nFileInfo.Path + "\n";
                        }
                    }
                    ShowMessage(MessageType.Warning_PathTooLongFailed, path_info);
                    // A path that is too long ends the session with No.
                    this.Close();

                }
            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // ユーザーキャンセル

                // ファイル転送戻り値保持
                this.DialogResult = DialogResult.Abort;

                // ダイアログ終了
                this.Close();

            }
            else if (res == RemoteTerminal.ResultFailedByReadOnly)
            {
                // 転送済みファイル数メッセージ更新
                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                // アップロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text) + folderUploadCompleteNum) / (overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum)) * 100);

                // アップロード対象ファイルの中で残り転送ファイル数チェック
                if ((overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum) == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text) + folderUploadCompleteNum))
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleDataTransferFailedByReadOnly");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_SingleDataTransferFailedByReadOnly, ((WFileInfo)((object[])requestInfo)[0]).Path);
                    // The SD file could not be removed because it is read-only. If this was the
                    // last item, the dialog returns No, names the local path and closes.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_MultiDataTransferFailedByReadOnly");

                    // 確認ダイアログ表示
                    if (ShowMessage(MessageType.Warning_MultiDataTransferFailedByReadOnly, ((WFileInfo)((object[])requestInfo)[0]).Path) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // On No the upload cancel is sent and the dialog closes with Cancel.
                        rt.SaveSDFileCancelRequest();

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");
                        // Continuing moves on to the next queued upload, because this file will
                        // not be sent.
                        StartSaveSDRequest();
                    }
                }
            }
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DeleteFileRequest() failed");

                // 転送済みファイル数メッセージ更新
                if (this.DialogResult != DialogResult.None)
                {
                    // An outcome was already decided, so this delete failure is ignored.
                    LogOut.FUNC_OUT("DataTransferDialog.DeleteFileRequestComplete()");
                    return;
                }
                // Upload progress is (completed + cancelled + folderUploadCompleteNum) /
                // (overwrite files + new files + folder counter). Example: 2 overwrite files and 3
                // new files give a denominator of 5, and one success plus this cancel give a bar
                // of 40.
                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                // アップロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text) + folderUploadCompleteNum) / (overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum)) * 100);

                // アップロード対象ファイルの中で残り転送ファイル数チェック
                if ((overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum) == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text) + folderUploadCompleteNum))
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    ShowMessage(MessageType.Warning_SingleFileTransferFailed, ((WFileInfo)((object[])requestInfo)[0]).Path);
                    // A last-item failure closes with No and names the local path.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                    // 確認ダイアログ表示
                    if (ShowMessage(MessageType.Warning_PluralFileTransferFailed, ((WFileInfo)((object[])requestInfo)[0]).Path) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // On No the upload cancel is sent before the notice and Close.
                        rt.SaveSDFileCancelRequest();

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");
                        // The next queued item is scheduled.
                        StartSaveSDRequest();
                    }
                }
            }

            // Ends every delete outcome that did not return early.
            LogOut.FUNC_OUT("DataTransferDialog.DeleteFileRequestComplete()");
        }


        /// <summary>
        /// ファイル転送処理要求完了時のコールバック
        /// </summary>
        /// <param name="res">ファイル転送処理要求結果</param>
        /// <param name="localFileInfo">転送に失敗した際のローカルファイル情報</param>
        /// <param name="remoteFilePath">転送に失敗する対象ファイルパス</param>
        //! SaveSDFileリクエスト完了時のイベント処理
        private void SaveSDFileRequestComplete(int res, WFileInfo localFileInfo, string remoteFilePath)
        {
            // Completion of one PC-to-SD request, which is either a folder creation or a single
            // file. A created folder queues its children with the folder as their destination. A
            // file is added to the uploaded list. Completion is tested against the combined upload
            // counters, and the next step is scheduled otherwise.
            LogOut.FUNC_IN("DataTransferDialog.SaveSDFileRequestComplete()");

            // UIスレッドのマーシャリング要否チェック
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                object[] args = { res, localFileInfo, remoteFilePath };
                // The arguments go to Invoke as an object[], which fills its params array.
                this.Invoke(new InvokeSaveSDFileRequestComplete(this.SaveSDFileRequestComplete), args);
                LogOut.FUNC_OUT("DataTransferDialog.SaveSDFileRequestComplete()");
                // All handling happened in the UI-thread run.
                return;
            }

            // 転送中止チェック
            if (AbortProcess())
            {
                // 処理終了
                LogOut.FUNC_OUT("DataTransferDialog.SaveSDFileRequestComplete()");
                // The abort was confirmed. The upload cancel was sent and the dialog closed.
                return;
            }

            // A success raises folderUploadCompleteNum for a folder and the completed label for a
            // file, so folders never show in the visible completed count.
            if (res == RemoteTerminal.ResultOK)
            {
                // ファイル転送成功

                if (localFileInfo.FolderFlag)
                {
                    // フォルダの場合はフォルダ用カウンタに加算
                    folderUploadCompleteNum++;
                }
                else
                {
                    // 転送済みファイル数メッセージ更新
                    lbFileCompleteNum.Text = Convert.ToString(Convert.ToInt32(lbFileCompleteNum.Text) + 1);
                }

                // アップロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text) + folderUploadCompleteNum) / (overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum)) * 100);

                // For a folder, its child list from the hashtable is queued with remoteFilePath as
                // the destination, so the children go inside the new SD folder. For a file,
                // remoteFilePath with its first four characters removed goes to uploadCompList;
                // "/mnt/sdcard/a.jpg" becomes "/sdcard/a.jpg".
                if (localFileInfo.FolderFlag)
                {
                    // 転送対象がフォルダの場合は、フォルダ配下のファイル情報を転送要求キューに追加する
                    List<WFileInfo> tmp_saveSDFileRequestFolderInfoList = (List<WFileInfo>)nonOverlapFolderHashtable[localFileInfo];

                    // An empty folder queues nothing, and its children counted zero.
                    if (tmp_saveSDFileRequestFolderInfoList.Count > 0)
                    {
                        // The wrapper writes to the same saveSDFileRequestArg queue that
                        // SaveSDRequest reads.
                        Queue tmp_saveSDFileRequestArg = Queue.Synchronized(saveSDFileRequestArg);

                        // 次のファイル転送処理要求の実行に使用するための情報を、キューに追加する
                        tmp_saveSDFileRequestArg.Enqueue(tmp_saveSDFileRequestFolderInfoList);
                        // The folder path is enqueued right after its list, keeping the pairs
                        // intact.
                        tmp_saveSDFileRequestArg.Enqueue(remoteFilePath);
                    }
                }
                else
                {
                    // 転送対象がフォルダでない場合は、ここで終わり
                    ArrayList tmp_uploadCompList = ArrayList.Synchronized(uploadCompList);

                    // アップロード完了ファイル一覧に追加
                    tmp_uploadCompList.Add(remoteFilePath.Remove(0, 4));
                }

                // アップロード対象ファイルの中で残り転送ファイル数チェック
                if ((overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum) == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text) + folderUploadCompleteNum))
                {
                    // 完了ログ（ダウンロード/アップロード どちらも"Download Complete"）
                    LogOut.WriteLine(LogOut.LogType_Information, "Download Complete");

                    // ボタン活動状態制御
                    btAbort.Enabled = false;
                    // The finishing branch also enables btDetail, so the uploaded list can be
                    // opened.
                    btClose.Enabled = true;

                    // 転送済ファイル一覧ボタン活動状態制御
                    btDetail.Enabled = true;

                    // タイトルバー更新
                    this.Text = Resources.DataTransferComplete_Text;

                    // ファイル転送実行終了後、この画面を閉じる
                    if (cbAfterClose.Checked == true)
                    {
                        // 正常終了と擬する
                        this.DialogResult = DialogResult.OK;

                        // ダイアログ終了
                        this.Close();
                    }
                }
                else
                {
                    // 次のファイルを転送する

                    // アップロード処理へ
                    StartSaveSDRequest();
                }
            }
            else if (res == RemoteTerminal.ResultDisconn)
            {
                // ユーザーキャンセル

                // ファイル転送戻り値保持
                this.DialogResult = DialogResult.Abort;

                // ファイル転送取消しリクエスト送信
                rt.SaveSDFileCancelRequest();

                // ダイアログ終了
                this.Close();
            }
            else
            {
                // 失敗ログ
                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                // 転送済みファイル数メッセージ更新
                if (this.DialogResult != DialogResult.None)
                {
                    // An outcome was already decided, so this failure is neither counted nor
                    // reported.
                    LogOut.FUNC_OUT("DataTransferDialog.SaveSDFileRequestComplete()");
                    return;
                }

                // When a folder fails, countCancelFileNum counts its whole subtree as cancelled.
                // Files go to the cancel label and subfolders to folderUploadCompleteNum. The
                // folder itself is then added, so the totals still reach the denominator.
                if (localFileInfo.FolderFlag)
                {
                    // フォルダの場合は転送キャンセル数カウント作業をはさんだうえで、フォルダ用カウンタに加算
                    countCancelFileNum(localFileInfo);
                    // The failed folder itself counts as one folder step.
                    folderUploadCompleteNum++;
                }
                else
                {
                    // A failed file counts as cancelled.
                    lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);
                }

                // アップロード進捗状況バー更新
                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text) + folderUploadCompleteNum) / (overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum)) * 100);

                // アップロード対象ファイルの中で残り転送ファイル数チェック
                if ((overlapFileUploadRequestNum + nonOverlapFileUploadRequestNum + nonOverlapFolderUploadRequestNum) == (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text) + folderUploadCompleteNum))
                {
                    // 単一ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.No;

                    // ダイアログ終了
                    MessageType tmpType = MessageType.Warning_SingleFileTransferFailed;
                    // ResultTooLarge chooses the too-large text. All other failure codes use the
                    // generic one.
                    if (res == RemoteTerminal.ResultTooLarge)
                    {
                        tmpType = MessageType.Warning_SingleFileTransferTooLarge;
                    }
                    // Virtual paths are not shown as they are. A category folder is named with its
                    // resource label, and the three fixed upper levels give a generic failure
                    // message.
                    if (localFileInfo.Path.StartsWith("VD:"))
                    {
                        // A failure at private, NCMDT or PC_DATA means nothing below it was
                        // created.
                        if (localFileInfo.Path.EndsWith("private") || localFileInfo.Path.EndsWith("NCMDT") || localFileInfo.Path.EndsWith("PC_DATA"))
                        {
                            // 単一フォルダ失敗通知
                            ShowMessage(MessageType.Warning_DataTransferFailed);
                        }
                        else if (localFileInfo.Path.EndsWith("Image"))
                        {
                            // The message names the image category instead of the virtual path.
                            ShowMessage(tmpType, Resources.Upload_Image_File);
                        }
                        else if (localFileInfo.Path.EndsWith("Music"))
                        {
                            // The message names the music category.
                            ShowMessage(tmpType, Resources.Upload_Music_File);
                        }
                        else if (localFileInfo.Path.EndsWith("Movie"))
                        {
                            // The message names the movie category.
                            ShowMessage(tmpType, Resources.Upload_Movie_File);
                        }
                        else if (localFileInfo.Path.EndsWith("Documents"))
                        {
                            // The message names the documents category.
                            ShowMessage(tmpType, Resources.Upload_Documents_File);
                        }
                        else
                        {
                            // Any other virtual path, including files inside a category, is
                            // reported as the Others category.
                            ShowMessage(tmpType, Resources.Upload_Others_File);
                        }
                    }
                    else
                    {
                        // 単一ファイル失敗通知
                        ShowMessage(tmpType, localFileInfo.Path);
                    }
                    // The last item failed, so the dialog returns No and closes.
                    this.Close();
                }
                else
                {
                    // 複数ファイル転送失敗ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                    // 確認ダイアログ表示
                    MessageType tmpType = MessageType.Warning_PluralFileTransferFailed;
                    // The too-large text is used for the continue question as well.
                    if (res == RemoteTerminal.ResultTooLarge)
                    {
                        tmpType = MessageType.Warning_PluralFileTransferTooLarge;
                    }
                    // failedPath ends up as either a category label or the local path.
                    string failedPath = "";
                    // The same mapping of virtual paths as above, except that the upper levels use
                    // the "all files" label here.
                    if (localFileInfo.Path.StartsWith("VD:"))
                    {
                        if (localFileInfo.Path.EndsWith("private") || localFileInfo.Path.EndsWith("NCMDT") || localFileInfo.Path.EndsWith("PC_DATA"))
                        {
                            // A failure at an upper virtual level is described as all files.
                            failedPath = Resources.Upload_All_File;
                        }
                        else if (localFileInfo.Path.EndsWith("Image"))
                        {
                            failedPath = Resources.Upload_Image_File;
                        }
                        else if (localFileInfo.Path.EndsWith("Music"))
                        {
                            failedPath = Resources.Upload_Music_File;
                        }
                        else if (localFileInfo.Path.EndsWith("Movie"))
                        {
                            failedPath = Resources.Upload_Movie_File;
                        }
                        else if (localFileInfo.Path.EndsWith("Documents"))
                        {
                            failedPath = Resources.Upload_Documents_File;
                        }
                        else
                        {
                            failedPath = Resources.Upload_Others_File;
                        }
                    }
                    else
                    {
                        // Real local paths are shown unchanged.
                        failedPath = localFileInfo.Path;
                    }
                    // Only an explicit No stops the upload.
                    if (ShowMessage(tmpType, failedPath) == DialogResult.No)
                    {
                        // ファイル転送キャンセルログ
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.Cancel;

                        // The upload cancel is sent while DialogResult is already Cancel.
                        rt.SaveSDFileCancelRequest();

                        // 通知ダイアログ表示
                        ShowMessage(MessageType.Warning_DataFileTransferCancel);

                        // ダイアログ終了
                        this.Close();
                    }
                    else
                    {
                        // ファイル転送継続ログ

                        // 次のファイルを転送する
                        LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");
                        // On any other answer the next queued item is scheduled.
                        StartSaveSDRequest();
                    }
                }
            }

            // Ends every result that was not handled by an early return.
            LogOut.FUNC_OUT("DataTransferDialog.SaveSDFileRequestComplete()");
        }


        /// <summary>
        /// 転送キャンセルによる転送失敗数と転送成功数を補正する
        /// </summary>
        /// <param name="folderInfo"></param>       転送元のファイル群情報リスト
        //! 件数カウント処理
        private void countCancelFileNum(WFileInfo folderInfo)
        {
            // Adds a failed folder's whole subtree to the counters, using the child lists stored
            // in nonOverlapFolderHashtable. Example: F holds a, b and subfolder G, which holds c.
            // The cancel label gains 3 (a, b, c), the folder counter gains 1 for G, and the caller
            // adds 1 for F, matching the 5 counted in MakeNonOverlapFolderHashtable.
            LogOut.FUNC_IN("DataTransferDialog.countCancelFileNum()");

            // An entry that is not a folder changes nothing.
            if (folderInfo.FolderFlag)
            {
                List<WFileInfo> cancelFolderFileInfoList = new List<WFileInfo>();

                // The list comes from the hashtable entry that MakeNonOverlapFolderHashtable added
                // for this folder.
                cancelFolderFileInfoList = (List<WFileInfo>)nonOverlapFolderHashtable[folderInfo];

                // An empty folder has nothing beneath it to count.
                if (cancelFolderFileInfoList.Count < 1)
                {
                    LogOut.FUNC_OUT("DataTransferDialog.countCancelFileNum()");
                    return;
                }

                // 取得した情報がフォルダか確認
                foreach (WFileInfo nfileInfo in cancelFolderFileInfoList)
                {
                    // Each subfolder's contents are counted first, and then the subfolder itself
                    // as one folder step.
                    if (nfileInfo.FolderFlag)
                    {
                        // フォルダ配下のファイルを数える
                        countCancelFileNum(nfileInfo);
                        folderUploadCompleteNum++;
                    }
                    else
                    {
                        // 転送中止ファイル数メッセージ更新
                        lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);
                    }
                }

            }

            // The caller adds the top folder itself.
            LogOut.FUNC_OUT("DataTransferDialog.countCancelFileNum()");
        }

        
        /// <summary>
        /// 中止ボタン押下時のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! 中止ボタン押下時のイベント ハンドラ
        private void btAbort_Click(object sender, EventArgs e)
        {
            // Sets the abort request and disables the button. In the base dialog the question is
            // asked by AbortProcess at the next completion callback. A derived dialog with the
            // wait timer asks at once.
            LogOut.FUNC_IN("DataTransferDialog.btAbort_Click()");

            // 中止確認
            LogOut.WriteLine(LogOut.LogType_Information, "Info_AbortConfirm");

            // 中止フラグ起動
            this.abortFlg = true;
            // The public constructors leave abortWaitTimer null, so here only the flag is set.
            // AbortProcess clears the flag and enables the button again after asking.
            this.btAbort.Enabled = false;

            // A subclass with the wait timer asks at once; its next completion, or the timer,
            // then cancels.
            if (this.abortWaitTimer != null && AbortProcess())
            {
                // With the timer, AbortProcess has already asked and cleared abortFlg, so later
                // completions do not ask again.
                this.abortWaitFlg = true;
                // The timer fires once, 10 seconds later, on the UI thread through
                // SynchronizingObject.
                this.abortWaitTimer.Start();
            }

            // Nothing is cancelled directly by this click.
            LogOut.FUNC_OUT("DataTransferDialog.btAbort_Click()");
        }


        /// <summary>
        /// 閉じるボタン押下時のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! 閉じるボタン押下時のイベント ハンドラ
        protected virtual void btClose_Click(object sender, EventArgs e)
        {
            // btClose is enabled only on the finished state, so this click closes a completed
            // session.
            LogOut.FUNC_IN("DataTransferDialog.btClose_Click()");

            // OK is returned even when some files were counted as cancelled.
            this.DialogResult = DialogResult.OK;

            // ダイアログ終了
            this.Close();

            LogOut.FUNC_OUT("DataTransferDialog.btClose_Click()");
        }


        /// <summary>
        /// 詳細ボタン押下時のコールバック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! 詳細ボタン押下時のイベント ハンドラ
        protected virtual void btDetail_Click(object sender, EventArgs e)
        {
            // Toggles the list of uploaded files below the buttons. The button swaps its back and
            // fore colours on each click to show the state.
            LogOut.FUNC_IN("DataTransferDialog.btDetail_Click()");

            // Swapping the colours twice restores the original look.
            Color tmpcolor = btDetail.BackColor;
            btDetail.BackColor = btDetail.ForeColor;
            // The swap happens before the visibility change, on every click.
            btDetail.ForeColor = tmpcolor;

            // 表示状態変更
            if (lbListTitle.Visible == true)
            {
                lbListTitle.Visible = false;
                // Hiding the list keeps its items until the next showing rebuilds them.
                lvUploadComp.Visible = false;
            }
            else
            {
                // The list is rebuilt from uploadCompList each time it is shown, so paths added
                // since the last showing appear.
                lvUploadComp.Items.Clear();

                foreach (object nstr in uploadCompList)
                {
                    // Null or empty entries are skipped.
                    string strPath = nstr as string;
                    if (String.IsNullOrEmpty(strPath) == false)
                    {
                        lvUploadComp.Items.Add(strPath);
                    }
                }
                // The single column is sized to the longest path.
                lvUploadComp.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                lbListTitle.Visible = true;
                // The AutoSize form grows to include the list when it becomes visible.
                lvUploadComp.Visible = true;
            }

            LogOut.FUNC_OUT("DataTransferDialog.btDetail_Click()");
        }


        /// <summary>
        /// ダイアログ初期化処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! ダイアログ初期化処理
        protected virtual void DataTransferDialog_Load(object sender, EventArgs e)
        {
            // Prepares the controls before Shown starts the transfer. It restores the auto-close
            // setting and hides the list and the counters.
            LogOut.FUNC_IN("DataTransferDialog.DataTransferDialog_Load()");

            // ファイル転送実行終了後、この画面を閉じるチェック
            this.cbAfterClose.Checked = EasyDataTransfer.Properties.Settings.Default.DataTransferDialogCloseFlag;

            // 一覧非表示
            lbListTitle.Visible = false;
            // The uploaded-files list starts hidden and is shown only through btDetail.
            lvUploadComp.Visible = false;

            // 詳細ボタン非活性制御
            btDetail.Enabled = false;

            // 詳細ボタン表示制御
            btDetail.Visible = (dataTransferKind == DataTransferKind.uploadSD);

            // ダイアログ非表示
            lbFileTargetNum.Visible = false;
            // The counters stay hidden until the total is known. For SD transfers, that happens
            // after the last listing completion.
            lbFileCompleteNum.Visible = false;
            lbFileCancelNum.Visible = false;

            // btDetail is visible only for uploadSD and stays disabled until the upload finishes.
            LogOut.FUNC_OUT("DataTransferDialog.DataTransferDialog_Load()");
        }


        /// <summary>
        /// ダイアログ表示時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! ダイアログ表示処理
        protected virtual void DataTransferDialog_Shown(object sender, EventArgs e)
        {
            // Starts the session's first remote work once the dialog is on screen. Backup and
            // restore send the whole list at once. A download processes the selected top level as
            // if it were a listing. An upload lists the SD destination.
            LogOut.FUNC_IN("DataTransferDialog.DataTransferDialog_Shown()");

            // dataTransferKind was fixed by the constructor.
            switch (dataTransferKind)
            {
                // The whole list goes out in one GetvObjectRequest, and each item reports through
                // GetvObjectRequestComplete.
                case DataTransferKind.backup:
                    // バックアップの場合

                    // ダイアログ表示
                    lbFileTargetNum.Text = Convert.ToString(localvObjectFileInfoList.Count);
                    // The total equals categoryNum, so it is shown at once.
                    lbFileTargetNum.Visible = true;
                    lbFileCompleteNum.Visible = true;
                    lbFileCancelNum.Visible = true;

                    // バックアップ実行
                    if (rt.GetvObjectRequest(localvObjectFileInfoList, new RemoteTerminal.GetvObjectRequestComplete_CB(GetvObjectRequestComplete)) == false)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetvObjectRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // A refused request ends the session with No before any item runs.
                        this.Close();
                    }
                    break;

                // Restore sends the whole list in one SetvObjectRequest, with completions per
                // item.
                case DataTransferKind.restore:
                    // リストアの場合

                    // ダイアログ表示
                    lbFileTargetNum.Text = Convert.ToString(localvObjectFileInfoList.Count);
                    // The total equals categoryNum.
                    lbFileTargetNum.Visible = true;
                    lbFileCompleteNum.Visible = true;
                    lbFileCancelNum.Visible = true;

                    // リストア実行
                    if (rt.SetvObjectRequest(localvObjectFileInfoList, new RemoteTerminal.SetvObjectRequestComplete_CB(SetvObjectRequestComplete)) == false)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SetvObjectRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // A refused request ends the session with No.
                        this.Close();
                    }
                    break;

                // The top-level selection is handled like a listing result. Folders get local
                // folders and listing requests, and plain files are counted and collected.
                case DataTransferKind.downloadSD:
                    // ダウンロードの場合

                    // ユーザーが選択したファイルリストを精査
                    foreach (WFileInfo nremoteFileInfo in remoteFileInfoList)
                    {
                        // Same handling of folders as in GetSDWFileInfoListRequestComplete, with
                        // the top-level destination as the parent.
                        if (nremoteFileInfo.FolderFlag == true)
                        {
                            // 取得情報がフォルダ要素のとき

                            // 指定フォルダ配下のフォルダ作成
                            string localFolder = localFolderPath + "\\" + Utilities.GetLegalFilename(Path.GetFileName(nremoteFileInfo.Path));
                            // The context array has the layout the listing callback expects: [0]
                            // the kind, [1] the new local folder.
                            Object[] tmpObjects = { dataTransferKind, localFolder };
                            // The result starts as ResultOK, so only a real failure or an
                            // exception reaches the error branches.
                            int requestRes = RemoteTerminal.ResultOK;
                            // Directory and request exceptions both become ResultError.
                            try
                            {
                                // An existing local folder is reused.
                                if (!Directory.Exists(localFolder))
                                {
                                    Directory.CreateDirectory(localFolder);
                                }

                                // ファイル情報一覧取得処理を再起要求する
                                requestRes = rt.GetSDWFileInfoListRequest(nremoteFileInfo.Path, new RemoteTerminal.GetSDWFileInfoListRequestComplete_CB(GetSDWFileInfoListRequestComplete), tmpObjects);
                            }
                            catch (Exception ex)
                            {
                                // 失敗ログ
                                LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.DataTransferDialog_Shown() failed : " + ex.Message);
                                // Treated as a failed request.
                                requestRes = RemoteTerminal.ResultError;
                            }

                            // ファイル情報一覧取得処理要求戻り値チェック
                            if (requestRes == RemoteTerminal.ResultError)
                            {
                                //トランザクションID枯渇
                                // 失敗ログ
                                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                // ファイル転送戻り値保持
                                this.DialogResult = DialogResult.No;

                                // ダイアログ終了
                                ShowMessage(MessageType.Warning_DataTransferFailed);
                                // The token is still added below after Close.
                                this.Close();
                            }
                            else if (requestRes == RemoteTerminal.ResultErrorPathSizeOver255)
                            {
                                //Path長すぎ
                                // 失敗ログ
                                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                                // ファイル転送戻り値保持
                                this.DialogResult = DialogResult.No;

                                // ダイアログ終了
                                string path_tmp = nremoteFileInfo.Path;
                                // "/mnt" is dropped from the shown path, as in the listing
                                // callback.
                                if (path_tmp.StartsWith("/mnt/"))
                                {
                                    path_tmp = path_tmp.Substring(4);
                                }
                                ShowMessage(MessageType.Warning_PathTooLongFailed, path_tmp + " ");
                                // A path that is too long ends the session with No.
                                this.Close();
                            }

                            // ファイル一覧情報取得要求中の件数に加算
                            getSDWFileInfoListRequestNum.Enqueue(new Object());

                        }
                        else
                        {
                            // リモート端末（SDメモリ）に存在するファイルのみを保持しているリストを生成する。
                            // ファイル一覧情報要求が行われていないので、ここではキューに追加しない。
                            remoteOnlyFileInfoList.Add(nremoteFileInfo);
                            // Top-level files are counted at once.
                            downloadRequestNum++;
                        }
                    }

                    // With no folders in the selection there are no tokens, so the files are
                    // queued as one batch and the transfer starts here. The shown total is the
                    // number of those files.
                    if (getSDWFileInfoListRequestNum.Count == 0)
                    {
                        // ダウンロード先にファイルが存在しない場合

                        // ダウンロード処理の実行に使用するための情報を、キューに追加する
                        loadSDFileRequestArg.Enqueue(remoteOnlyFileInfoList);
                        loadSDFileRequestArg.Enqueue(localFolderPath);

                        // ダイアログ表示
                        lbFileTargetNum.Text = Convert.ToString(remoteOnlyFileInfoList.Count);
                        // In this branch the total equals downloadRequestNum.
                        lbFileTargetNum.Visible = true;
                        lbFileCompleteNum.Visible = true;
                        // The counters become visible because the total is final.
                        lbFileCancelNum.Visible = true;

                        // ファイル転送リクエストを実行する。
                        StartLoadSDRequest();
                    }
                    else if (remoteOnlyFileInfoList.Count > 0)
                    {
                        // ダウンロード先に上書きされないファイルが存在する場合

                        // ダウンロード処理の実行に使用するための情報を、キューに追加する
                        loadSDFileRequestArg.Enqueue(remoteOnlyFileInfoList);
                        // With listings pending, the top-level files are queued now. The start is
                        // left to the listing completion that empties the counter.
                        loadSDFileRequestArg.Enqueue(localFolderPath);

                        // 取得ファイルリストを初期化
                        remoteOnlyFileInfoList = new List<WFileInfo>();
                    }
                    // If a listing failed and closed the dialog, its token is still counted.
                    break;

                // Asks for the SD destination's listing. Its completion compares it with the local
                // selection and queues folders, overwrite files and new files.
                case DataTransferKind.uploadSD:
                    // アップロードの場合

                    // アップロード予定ファイルがフォルダの場合は、フォルダ配下のファイル情報を保持する
                    string folderPath_tmp = "";
                    List<WFileInfo> TransferFiles_tmp;

                    // In virtual-directory mode "/mnt/sdcard" is listed and compared with the root
                    // of the virtual tree, which holds only the private folder. That folder's SD
                    // match, or its absence, drives the next level.
                    if (isVirtualDirectory)
                    {
                        folderPath_tmp = "/mnt/sdcard";
                        // "VD:" returns a list holding the private folder.
                        TransferFiles_tmp = GetVirtualDirectoryFileList("VD:");
                    }
                    else
                    {
                        // Otherwise the user's SD folder and the selection are compared directly.
                        folderPath_tmp = remoteFolderPath;
                        TransferFiles_tmp = localFileInfoList;
                    }

                    // SDカード配下にファイル情報一覧取得要求
                    int requestRes_tmp = rt.GetSDWFileInfoListRequest(folderPath_tmp, new RemoteTerminal.GetSDWFileInfoListRequestComplete_CB(GetSDWFileInfoListRequestComplete),
                                        new Object[] { DataTransferKind.uploadSD, TransferFiles_tmp, folderPath_tmp });

                    // ファイル情報一覧取得処理要求戻り値チェック
                    if (requestRes_tmp == RemoteTerminal.ResultError)
                    {
                        //トランザクションID枯渇
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // A refused listing ends the session with No.
                        this.Close();
                    }
                    else if (requestRes_tmp == RemoteTerminal.ResultErrorPathSizeOver255)
                    {
                        //Path長すぎ
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.GetSDWFileInfoListRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ダイアログ終了
                        string path_tmp = remoteFolderPath;
                        // The message uses remoteFolderPath with "/mnt" removed, for example
                        // "/mnt/sdcard/up" shown as "/sdcard/up".
                        if (path_tmp.StartsWith("/mnt/"))
                        {
                            path_tmp = path_tmp.Substring(4);
                        }
                        ShowMessage(MessageType.Warning_PathTooLongFailed, path_tmp + " ");
                        // Ends the session with No.
                        this.Close();
                    }

                    // アップロード処理_件数カウント用件数に加算
                    getSDWFileInfoListRequestNum.Enqueue(new Object());
                    // The token for this listing is added after the request is sent. The
                    // completion runs through Invoke, so it is handled only after this handler
                    // returns.
                    break;

                // Unreachable for kinds the constructors accept. Only logged.
                default:
                    LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.DataTransferDialog_Shown() failed");
                    break;
            }

            LogOut.FUNC_OUT("DataTransferDialog.DataTransferDialog_Shown()");
        }


        /// <summary>
        /// ダイアログクローズ時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        //! ダイアログクローズ処理
        protected virtual void DataTransferDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Keeps the auto-close choice for the next dialog.
            LogOut.FUNC_IN("DataTransferDialog.DataTransferDialog_FormClosing()");

            // The value is only assigned here. This method does not call Save.
            EasyDataTransfer.Properties.Settings.Default.DataTransferDialogCloseFlag = this.cbAfterClose.Checked;

            LogOut.FUNC_OUT("DataTransferDialog.DataTransferDialog_FormClosing()");
        }


        /// <summary>
        /// PC→SDファイル・フォルダ転送処理メソッド
        /// </summary>
        //! SaveSDファイル・フォルダ転送処理メソッド
        private void SaveSDRequest()
        {
            // Sends the next upload step. It runs on a thread started by StartSaveSDRequest but
            // immediately re-invokes itself, so the body runs on the UI thread. Queues are served
            // in a fixed order: folder creations, then overwrite files (each confirmed by the
            // user), then new files one per request. Each run sends at most one request or
            // finishes the session.
            LogOut.FUNC_IN("DataTransferDialog.SaveSDRequest()");

            // The starting thread blocks in Invoke until the UI-thread run returns.
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                this.Invoke(new InvokeSaveSDRequest(this.SaveSDRequest));
                LogOut.FUNC_OUT("DataTransferDialog.SaveSDRequest()");
                // The worker thread ends here.
                return;
            }

            // The synchronized wrappers act on the same queue objects that the callbacks fill.
            Queue tmp_saveSDFolderRequestArg = Queue.Synchronized(this.saveSDFolderRequestArg);
            Queue tmp_overwriteSDFileRequestArg = Queue.Synchronized(this.overwriteSDFileRequestArg);
            Queue tmp_saveSDFileRequestArg = Queue.Synchronized(this.saveSDFileRequestArg);

                // Folders come first, so a folder exists on SD before the files queued into it are
                // sent.
                if (tmp_saveSDFolderRequestArg.Count > 0)
                {
                    // アップロードフォルダ情報保持キューが0件でないならば、アップロード処理を行う

                    List<WFileInfo> tmp_localFileInfoList = new List<WFileInfo>();

                    // The folder and then its parent path are dequeued. The folder is sent as a
                    // one-item list, and its completion queues its children.
                    tmp_localFileInfoList.Add((WFileInfo)tmp_saveSDFolderRequestArg.Dequeue());

                    // PC→SDのファイル転送処理要求を行う
                    int requestRes_tmp = rt.SaveSDFileRequest(tmp_localFileInfoList, (string)tmp_saveSDFolderRequestArg.Dequeue(), new RemoteTerminal.SaveSDFileRequestComplete_CB(SaveSDFileRequestComplete));

                    // ファイル転送処理要求の戻り値がアウトオブリソース
                    if (requestRes_tmp == RemoteTerminal.ResultError)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ファイル転送取消しリクエスト送信
                        rt.SaveSDFileCancelRequest();

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // The session ends with No after the cancel is sent.
                        this.Close();

                    }
                    // ファイル転送処理要求の戻り値がパスが長過ぎる
                    else if (requestRes_tmp == RemoteTerminal.ResultErrorPathSizeOver255)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ファイル転送取消しリクエスト送信
                        rt.SaveSDFileCancelRequest();

                        // ダイアログ終了
                        string path_info = "";
                        // The list holds only the one folder, so the single-path branch is the one
                        // taken.
                        if (tmp_localFileInfoList.Count <= 1)
                        {
                            // "/mnt" is removed from the shown path.
                            if (tmp_localFileInfoList[0].Path.StartsWith("/mnt/"))
                            {
                                path_info = tmp_localFileInfoList[0].Path.Substring(4) + " ";
                            }
                            else
                            {
                                path_info = tmp_localFileInfoList[0].Path + " ";
                            }
                        }
                        else
                        {
                            path_info = "\n";
                            foreach (WFileInfo nFileInfo in tmp_localFileInfoList)
                            {
                                if (nFileInfo.Path.StartsWith("/mnt/"))
                                {
                                    path_info = path_info + nFileInfo.Path.Substring(4) + "\n";
                                }
                                else
                                {
                                    path_info = path_info + nFileInfo.Path + "\n";
                                }
                            }
                        }
                        // The path or paths are shown before closing with No.
                        ShowMessage(MessageType.Warning_PathTooLongFailed, path_info);
                        this.Close();

                    }
                }
                else if (tmp_overwriteSDFileRequestArg.Count > 0)
                {
                    // 上書きファイル情報保持キューが0件でなく、アップロードフォルダ用キューが0件ならば、アップロード処理を行う

                    // ダイアログ表示
                    WFileInfo nterminalFileInfo_tmp = (WFileInfo)tmp_overwriteSDFileRequestArg.Dequeue();
                    // Entries come out in the order they were enqueued: the SD file, then the
                    // local file, then the SD folder.
                    WFileInfo nlocalFileInfo_tmp = (WFileInfo)tmp_overwriteSDFileRequestArg.Dequeue();
                    // The folder stays typed as object and is passed on in the delete request's
                    // context.
                    Object sdPath_tmp = tmp_overwriteSDFileRequestArg.Dequeue();
                    // The question names the SD file that would be replaced, with "/mnt" removed.
                    string nlocalFileInfoPath_tmp = nterminalFileInfo_tmp.Path;
                    if (nlocalFileInfoPath_tmp.StartsWith("/mnt/"))
                    {
                        nlocalFileInfoPath_tmp = nlocalFileInfoPath_tmp.Substring(4);
                    }
                    // Yes deletes the SD file first. DeleteFileRequestComplete then uploads the
                    // local file, so this run sends only the delete.
                    if (ShowMessage(MessageType.Warning_FileNameOverlapOccured, nlocalFileInfoPath_tmp) == DialogResult.Yes)
                    {
                        // 削除要求対象がread onlyかどうかはわからないが、削除要求する
                        if (rt.DeleteFileRequest(nterminalFileInfo_tmp, new RemoteTerminal.DeleteFileRequestComplete_CB(DeleteFileRequestComplete), new Object[] { nlocalFileInfo_tmp, sdPath_tmp }) == false)
                        {
                            // 削除要求に失敗した場合は、停止する

                            // 失敗ログ
                            LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.DeleteFileRequest() failed");

                            // ファイル転送戻り値保持
                            this.DialogResult = DialogResult.No;

                            // ファイル転送取消しリクエスト送信
                            rt.SaveSDFileCancelRequest();

                            // ダイアログ終了
                            ShowMessage(MessageType.Warning_DataTransferFailed);
                            // A refused delete request ends the session with No.
                            this.Close();
                        }
                    }
                    else
                    {
                        // 件数カウント
                        lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                        // 次に処理するファイルが存在しなければ終了
                        if (saveSDFolderRequestArg.Count == 0 && overwriteSDFileRequestArg.Count == 0 && saveSDFileRequestArg.Count == 0)
                        {
                            // それ以上処理するファイルがない状態
                            LogOut.WriteLine(LogOut.LogType_Information, "No Upload Files");

                            // アップロード進捗状況バー更新
                            progressBar.Value = 100;

                            // ボタン活動状態制御
                            btAbort.Enabled = false;
                            // This branch runs when the declined file was the last queued work,
                            // and the declined file has already been counted as cancelled. The bar
                            // is set straight to 100 instead of being computed.
                            btClose.Enabled = true;

                            // 転送済ファイル一覧ボタン活動状態制御
                            btDetail.Enabled = true;

                            // タイトルバー更新
                            this.Text = Resources.DataTransferComplete_Text;

                            // ファイル転送実行終了後、この画面を閉じる
                            if (cbAfterClose.Checked == true)
                            {
                                // 正常終了と擬する
                                this.DialogResult = DialogResult.OK;

                                // ダイアログ終了
                                this.Close();
                            }
                        }
                        else
                        {
                            // それ以上処理すファイルがある状態

                            // アップロード処理へ
                            StartSaveSDRequest();
                        }
                    }
                }
                else if (tmp_saveSDFileRequestArg.Count > 0)
                {
                    // 上書きなしファイル情報保持キューが0件でないならば、アップロード処理を行う

                    // ダイアログ表示
                    List<WFileInfo> tmp_localFileInfoList = (List<WFileInfo>)tmp_saveSDFileRequestArg.Dequeue();       // 処理対象フォルダのファイル情報が格納
                    // The batch list and its SD folder are taken out as a pair.
                    string sdPath_tmp = (string)tmp_saveSDFileRequestArg.Dequeue();                                     // 処理対象ファイルの転送先フォルダパス

                    // Only the first file of the batch is sent in this run.
                    List<WFileInfo> tmp_localFileInfoList_1file = new List<WFileInfo>();

                    foreach (WFileInfo nlocalFileInfo_tmp in tmp_localFileInfoList)
                    {
                        tmp_localFileInfoList_1file.Add(nlocalFileInfo_tmp);
                        // The file is removed from the batch list itself, which may be a hashtable
                        // value or a category list. The loop breaks at once, so the enumerator is
                        // not advanced after the change.
                        tmp_localFileInfoList.Remove(nlocalFileInfo_tmp);
                        // Exactly one file is moved, or none if the batch was empty.
                        break;
                    }

                    // 処理対象フォルダが空以外であれば、再度、処理対象フォルダのキューに格納
                    if (tmp_localFileInfoList.Count > 0)
                    {
                        // The rest of the batch goes back to the end of the queue, behind any
                        // other batches.
                        tmp_saveSDFileRequestArg.Enqueue(tmp_localFileInfoList);    // 処理対象フォルダのファイル情報が格納
                        // The folder follows its list again, keeping the pairs intact.
                        tmp_saveSDFileRequestArg.Enqueue(sdPath_tmp);               // 処理対象ファイルの転送先フォルダパス
                    }

                    // PC→SDのファイル転送処理要求を行う
                    int requestRes_tmp = rt.SaveSDFileRequest(tmp_localFileInfoList_1file, sdPath_tmp, new RemoteTerminal.SaveSDFileRequestComplete_CB(SaveSDFileRequestComplete));

                    // ファイル転送処理要求の戻り値がアウトオブリソース
                    if (requestRes_tmp == RemoteTerminal.ResultError)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ファイル転送取消しリクエスト送信
                        rt.SaveSDFileCancelRequest();

                        // ダイアログ終了
                        ShowMessage(MessageType.Warning_DataTransferFailed);
                        // A refused upload request ends the session with No.
                        this.Close();

                    }
                    // ファイル転送処理要求の戻り値がパスが長過ぎる
                    else if (requestRes_tmp == RemoteTerminal.ResultErrorPathSizeOver255)
                    {
                        // 失敗ログ
                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.SaveSDFileRequest() failed");

                        // ファイル転送戻り値保持
                        this.DialogResult = DialogResult.No;

                        // ファイル転送取消しリクエスト送信
                        rt.SaveSDFileCancelRequest();

                        // ダイアログ終了
                        string path_info = "";
                        // The one-file list holds one entry unless the dequeued batch was empty.
                        if (tmp_localFileInfoList_1file.Count == 1)
                        {
                            if (tmp_localFileInfoList_1file[0].Path.StartsWith("/mnt/"))
                            {
                                path_info = tmp_localFileInfoList_1file[0].Path.Substring(4) + " ";
                            }
                            else
                            {
                                path_info = tmp_localFileInfoList_1file[0].Path + " ";
                            }
                        }
                        else
                        {
                            path_info = "\n";
                            foreach (WFileInfo nFileInfo in tmp_localFileInfoList_1file)
                            {
                                if (nFileInfo.Path.StartsWith("/mnt/"))
                                {
                                    path_info = path_info + nFileInfo.Path.Substring(4) + "\n";
                                }
                                else
                                {
                                    path_info = path_info + nFileInfo.Path + "\n";
                                }
                            }
                        }
                        ShowMessage(MessageType.Warning_PathTooLongFailed, path_info);
                        // Ends with No after showing the path.
                        this.Close();

                    }
                }
                else
                {
                    // 転送対象がない場合

                    // アップロード進捗状況バー更新
                    progressBar.Value = 100;

                    // ボタン活動状態制御
                    btAbort.Enabled = false;
                    // All queues were empty when this run started, so the upload ends on the
                    // finished state.
                    btClose.Enabled = true;

                    // 転送済ファイル一覧ボタン活動状態制御
                    btDetail.Enabled = true;

                    // タイトルバー更新
                    this.Text = Resources.DataTransferComplete_Text;

                    // ファイル転送実行終了後、この画面を閉じる
                    if (cbAfterClose.Checked == true)
                    {
                        // 正常終了と擬する
                        this.DialogResult = DialogResult.OK;

                        // ダイアログ終了
                        this.Close();
                    }
                }

            // At most one request has been sent in this run.
            LogOut.FUNC_OUT("DataTransferDialog.SaveSDRequest()");
        }


        //! SaveSDファイル・フォルダ転送処理要求
        private void StartSaveSDRequest()
        {
            // A new thread for each step lets the calling callback return first. The thread's
            // Invoke is processed on the UI thread only after that callback's work is done.
            LogOut.FUNC_IN("DataTransferDialog.StartSaveSDRequest()");

            // PC→SDファイル・フォルダ転送処理要求
            Thread tmpthread = new Thread(new ThreadStart(this.SaveSDRequest));
            // The thread object is not kept. It ends after its Invoke returns.
            tmpthread.Start();

            LogOut.FUNC_OUT("DataTransferDialog.StartSaveSDRequest()");
        }


        //! SDカードファイル転送処理メソッド
        protected virtual void LoadSDRequest()
        {
            // Sends the next download request on the UI thread, using the same thread-then-Invoke
            // pattern as SaveSDRequest. It takes batches from loadSDFileRequestArg and handles
            // namesakes by asking the user. A file is skipped when the user declines or when the
            // local file is read-only, and such skips count as cancelled.
            LogOut.FUNC_IN("DataTransferDialog.LoadSDRequest()");

            // The starting thread waits in Invoke until this run has finished.
            if (this.InvokeRequired)
            {
                // UIスレッド上に委譲して処理を行わせる
                this.Invoke(new InvokeLoadSDRequest(this.LoadSDRequest));
                LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                return;
            }

            Queue tmp_loadSDFileRequestArg = Queue.Synchronized(loadSDFileRequestArg);
            // An empty queue means every batch has been served, so the finished state is shown.
            if (tmp_loadSDFileRequestArg.Count == 0)
            {
                // 転送対象がない場合

                // ダウンロード進捗状況バー更新
                progressBar.Value = 100;

                // ボタン活動状態制御
                btAbort.Enabled = false;
                btClose.Enabled = true;

                // btDetail is enabled here, although Load shows it only for uploads.
                btDetail.Enabled = true;

                // タイトルバー更新
                this.Text = Resources.DataTransferComplete_Text;

                // ファイル転送実行終了後、この画面を閉じる
                if (cbAfterClose.Checked == true)
                {
                    // 正常終了と擬する
                    this.DialogResult = DialogResult.OK;

                    // ダイアログ終了
                    this.Close();
                }

                LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                return;
            }

            // Collects the files skipped in this pass, so they are dropped from the batch before
            // it is queued again.
            ArrayList tmp_fileList = new ArrayList();
            // The loop does not drain the queue. It sends at most one file request and then ends,
            // and later files run when that request's completion calls StartLoadSDRequest again.
            while (tmp_loadSDFileRequestArg.Count > 0)
            {
                // イベントハンドラ呼出よりファイル情報が保持されている場合はダウンロード処理を行う

                // ダウンロードファイル情報保持キューから、キューを取り出し（先頭の取り出し）
                List<WFileInfo> tmp_remoteFileInfoList = (List<WFileInfo>)tmp_loadSDFileRequestArg.Dequeue();
                // Each batch is followed by its local folder.
                string tmp_localFolderPath = (string)tmp_loadSDFileRequestArg.Dequeue();
                // An empty batch is dropped here and the loop moves to the next one.
                if (tmp_remoteFileInfoList.Count > 0)
                {
                    // 取り出したキューの要素数が0でないならば、ダウンロード処理を行う
                    // ※DataTransferDialog_Shown()においてフォルダ構成を整形しているので、ここでは、フォルダの格納は無い。

                    // SD→PCの1ファイルの転送要求に必要なWFileInfoのListを構成
                    List<WFileInfo> tmp_requestFileList = new List<WFileInfo>();

                    // Each file either gets a request sent, and the loop breaks, or is skipped and
                    // counted, and the loop continues with the next file.
                    foreach (WFileInfo nremoteFileInfo in tmp_remoteFileInfoList)
                    {
                        // 転送対象リスト格納用のstructを初期化
                        DownloadFileInfo downFile = new DownloadFileInfo();

                        // ダウンロード対象はPCに存在するかチェック
                        string tmpPath = tmp_localFolderPath + "\\" + Utilities.GetNamePart(nremoteFileInfo.Path, '/');
                        // The local target is the batch folder joined with Utilities.GetNamePart
                        // of the remote path. An existing file there leads to the overwrite
                        // question.
                        if (File.Exists(tmpPath) == true)
                        {
                            // The question shows that name part, not the full SD path.
                            string remoteFilePath = Utilities.GetNamePart(nremoteFileInfo.Path, '/');

                            // ユーザー確認ダイアログ
                            DialogResult userRes = ShowMessage(MessageType.Warning_FileNameOverlapOccured, remoteFilePath);
                            // Yes with a read-only local file: the file is counted as cancelled
                            // and not downloaded. Yes with a writable file: it is downloaded to
                            // the temporary folder and swapped into place later.
                            if (userRes == DialogResult.Yes)
                            {
                                // 上書きフラグを立てる
                                if ((File.GetAttributes(tmpPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    // 件数カウント
                                    lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                                    // ダウンロード進捗状況バー更新
                                    progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum) * 100);

                                    //  ダウンロード対象ファイルの中で残り転送ファイル数チェック
                                    if ((downloadRequestNum - (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) == 0)
                                    {
                                        // ダウンロード完了
                                        // 単一ファイル転送失敗ログ
                                        LogOut.WriteLine(LogOut.LogType_Information, "Warning_SingleFileTransferFailed");

                                        // ファイル転送戻り値保持
                                        this.DialogResult = DialogResult.No;

                                        // ダイアログ終了
                                        ShowMessage(MessageType.Warning_SingleDataTransferFailedByReadOnly, tmpPath);
                                        // This skip was the last remaining file, so the session
                                        // ends with No.
                                        this.Close();
                                        LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                                        // Returns before any request is sent.
                                        return;
                                    }
                                    else
                                    {
                                        // 複数ファイル転送失敗ログ
                                        LogOut.WriteLine(LogOut.LogType_Information, "Warning_PluralFileTransferFailed");

                                        // 確認ダイアログ表示
                                        if (ShowMessage(MessageType.Warning_MultiDataTransferFailedByReadOnly, Path.GetFileName(tmpPath)) == DialogResult.No)
                                        {
                                            // ファイル転送キャンセルログ
                                            LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");

                                            // ファイル転送戻り値保持
                                            this.DialogResult = DialogResult.No;

                                            // The download cancel is sent and the dialog closes,
                                            // here with DialogResult No.
                                            rt.LoadSDFileCancelRequest();

                                            // 通知ダイアログ表示
                                            ShowMessage(MessageType.Warning_DataFileTransferCancel);

                                            // ダイアログ終了
                                            this.Close();
                                            LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                                            return;
                                        }
                                        else
                                        {
                                            // ファイル転送継続ログ
                                            LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");
                                            // The skipped file is dropped from the batch after the
                                            // loop, and the next file is checked.
                                            tmp_fileList.Add(nremoteFileInfo);


                                            // No request was sent for this file.
                                            continue;
                                        }
                                    }
                                }
                                else
                                {
                                    // キャッシュ退避ディレクトリ存在チェック
                                    if (!Directory.Exists(lt.DownloadTmpPath))
                                    {
                                        // キャッシュ退避ディレクトリ作成
                                        try
                                        {
                                            // The temporary folder is created when it is missing.
                                            // Failing to create it ends the session.
                                            Directory.CreateDirectory(lt.DownloadTmpPath);
                                        }
                                        catch (Exception ex)
                                        {
                                            // 失敗ログ
                                            LogOut.WriteLine(LogOut.LogType_Error, "DataTransferDialog.LoadSDRequest() failed : " + ex.Message);

                                            // ファイル転送戻り値保持
                                            this.DialogResult = DialogResult.No;

                                            // ダイアログ終了
                                            ShowMessage(MessageType.Warning_DataTransferFailed);
                                            this.Close();
                                            LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                                            return;
                                        }
                                    }

                                    // ダウンロード対象ファイル一時退避先保持
                                    downFile.overlapped = true;
                                    // The record keeps the local target and the remote file.
                                    // LoadSDFileRequestComplete finds it by remote path and swaps
                                    // the downloaded copy into place.
                                    downFile.localPath = tmpPath;
                                    // The record is added to downloadFileList only after the
                                    // request is accepted. The completion arrives through Invoke,
                                    // so it is handled after this run returns and finds the
                                    // record.
                                    downFile.remoteFile = nremoteFileInfo;

                                    // SD→PCの1ファイルの転送要求に必要なWFileInfoのListを構成
                                    tmp_requestFileList.Add(nremoteFileInfo);

                                    // ファイル転送実行
                                    if (rt.LoadSDFileRequest(tmp_requestFileList,
                                                                lt.DownloadTmpPath,
                                                                new RemoteTerminal.LoadSDFileRequestComplete_CB(this.LoadSDFileRequestComplete))
                                                                == false)
                                    {
                                        // ファイル転送実行に失敗したら終了
                                        // 失敗ログ
                                        LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.LoadSDFileRequest() failed");

                                        // ファイル転送戻り値保持
                                        this.DialogResult = DialogResult.No;

                                        // A refused request ends the session with No after the
                                        // cancel is sent.
                                        rt.LoadSDFileCancelRequest();

                                        // ダイアログ終了
                                        ShowMessage(MessageType.Warning_DataTransferFailed);
                                        this.Close();
                                        LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                                        // No record is added for a refused request.
                                        return;
                                    }

                                    // ダウンロード対象ファイル一時退避先情報一覧格納
                                    if (downFile.overlapped == true)
                                    {
                                        // ダウンロード対象ファイルリストを保持    
                                        downloadFileList.Add(downFile);
                                    }

                                    // 処理対象ファイルリストから除去
                                    tmp_remoteFileInfoList.Remove(nremoteFileInfo);
                                    // The sent file is removed from the batch, and the loop stops
                                    // after this one request.
                                    break;
                                }
                            }
                            else
                            {
                                // 件数カウント
                                lbFileCancelNum.Text = Convert.ToString(Convert.ToInt32(lbFileCancelNum.Text) + 1);

                                // ダウンロード進捗状況バー更新
                                progressBar.Value = (int)(((Convert.ToDouble(lbFileCompleteNum.Text) + Convert.ToDouble(lbFileCancelNum.Text)) / downloadRequestNum) * 100);

                                // ダウンロードリストに載せず次のファイルを転送する
                                tmp_fileList.Add(nremoteFileInfo);

                                // ダウンロード対象ファイルの中で残り転送ファイル数チェック
                                if ((downloadRequestNum - (Convert.ToInt32(lbFileCompleteNum.Text) + Convert.ToInt32(lbFileCancelNum.Text))) == 0)
                                {
                                    // ボタン活動状態制御
                                    btAbort.Enabled = false;
                                    // The user declined the overwrite, so the file counts as
                                    // cancelled. If that was the last file, only the buttons
                                    // change: the title stays and auto-close is not applied here.
                                    btClose.Enabled = true;

                                    btDetail.Enabled = true;

                                    // Stops checking this batch because no file is left to
                                    // download.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // 上書きフラグを立てない
                            tmp_requestFileList.Add(nremoteFileInfo);

                            // ファイル転送実行
                            tmp_remoteFileInfoList.Remove(nremoteFileInfo);
                            // Without a namesake, the file downloads straight into the batch
                            // folder. It has no record in downloadFileList, so its completion
                            // skips the swap.
                            if (rt.LoadSDFileRequest(tmp_requestFileList,
                                                        tmp_localFolderPath,
                                                        new RemoteTerminal.LoadSDFileRequestComplete_CB(this.LoadSDFileRequestComplete))
                                                        == false)
                            {
                                // ファイル転送実行に失敗したら終了
                                // 失敗ログ
                                LogOut.WriteLine(LogOut.LogType_Error, "RemoteTerminal.LoadSDFileRequest() failed");

                                // ファイル転送戻り値保持
                                this.DialogResult = DialogResult.No;

                                rt.LoadSDFileCancelRequest();

                                // ダイアログ終了
                                ShowMessage(MessageType.Warning_DataTransferFailed);
                                this.Close();
                                LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
                                return;
                            }

                            // One request is in flight, so the loop over the batch stops.
                            break;


                        }
                    }

                    // Files skipped in this pass are removed, so they are not asked about again.
                    if (tmp_fileList.Count > 0)
                    {
                        foreach (WFileInfo nfileInfo in tmp_fileList)
                        {
                            // A file sent or removed earlier is no longer in the batch.
                            if (tmp_remoteFileInfoList.Contains(nfileInfo))
                            {
                                tmp_remoteFileInfoList.Remove(nfileInfo);
                            }
                        }
                    }
                    // The rest of the batch goes to the back of the queue with its folder.
                    if (tmp_remoteFileInfoList.Count > 0)
                    {
                        // 転送対象リストにファイルが残っていたら、終了
                        // 次処理の情報を格納
                        tmp_loadSDFileRequestArg.Enqueue(tmp_remoteFileInfoList);
                        tmp_loadSDFileRequestArg.Enqueue(tmp_localFolderPath);
                    }

                    // A batch whose files were all declined sent no request, so no completion
                    // would continue the transfer: the loop goes on to the next batch.
                    if (tmp_requestFileList.Count > 0)
                    {
                        // A batch that sent a request ends this run. The request's completion
                        // calls StartLoadSDRequest for the next file.
                        break;
                    }
                }
            }

            // The run ends with at most one request in flight.
            LogOut.FUNC_OUT("DataTransferDialog.LoadSDRequest()");
        }


        //! SDカードファイル転送処理要求
        protected virtual void StartLoadSDRequest()
        {
            // Virtual like LoadSDRequest. It starts a short-lived thread so the calling callback
            // finishes before the next request goes out.
            LogOut.FUNC_IN("DataTransferDialog.StartLoadSDRequest()");

            // SDカードファイル転送処理要求
            Thread tmpthread = new Thread(new ThreadStart(this.LoadSDRequest));
            // The thread is not kept. It ends after its Invoke returns.
            tmpthread.Start();

            LogOut.FUNC_OUT("DataTransferDialog.StartLoadSDRequest()");
        }


        /// <summary>
        /// 転送中止事象発生処理
        /// </summary>
        /// <returns>転送中止確認完了フラグ(true=転送中止／false=転送継続)</returns>
        //! 転送中止事象発生処理
        protected virtual bool AbortProcess()
        {
            // Called at the start of each completion callback, and by btAbort_Click when the wait
            // timer exists. It asks only when abortFlg is set. On Yes it sets Cancel, sends the
            // cancel that matches the kind, shows a notice, closes the dialog and returns true.
            LogOut.FUNC_IN("DataTransferDialog.AbortProcess()");

            // False means the caller goes on with its normal handling.
            bool abortCompFlag = false;

            // Without a pending abort there is no question and the method returns false.
            if (this.abortFlg == true)
            {
                // The question is shown from the UI thread, because the callers have already
                // re-invoked onto it.
                if (ShowMessage(MessageType.Info_AbortConfirm) == DialogResult.Yes)
                {
                    // 正常ログ
                    LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.Yes");

                    // ファイル転送戻り値保持
                    this.DialogResult = DialogResult.Cancel;

                    // ファイル転送取消しリクエスト送信
                    switch (dataTransferKind)
                    {
                        // Each kind has its own cancel request on the shared remote terminal.
                        case DataTransferKind.backup:
                            // バックアップキャンセル
                            rt.GetvObjectCancelRequest();
                            break;
                        case DataTransferKind.restore:
                            // リストアキャンセル
                            rt.SetvObjectCancelRequest();
                            break;
                        case DataTransferKind.downloadSD:
                            // SDカードからパソコンへのファイル転送キャンセル
                            rt.LoadSDFileCancelRequest();
                            break;
                        case DataTransferKind.uploadSD:
                            // パソコンからSDカードへのファイル転送キャンセル
                            rt.SaveSDFileCancelRequest();
                            break;
                    }

                    // 通知ダイアログ表示
                    ShowMessage(MessageType.Warning_DataFileTransferCancel);

                    // ダイアログ終了
                    this.Close();

                    // True tells the caller to drop its result and return.
                    abortCompFlag = true;
                }
                else
                {
                    LogOut.WriteLine(LogOut.LogType_Information, "DialogResult.No");
                }

                // 強制取消フラグ戻し
                this.abortFlg = false;
                // Whatever the answer, the abort flag is cleared and the button enabled again, so
                // a later press asks once more.
                this.btAbort.Enabled = true;
            }

            LogOut.FUNC_OUT("DataTransferDialog.AbortProcess()");

            // Callers return at once when this is true.
            return abortCompFlag;
        }


        /// <summary>
        /// 中止確認後の待ち時間が過ぎたときの処理（派生クラスで中止する）
        /// </summary>
        protected virtual void abortWaitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The base handler only stops the timer. Derived classes override it to end the
            // transfer.
            LogOut.FUNC_IN("DataTransferDialog.abortWaitTimer_Elapsed()");
            // With AutoReset false the timer has already stopped, so this Stop also leaves it
            // stopped.
            this.abortWaitTimer.Stop();
            LogOut.FUNC_OUT("DataTransferDialog.abortWaitTimer_Elapsed()");
        }


        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. Controls added to the form are
            // disposed by the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Always called, so base-class resources are released for both values of disposing.
            base.Dispose(disposing);
        }


        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        protected void InitializeComponent()
        {
            this.lbFileComplete = new System.Windows.Forms.Label();
            this.lbFileCompleteNum = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.btClose = new System.Windows.Forms.Button();
            this.btAbort = new System.Windows.Forms.Button();
            this.lbFileCancel = new System.Windows.Forms.Label();
            this.cbAfterClose = new System.Windows.Forms.CheckBox();
            this.lbFileCancelNum = new System.Windows.Forms.Label();
            this.btDetail = new System.Windows.Forms.Button();
            this.lvUploadComp = new System.Windows.Forms.ListView();
            this.転送済みファイル一覧 = new System.Windows.Forms.ColumnHeader();
            this.lbListTitle = new System.Windows.Forms.Label();
            this.lbFileTarget = new System.Windows.Forms.Label();
            this.lbFileTargetNum = new System.Windows.Forms.Label();
            this.lvTransferFail = new System.Windows.Forms.ListView();
            this.lbListFailerTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbFileComplete
            // 
            this.lbFileComplete.AutoSize = true;
            this.lbFileComplete.Location = new System.Drawing.Point(83, 31);
            this.lbFileComplete.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileComplete.Name = "lbFileComplete";
            this.lbFileComplete.Size = new System.Drawing.Size(104, 12);
            this.lbFileComplete.TabIndex = 0;
            this.lbFileComplete.Text = "転送済みファイル数：";
            // 
            // lbFileCompleteNum
            // 
            this.lbFileCompleteNum.AutoSize = true;
            this.lbFileCompleteNum.Location = new System.Drawing.Point(191, 31);
            this.lbFileCompleteNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileCompleteNum.Name = "lbFileCompleteNum";
            this.lbFileCompleteNum.Size = new System.Drawing.Size(11, 12);
            this.lbFileCompleteNum.TabIndex = 1;
            this.lbFileCompleteNum.Text = "0";
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(11, 73);
            this.progressBar.Margin = new System.Windows.Forms.Padding(2);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(284, 18);
            this.progressBar.TabIndex = 2;
            // 
            // btClose
            // 
            this.btClose.Enabled = false;
            this.btClose.Location = new System.Drawing.Point(238, 127);
            this.btClose.Margin = new System.Windows.Forms.Padding(2);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(57, 25);
            this.btClose.TabIndex = 3;
            this.btClose.Text = "閉じる";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btAbort
            // 
            this.btAbort.Location = new System.Drawing.Point(177, 127);
            this.btAbort.Margin = new System.Windows.Forms.Padding(2);
            this.btAbort.Name = "btAbort";
            this.btAbort.Size = new System.Drawing.Size(57, 25);
            this.btAbort.TabIndex = 3;
            this.btAbort.Text = "中断";
            this.btAbort.UseVisualStyleBackColor = true;
            this.btAbort.Click += new System.EventHandler(this.btAbort_Click);
            // 
            // lbFileCancel
            // 
            this.lbFileCancel.AutoSize = true;
            this.lbFileCancel.Location = new System.Drawing.Point(83, 51);
            this.lbFileCancel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileCancel.Name = "lbFileCancel";
            this.lbFileCancel.Size = new System.Drawing.Size(105, 12);
            this.lbFileCancel.TabIndex = 0;
            this.lbFileCancel.Text = "転送中止ファイル数：";
            // 
            // cbAfterClose
            // 
            this.cbAfterClose.AutoSize = true;
            this.cbAfterClose.Location = new System.Drawing.Point(13, 100);
            this.cbAfterClose.Margin = new System.Windows.Forms.Padding(2);
            this.cbAfterClose.Name = "cbAfterClose";
            this.cbAfterClose.Size = new System.Drawing.Size(207, 16);
            this.cbAfterClose.TabIndex = 4;
            this.cbAfterClose.Text = "ファイル転送終了後、この画面を閉じる";
            this.cbAfterClose.UseVisualStyleBackColor = true;
            // 
            // lbFileCancelNum
            // 
            this.lbFileCancelNum.AutoSize = true;
            this.lbFileCancelNum.Location = new System.Drawing.Point(191, 51);
            this.lbFileCancelNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileCancelNum.Name = "lbFileCancelNum";
            this.lbFileCancelNum.Size = new System.Drawing.Size(11, 12);
            this.lbFileCancelNum.TabIndex = 5;
            this.lbFileCancelNum.Text = "0";
            // 
            // btDetail
            // 
            this.btDetail.Location = new System.Drawing.Point(116, 127);
            this.btDetail.Margin = new System.Windows.Forms.Padding(2);
            this.btDetail.Name = "btDetail";
            this.btDetail.Size = new System.Drawing.Size(57, 25);
            this.btDetail.TabIndex = 3;
            this.btDetail.Text = "詳細";
            this.btDetail.UseVisualStyleBackColor = true;
            this.btDetail.Click += new System.EventHandler(this.btDetail_Click);
            // 
            // lvUploadComp
            // 
            this.lvUploadComp.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.転送済みファイル一覧});
            this.lvUploadComp.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvUploadComp.Location = new System.Drawing.Point(11, 181);
            this.lvUploadComp.MultiSelect = false;
            this.lvUploadComp.Name = "lvUploadComp";
            this.lvUploadComp.Size = new System.Drawing.Size(283, 176);
            this.lvUploadComp.TabIndex = 6;
            this.lvUploadComp.UseCompatibleStateImageBehavior = false;
            this.lvUploadComp.View = System.Windows.Forms.View.Details;
            // 
            // lbListTitle
            // 
            this.lbListTitle.AutoSize = true;
            this.lbListTitle.Location = new System.Drawing.Point(11, 166);
            this.lbListTitle.Name = "lbListTitle";
            this.lbListTitle.Size = new System.Drawing.Size(99, 12);
            this.lbListTitle.TabIndex = 7;
            this.lbListTitle.Text = "転送済ファイル一覧";
            // 
            // lbFileTarget
            // 
            this.lbFileTarget.AutoSize = true;
            this.lbFileTarget.Location = new System.Drawing.Point(83, 12);
            this.lbFileTarget.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileTarget.Name = "lbFileTarget";
            this.lbFileTarget.Size = new System.Drawing.Size(105, 12);
            this.lbFileTarget.TabIndex = 8;
            this.lbFileTarget.Text = "転送対象ファイル数：";
            // 
            // lbFileTargetNum
            // 
            this.lbFileTargetNum.AutoSize = true;
            this.lbFileTargetNum.Location = new System.Drawing.Point(191, 12);
            this.lbFileTargetNum.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbFileTargetNum.Name = "lbFileTargetNum";
            this.lbFileTargetNum.Size = new System.Drawing.Size(11, 12);
            this.lbFileTargetNum.TabIndex = 9;
            this.lbFileTargetNum.Text = "0";
            // 
            // lvTransferFail (shown only by subclasses)
            // 
            this.lvTransferFail.Columns.Add("", 260);
            this.lvTransferFail.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvTransferFail.Location = new System.Drawing.Point(11, 377);
            this.lvTransferFail.Name = "lvTransferFail";
            this.lvTransferFail.Size = new System.Drawing.Size(283, 100);
            this.lvTransferFail.View = System.Windows.Forms.View.Details;
            this.lvTransferFail.Visible = false;
            // 
            // lbListFailerTitle
            // 
            this.lbListFailerTitle.AutoSize = true;
            this.lbListFailerTitle.Location = new System.Drawing.Point(11, 362);
            this.lbListFailerTitle.Name = "lbListFailerTitle";
            this.lbListFailerTitle.Text = "転送失敗ファイル一覧";
            this.lbListFailerTitle.Visible = false;
            // 
            // DataTransferDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(306, 371);
            this.ControlBox = false;
            this.Controls.Add(this.lbListFailerTitle);
            this.Controls.Add(this.lvTransferFail);
            this.Controls.Add(this.lbFileTargetNum);
            this.Controls.Add(this.lbFileTarget);
            this.Controls.Add(this.lbListTitle);
            this.Controls.Add(this.lvUploadComp);
            this.Controls.Add(this.lbFileCancelNum);
            this.Controls.Add(this.cbAfterClose);
            this.Controls.Add(this.btDetail);
            this.Controls.Add(this.btAbort);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.lbFileCompleteNum);
            this.Controls.Add(this.lbFileCancel);
            this.Controls.Add(this.lbFileComplete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataTransferDialog";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ファイル転送実行中";
            this.Load += new System.EventHandler(this.DataTransferDialog_Load);
            this.Shown += new System.EventHandler(this.DataTransferDialog_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DataTransferDialog_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
