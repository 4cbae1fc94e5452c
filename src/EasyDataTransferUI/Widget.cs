/*
 * Main window that keeps a connection to the current remote terminal and shows its battery level,
 * signal strength and notifications. When first shown, it either opens the settings dialog (no
 * terminal set) or pairs and starts a timer that polls the terminal every NotifyInterval minutes.
 * Replies reach the UI thread and pass through CheckResult, which sets the connected state or
 * triggers disconnection. Child screens (SD card, backup, settings, image/video copy) all report
 * through screen_CB, which updates the shared transfer, connection and freeze flags. Disconnected
 * closes every open child screen. Drag and drop sends a URL, files or text to the terminal, and
 * settings are saved after each dialog closes and at exit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using EasyDataTransfer;
using Properties = EasyDataTransfer.Properties;

namespace EasyDataTransferUI
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public class Widget : UIBaseForm
    {
        /// <summary>
        /// 設定情報
        /// </summary>
        private Settings settings;

        /// <summary>
        /// 対象機器
        /// </summary>
        private RemoteTerminal rt;

        /// <summary>
        /// 開いている画面（切断時に閉じる）
        /// </summary>
        private SDCard sdCard;
        private Backup backup;
        /// <summary>
        /// Set only while the modal settings dialog is open and nulled afterwards, so CloseScreens
        /// reaches it only during that time.
        /// </summary>
        private SettingsDialog settingsDialog;
        /// <summary>
        /// Still refers to the disposed form after its modal dialog closes; the IsDisposed checks
        /// then treat it as closed.
        /// </summary>
        private BackupMultimedia backupMultimedia;

        /// <summary>
        /// 転送中フラグ、接続中フラグ、情報更新停止フラグ
        /// </summary>
        private bool transferFlag;
        /// <summary>
        /// Becomes true on any OK reply in CheckResult and false only in Disconnected; it chooses
        /// the close confirmation and is reported to the settings dialog on request.
        /// </summary>
        private bool connectFlag;
        /// <summary>
        /// Set by the settings dialog through screen_CB; while true, timer ticks skip polling, but
        /// StartPolling still polls once.
        /// </summary>
        private bool freezeFlag;

        /// <summary>
        /// 電波強度（未取得は-1）
        /// </summary>
        private int signalStrength = -1;

        /// <summary>
        /// 端末の情報を定期的に取得するタイマー
        /// </summary>
        private System.Windows.Forms.Timer pollTimer;

        /// <summary>
        /// lbTerminalName shows the current terminal name, lbStatus battery and signal,
        /// lbNotification one line per enabled notification type that has items.
        /// </summary>
        private System.Windows.Forms.Label lbTerminalName;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.Label lbNotification;
        private System.Windows.Forms.Button btSDCard;
        private System.Windows.Forms.Button btBackup;
        private System.Windows.Forms.Button btTerminal;
        private System.Windows.Forms.Button btPortal;
        private System.Windows.Forms.Button btVersion;
        private System.Windows.Forms.Button btBackupMultimedia;
        private System.Windows.Forms.PictureBox pbSettings;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Widget()
        {
            // Controls are built before the settings and terminal singletons are taken; the
            // handlers that use those singletons fire only after construction.
            LogOut.FUNC_IN("Widget.Widget()");
            InitializeComponent();
            settings = Settings.GetInstance();
            rt = RemoteTerminal.GetInstance();
            LogOut.FUNC_OUT("Widget.Widget()");
        }

        /// <summary>
        /// Creates a 110x24 button at (x, y), wires its click handler and adds it to the form, so
        /// callers keep only the returned reference.
        /// </summary>
        private Button NewButton(string text, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Location = new Point(x, y);
            button.Size = new Size(110, 24);
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Places three labels and the settings icon across the top and a 2x3 grid of buttons below
        /// (x 8 and 122, y 100, 128 and 156) in a 240x188 client area; the poll timer is created
        /// here but started only by StartPolling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.lbTerminalName = new Label();
            this.lbTerminalName.Location = new Point(8, 8);
            this.lbTerminalName.Size = new Size(200, 16);
            this.lbStatus = new Label();
            this.lbStatus.Location = new Point(8, 28);
            this.lbStatus.Size = new Size(224, 16);
            this.lbNotification = new Label();
            this.lbNotification.Location = new Point(8, 48);
            this.lbNotification.Size = new Size(224, 48);
            this.pbSettings = new PictureBox();
            this.pbSettings.Image = Properties.Resources.top_settings_normal;
            this.pbSettings.Location = new Point(212, 6);
            this.pbSettings.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pbSettings.Click += new EventHandler(this.pbSettings_Click);
            this.Controls.AddRange(new Control[] { this.lbTerminalName, this.lbStatus, this.lbNotification, this.pbSettings });
            this.btSDCard = NewButton("SDカード", 8, 100, new EventHandler(this.btSDCard_Click));
            this.btBackup = NewButton("バックアップ", 122, 100, new EventHandler(this.btBackup_Click));
            this.btTerminal = NewButton("端末切替", 8, 128, new EventHandler(this.btTerminal_Click));
            this.btPortal = NewButton("ポータル", 122, 128, new EventHandler(this.btPortal_Click));
            this.btVersion = NewButton("バージョン情報", 8, 156, new EventHandler(this.btVersion_Click));
            this.btBackupMultimedia = NewButton("画像・動画コピー", 122, 156, new EventHandler(this.btBackupMultimedia_Click));
            this.pollTimer = new System.Windows.Forms.Timer();
            this.pollTimer.Tick += new EventHandler(this.pollTimer_Tick);
            this.AllowDrop = true;
            this.DragEnter += new DragEventHandler(this.Widget_DragEnter);
            this.DragDrop += new DragEventHandler(this.Widget_DragDrop);
            // 
            // Widget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 188);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Widget";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "EasyDataTransfer";
            this.Load += new System.EventHandler(this.Widget_Load);
            this.Shown += new System.EventHandler(this.Widget_Shown);
            this.Resize += new System.EventHandler(this.Widget_Resize);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Widget_FormClosing);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 前回の位置と状態を復元する
        /// </summary>
        private void Widget_Load(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_Load()");
            // StartPosition is Manual, so the saved point is used as it is instead of a position
            // chosen by the system.
            this.Location = settings.GetWidgetPoint();
            this.WindowState = settings.GetWidgetState();
            // Widget_Resize keeps this shared flag current from here on.
            Properties.Settings.Default.WidgetMinimumFlag = (this.WindowState == FormWindowState.Minimized);
            LogOut.FUNC_OUT("Widget.Widget_Load()");
        }

        /// <summary>
        /// 端末未設定なら初期設定、設定済みならペアリングする
        /// </summary>
        private void Widget_Shown(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_Shown()");
            // Null means no terminal is registered yet.
            SettingInfo si = settings.GetCurrentTerminalInfo();
            if (si == null)
            {
                ShowMessage(MessageType.Info_FirstSettings);
                // Pairing and polling then start only if the dialog reports TerminalChanged or
                // TerminalNameChanged through screen_CB.
                OpenSettingsDialog(null);
            }
            else
            {
                rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
                StartPolling();
            }
            // The help is shown while the saved check is unset, and settings are saved right after
            // it closes.
            if (!settings.GetDragDropHelpCheck())
            {
                DragDropHelp help = new DragDropHelp();
                help.ShowDialog(this);
                help.Dispose();
                SaveSettings();
            }
            LogOut.FUNC_OUT("Widget.Widget_Shown()");
        }

        /// <summary>
        /// 最小化状態をバックアップ画面に伝える
        /// </summary>
        private void Widget_Resize(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_Resize()");
            Properties.Settings.Default.WidgetMinimumFlag = (this.WindowState == FormWindowState.Minimized);
            LogOut.FUNC_OUT("Widget.Widget_Resize()");
        }

        /// <summary>
        /// 終了確認の後、状態と位置を保存する
        /// </summary>
        private void Widget_FormClosing(object sender, FormClosingEventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_FormClosing()");
            // An active transfer outranks a live connection, which outranks a plain close, so the
            // strongest applicable warning is asked.
            MessageType check = transferFlag ? MessageType.Info_AppCloseCheckTransfer
                              : connectFlag ? MessageType.Info_AppCloseCheckConnecting : MessageType.Info_AppCloseCheck;
            if (ShowMessage(check) == DialogResult.No)
            {
                // Cancelling keeps the window open and leaves the timer and child screens running.
                e.Cancel = true;
                LogOut.FUNC_OUT("Widget.Widget_FormClosing()");
                return;
            }
            // Stopping the timer first keeps a tick from polling while the child screens are
            // closing.
            pollTimer.Stop();
            CloseScreens();
            // The point is kept only in the Normal state, so the state is set first.
            settings.SetWidgetState(this.WindowState);
            settings.SetWidgetPoint(this.Location);
            SaveSettings();
            LogOut.FUNC_OUT("Widget.Widget_FormClosing()");
        }

        /// <summary>
        /// 設定を保存する
        /// </summary>
        private void SaveSettings()
        {
            LogOut.FUNC_IN("Widget.SaveSettings()");
            // A failed save is logged and reported but not rethrown, and the application settings
            // below are still saved.
            try
            {
                settings.Save();
            }
            catch (Exception ex)
            {
                LogOut.WriteLine(LogOut.LogType_Error, "Widget.SaveSettings() " + ex.Message);
                ShowMessage(MessageType.Warning_SettingsSaveFailed);
            }
            Properties.Settings.Default.Save();
            LogOut.FUNC_OUT("Widget.SaveSettings()");
        }

        /// <summary>
        /// 設定画面を開く（name指定時はその端末の初回接続）
        /// </summary>
        private void OpenSettingsDialog(string name)
        {
            LogOut.FUNC_IN("Widget.OpenSettingsDialog()");
            // Kept in the field while the modal dialog runs so CloseScreens can close it on
            // disconnection.
            settingsDialog = new SettingsDialog();
            settingsDialog.SetSettingsDialogCallback(new SettingsDialog.SettingsDialogInfo(this.screen_CB));
            if (name != null)
            {
                // With a name, the dialog opens for a terminal chosen in btTerminal_Click that has
                // no saved settings yet.
                settingsDialog.SetTerminalName(name);
            }
            settingsDialog.ShowDialog(this);
            settingsDialog.Dispose();
            settingsDialog = null;
            SaveSettings();
            LogOut.FUNC_OUT("Widget.OpenSettingsDialog()");
        }

        private void pbSettings_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.pbSettings_Click()");
            OpenSettingsDialog(null);
            LogOut.FUNC_OUT("Widget.pbSettings_Click()");
        }

        private void btSDCard_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btSDCard_Click()");
            // At most one SD card screen exists: a disposed one is replaced, and an open one is
            // only brought to front.
            if (sdCard == null || sdCard.IsDisposed)
            {
                sdCard = new SDCard();
                sdCard.SetSDCardCallback(new SDCard.SDCardCallbackDelegate(this.screen_CB));
                // Modeless with this form as owner, so the widget and its timer keep working while
                // the screen is open.
                sdCard.Show(this);
            }
            sdCard.Activate();
            LogOut.FUNC_OUT("Widget.btSDCard_Click()");
        }

        private void btBackup_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btBackup_Click()");
            // Backup reads the current terminal without a check, so it opens only when one is set.
            if (settings.GetCurrentTerminalInfo() != null)
            {
                if (backup == null || backup.IsDisposed)
                {
                    backup = new Backup();
                    backup.SetBackupCallback(new Backup.BackupCallbackDelegate(this.screen_CB));
                    // Settings changed in the backup screen are saved when it closes.
                    backup.FormClosed += delegate { SaveSettings(); };
                    backup.Show(this);
                }
                backup.Activate();
            }
            LogOut.FUNC_OUT("Widget.btBackup_Click()");
        }

        private void btBackupMultimedia_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btBackupMultimedia_Click()");
            // Like Backup, it reads the current terminal without a check; one copy at a time.
            if (settings.GetCurrentTerminalInfo() != null && (backupMultimedia == null || backupMultimedia.IsDisposed))
            {
                backupMultimedia = new BackupMultimedia();
                backupMultimedia.SetOmakaseCopyCallback(new BackupMultimedia.OmakaseCopyCallbackDelegate(this.screen_CB));
                // Modal, unlike the SD card and backup screens, so this method blocks until the
                // copy screen closes.
                backupMultimedia.ShowDialog(this);
                backupMultimedia.Dispose();
                SaveSettings();
            }
            LogOut.FUNC_OUT("Widget.btBackupMultimedia_Click()");
        }

        private void btTerminal_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btTerminal_Click()");
            // The terminal list writes the chosen name into this list; an empty list means nothing
            // was chosen.
            List<string> select = new List<string>();
            TerminalList list = new TerminalList(this.Location, settings.GetAllname(), select);
            DialogResult result = list.ShowDialog(this);
            list.Dispose();
            SettingInfo si = settings.GetCurrentTerminalInfo();
            string name = select.Count > 0 ? select[0] : "";
            // Continues only on OK with a name that differs from the current terminal, or with any
            // name when no terminal is current.
            if (result == DialogResult.OK && name != "" && (si == null || name != si.TerminalName))
            {
                SettingInfo target = settings.GetTerminalInfo(name);
                // A name without saved settings needs first-time pairing through the settings
                // dialog.
                if (target == null)
                {
                    ShowMessage(MessageType.Info_TerminalChangePairing);
                    OpenSettingsDialog(name);
                }
                else
                {
                    // Polling stops during the switch; StartPolling at the end restarts it
                    // whatever the outcome.
                    pollTimer.Stop();
                    rt.PairingRequest(target.TerminalName, target.TerminalID, target.TerminalPW);
                    // The wait dialog reports success through its DialogResult; ChangeTerminal_CB
                    // only updates the battery display.
                    WaitDialog wait = new WaitDialog(WaitDialogType.ChangeTerminal, new FirstSettingsDelegate(this.ChangeTerminal_CB));
                    if (wait.ShowDialog(this) == DialogResult.OK)
                    {
                        // The new terminal becomes current only after a successful connection, so
                        // after a failure StartPolling still polls the previous one.
                        settings.SetCurrentTerminalName(name);
                        SaveSettings();
                        ShowMessage(MessageType.Info_TerminalChangeConnected);
                    }
                    else
                    {
                        ShowMessage(MessageType.Warning_TerminalChangeFailed);
                        if (si != null)
                        {
                            // Pairing returns to the previous terminal; when there was none,
                            // nothing is paired again.
                            rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
                        }
                    }
                    wait.Dispose();
                    StartPolling();
                }
            }
            LogOut.FUNC_OUT("Widget.btTerminal_Click()");
        }

        private void ChangeTerminal_CB(int result, int level)
        {
            LogOut.FUNC_IN("Widget.ChangeTerminal_CB()");
            // A failure is reported by the wait dialog's own result.
            if (result == RemoteTerminal.ResultOK)
            {
                SetBatteryLevel(result, level);
            }
            LogOut.FUNC_OUT("Widget.ChangeTerminal_CB()");
        }

        private void btPortal_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btPortal_Click()");
            SettingInfo si = settings.GetCurrentTerminalInfo();
            // A missing terminal and a failed portal call give the same warning, and DisplayPortal
            // is skipped when si is null.
            if (si == null || !LocalTerminal.GetInstance().DisplayPortal(si.TerminalName))
            {
                ShowMessage(MessageType.Warning_OpenPortalFailed);
            }
            LogOut.FUNC_OUT("Widget.btPortal_Click()");
        }

        private void btVersion_Click(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.btVersion_Click()");
            ShowMessage(MessageType.None_VersionInfo);
            LogOut.FUNC_OUT("Widget.btVersion_Click()");
        }

        /// <summary>
        /// 設定画面(100-107)、バックアップ画面(200-201)、SDカード画面(300-301)、画像・動画コピー(400-402)からの通知
        /// </summary>
        private void screen_CB(int info_sts, object obj)
        {
            // Codes from every screen share one number range (see the summary), so each screen's
            // InfoSTS values can share this switch; the type of obj depends on the code.
            LogOut.FUNC_IN("Widget.screen_CB() info_sts=" + info_sts);
            switch (info_sts)
            {
                case (int)SettingsDialog.InfoSTS.TerminalChanged:
                case (int)SettingsDialog.InfoSTS.TerminalNameChanged:
                    // Precondition: the dialog has already set a current terminal, because si is
                    // used without a null check.
                    SettingInfo si = settings.GetCurrentTerminalInfo();
                    rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
                    SaveSettings();
                    StartPolling();
                    break;
                case (int)SettingsDialog.InfoSTS.FreezeInfoUpdate:
                    // obj is a bool here.
                    freezeFlag = (bool)obj;
                    break;
                case (int)SettingsDialog.InfoSTS.FirstSettings:
                    // obj is an int array holding the result and then the battery level.
                    if (((int[])obj)[0] == RemoteTerminal.ResultOK)
                    {
                        SetBatteryLevel(((int[])obj)[0], ((int[])obj)[1]);
                    }
                    break;
                case (int)SettingsDialog.InfoSTS.NotifySettingsChanged:
                case (int)SettingsDialog.InfoSTS.TimerSettingsChanged:
                    SaveSettings();
                    StartPolling();
                    break;
                // This is a query rather than a notice: the caller passes a one-element bool array
                // and reads connectFlag back from it.
                case (int)SettingsDialog.InfoSTS.GetConnectingState:
                    ((bool[])obj)[0] = connectFlag;
                    break;
                // A disconnection notice from any screen is handled the same way.
                case (int)SettingsDialog.InfoSTS.Disconnected:
                case (int)Backup.InfoSTS.Disconnected:
                case (int)SDCard.InfoSTS.Disconnected:
                case (int)BackupMultimedia.InfoSTS.Disconnected:
                    Disconnected();
                    break;
                // obj is a bool: true when a transfer starts and false when it stops; it chooses
                // the close confirmation message.
                case (int)Backup.InfoSTS.TransferStartStop:
                case (int)SDCard.InfoSTS.TransferStartStop:
                case (int)BackupMultimedia.InfoSTS.OmakaseCopyStartStop:
                case (int)BackupMultimedia.InfoSTS.TransferStartStop:
                    transferFlag = (bool)obj;
                    break;
            }
            LogOut.FUNC_OUT("Widget.screen_CB()");
        }

        /// <summary>
        /// 端末が切断された：開いている画面を閉じて知らせる
        /// </summary>
        private void Disconnected()
        {
            LogOut.FUNC_IN("Widget.Disconnected()");
            // The connectFlag guard means repeated disconnection reports, from several screens or
            // poll replies, close screens and show the message only once.
            if (connectFlag)
            {
                connectFlag = false;
                // -1 hides the signal part of the text in ShowStatus.
                signalStrength = -1;
                lbStatus.Text = "";
                lbNotification.Text = "";
                CloseScreens();
                ShowMessage(MessageType.Info_DisconnectComplete);
            }
            LogOut.FUNC_OUT("Widget.Disconnected()");
        }

        private void CloseScreens()
        {
            LogOut.FUNC_IN("Widget.CloseScreens()");
            if (sdCard != null && !sdCard.IsDisposed) sdCard.DisconnClose();
            if (backup != null && !backup.IsDisposed) backup.DisconnClose();
            if (settingsDialog != null && !settingsDialog.IsDisposed) settingsDialog.DisconnClose();
            // The copy screen is not closed directly; instead, a backup running in its transfer
            // dialog is asked to cancel, but only while that dialog is open.
            if (backupMultimedia != null && !backupMultimedia.IsDisposed && backupMultimedia.dlog != null && !backupMultimedia.dlog.IsDisposed)
            {
                backupMultimedia.dlog.StartBackupExCancelRequest(DataTransferDialogForBackup.BackupCancelReason.None);
            }
            LogOut.FUNC_OUT("Widget.CloseScreens()");
        }

        /// <summary>
        /// 端末の確認間隔でポーリングを開始する
        /// </summary>
        private void StartPolling()
        {
            LogOut.FUNC_IN("Widget.StartPolling()");
            // Stopping before the new Interval restarts the count, so each call resets the
            // schedule.
            pollTimer.Stop();
            SettingInfo si = settings.GetCurrentTerminalInfo();
            // With no current terminal, the name is cleared and the timer stays stopped.
            lbTerminalName.Text = (si == null) ? "" : si.TerminalName;
            if (si != null)
            {
                // NotifyInterval is in minutes and is at least 1: 5 gives 300000 ms, and 0 or a
                // negative value gives 60000 ms.
                pollTimer.Interval = Math.Max(si.NotifyInterval, 1) * 60000;
                pollTimer.Start();
                // An immediate forced poll, so the display does not wait a full interval.
                Poll(true);
            }
            LogOut.FUNC_OUT("Widget.StartPolling()");
        }

        private void pollTimer_Tick(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.pollTimer_Tick()");
            // Polling goes on during transfers: an image backup stops on the battery level it reads.
            if (!freezeFlag)
            {
                Poll(false);
            }
            LogOut.FUNC_OUT("Widget.pollTimer_Tick()");
        }

        /// <summary>
        /// Sends three requests at once; each reply arrives on its own, and force goes only to the
        /// notification request.
        /// </summary>
        private void Poll(bool force)
        {
            LogOut.FUNC_IN("Widget.Poll()");
            rt.GetBatteryLevel(new RemoteTerminal.GetBatteryLevelDelegate(SetBatteryLevel));
            // Signal and notification replies are posted to the UI thread before they touch
            // labels; battery replies do this themselves in SetBatteryLevel.
            rt.GetSignalStrength(delegate(int result, int strength) { BeginInvoke(new FirstSettingsDelegate(SetSignalStrength), result, strength); });
            rt.GetNotification(delegate(int result, int[] counts, string[] msg, DateTime[] when) {
                BeginInvoke(new RemoteTerminal.GetNotificationDelegate(ShowNotification), result, counts, msg, when); }, force);
            LogOut.FUNC_OUT("Widget.Poll()");
        }

        /// <summary>
        /// 端末からの結果を確認する（false=成功以外）
        /// </summary>
        private bool CheckResult(int result)
        {
            LogOut.FUNC_IN("Widget.CheckResult() result=" + result);
            // Every reply to the three requests passes through here, so any OK result marks the
            // terminal connected.
            bool ok = (result == RemoteTerminal.ResultOK);
            if (ok)
            {
                connectFlag = true;
            }
            else if (result == RemoteTerminal.ResultDisconn)
            {
                Disconnected();
            }
            else if (result == RemoteTerminal.ResultInvalidIDorPass && !showMessageFlag)
            {
                // Polling stops so the warning is not repeated on every tick; the message is
                // skipped while showMessageFlag is set.
                pollTimer.Stop();
                ShowMessage(MessageType.Warning_IDPWChanged);
            }
            else if (result == RemoteTerminal.ResultIDPWCleared && !showMessageFlag)
            {
                pollTimer.Stop();
                ShowMessage(MessageType.Info_IDPWCleared);
            }
            LogOut.FUNC_OUT("Widget.CheckResult()");
            // Results other than OK, disconnection and the two ID/password cases change nothing
            // and just return false.
            return ok;
        }

        private void SetBatteryLevel(int result, int level)
        {
            LogOut.FUNC_IN("Widget.SetBatteryLevel()");
            // Also called from worker threads (terminal change, first settings).
            if (InvokeRequired)
            {
                // Runs again on the UI thread with the same arguments, and the result is checked
                // only there.
                BeginInvoke(new FirstSettingsDelegate(SetBatteryLevel), result, level);
            }
            else if (CheckResult(result))
            {
                // Stored in application settings rather than a field, where the image backup can
                // read it.
                Properties.Settings.Default.BatteryLevel = level;
                ShowStatus();
            }
            LogOut.FUNC_OUT("Widget.SetBatteryLevel()");
        }

        private void SetSignalStrength(int result, int strength)
        {
            LogOut.FUNC_IN("Widget.SetSignalStrength()");
            if (CheckResult(result))
            {
                signalStrength = strength;
                ShowStatus();
            }
            LogOut.FUNC_OUT("Widget.SetSignalStrength()");
        }

        private void ShowStatus()
        {
            LogOut.FUNC_IN("Widget.ShowStatus()");
            // Level 80 with strength 3 gives "電池 80%  電波 3/4"; with strength -1, only the battery
            // part is shown.
            lbStatus.Text = "電池 " + Properties.Settings.Default.BatteryLevel + "%"
                          + (signalStrength < 0 ? "" : "  電波 " + signalStrength + "/4");
            LogOut.FUNC_OUT("Widget.ShowStatus()");
        }

        /// <summary>
        /// 通知の表示（設定で選ばれた種類のみ）
        /// </summary>
        private void ShowNotification(int result, int[] counts, string[] msg, DateTime[] when)
        {
            LogOut.FUNC_IN("Widget.ShowNotification()");
            SettingInfo si = settings.GetCurrentTerminalInfo();
            if (CheckResult(result) && si != null)
            {
                // Index i is paired with counts[i] and msg[i], so this order decides which
                // notification type each count belongs to.
                bool[] notify = { si.NotifyMail, si.NotifySMS, si.NotifyGmail, si.NotifyEmail, si.NotifyPhonecall, si.NotifySchedule };
                string text = "";
                // Stops at the shorter of counts and notify. For example, counts {2,0,1,...} with
                // mail and Gmail enabled shows msg[0] and msg[2] on separate lines.
                for (int i = 0; i < counts.Length && i < notify.Length; i++)
                {
                    if (notify[i] && counts[i] > 0)
                    {
                        text += msg[i] + "\n";
                    }
                }
                // An empty string clears the label when no enabled type has items.
                lbNotification.Text = text;
            }
            LogOut.FUNC_OUT("Widget.ShowNotification()");
        }

        private void Widget_DragEnter(object sender, DragEventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_DragEnter()");
            Utilities.CheckDragEnter(e);
            LogOut.FUNC_OUT("Widget.Widget_DragEnter()");
        }

        /// <summary>
        /// ドロップされたURLはアプリ起動、ファイルは転送、テキストはマーケット検索
        /// </summary>
        private void Widget_DragDrop(object sender, DragEventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_DragDrop()");
            string text;
            string[] files;
            // Drops are ignored until a terminal is set.
            if (settings.GetCurrentTerminalInfo() == null)
            {
                LogOut.FUNC_OUT("Widget.Widget_DragDrop()");
                return;
            }
            // The checks run in the order URL, files, text, so a drop that carries several formats
            // uses the first one found.
            if ((text = Utilities.GetDropURL(e)) != null)
            {
                Send(SendingDialogType.AppLaunch, text);
            }
            else if ((files = Utilities.GetDropFile(e)) != null && files.Length > 0)
            {
                List<WFileInfo> uploadFileList = new List<WFileInfo>();
                foreach (string path in files)
                {
                    WFileInfo file = new WFileInfo();
                    file.Path = path;
                    // Each path is marked local, and also as a folder when a directory exists at
                    // that path.
                    file.FolderFlag = Directory.Exists(path);
                    file.LocalFlag = true;
                    uploadFileList.Add(file);
                }
                DataTransferDialog dtDialog = new DataTransferDialog(uploadFileList, RemoteTerminal.UploadFromWidget, DataTransferDialog.DataTransferKind.uploadSD);
                // Set around the modal transfer so the close check sees a transfer in progress.
                transferFlag = true;
                DialogResult result = dtDialog.ShowDialog(this);
                transferFlag = false;
                dtDialog.Dispose();
                // Abort is treated as a lost connection.
                if (result == DialogResult.Abort)
                {
                    Disconnected();
                }
            }
            else if ((text = Utilities.GetDropText(e)) != null)
            {
                Send(SendingDialogType.SearchMarket, text);
            }
            LogOut.FUNC_OUT("Widget.Widget_DragDrop()");
        }

        private void Send(SendingDialogType type, string text)
        {
            LogOut.FUNC_IN("Widget.Send()");
            SendingDialog dialog = new SendingDialog(type, text);
            DialogResult result = dialog.ShowDialog(this);
            dialog.Dispose();
            // Abort means disconnection and No means a failed send; any other result is silent.
            if (result == DialogResult.Abort)
            {
                Disconnected();
            }
            else if (result == DialogResult.No)
            {
                ShowMessage(MessageType.Warning_SendingFailed);
            }
            LogOut.FUNC_OUT("Widget.Send()");
        }
    }
}
