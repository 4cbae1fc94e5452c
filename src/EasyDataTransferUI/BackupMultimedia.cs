/*
 * Asks the user to confirm copying gallery images and movies from the current terminal to its
 * backup folder, then runs the copy. Load decides, per file type, whether to copy all files, only
 * the files after the last recorded backup point, or none, and shows that choice. The copy itself
 * runs in omakaseCopy_Proc, started by Yes, by the Y key or, in auto mode, by a timer that stops
 * itself on its first tick after 1.5 seconds. That method fetches gallery lists through
 * WaitDialog, trims them to the backup point, creates dated target folders and hands everything to
 * DataTransferDialogForBackup. Registered callbacks hear copy start at Load, transfer start and
 * stop around the dialog, and copy stop plus any disconnect while the form closes. The auto
 * constructor forces DataTransferDialogCloseFlag on, and FormClosing puts the saved value back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EasyDataTransfer;
using EasyDataTransferUI;
using Properties = EasyDataTransfer.Properties;

namespace EasyDataTransferUI
{
    /// <summary>
    /// おまかせコピー開始確認Form
    /// </summary>
    public class BackupMultimedia : UIBaseForm
    {
        /// <summary>
        /// 静止画と動画での差分抽出状態判別用
        /// </summary>
        public enum BackupProc
        {
            /// <summary>
            /// おまかせコピー全データ抽出
            /// </summary>
            All,
            /// <summary>
            /// おまかせコピー差分データ抽出
            /// </summary>
            Diff,
            /// <summary>
            /// おまかせコピー対象無し
            /// </summary>
            None
        }

        /// <summary>
        /// Codes passed to the callback as plain ints: 400 for copy start/stop, 401 for transfer
        /// dialog start/stop and 402 for a disconnect; the object argument carries true or false
        /// for start and stop, and null for a disconnect.
        /// </summary>
        public enum InfoSTS
        {
            /// <summary>
            /// おまかせコピー開始/停止
            /// </summary>
            OmakaseCopyStartStop = 400,
            /// <summary>
            /// データ転送ダイアログ開始/停止
            /// </summary>
            TransferStartStop,
            /// <summary>
            /// ギャラリーDISCONNECT発生
            /// PC LINKTOOLバックアップ中のみ発生
            /// </summary>
            Disconnected
        }

        /// <summary>
        /// おまかせコピーコールバック定義
        /// </summary>
        /// <param name="info_sts">infomation status.</param>
        /// <param name="obj">object.</param>
        public delegate void OmakaseCopyCallbackDelegate(int info_sts, object obj);

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Label labelBackupAll;
        private System.Windows.Forms.Label labelAllDiff;
        private System.Windows.Forms.Label labelBackupItem;
        private System.Windows.Forms.Label labelImage;
        private System.Windows.Forms.Label labelMovie;
        private System.Windows.Forms.Label labelImageFile;
        private System.Windows.Forms.Label labelMovieFile;
        private System.Windows.Forms.Button buttonYES;
        private System.Windows.Forms.Button buttonNO;
        private System.Windows.Forms.Label omakaseCopyMessage;
        private System.Windows.Forms.PictureBox iconSettings;
        private System.Windows.Forms.PictureBox infoImage;
        private System.Windows.Forms.Label labelAllDiff2;
        private System.Timers.Timer waitTimer;

        /// <summary>
        /// Per-type copy mode; the All default only stands until Load runs, and omakaseCopy_Proc
        /// reads these values to decide which gallery lists to fetch and which to trim.
        /// </summary>
        private BackupProc imageBackup = BackupProc.All;
        private BackupProc movieBackup = BackupProc.All;

        /// <summary>
        /// Current terminal's settings, read once in the constructor; they supply the backup
        /// switches, the last backup points, the save folder, and the terminal name and ID used in
        /// folder paths.
        /// </summary>
        private SettingInfo si;
        private bool tmpDTDialogCloseFlag; // 設定のダイアログ抑制フラグ退避
        /// <summary>
        /// True only through the bool constructor; it makes Load and the folder naming ignore the
        /// "all" setting, and it suppresses the warning messages on failure.
        /// </summary>
        private bool isAutoCopy; // おまかせコピー起動方法フラグ
        /// <summary>
        /// データ転送DialogForBackupのインスタンス
        /// </summary>
        public DataTransferDialogForBackup dlog;

        /// <summary>
        /// おまかせコピーコールバック用デリゲード
        /// </summary>
        private OmakaseCopyCallbackDelegate omakaseCopy_CB;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 画面部品の初期化
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonNO = new System.Windows.Forms.Button();
            this.buttonYES = new System.Windows.Forms.Button();
            this.labelMovieFile = new System.Windows.Forms.Label();
            this.labelImageFile = new System.Windows.Forms.Label();
            this.labelMovie = new System.Windows.Forms.Label();
            this.labelImage = new System.Windows.Forms.Label();
            this.labelBackupItem = new System.Windows.Forms.Label();
            this.labelAllDiff = new System.Windows.Forms.Label();
            this.labelBackupAll = new System.Windows.Forms.Label();
            this.labelMessage = new System.Windows.Forms.Label();
            this.omakaseCopyMessage = new System.Windows.Forms.Label();
            this.iconSettings = new System.Windows.Forms.PictureBox();
            this.infoImage = new System.Windows.Forms.PictureBox();
            this.labelAllDiff2 = new System.Windows.Forms.Label();
            this.waitTimer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.iconSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonNO
            // 
            this.buttonNO.Location = new System.Drawing.Point(294, 180);
            this.buttonNO.Name = "buttonNO";
            this.buttonNO.Size = new System.Drawing.Size(75, 23);
            this.buttonNO.TabIndex = 9;
            this.buttonNO.Text = "いいえ(N)";
            this.buttonNO.UseVisualStyleBackColor = true;
            this.buttonNO.Click += new System.EventHandler(this.buttonNO_Click);
            this.buttonNO.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.button_KeyPress);
            // 
            // buttonYES
            // 
            this.buttonYES.Location = new System.Drawing.Point(198, 180);
            this.buttonYES.Name = "buttonYES";
            this.buttonYES.Size = new System.Drawing.Size(75, 23);
            this.buttonYES.TabIndex = 8;
            this.buttonYES.Text = "はい(Y)";
            this.buttonYES.UseVisualStyleBackColor = true;
            this.buttonYES.Click += new System.EventHandler(this.buttonYES_Click);
            this.buttonYES.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.button_KeyPress);
            // 
            // labelMovieFile
            // 
            this.labelMovieFile.AutoSize = true;
            this.labelMovieFile.Location = new System.Drawing.Point(121, 124);
            this.labelMovieFile.Name = "labelMovieFile";
            this.labelMovieFile.Size = new System.Drawing.Size(35, 12);
            this.labelMovieFile.TabIndex = 7;
            this.labelMovieFile.Text = "label8";
            // 
            // labelImageFile
            // 
            this.labelImageFile.AutoSize = true;
            this.labelImageFile.Location = new System.Drawing.Point(121, 140);
            this.labelImageFile.Name = "labelImageFile";
            this.labelImageFile.Size = new System.Drawing.Size(35, 12);
            this.labelImageFile.TabIndex = 6;
            this.labelImageFile.Text = "label7";
            // 
            // labelMovie
            // 
            this.labelMovie.AutoSize = true;
            this.labelMovie.Location = new System.Drawing.Point(68, 123);
            this.labelMovie.Name = "labelMovie";
            this.labelMovie.Size = new System.Drawing.Size(51, 12);
            this.labelMovie.TabIndex = 5;
            this.labelMovie.Text = "動画    ：";
            // 
            // labelImage
            // 
            this.labelImage.AutoSize = true;
            this.labelImage.Location = new System.Drawing.Point(68, 140);
            this.labelImage.Name = "labelImage";
            this.labelImage.Size = new System.Drawing.Size(51, 12);
            this.labelImage.TabIndex = 4;
            this.labelImage.Text = "静止画 ：";
            // 
            // labelBackupItem
            // 
            this.labelBackupItem.AutoSize = true;
            this.labelBackupItem.Location = new System.Drawing.Point(37, 105);
            this.labelBackupItem.Name = "labelBackupItem";
            this.labelBackupItem.Size = new System.Drawing.Size(63, 12);
            this.labelBackupItem.TabIndex = 3;
            this.labelBackupItem.Text = "対象ファイル";
            // 
            // labelAllDiff
            // 
            this.labelAllDiff.AutoSize = true;
            this.labelAllDiff.Location = new System.Drawing.Point(68, 67);
            this.labelAllDiff.Name = "labelAllDiff";
            this.labelAllDiff.Size = new System.Drawing.Size(45, 12);
            this.labelAllDiff.TabIndex = 2;
            this.labelAllDiff.Text = "全データ";
            // 
            // labelBackupAll
            // 
            this.labelBackupAll.AutoSize = true;
            this.labelBackupAll.Location = new System.Drawing.Point(37, 49);
            this.labelBackupAll.Name = "labelBackupAll";
            this.labelBackupAll.Size = new System.Drawing.Size(179, 12);
            this.labelBackupAll.TabIndex = 1;
            this.labelBackupAll.Text = "おまかせコピー(動画・静止画)の範囲";
            // 
            // labelMessage
            // 
            this.labelMessage.AutoSize = true;
            this.labelMessage.Location = new System.Drawing.Point(102, 20);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(176, 12);
            this.labelMessage.TabIndex = 0;
            this.labelMessage.Text = "次のおまかせコピーを開始しますか？";
            // 
            // omakaseCopyMessage
            // 
            this.omakaseCopyMessage.AutoSize = true;
            this.omakaseCopyMessage.Location = new System.Drawing.Point(166, 160);
            this.omakaseCopyMessage.Name = "omakaseCopyMessage";
            this.omakaseCopyMessage.Size = new System.Drawing.Size(201, 12);
            this.omakaseCopyMessage.TabIndex = 10;
            this.omakaseCopyMessage.Text = "※本内容は設定(     )で変更可能です。";
            // 
            // iconSettings
            // 
            this.iconSettings.Image = Properties.Resources.top_settings_normal;
            this.iconSettings.Location = new System.Drawing.Point(254, 156);
            this.iconSettings.Name = "iconSettings";
            this.iconSettings.Size = new System.Drawing.Size(19, 20);
            this.iconSettings.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.iconSettings.TabIndex = 11;
            this.iconSettings.TabStop = false;
            // 
            // infoImage
            // 
            this.infoImage.Location = new System.Drawing.Point(52, 9);
            this.infoImage.Name = "infoImage";
            this.infoImage.Size = new System.Drawing.Size(32, 32);
            this.infoImage.TabIndex = 12;
            this.infoImage.TabStop = false;
            // 
            // labelAllDiff2
            // 
            this.labelAllDiff2.AutoSize = true;
            this.labelAllDiff2.Location = new System.Drawing.Point(68, 85);
            this.labelAllDiff2.Name = "labelAllDiff2";
            this.labelAllDiff2.Size = new System.Drawing.Size(78, 12);
            this.labelAllDiff2.TabIndex = 13;
            this.labelAllDiff2.Text = "差分データ";
            // 
            // waitTimer
            // 
            this.waitTimer.Interval = 1500D;
            this.waitTimer.SynchronizingObject = this;
            this.waitTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.waitTimer_Elapsed);
            // 
            // BackupMultimedia
            // 
            this.AcceptButton = this.buttonYES;
            this.CancelButton = this.buttonNO;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(401, 214);
            this.Controls.Add(this.labelAllDiff2);
            this.Controls.Add(this.infoImage);
            this.Controls.Add(this.iconSettings);
            this.Controls.Add(this.omakaseCopyMessage);
            this.Controls.Add(this.buttonNO);
            this.Controls.Add(this.buttonYES);
            this.Controls.Add(this.labelMovieFile);
            this.Controls.Add(this.labelImageFile);
            this.Controls.Add(this.labelMovie);
            this.Controls.Add(this.labelImage);
            this.Controls.Add(this.labelBackupItem);
            this.Controls.Add(this.labelAllDiff);
            this.Controls.Add(this.labelBackupAll);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BackupMultimedia";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "おまかせコピー(動画・静止画)開始確認";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BackupMultimedia_FormClosing);
            this.Load += new System.EventHandler(this.BackupMultimedia_Load);
            ((System.ComponentModel.ISupportInitialize)(this.iconSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.infoImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.waitTimer)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// デフォルトのコンストラクタ
        /// </summary>
        public BackupMultimedia()
        {
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia()");
            Settings set = Settings.GetInstance();
            this.si = set.GetCurrentTerminalInfo();

            InitializeComponent();

            // Manual start: the buttons stay enabled and the timer is never started, so copying
            // begins only from Yes or the Y key.
            this.isAutoCopy = false;

            LogOut.FUNC_OUT("BackupMultimedia.BackupMultimedia()");
        }

        /// <summary>
        /// おまかせコピー起動方法フラグ付のコンストラクタ
        /// </summary>
        /// <param name="autoCopy">
        /// オートコピー起動フラグ
        /// true:オートコピー起動
        /// false:手動起動
        /// </param>
        public BackupMultimedia(bool autoCopy)
        {
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia()");
            Settings set = Settings.GetInstance();
            this.si = set.GetCurrentTerminalInfo();

            InitializeComponent();

            // バックアップまでのウェイトタイマースタート
            this.waitTimer.Stop();
            // AutoReset is true, but waitTimer_Elapsed stops the timer before doing anything, so
            // the copy starts once, about 1.5 s after construction; SynchronizingObject raises
            // Elapsed on the form's thread.
            this.waitTimer.AutoReset = true;
            this.waitTimer.Start();
            this.labelMessage.Text = Properties.Resources.Backup_AutoBattery;
            // Auto mode takes no answer from the user; the timer alone starts the copy.
            this.buttonYES.Enabled = false;
            this.buttonNO.Enabled = false;
            // データ転送ダイアログ抑止設定退避
            this.tmpDTDialogCloseFlag = Properties.Settings.Default.DataTransferDialogCloseFlag;
            // 強制的にデータ転送ダイアログ抑止
            Properties.Settings.Default.DataTransferDialogCloseFlag = true;

            // オートコピー起動
            this.isAutoCopy = true;
            // This is set just before the check below, so in auto mode the form starts minimized
            // whenever WidgetMinimumFlag is set; FormClosing clears the flag again.
            Properties.Settings.Default.AutoOmakaseCopy = true;

            if (Properties.Settings.Default.WidgetMinimumFlag
                && Properties.Settings.Default.AutoOmakaseCopy)
            {
                this.WindowState = FormWindowState.Minimized;
            }

            // システムメニューを表示しない
            this.ControlBox = false;

            LogOut.FUNC_OUT("BackupMultimedia.BackupMultimedia()");
        }

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void BackupMultimedia_Load(object sender, EventArgs e)
        {
            // Copy start is signalled here and FormClosing sends the matching stop, so callbacks
            // must be registered through SetOmakaseCopyCallback before the form loads.
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia_Load()");

            // おまかせコピー開始
            this.callOmakaseCopyCallback(InfoSTS.OmakaseCopyStartStop, true);

            // Information Icon設定
            Bitmap b = new Bitmap(288, 32);
            // The system information icon is drawn at the top-left of a new bitmap, and the
            // Graphics object is released before the bitmap is assigned to infoImage.
            Graphics g = Graphics.FromImage(b);
            g.DrawIcon(SystemIcons.Information, 0, 0);
            g.Dispose();
            this.infoImage.Image = b;

            // 全データ・差分判別
            if (si.backupSetting.all && !this.isAutoCopy)
            {
                this.labelAllDiff.Text = Properties.Resources.BackupAll_Text;
                this.labelAllDiff2.Text = Properties.Resources.BackupAll_Text2;
            }
            else
            {
                // Reached for the difference setting and for every auto start, because the
                // condition above requires a manual start.
                this.labelAllDiff.Text = Properties.Resources.BackupDiff_Text;
                this.labelAllDiff2.Text = Properties.Resources.BackupDiff_Text2;
            }

            // 静止画は全データ or 前回がない状態は全データコピーを行う
            // 全データ・差分設定の判別
            if (si.backupSetting.image)
            {
                // Full copy when the user chose "all" in a manual start, or when no image has been
                // backed up yet (null path); otherwise Diff from the last backed-up image.
                // Example: an auto start with a recorded last image yields Diff, and the label
                // shows that image's time stamp followed by the difference text.
                if ((si.backupSetting.all && !this.isAutoCopy) || (si.lastBackupImage.filePath == null))
                {
                    this.labelImageFile.Text = Properties.Resources.BackupAllFile_Text;
                    imageBackup = BackupProc.All;
                }
                else
                {
                    this.labelImageFile.Text = si.lastBackupImage.timeStamp.ToString("yyyy/MM/dd HH:mm:ss")
                        + Properties.Resources.BackupDiffFile_Text;
                    imageBackup = BackupProc.Diff;
                }
            }
            else
            {
                // Images are switched off, so None means no image gallery list is fetched.
                this.labelImageFile.Text = Properties.Resources.BackupNoCheck_Text;
                imageBackup = BackupProc.None;
            }

            // 動画は全データ or 前回がない状態は全データコピーを行う
            // 全データ・差分設定の判別
            if (si.backupSetting.movie)
            {
                // Same rule as for images, using the last backed-up movie.
                if ((si.backupSetting.all && !this.isAutoCopy) || (si.lastBackupMovie.filePath == null))
                {
                    this.labelMovieFile.Text = Properties.Resources.BackupAllFile_Text;
                    movieBackup = BackupProc.All;
                }
                else
                {
                    this.labelMovieFile.Text = si.lastBackupMovie.timeStamp.ToString("yyyy/MM/dd HH:mm:ss")
                        + Properties.Resources.BackupDiffFile_Text;
                    movieBackup = BackupProc.Diff;
                }
            }
            else
            {
                this.labelMovieFile.Text = Properties.Resources.BackupNoCheck_Text;
                movieBackup = BackupProc.None;
            }
            LogOut.FUNC_OUT("BackupMultimedia.BackupMultimedia_Load()");
        }

        /// <summary>
        /// おまかせコピーコールバック設定メソッド
        /// </summary>
        /// <param name="callback">コールバック.</param>
        public void SetOmakaseCopyCallback(OmakaseCopyCallbackDelegate callback)
        {
            LogOut.FUNC_IN("BackupMultimedia.SetOmakaseCopyCallback()");
            // += combines delegates, so each registration adds a listener, and registering the
            // same method twice makes it run twice per event.
            this.omakaseCopy_CB += callback;
            LogOut.FUNC_OUT("BackupMultimedia.SetOmakaseCopyCallback()");
        }

        /// <summary>
        /// おまかせコピーコールバック発行メソッド
        /// </summary>
        /// <param name="info_sts">オマカセコピーイベント.</param>
        /// <param name="obj">object.</param>
        private void callOmakaseCopyCallback(InfoSTS info_sts, object obj)
        {
            LogOut.FUNC_IN("BackupMultimedia.callOmakaseCopyCallback()");
            // With no listener registered, the event is dropped.
            if (this.omakaseCopy_CB != null)
            {
                this.omakaseCopy_CB((int)info_sts, obj);
            }
            LogOut.FUNC_OUT("BackupMultimedia.callOmakaseCopyCallback()");
        }

        /// <summary>
        /// YESボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void buttonYES_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("BackupMultimedia.buttonYES_Click()");

            // Minimizes before the copy when WidgetMinimumFlag is set; omakaseCopy_Proc runs
            // synchronously inside the click, and every path through it ends by closing the form.
            if (Properties.Settings.Default.WidgetMinimumFlag)
            {
                this.WindowState = FormWindowState.Minimized;
            }

            this.omakaseCopy_Proc();
            LogOut.FUNC_OUT("BackupMultimedia.buttonYES_Click()");
        }


        /// <summary>
        /// おまかせコピーメイン処理
        /// </summary>
        private void omakaseCopy_Proc()
        {
            // On failure the form closes. A Cancel from a wait dialog sets DialogResult.Cancel;
            // any other non-OK result leaves DialogResult unchanged and shows a warning only in a
            // manual start.
            LogOut.FUNC_IN("BackupMultimedia.omakaseCopy_Proc()");

            // ギャラリーリスト取得
            List<GFileInfo> imageFileList = null;
            List<GFileInfo> movieFileList = null;
            // Lists stay null for types set to None; later steps check for null, or for Diff,
            // before touching them.
            if (imageBackup != BackupProc.None)
            {
                // ギャラリーリスト(静止画)取得
                WaitDialog wd = new WaitDialog();

                // Blocks on a wait dialog owned by this form until the image gallery list arrives
                // or the user cancels.
                DialogResult ret_diag = wd.WaitForGalleryList(this, FileType.Image, out imageFileList);
                if (ret_diag == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                    return;
                }
                else if (ret_diag != DialogResult.OK)
                {
                    // ギャラリーリスト取得エラー表示→転送ダイアログ非表示
                    LogOut.WriteLine( LogOut.LogType_Error, "omakaseCopy_Proc() imageFileListFalied");
                    if (!isAutoCopy)
                    {
                        this.ShowMessage(MessageType.Warning_FileListFailed);
                    }
                    this.Close();
                    LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                    return;
                }
            }

            if (movieBackup != BackupProc.None)
            {
                // ギャラリーリスト(動画)取得
                WaitDialog wd = new WaitDialog();

                // Fetched only after the image list succeeded, so a cancel or failure here
                // discards the image list as well.
                DialogResult ret_diag = wd.WaitForGalleryList(this, FileType.Movie, out movieFileList);
                if (ret_diag == DialogResult.Cancel)
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                    LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                    return;
                }
                else if (ret_diag != DialogResult.OK)
                {
                    // ギャラリーリスト取得エラー表示→転送ダイアログ非表示
                    LogOut.WriteLine(LogOut.LogType_Error, "omakaseCopy_Proc() movieFileListFalied");
                    if (!isAutoCopy)
                    {
                        this.ShowMessage(MessageType.Warning_FileListFailed);
                    }
                    this.Close();
                    LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                    return;
                }
            }

            // ギャラリーにバックアップ終了ポイントが存在しない場合
            // ギャラリーリストにバックアップ終了ポイントを追加する
            if (imageBackup == BackupProc.Diff && !imageFileList.Exists(this.checkLastImage))
            {
                // The last backed-up image is no longer in the gallery, so a placeholder with its
                // path and time stamp is added; the placeholder ensures FindIndex below finds a
                // marker for the trim.
                GFileInfo f = new GFileInfo();
                f.Path = si.lastBackupImage.filePath;
                f.CreateTime = si.lastBackupImage.timeStamp;
                imageFileList.Add(f);
            }

            if (movieBackup == BackupProc.Diff && !movieFileList.Exists(this.checkLastMovie))
            {
                GFileInfo f = new GFileInfo();
                f.Path = si.lastBackupMovie.filePath;
                f.CreateTime = si.lastBackupMovie.timeStamp;
                movieFileList.Add(f);
            }

            // ギャラリーリストを撮影日時で降順ソート
            BackupListComparer cmp = new BackupListComparer();
            if (imageFileList != null)
            {
                // Sorting happens after the marker is added, so the marker takes its place among
                // the real entries in BackupListComparer's order.
                imageFileList.Sort(cmp);
            }

            if (movieFileList != null)
            {
                movieFileList.Sort(cmp);
            }

            // 差分抽出の場合、バックアップ終了ポイント以下は削除する
            int indexEnd;
            if (imageBackup == BackupProc.Diff)
            {
                // Drops the marker and everything the comparer placed before it. Example: a marker
                // at index 2 of 10 gives RemoveRange(0, 3), leaving 7 files to copy. Only Diff
                // lists reach here, and those always hold the marker.
                indexEnd = imageFileList.FindIndex(this.checkLastImage);
                imageFileList.RemoveRange(0, indexEnd + 1);
            }

            if (movieBackup == BackupProc.Diff)
            {
                indexEnd = movieFileList.FindIndex(this.checkLastMovie);
                movieFileList.RemoveRange(0, indexEnd + 1);
            }

            // バックアップフォルダに対象名のフォルダを作成
            string imageSavePath = null, movieSavePath = null;
            // The date is read once, so the image and movie folders share the same yyyyMMdd name.
            DateTime dt = DateTime.Today;

            // Folders are made only for non-empty lists. The path is
            // saveFolder\TerminalName_TerminalID\Image\yyyyMMdd, with _ALL appended for a manual
            // full copy, so a full copy and a difference copy on the same day go to separate
            // folders.
            if ((imageFileList != null) && (imageFileList.Count > 0))
            {
                // 保存先フォルダの作成
                imageSavePath = si.backupSetting.saveFolder + "\\"
                    + si.TerminalName + "_" + si.TerminalID + "\\"
                    + "Image" + "\\" + dt.ToString("yyyyMMdd");

                if (si.backupSetting.all && !isAutoCopy)
                {
                    imageSavePath += "_ALL";

                }
                if (!Directory.Exists(imageSavePath))
                {
                    try
                    {
                        // A failure is logged and closes the form without transferring anything,
                        // even if the other file type has files to copy.
                        Directory.CreateDirectory(imageSavePath);
                    }
                    catch (Exception ex)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "BackupMultimedia.omakaseCopy_Proc() " + ex.Message);
                        if (!isAutoCopy)
                        {
                            this.ShowMessage(MessageType.Warning_BackupExMakeFolderFailed);
                        }
                        
                        this.Close();
                        LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                        return;
                    }
                }
            }

            if ((movieFileList != null) && (movieFileList.Count > 0))
            {
                // Same layout as for images but under Movie; a folder failure here also abandons
                // the image copy that was already prepared.
                movieSavePath = si.backupSetting.saveFolder + "\\"
                    + si.TerminalName + "_" + si.TerminalID + "\\"
                    + "Movie" + "\\" + dt.ToString("yyyyMMdd");

                if (si.backupSetting.all && !isAutoCopy)
                {
                    movieSavePath += "_ALL";
                }
                if (!Directory.Exists(movieSavePath))
                {
                    try
                    {
                        Directory.CreateDirectory(movieSavePath);
                    }
                    catch (Exception ex)
                    {
                        LogOut.WriteLine(LogOut.LogType_Error, "BackupMultimedia.omakaseCopy_Proc() " + ex.Message);
                        if (!isAutoCopy)
                        {
                            this.ShowMessage(MessageType.Warning_BackupExMakeFolderFailed);
                        }
                        
                        this.Close();
                        LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
                        return;
                    }
                }
            }

            // If trimming left nothing to copy, no transfer dialog appears and the form closes
            // with DialogResult unchanged.
            if ((imageFileList != null && imageFileList.Count > 0) ||
                (movieFileList != null && movieFileList.Count > 0))
            {
                // データ転送ダイアログ
                dlog = new DataTransferDialogForBackup(imageFileList, imageSavePath, movieFileList, movieSavePath);
                // Listeners hear transfer start before the modal dialog opens and transfer stop
                // after the dialog is disposed.
                this.callOmakaseCopyCallback(InfoSTS.TransferStartStop, true);
                // The transfer dialog's result becomes this form's result, so an Abort from it
                // makes FormClosing report a disconnect.
                this.DialogResult = dlog.ShowDialog(this);
                dlog.Dispose();
                this.callOmakaseCopyCallback(InfoSTS.TransferStartStop, false);
            }

            this.Close();

            LogOut.FUNC_OUT("BackupMultimedia.omakaseCopy_Proc()");
        }

        /// <summary>
        /// NOボタンクリックイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void buttonNO_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia()");
            // No closes without copying; FormClosing still sends the stop callback.
            this.DialogResult = DialogResult.No;
            this.Close();
            LogOut.FUNC_OUT("BackupMultimedia.buttonNO_Click()");
        }

        /// <summary>
        /// KeyPressイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void button_KeyPress(object sender, KeyPressEventArgs e)
        {
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia_KeyPress()");
            // This handler is attached to both buttons, so Y or N typed while either button has
            // focus acts like clicking Yes or No; other keys are ignored.
            if (e.KeyChar == 'y' || e.KeyChar == 'Y')
            {
                if (Properties.Settings.Default.WidgetMinimumFlag)
                {
                    this.WindowState = FormWindowState.Minimized;
                }

                this.omakaseCopy_Proc();
            }
            else if (e.KeyChar == 'n' || e.KeyChar == 'N')
            {
                this.DialogResult = DialogResult.No;
                this.Close();
            }

            LogOut.FUNC_OUT("BackupMultimedia.BackupMultimedia_KeyPress()");
        }

        /// <summary>
        /// バックアップ終了ポイントの静止画確認メソッド
        /// </summary>
        /// <param name="fileInfo">ファイルインフォメーション.</param>
        /// <returns>True:一致 False:不一致.</returns>
        private bool checkLastImage(GFileInfo fileInfo)
        {
            // Both the path and the creation time must match, so a file recreated at the same path
            // with a different time is not treated as the backup point.
            return (fileInfo.Path == si.lastBackupImage.filePath) &&
                (fileInfo.CreateTime == si.lastBackupImage.timeStamp);
        }
        
        /// <summary>
        /// バックアップ終了ポイントの動画確認メソッド
        /// </summary>
        /// <param name="fileInfo">ファイルインフォメーション.</param>
        /// <returns>True:一致 False:不一致.</returns>
        private bool checkLastMovie(GFileInfo fileInfo)
        {
            return (fileInfo.Path == si.lastBackupMovie.filePath) &&
                (fileInfo.CreateTime == si.lastBackupMovie.timeStamp);
        }

        /// <summary>
        /// おまかせコピーディレイ用タイマーエレプスイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void waitTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            LogOut.FUNC_IN("BackupMultimedia.waitTimer_Elapsed()");
            // Stopped first so the repeating timer cannot fire again while the copy runs.
            this.waitTimer.Stop();
            this.omakaseCopy_Proc();

            LogOut.FUNC_OUT("BackupMultimedia.waitTimer_Elapsed()");
        }

        /// <summary>
        /// FormClosingイベント
        /// オートコピーからの意図しない画面閉じで発生→Minimum状態で立ち上がる
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト.</param>
        /// <param name="e">イベント引数.</param>
        private void BackupMultimedia_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogOut.FUNC_IN("BackupMultimedia.BackupMultimedia_FormClosing()");
            // Restores the flag saved by the auto constructor; only an auto start changed it.
            if (this.isAutoCopy && Properties.Settings.Default.DataTransferDialogCloseFlag)
            {
                // 強制的にデータ転送ダイアログ抑止解除
                Properties.Settings.Default.DataTransferDialogCloseFlag = this.tmpDTDialogCloseFlag;
            }

            // Abort, taken from the transfer dialog's result, is treated as a disconnect: the form
            // is minimized and listeners are told. After that, on every close, AutoOmakaseCopy is
            // cleared and the copy stop callback fires.
            if (this.DialogResult == DialogResult.Abort)
            {
                this.WindowState = FormWindowState.Minimized;
                this.callOmakaseCopyCallback(InfoSTS.Disconnected, null);
            }

            // オートコピーフラグ解除
            Properties.Settings.Default.AutoOmakaseCopy = false;
            // おまかせコピー終了
            this.callOmakaseCopyCallback(InfoSTS.OmakaseCopyStartStop, false);

            LogOut.FUNC_OUT("BackupMultimedia.BackupMultimedia_FormClosing()");
        }
    }
}
