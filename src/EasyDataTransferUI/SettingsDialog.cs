/*
 * Shows a three-tab settings dialog for the connected host's login, notification and startup
 * options, and reports changes to its owner through a registered callback. On Load it reads the
 * Settings singleton, fills the host list from the paired names, and fills the ID, password and
 * notification controls. When the dialog closes with OK or Apply, FormClosing validates the input,
 * removes any http/https prefix from the host name, and calls SaveSettingsParam between freeze and
 * unfreeze notifications. For a first connection, SaveSettingsParam runs a connecting wait dialog
 * and handles its result; it then stores notification, interval and startup-shortcut changes.
 * Callers register a callback, and optionally call SetTerminalName, before showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using EasyDataTransfer;


namespace EasyDataTransferUI
{
	// ********************************************************************************
	// 設定を表示するダイアログのクラス
	// ********************************************************************************
	public class SettingsDialog : UIBaseForm
	{
		#region インタフェース
		//==========================
		// 設定ダイアログの通知列挙型
		//==========================
		public enum InfoSTS
		{
			// パラメタの変更通知
			TerminalChanged = 100,
			// 情報更新通知
			FreezeInfoUpdate,
			// 初期設定通知
			FirstSettings,
			// 各種通知の設定変更通知
			NotifySettingsChanged,
			// チェック間隔の設定変更通知
			TimerSettingsChanged,
			// 接続先ブリッジ名の変更通知
			TerminalNameChanged,
			// 切断通知
			Disconnected,
			// 接続状態取得通知
			GetConnectingState
		}

		// 設定ダイアログのコールバック
		public delegate void SettingsDialogInfo(int info_sts, object obj);
		/// <summary>
		/// Multicast delegate built up by SetSettingsDialogCallback; it stays null until a callback
		/// is registered, and callSettingsDialogCallback checks for that.
		/// </summary>
		private SettingsDialogInfo dialogInfo;
		#endregion

		#region Winform Designer コード
		//==========================================
		// 使用中のリソースを破棄するメソッド
		//==========================================
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//==========================================
		// フォームの内容をウィンドウに追加するメソッド
		//==========================================
		private void InitializeComponent()
		{
			this.tcSettings = new System.Windows.Forms.TabControl();
			this.tpIDPassword = new System.Windows.Forms.TabPage();
			this.btNetBIOSNameChange = new System.Windows.Forms.Button();
			this.btApplication_IDPassword = new System.Windows.Forms.Button();
			this.lbTitleTerminalName = new System.Windows.Forms.Label();
			this.cmbTerminalName = new System.Windows.Forms.ComboBox();
			this.btOK_IDPassword = new System.Windows.Forms.Button();
			this.btCancel_IDPassword = new System.Windows.Forms.Button();
			this.tbTerminalPassword = new System.Windows.Forms.TextBox();
			this.tbTerminalID = new System.Windows.Forms.TextBox();
			this.lbTitleTerminalPassword = new System.Windows.Forms.Label();
			this.lbTitleTerminalID = new System.Windows.Forms.Label();
			this.tpNotification = new System.Windows.Forms.TabPage();
			this.cbEmail = new System.Windows.Forms.CheckBox();
			this.cbGmail = new System.Windows.Forms.CheckBox();
			this.cbSMS = new System.Windows.Forms.CheckBox();
			this.cmbCheckInterval = new System.Windows.Forms.ComboBox();
			this.btApplication_Notification = new System.Windows.Forms.Button();
			this.btOK_Notification = new System.Windows.Forms.Button();
			this.btCancel_Notification = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.cbSchedule = new System.Windows.Forms.CheckBox();
			this.cbCall = new System.Windows.Forms.CheckBox();
			this.cbMail = new System.Windows.Forms.CheckBox();
			this.tpStartup = new System.Windows.Forms.TabPage();
			this.cbStartup = new System.Windows.Forms.CheckBox();
			this.btApplication_Startup = new System.Windows.Forms.Button();
			this.btCancel_Startup = new System.Windows.Forms.Button();
			this.btOK_Startup = new System.Windows.Forms.Button();
			this.tcSettings.SuspendLayout();
			this.tpIDPassword.SuspendLayout();
			this.tpNotification.SuspendLayout();
			this.tpStartup.SuspendLayout();
			this.SuspendLayout();
			// 
			// tcSettings
			// 
			this.tcSettings.Controls.Add(this.tpIDPassword);
			this.tcSettings.Controls.Add(this.tpNotification);
			this.tcSettings.Controls.Add(this.tpStartup);
			this.tcSettings.Location = new System.Drawing.Point(1, 2);
			this.tcSettings.Name = "tcSettings";
			this.tcSettings.SelectedIndex = 0;
			this.tcSettings.Size = new System.Drawing.Size(438, 205);
			this.tcSettings.TabIndex = 0;
			// 
			// tpIDPassword
			// 
			this.tpIDPassword.Controls.Add(this.btNetBIOSNameChange);
			this.tpIDPassword.Controls.Add(this.btApplication_IDPassword);
			this.tpIDPassword.Controls.Add(this.lbTitleTerminalName);
			this.tpIDPassword.Controls.Add(this.cmbTerminalName);
			this.tpIDPassword.Controls.Add(this.btOK_IDPassword);
			this.tpIDPassword.Controls.Add(this.btCancel_IDPassword);
			this.tpIDPassword.Controls.Add(this.tbTerminalPassword);
			this.tpIDPassword.Controls.Add(this.tbTerminalID);
			this.tpIDPassword.Controls.Add(this.lbTitleTerminalPassword);
			this.tpIDPassword.Controls.Add(this.lbTitleTerminalID);
			this.tpIDPassword.Location = new System.Drawing.Point(4, 21);
			this.tpIDPassword.Name = "tpIDPassword";
			this.tpIDPassword.Padding = new System.Windows.Forms.Padding(3);
			this.tpIDPassword.Size = new System.Drawing.Size(430, 180);
			this.tpIDPassword.TabIndex = 0;
			this.tpIDPassword.Text = "ログイン設定";
			this.tpIDPassword.UseVisualStyleBackColor = true;
			// 
			// btNetBIOSNameChange
			// 
			this.btNetBIOSNameChange.Location = new System.Drawing.Point(286, 23);
			this.btNetBIOSNameChange.Name = "btNetBIOSNameChange";
			this.btNetBIOSNameChange.Size = new System.Drawing.Size(95, 23);
			this.btNetBIOSNameChange.TabIndex = 3;
			this.btNetBIOSNameChange.Text = "ホスト名変更";
			this.btNetBIOSNameChange.UseVisualStyleBackColor = true;
			this.btNetBIOSNameChange.Click += new System.EventHandler(this.btNetBIOSNameChange_Click);
			// 
			// btApplication_IDPassword
			// 
			this.btApplication_IDPassword.Location = new System.Drawing.Point(348, 151);
			this.btApplication_IDPassword.Name = "btApplication_IDPassword";
			this.btApplication_IDPassword.Size = new System.Drawing.Size(75, 23);
			this.btApplication_IDPassword.TabIndex = 6;
			this.btApplication_IDPassword.Text = "適用";
			this.btApplication_IDPassword.UseVisualStyleBackColor = true;
			this.btApplication_IDPassword.Click += new System.EventHandler(this.btApplication_IDPassword_Click);
			// 
			// lbTitleTerminalName
			// 
			this.lbTitleTerminalName.AutoSize = true;
			this.lbTitleTerminalName.Location = new System.Drawing.Point(32, 28);
			this.lbTitleTerminalName.Name = "lbTitleTerminalName";
			this.lbTitleTerminalName.Size = new System.Drawing.Size(68, 12);
			this.lbTitleTerminalName.TabIndex = 7;
			this.lbTitleTerminalName.Text = "接続先ホスト";
			// 
			// cmbTerminalName
			// 
			this.cmbTerminalName.ForeColor = System.Drawing.SystemColors.WindowText;
			this.cmbTerminalName.FormattingEnabled = true;
			this.cmbTerminalName.Location = new System.Drawing.Point(122, 25);
			this.cmbTerminalName.Name = "cmbTerminalName";
			this.cmbTerminalName.Size = new System.Drawing.Size(158, 20);
			this.cmbTerminalName.Sorted = true;
			this.cmbTerminalName.TabIndex = 0;
			this.cmbTerminalName.SelectedIndexChanged += new System.EventHandler(this.cmbTerminalName_SelectedIndexChanged);
			this.cmbTerminalName.TextChanged += new System.EventHandler(this.cmbTerminalName_TextChanged);
			// 
			// btOK_IDPassword
			// 
			this.btOK_IDPassword.Location = new System.Drawing.Point(186, 151);
			this.btOK_IDPassword.Name = "btOK_IDPassword";
			this.btOK_IDPassword.Size = new System.Drawing.Size(75, 23);
			this.btOK_IDPassword.TabIndex = 4;
			this.btOK_IDPassword.Text = "OK";
			this.btOK_IDPassword.UseVisualStyleBackColor = true;
			this.btOK_IDPassword.Click += new System.EventHandler(this.btOK_IDPassword_Click);
			// 
			// btCancel_IDPassword
			// 
			this.btCancel_IDPassword.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel_IDPassword.Location = new System.Drawing.Point(267, 151);
			this.btCancel_IDPassword.Name = "btCancel_IDPassword";
			this.btCancel_IDPassword.Size = new System.Drawing.Size(75, 23);
			this.btCancel_IDPassword.TabIndex = 5;
			this.btCancel_IDPassword.Text = "キャンセル";
			this.btCancel_IDPassword.UseVisualStyleBackColor = true;
			this.btCancel_IDPassword.Click += new System.EventHandler(this.btCancel_IDPassword_Click);
			// 
			// tbTerminalPassword
			// 
			this.tbTerminalPassword.Location = new System.Drawing.Point(122, 104);
			this.tbTerminalPassword.MaxLength = 63;
			this.tbTerminalPassword.Name = "tbTerminalPassword";
			this.tbTerminalPassword.PasswordChar = '*';
			this.tbTerminalPassword.Size = new System.Drawing.Size(158, 19);
			this.tbTerminalPassword.TabIndex = 2;
			// 
			// tbTerminalID
			// 
			this.tbTerminalID.Location = new System.Drawing.Point(122, 65);
			this.tbTerminalID.MaxLength = 63;
			this.tbTerminalID.Name = "tbTerminalID";
			this.tbTerminalID.Size = new System.Drawing.Size(158, 19);
			this.tbTerminalID.TabIndex = 1;
			// 
			// lbTitleTerminalPassword
			// 
			this.lbTitleTerminalPassword.AutoSize = true;
			this.lbTitleTerminalPassword.Location = new System.Drawing.Point(32, 107);
			this.lbTitleTerminalPassword.Name = "lbTitleTerminalPassword";
			this.lbTitleTerminalPassword.Size = new System.Drawing.Size(52, 12);
			this.lbTitleTerminalPassword.TabIndex = 9;
			this.lbTitleTerminalPassword.Text = "パスワード";
			// 
			// lbTitleTerminalID
			// 
			this.lbTitleTerminalID.AutoSize = true;
			this.lbTitleTerminalID.Location = new System.Drawing.Point(32, 68);
			this.lbTitleTerminalID.Name = "lbTitleTerminalID";
			this.lbTitleTerminalID.Size = new System.Drawing.Size(57, 12);
			this.lbTitleTerminalID.TabIndex = 8;
			this.lbTitleTerminalID.Text = "ユーザー名";
			// 
			// tpNotification
			// 
			this.tpNotification.Controls.Add(this.cbEmail);
			this.tpNotification.Controls.Add(this.cbGmail);
			this.tpNotification.Controls.Add(this.cbSMS);
			this.tpNotification.Controls.Add(this.cmbCheckInterval);
			this.tpNotification.Controls.Add(this.btApplication_Notification);
			this.tpNotification.Controls.Add(this.btOK_Notification);
			this.tpNotification.Controls.Add(this.btCancel_Notification);
			this.tpNotification.Controls.Add(this.label3);
			this.tpNotification.Controls.Add(this.cbSchedule);
			this.tpNotification.Controls.Add(this.cbCall);
			this.tpNotification.Controls.Add(this.cbMail);
			this.tpNotification.Location = new System.Drawing.Point(4, 21);
			this.tpNotification.Name = "tpNotification";
			this.tpNotification.Padding = new System.Windows.Forms.Padding(3);
			this.tpNotification.Size = new System.Drawing.Size(430, 180);
			this.tpNotification.TabIndex = 2;
			this.tpNotification.Text = "通知表示設定";
			this.tpNotification.UseVisualStyleBackColor = true;
			// 
			// cbEmail
			// 
			this.cbEmail.AutoSize = true;
			this.cbEmail.Checked = true;
			this.cbEmail.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbEmail.Location = new System.Drawing.Point(37, 90);
			this.cbEmail.Name = "cbEmail";
			this.cbEmail.Size = new System.Drawing.Size(59, 16);
			this.cbEmail.TabIndex = 10;
			this.cbEmail.Text = "Eメール";
			this.cbEmail.UseVisualStyleBackColor = true;
			// 
			// cbGmail
			// 
			this.cbGmail.AutoSize = true;
			this.cbGmail.Checked = true;
			this.cbGmail.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbGmail.Location = new System.Drawing.Point(37, 68);
			this.cbGmail.Name = "cbGmail";
			this.cbGmail.Size = new System.Drawing.Size(60, 16);
			this.cbGmail.TabIndex = 9;
			this.cbGmail.Text = "Gメール";
			this.cbGmail.UseVisualStyleBackColor = true;
			// 
			// cbSMS
			// 
			this.cbSMS.AutoSize = true;
			this.cbSMS.Checked = true;
			this.cbSMS.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbSMS.Location = new System.Drawing.Point(37, 46);
			this.cbSMS.Name = "cbSMS";
			this.cbSMS.Size = new System.Drawing.Size(47, 16);
			this.cbSMS.TabIndex = 8;
			this.cbSMS.Text = "SMS";
			this.cbSMS.UseVisualStyleBackColor = true;
			// 
			// cmbCheckInterval
			// 
			this.cmbCheckInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbCheckInterval.FormattingEnabled = true;
			this.cmbCheckInterval.Items.AddRange(new object[] {
            "1分",
            "2分",
            "5分",
            "10分"});
			this.cmbCheckInterval.Location = new System.Drawing.Point(214, 40);
			this.cmbCheckInterval.Name = "cmbCheckInterval";
			this.cmbCheckInterval.Size = new System.Drawing.Size(121, 20);
			this.cmbCheckInterval.TabIndex = 4;
			// 
			// btApplication_Notification
			// 
			this.btApplication_Notification.Location = new System.Drawing.Point(348, 151);
			this.btApplication_Notification.Name = "btApplication_Notification";
			this.btApplication_Notification.Size = new System.Drawing.Size(75, 23);
			this.btApplication_Notification.TabIndex = 7;
			this.btApplication_Notification.Text = "適用";
			this.btApplication_Notification.UseVisualStyleBackColor = true;
			this.btApplication_Notification.Click += new System.EventHandler(this.btApplication_Notification_Click);
			// 
			// btOK_Notification
			// 
			this.btOK_Notification.Location = new System.Drawing.Point(186, 151);
			this.btOK_Notification.Name = "btOK_Notification";
			this.btOK_Notification.Size = new System.Drawing.Size(75, 23);
			this.btOK_Notification.TabIndex = 5;
			this.btOK_Notification.Text = "OK";
			this.btOK_Notification.UseVisualStyleBackColor = true;
			this.btOK_Notification.Click += new System.EventHandler(this.btOK_Notification_Click);
			// 
			// btCancel_Notification
			// 
			this.btCancel_Notification.Location = new System.Drawing.Point(267, 151);
			this.btCancel_Notification.Name = "btCancel_Notification";
			this.btCancel_Notification.Size = new System.Drawing.Size(75, 23);
			this.btCancel_Notification.TabIndex = 6;
			this.btCancel_Notification.Text = "キャンセル";
			this.btCancel_Notification.UseVisualStyleBackColor = true;
			this.btCancel_Notification.Click += new System.EventHandler(this.btCancel_Notification_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(212, 25);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 12);
			this.label3.TabIndex = 3;
			this.label3.Text = "確認間隔";
			// 
			// cbSchedule
			// 
			this.cbSchedule.AutoSize = true;
			this.cbSchedule.Checked = true;
			this.cbSchedule.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbSchedule.Location = new System.Drawing.Point(37, 134);
			this.cbSchedule.Name = "cbSchedule";
			this.cbSchedule.Size = new System.Drawing.Size(117, 16);
			this.cbSchedule.TabIndex = 2;
			this.cbSchedule.Text = "スケジュールアラーム";
			this.cbSchedule.UseVisualStyleBackColor = true;
			// 
			// cbCall
			// 
			this.cbCall.AutoSize = true;
			this.cbCall.Checked = true;
			this.cbCall.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbCall.Location = new System.Drawing.Point(37, 112);
			this.cbCall.Name = "cbCall";
			this.cbCall.Size = new System.Drawing.Size(72, 16);
			this.cbCall.TabIndex = 1;
			this.cbCall.Text = "不在着信";
			this.cbCall.UseVisualStyleBackColor = true;
			// 
			// cbMail
			// 
			this.cbMail.AutoSize = true;
			this.cbMail.Checked = true;
			this.cbMail.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbMail.Location = new System.Drawing.Point(37, 24);
			this.cbMail.Name = "cbMail";
			this.cbMail.Size = new System.Drawing.Size(86, 16);
			this.cbMail.TabIndex = 0;
			this.cbMail.Text = "キャリアメール";
			this.cbMail.UseVisualStyleBackColor = true;
			// 
			// tpStartup
			// 
			this.tpStartup.Controls.Add(this.cbStartup);
			this.tpStartup.Controls.Add(this.btApplication_Startup);
			this.tpStartup.Controls.Add(this.btCancel_Startup);
			this.tpStartup.Controls.Add(this.btOK_Startup);
			this.tpStartup.Location = new System.Drawing.Point(4, 21);
			this.tpStartup.Name = "tpStartup";
			this.tpStartup.Padding = new System.Windows.Forms.Padding(3);
			this.tpStartup.Size = new System.Drawing.Size(430, 180);
			this.tpStartup.TabIndex = 3;
			this.tpStartup.Text = "スタートアップ設定";
			this.tpStartup.UseVisualStyleBackColor = true;
			// 
			// cbStartup
			// 
			this.cbStartup.AutoSize = true;
			this.cbStartup.Location = new System.Drawing.Point(37, 68);
			this.cbStartup.Name = "cbStartup";
			this.cbStartup.Size = new System.Drawing.Size(137, 16);
			this.cbStartup.TabIndex = 0;
			this.cbStartup.Text = "スタートアップへ登録する";
			this.cbStartup.UseVisualStyleBackColor = true;
			// 
			// btApplication_Startup
			// 
			this.btApplication_Startup.Location = new System.Drawing.Point(348, 151);
			this.btApplication_Startup.Name = "btApplication_Startup";
			this.btApplication_Startup.Size = new System.Drawing.Size(75, 23);
			this.btApplication_Startup.TabIndex = 3;
			this.btApplication_Startup.Text = "適用";
			this.btApplication_Startup.UseVisualStyleBackColor = true;
			this.btApplication_Startup.Click += new System.EventHandler(this.btApplication_Startup_Click);
			// 
			// btCancel_Startup
			// 
			this.btCancel_Startup.Location = new System.Drawing.Point(267, 151);
			this.btCancel_Startup.Name = "btCancel_Startup";
			this.btCancel_Startup.Size = new System.Drawing.Size(75, 23);
			this.btCancel_Startup.TabIndex = 2;
			this.btCancel_Startup.Text = "キャンセル";
			this.btCancel_Startup.UseVisualStyleBackColor = true;
			this.btCancel_Startup.Click += new System.EventHandler(this.btCancel_Startup_Click);
			// 
			// btOK_Startup
			// 
			this.btOK_Startup.Location = new System.Drawing.Point(186, 151);
			this.btOK_Startup.Name = "btOK_Startup";
			this.btOK_Startup.Size = new System.Drawing.Size(75, 23);
			this.btOK_Startup.TabIndex = 1;
			this.btOK_Startup.Text = "OK";
			this.btOK_Startup.UseVisualStyleBackColor = true;
			this.btOK_Startup.Click += new System.EventHandler(this.btOK_Startup_Click);
			// 
			// SettingsDialog
			// 
			this.AcceptButton = this.btOK_IDPassword;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel_IDPassword;
			this.ClientSize = new System.Drawing.Size(440, 207);
			this.ControlBox = false;
			this.Controls.Add(this.tcSettings);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingsDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "設定";
			this.Load += new System.EventHandler(this.SettingsDialog_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SettingsDialog_FormClosing);
			this.tcSettings.ResumeLayout(false);
			this.tpIDPassword.ResumeLayout(false);
			this.tpIDPassword.PerformLayout();
			this.tpNotification.ResumeLayout(false);
			this.tpNotification.PerformLayout();
			this.tpStartup.ResumeLayout(false);
			this.tpStartup.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion


		#region メンバ変数
		private System.ComponentModel.IContainer components = null;

		// winformフォーム部品
		private System.Windows.Forms.TabControl tcSettings;

		private System.Windows.Forms.TabPage tpIDPassword;
		private System.Windows.Forms.Label lbTitleTerminalPassword;
		private System.Windows.Forms.Label lbTitleTerminalID;
		private System.Windows.Forms.Button btOK_IDPassword;
		private System.Windows.Forms.Button btCancel_IDPassword;
		private System.Windows.Forms.TextBox tbTerminalPassword;
		private System.Windows.Forms.TextBox tbTerminalID;

		private System.Windows.Forms.TabPage tpNotification;
		private System.Windows.Forms.CheckBox cbSchedule;
		private System.Windows.Forms.CheckBox cbCall;
		private System.Windows.Forms.CheckBox cbMail;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btOK_Notification;
		private System.Windows.Forms.Button btCancel_Notification;
		private System.Windows.Forms.Label lbTitleTerminalName;
		private System.Windows.Forms.ComboBox cmbTerminalName;
		private System.Windows.Forms.Button btApplication_Notification;
		private System.Windows.Forms.Button btApplication_IDPassword;
		private System.Windows.Forms.Button btNetBIOSNameChange;
		private System.Windows.Forms.ComboBox cmbCheckInterval;

		private System.Windows.Forms.TabPage tpStartup;
		private System.Windows.Forms.Button btApplication_Startup;
		private System.Windows.Forms.Button btCancel_Startup;
		private System.Windows.Forms.Button btOK_Startup;
		private System.Windows.Forms.CheckBox cbStartup;
		private System.Windows.Forms.CheckBox cbEmail;
		private System.Windows.Forms.CheckBox cbGmail;
		private System.Windows.Forms.CheckBox cbSMS;

		// 設定ファイル
		private EasyDataTransfer.Settings s;

		// 端末情報
		private SettingInfo si;
		/// <summary>
		/// Record of the paired host last chosen in the combo, set by ChangeTextBoxVisible.
		/// SaveSettingsParam sends its stored password when the password box is disabled, because
		/// that box then shows only a mask.
		/// </summary>
		private SettingInfo pairingSi;

		// 端末情報制御クラス
		private EasyDataTransfer.RemoteTerminal rt;

		// 初回設定フラグ
		private bool firstSettingsFlag = false;

		// ペアリング中端末名文字列
		private string terminalName = null;

		// ペアリング中の全端末情報
		private List<string> pairingTerminal;

		// 装飾文字削除フラグ
		private bool httpFlag;

		// URL装飾文字列
		private string http = "http://";
		/// <summary>
		/// Both prefixes are compared with lowercased input, so they must stay lowercase.
		/// </summary>
		private string https = "https://";

		// ショートカット文字列
		private string startupFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".lnk";
		#endregion


		#region コンストラクタ
		//==========================
		// 設定ダイアログのコンストラクタ
		//==========================
		public SettingsDialog()
		{
			LogOut.FUNC_IN("SettingsDialog.SettingsDialog()");

			// Only rt is fetched here; the field s stays unset until SettingsDialog_Load, so every
			// handler that reads s depends on Load having run.
			InitializeComponent();

			// 端末プロパティクラスインスタンスの取得
			rt = RemoteTerminal.GetInstance();

			LogOut.FUNC_OUT("SettingsDialog.SettingsDialog()");
		}
		#endregion


		#region パブリックメソッド
		//==========================
		// 端末名の設定を行うメソッド
		//==========================
		public void SetTerminalName(string name)
		{
			LogOut.FUNC_IN("SettingsDialog.SetTerminalName()");

			// Must be called before the dialog is shown, because Load reads it; a non-null name
			// makes Load treat the session as a first connection.
			terminalName = name;

			LogOut.FUNC_OUT("SettingsDialog.SetTerminalName()");
		}

		//==========================
		// 設定ダイアログのコールバックを登録するメソッド
		//==========================
		public void SetSettingsDialogCallback(SettingsDialogInfo callback)
		{
			LogOut.FUNC_IN("SettingsDialog.SetSettingsDialogCallback()");

			// Uses += so callbacks accumulate; registering the same callback twice makes it run
			// twice per notification.
			dialogInfo += callback;

			LogOut.FUNC_OUT("SettingsDialog.SetSettingsDialogCallback()");
		}

		//==========================
		// 設定ダイアログのコールバックを呼び出すメソッド
		//==========================
		private void callSettingsDialogCallback(InfoSTS info_sts, object obj)
		{
			LogOut.FUNC_IN("SettingsDialog.callSettingsDialogCallback()");

			// 登録済みのコールバック関数を一括呼び出し
			if (dialogInfo != null)
			{
				// The enum is passed as an int, starting at 100: TerminalChanged is 100,
				// FreezeInfoUpdate 101, and so on up to GetConnectingState 107.
				dialogInfo((int)info_sts, obj);
			}

			LogOut.FUNC_OUT("SettingsDialog.callSettingsDialogCallback()");
		}

		//==========================
		// 切断確認ができたときのダイアログを閉じるメソッド
		//==========================
		public void DisconnClose()
		{
			LogOut.FUNC_IN("SettingsDialog.DisconClose()");

			// Abort reaches the final else branch of SettingsDialog_FormClosing, so the dialog
			// closes without validating or saving.
			DialogResult = DialogResult.Abort;
			Close();

			LogOut.FUNC_OUT("SettingsDialog.DisconClose()");
		}
		#endregion


		#region プライベートメソッド
		//==========================
		// 設定情報を保存するメソッド
		//==========================
		private void SaveSettingsParam()
		{
			LogOut.FUNC_IN("SettingsDialog.SaveSettingsParam()");

			// Set after a successful first connection so the interval step still raises
			// TimerSettingsChanged when the interval itself is unchanged.
			bool flag = false;

			// 初回設定の場合
			if (firstSettingsFlag)
			{
				// ペアリング済み端末かどうか
				bool nonPairingFlag = false;
				// The loop variable s hides the Settings field only inside this loop.
				// nonPairingFlag becomes true when the name is already in the paired list.
				foreach (string s in pairingTerminal)
				{
					if (cmbTerminalName.Text == s)
					{
						nonPairingFlag = true;
						break;
					}
				}

				// 待ちダイアログ
				WaitDialog wDialog = new WaitDialog(WaitDialogType.Connecting, FirstSettings_CB);
				// パスワード表示状態で場合分け
				if (tbTerminalPassword.Enabled)
				{
					// An enabled box holds a typed password. A disabled box holds the "********"
					// mask, so the stored pairingSi password is sent instead.
					wDialog.SetTerminalInfo(cmbTerminalName.Text, tbTerminalID.Text, tbTerminalPassword.Text);
				}
				else
				{
					wDialog.SetTerminalInfo(cmbTerminalName.Text, tbTerminalID.Text, pairingSi.TerminalPW);
				}

				// 待ちダイアログを表示
				DialogResult result = wDialog.ShowDialog(this);
				wDialog.Dispose();

				// 通信結果に応じて戻り値処理
				if (result == DialogResult.OK)
				{
					// 初回接続の場合にOK通知
					if (!nonPairingFlag)
					{
						// ホスト受付完了メッセージ
						ShowMessage(MessageType.Info_TerminalAcceptComplete);
					}

					// Cleared so that a later save in the same session, such as after Apply keeps
					// the dialog open, takes the non-first path unless the host or ID changes.
					firstSettingsFlag = false;

					// ペアリング時の設定を登録する
					si = s.GetTerminalInfo(cmbTerminalName.Text);
					// A host with no stored record gets a new SettingInfo, which
					// UpdateTerminalInfo then stores.
					if (si == null)
					{
						si = new SettingInfo();
					}
					si.TerminalName = cmbTerminalName.Text;
					si.TerminalID = tbTerminalID.Text;
					// パスワードがなしに設定されてないときは更新する
					if (tbTerminalPassword.Enabled)
					{
						// A disabled box shows only the mask, so the stored password is kept.
						si.TerminalPW = tbTerminalPassword.Text;
					}
					// DBに設定を保存
					s.UpdateTerminalInfo(si);
					// 接続端末を変更する
					callSettingsDialogCallback(SettingsDialog.InfoSTS.TerminalChanged, null);

					flag = true;
				}
				else if (result == DialogResult.Abort)
				{
					// 端末メッセージ通知
					if (si != null)
					{
						// si still holds the host that was current before this attempt, so this
						// call uses that host's stored name, ID and password, not the typed
						// values.
						rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
					}

					// ホスト受付失敗メッセージ
					ShowMessage(MessageType.Warning_TerminalAcceptFailed);

					// DialogResult未定義
					DialogResult = DialogResult.None;
					// 処理終了
					LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
					// Returns before the notification, interval and startup steps; the None result
					// makes FormClosing cancel an OK close, so the user can retry.
					return;
				}
				else if (result == DialogResult.Ignore)
				{
					// 端末メッセージ通知
					if (si != null)
					{
						rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
					}

					// 端末のDB情報を破棄
					if (s != null)
					{
						// Removes the stored record for the typed host, so its next save starts
						// from empty ID and password fields.
						s.RemoveTerminalInfo(cmbTerminalName.Text);
					}

					// クリアメッセージ
					ShowMessage(MessageType.Info_IDPWCleared);

					// コントロール表示を変更
					tbTerminalID.Enabled = true;
					tbTerminalPassword.Enabled = true;
					tbTerminalID.Text = "";
					tbTerminalPassword.Text = "";
					// Host-name change is disabled because the host no longer has a stored record.
					btNetBIOSNameChange.Enabled = false;

					// DialogResult未定義
					DialogResult = DialogResult.None;
					// 処理終了
					LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
					return;
				}
				else if (result == DialogResult.Retry)
				{
					// 端末メッセージ通知
					if (si != null)
					{
						rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
					}

					// 認証失敗メッセージ
					ShowMessage(MessageType.Warning_TerminalAcceptIDPWFailed);

					// コントロール表示を変更
					tbTerminalID.Enabled = true;
					tbTerminalPassword.Enabled = true;

					// 前回の情報表示に戻る
					SettingInfo nowi = s.GetTerminalInfo(cmbTerminalName.Text);
					if (nowi != null)
					{
						// Only the password is restored from the stored record; the ID box keeps
						// what the user typed.
						tbTerminalPassword.Text = nowi.TerminalPW;
					}

					// DialogResult未定義
					DialogResult = DialogResult.None;
					// 処理終了
					LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
					return;
				}
				else
				{
					// 端末メッセージ通知
					if (si != null)
					{
						rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
					}

					// ホスト受付失敗メッセージ
					ShowMessage(MessageType.Warning_TerminalAcceptFailed);

					// DialogResult未定義
					DialogResult = DialogResult.None;
					// 処理終了
					LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
					return;
				}
			}
			else
			{
				// Changing the host or the ID on a host that is already set up counts as a new
				// first connection. For example, switching from host A to host B sets the flag and
				// re-enters; the re-entry takes the first-settings branch, so the recursion goes
				// only one level deep.
				if (si.TerminalName != cmbTerminalName.Text || si.TerminalID != tbTerminalID.Text)
				{
					firstSettingsFlag = true;
					SaveSettingsParam();
					LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
					return;
				}
			}

			// 通知設定の変更があったら設定
			if (si.NotifyMail != cbMail.Checked || si.NotifySMS != cbSMS.Checked || si.NotifyGmail != cbGmail.Checked || si.NotifyEmail != cbEmail.Checked || si.NotifyPhonecall != cbCall.Checked || si.NotifySchedule != cbSchedule.Checked)
			{
				// 新しい情報を設定
				si.NotifyMail = cbMail.Checked;
				// Reached only when at least one of the six checkboxes differs from si, so an
				// unchanged set does not write or notify.
				si.NotifySMS = cbSMS.Checked;
				si.NotifyGmail = cbGmail.Checked;
				si.NotifyEmail = cbEmail.Checked;
				si.NotifyPhonecall = cbCall.Checked;
				si.NotifySchedule = cbSchedule.Checked;

				// DBに設定を保存
				s.UpdateTerminalInfo(si);
				// コールバック
				callSettingsDialogCallback(SettingsDialog.InfoSTS.NotifySettingsChanged, null);
			}
			{
				// 確認間隔設定の変更があったら設定
				int old_check_interval = si.NotifyInterval;
				// Maps the list index to minutes: 0→1, 1→2, 2→5, 3→10. With no selection (-1), the
				// stored interval stays as it is and no change is detected.
				switch (cmbCheckInterval.SelectedIndex)
				{
					// 0:1分
					case 0:
						si.NotifyInterval = 1;
						break;
					// 1:2分
					case 1:
						si.NotifyInterval = 2;
						break;
					// 2:5分
					case 2:
						si.NotifyInterval = 5;
						break;
					// 3:10分
					case 3:
						si.NotifyInterval = 10;
						break;
				}
				// For example, going from 5 to 10 minutes saves and notifies; keeping 5 after a
				// successful first connection notifies without saving.
				if (old_check_interval != si.NotifyInterval)
				{
					// DBに設定を保存
					s.UpdateTerminalInfo(si);

					// コールバック
					callSettingsDialogCallback(SettingsDialog.InfoSTS.TimerSettingsChanged, null);
				}
				else if (flag)
				{
					// 初期設定ダイアログと判断
					callSettingsDialogCallback(SettingsDialog.InfoSTS.TimerSettingsChanged, null);
				}


				//スタートアップ設定の変更があったら設定
				if (cbStartup.Checked)
				{
					// Creates the shortcut in the user's Startup folder, named after the
					// executable, only when no file exists there; an existing file's target is not
					// checked.
					if (!File.Exists(startupFilePath))
					{
						Utilities.CreateShortcutFile(startupFilePath, Application.ExecutablePath, "", "", "", 1, "", Application.ExecutablePath + ",0");
					}
				}
				else
				{
					if (File.Exists(startupFilePath))
					{
						// Deletes only a shortcut whose target matches this executable
						// (case-insensitive), so another program's shortcut with the same name is
						// left alone.
						if (Utilities.GetShortcutFileTargetPath(startupFilePath).ToLower() == Application.ExecutablePath.ToLower())
						{
							File.Delete(startupFilePath);
						}
					}
				}


				LogOut.FUNC_OUT("SettingsDialog.SaveSettingsParam()");
			}
		}

		//==========================
		// IDパスワード表示を切り替えるメソッド
		//==========================
		private void ChangeTextBoxVisible()
		{
			LogOut.FUNC_IN("SettingsDialog.ChangeTextBoxVisible()");

			// ペアリング済み端末かどうか
			bool nonPairingFlag = false;

			// テキストから先頭のhttp, https装飾を削除する
			string str = StripHttpsFormHostName(cmbTerminalName.Text);

			// URL装飾削除された名前をチェック
			foreach (string s in pairingTerminal)
			{
				if (str == s)
				{
					nonPairingFlag = true;
					break;
				}
			}

			if (nonPairingFlag)
			{
				// DBから端末情報を取得
				pairingSi = s.GetTerminalInfo(str);

				// 情報をテキストボックスに表示する
				tbTerminalID.Text = pairingSi.TerminalID;
				// A fixed eight-character mask, not the real password; the disabled box tells
				// SaveSettingsParam to use pairingSi's password.
				tbTerminalPassword.Text = "********";
				cbMail.Checked = pairingSi.NotifyMail;
				cbSMS.Checked = pairingSi.NotifySMS;
				cbGmail.Checked = pairingSi.NotifyGmail;
				cbEmail.Checked = pairingSi.NotifyEmail;
				cbCall.Checked = pairingSi.NotifyPhonecall;
				cbSchedule.Checked = pairingSi.NotifySchedule;
				// Builds text such as "5" plus the minute suffix. On a drop-down list this selects
				// the item with the same text, so the result depends on the resource matching the
				// item captions.
				cmbCheckInterval.Text = pairingSi.NotifyInterval.ToString() + EasyDataTransfer.Properties.Resources.NotifySettingMinute_Text;

				// 入力可能になっていたら入力不可にする
				if (tbTerminalID.Enabled || tbTerminalPassword.Enabled)
				{
					tbTerminalID.Enabled = false;
					tbTerminalPassword.Enabled = false;
				}
				// ホスト名変更ボタンを有効にする
				if (!btNetBIOSNameChange.Enabled)
				{
					btNetBIOSNameChange.Enabled = true;
				}
			}
			else
			{
				// テキストボックスをクリアする
				tbTerminalID.Clear();
				// An unpaired name clears only the ID and password; the notification checkboxes
				// keep their current state.
				tbTerminalPassword.Clear();

				// 入力不可になっていたら入力可能にする
				if (!tbTerminalID.Enabled || !tbTerminalPassword.Enabled)
				{
					tbTerminalID.Enabled = true;
					tbTerminalPassword.Enabled = true;
				}
				// ホスト名変更ボタンを無効にする
				if (btNetBIOSNameChange.Enabled)
				{
					btNetBIOSNameChange.Enabled = false;
				}
			}
			
			LogOut.FUNC_OUT("SettingsDialog.ChangeTextBoxVisible()");
		}

		//==========================
		// ホスト名文字列からURLを削除するメソッド
		//==========================
		private string StripHttpsFormHostName(string hostName)
		{
			string str;

			if (hostName.ToLower() == "" || hostName.ToLower() == http || hostName.ToLower() == https)
			{
				return "";
			}

			if (hostName.ToLower().StartsWith(http))
			{
				str = hostName.Remove(0, http.Length);
			}
			else if (hostName.ToLower().StartsWith(https))
			{
				str = hostName.Remove(0, https.Length);
			}
			else
			{
				// Input without a prefix is returned unchanged, including any trailing slash.
				return hostName;
			}

			if (str.EndsWith("/"))
			{
				str = str.Remove(str.Length - 1, 1);
			}

			return str;
		}
		#endregion


		#region コールバック
		//==========================
		// 初期設定の接続確認待ち状態に
		// コールバックするメソッド
		//==========================
		private void FirstSettings_CB(int result, int level)
		{
			LogOut.FUNC_IN("SettingsDialog.FirstSettings_CB()");

			// Packs the wait dialog's result and level into a two-element array, passed as the
			// callback object for FirstSettings.
			int[] sendinfo = new int[2];
			sendinfo[0] = result;
			sendinfo[1] = level;

			// 待ちダイアログの状態をコールバックで返す
			callSettingsDialogCallback(SettingsDialog.InfoSTS.FirstSettings, sendinfo);

			LogOut.FUNC_OUT("SettingsDialog.FirstSettings_CB()");
		}
		#endregion


		#region イベントハンドラ
		//==========================
		// ホスト名変更ボタン押下時の動作
		//==========================
		private void btNetBIOSNameChange_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btNetBIOSNameChange_Click()");

			// 情報更新を止めてもらう
			callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, true);

			// oldName is kept so its list entry can be replaced after the rename.
			string oldName = si.TerminalName;

			NetBIOSDialog nDialog = new NetBIOSDialog();
			DialogResult result = nDialog.ShowDialog(this);
			nDialog.Dispose();

			if (result == DialogResult.OK)
			{
				// 接続先一覧で古い設定名を削除して、新しい設定名を入れる
				cmbTerminalName.Items.Remove(oldName);
				// si is reread from s, and its name replaces the old list entry; selecting it
				// raises SelectedIndexChanged, which refreshes the fields.
				si = s.GetCurrentTerminalInfo();
				cmbTerminalName.Items.Add(si.TerminalName);
				cmbTerminalName.SelectedItem = si.TerminalName;

				// メインフォームに通知
				callSettingsDialogCallback(SettingsDialog.InfoSTS.TerminalNameChanged, null);
			}
			else if (result == DialogResult.No)
			{
				// ホスト名の接続に失敗しましたメッセージ
				ShowMessage(MessageType.Warning_ChangeNetBIOSNameFailed);
			}
			else if (result == DialogResult.Abort)
			{
				// 接続状態を問い合わせコールバック
				bool[] connect_flg = new bool[1] {false};
				// The array works as an out-parameter: a callback may set element 0, and it stays
				// false if no callback sets it.
				callSettingsDialogCallback(SettingsDialog.InfoSTS.GetConnectingState, connect_flg);

				if (connect_flg[0])
				{
					// メインフォーム側送受信スレッドの切断コールバック
					callSettingsDialogCallback(SettingsDialog.InfoSTS.Disconnected, null);
				}
				else
				{
					// ホスト名の接続に失敗しましたメッセージ
					ShowMessage(MessageType.Warning_ChangeNetBIOSNameFailed);
					DialogResult = DialogResult.None;
				}
			}

			// 情報更新の再開してもらう
			callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, false);

			LogOut.FUNC_OUT("SettingsDialog.btNetBIOSNameChange_Click()");
		}

		//==========================
		// 通知表示設定OKボタン押下時の動作
		//==========================
		private void btOK_Notification_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btOK_Notification_Click()");

			// OK終了
			DialogResult = DialogResult.OK;
			// Close raises SettingsDialog_FormClosing, where the OK result triggers validation and
			// saving and may cancel the close.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btOK_Notification_Click()");
		}

		//==========================
		// ログイン設定OKボタン押下時の動作
		//==========================
		private void btOK_IDPassword_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btOK_IDPassword_Click()");

			//OK終了
			DialogResult = DialogResult.OK;
			// Also the form's AcceptButton, so Enter takes this path.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btOK_IDPassword_Click()");
		}

		//==========================
		// スタートアップ設定OKボタン押下時の動作
		//==========================
		private void btOK_Startup_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btOK_Startup_Click()");

			// OK終了
			DialogResult = DialogResult.OK;
			// Same OK path as the other tabs: SettingsDialog_FormClosing validates and saves the
			// settings of all three tabs, not just this one.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btOK_Startup_Click()");
		}

		//==========================
		// 通知表示設定適用ボタン押下時の動作
		//==========================
		private void btApplication_Notification_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btApplication_Notification_Click()");

			// 適用終了
			DialogResult = DialogResult.Yes;
			// Yes means apply: FormClosing validates and saves, then always cancels the close, so
			// the dialog stays open.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btApplication_Notification_Click()");
		}

		//==========================
		// ログイン設定適用ボタン押下時の動作
		//==========================
		private void btApplication_IDPassword_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btApplication_IDPassword_Click()");

			// 適用終了
			DialogResult = DialogResult.Yes;
			// Same apply path as the notification tab.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btApplication_IDPassword_Click()");
		}

		//==========================
		// スタートアップ設定適用ボタン押下時の動作
		//==========================
		private void btApplication_Startup_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btApplication_Startup_Click()");

			// 適用終了
			DialogResult = DialogResult.Yes;
			// Same apply path as the notification tab.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btApplication_Startup_Click()");
		}

		//==========================
		// 通知表示設定キャンセルボタン押下時の動作
		//==========================
		private void btCancel_Notification_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btCancel_Notification_Click()");

			// キャンセル終了
			DialogResult = DialogResult.Cancel;
			// A Cancel result skips both branches in FormClosing, so nothing is saved.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btCancel_Notification_Click()");
		}

		//==========================
		// ログイン設定キャンセルボタン押下時の動作
		//==========================
		private void btCancel_IDPassword_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btCancel_IDPassword_Click()");

			// キャンセル終了
			DialogResult = DialogResult.Cancel;
			// The button's DialogResult is also Cancel, and it is the form's CancelButton, so Esc
			// closes the dialog the same way.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btCancel_IDPassword_Click()");
		}

		//==========================
		// スタートアップ設定キャンセルボタン押下時の動作
		//==========================
		private void btCancel_Startup_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.btCancel_Startup_Click()");

			// キャンセル終了
			DialogResult = DialogResult.Cancel;
			// Closes without saving, as on the other tabs.
			Close();

			LogOut.FUNC_OUT("SettingsDialog.btCancel_Startup_Click()");
		}

		//==========================
		// ホスト選択リストの選択項目変更時の動作
		//==========================
		private void cmbTerminalName_SelectedIndexChanged(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.cmbTerminalName_SelectedIndexChanged()");

			// Reloads the paired names from s so that the check below sees names added or renamed
			// since Load.
			pairingTerminal = s.GetAllname();

			// テキストボックスの読み書き不可状態を切り替え
			ChangeTextBoxVisible();

			LogOut.FUNC_OUT("SettingsDialog.cmbTerminalName_SelectedIndexChanged()");
		}

		//==========================
		// ホスト選択リストの直接入力時の動作
		//==========================
		private void cmbTerminalName_TextChanged(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.cmbTerminalName_TextChanged()");

			// FormClosing sets httpFlag just before writing the stripped name, so the TextChanged
			// event that write raises skips ChangeTextBoxVisible, which would otherwise clear or
			// refill the fields during saving. The flag is then reset so the next edit is handled
			// normally.
			if (!httpFlag)
			{
				// テキストボックスへの読み書きの可否を切り替え
				ChangeTextBoxVisible();
			}
			else
			{
				httpFlag = false;
			}

			LogOut.FUNC_OUT("SettingsDialog.cmbTerminalName_TextChanged()");
		}

		//==========================
		// ダイアログロード時の動作
		//==========================
		private void SettingsDialog_Load(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.SettingsDialog_Load()");

			// This is the first point where the field s is set.
			try
			{
				// 設定ファイルクラスの取得
				s = Settings.GetInstance();
			}
			catch (Exception ex)
			{
				LogOut.WriteLine(LogOut.LogType_Error, "SettingsDialog.SettingsDialog_Load() " + ex.Message);
			}

			// 端末情報の取得
			si = s.GetCurrentTerminalInfo();
			// Must be filled before any Text or SelectedItem assignment below, because those raise
			// events that run ChangeTextBoxVisible over this list.
			pairingTerminal = s.GetAllname();

			// 端末名プルダウンの充足
			cmbTerminalName.Items.Clear();
			// The list is filled, in order of preference, from the paired names, else the current
			// host's name, else a placeholder resource text.
			if (pairingTerminal.Count != 0)
			{
				foreach (string name in pairingTerminal)
				{
					cmbTerminalName.Items.Add(name);
				}
			}
			else if (si != null)
			{
				cmbTerminalName.Items.Add(si.TerminalName);
			}
			else
			{
				cmbTerminalName.Items.Add(EasyDataTransfer.Properties.Resources.TerminalNothingInput_Text);
			}

			// 端末情報が会った場合は
			if (si != null)
			{
				// 端末名プルダウンに選択されている端末名を追加
				if (terminalName == null)
				{
					// Setting Text raises TextChanged, which fills the ID, password and controls
					// for a paired host.
					cmbTerminalName.Text = si.TerminalName;
				}
				else
				{
					// 端末名が指定されている場合は初回接続扱い
					firstSettingsFlag = true;
					// Host-name change is disabled for a first connection.
					btNetBIOSNameChange.Enabled = false;
					// Selecting a listed name raises SelectedIndexChanged, which fills the fields
					// for it. A name not in the list is typed into the box instead.
					cmbTerminalName.SelectedItem = terminalName;
					if (cmbTerminalName.SelectedItem == null)
					{
						// Typing an unlisted name raises TextChanged, which clears and enables the
						// ID and password boxes.
						cmbTerminalName.Text = terminalName;
					}
				}

				// 通知状態の初期化
				cbMail.Checked = si.NotifyMail;
				// Together with the line above, these reset the checkboxes to the current host's
				// values, overriding any values that ChangeTextBoxVisible loaded for terminalName.
				cbSMS.Checked = si.NotifySMS;
				cbGmail.Checked = si.NotifyGmail;
				cbEmail.Checked = si.NotifyEmail;
				cbCall.Checked = si.NotifyPhonecall;
				cbSchedule.Checked = si.NotifySchedule;
				cmbCheckInterval.Text = si.NotifyInterval.ToString() + EasyDataTransfer.Properties.Resources.NotifySettingMinute_Text;
			}
			// 端末情報がない場合は
			else
			{
				// An empty record lets later code read si without null checks; saving always
				// starts with a first connection.
				si = new SettingInfo();

				// 端末名プルダウンの1番目の端末名を追加
				if (terminalName == null)
				{
					// Items[0] always exists here, because the fill step above adds at least one
					// entry.
					cmbTerminalName.SelectedItem = cmbTerminalName.Items[0];
				}
				// 指定された端末名を選択する
				else
				{
					cmbTerminalName.SelectedItem = terminalName;
					if (cmbTerminalName.SelectedItem == null)
					{
						cmbTerminalName.Text = terminalName;
					}
				}

				// 初回設定フラグをON
				firstSettingsFlag = true;
				btNetBIOSNameChange.Enabled = false;

				// 通知状態の初期化
				cbMail.Checked = true;
				// Only three boxes are set; SMS, Gmail and Email keep their current state, which
				// is checked in the designer unless ChangeTextBoxVisible changed it.
				cbCall.Checked = true;
				cbSchedule.Checked = true;
				// Defaults to the first entry in the list, which is 1 minute.
				cmbCheckInterval.Text = cmbCheckInterval.Items[0].ToString();
			}


			// スタートアップの初期化
			if (File.Exists(startupFilePath))
			{
				// The checkbox is ticked only when the shortcut exists and its target matches this
				// executable, compared case-insensitively.
				if (Utilities.GetShortcutFileTargetPath(startupFilePath).ToLower() == Application.ExecutablePath.ToLower())
				{
					cbStartup.Checked = true;
				}
				else
				{
					cbStartup.Checked = false;
				}
			}
			else
			{
				cbStartup.Checked = false;
			}

			// 各メールの格好をつける
			cbMail.Text = EasyDataTransfer.Properties.Resources.TURTLE_EMail_Text;
			// The mail checkbox captions are replaced at runtime with resource texts.
			cbSMS.Text = EasyDataTransfer.Properties.Resources.TURTLE_CMail_Text;
			cbEmail.Text = EasyDataTransfer.Properties.Resources.TURTLE_PCMail_Text;

			LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_Load()");
		}

		//==========================
		// ダイアログフォームのクローズで発生する動作
		//==========================
		private void SettingsDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			LogOut.FUNC_IN("SettingsDialog.SettingsDialog_FormClosing()");

			// OKボタンの押下
			if (this.DialogResult == DialogResult.OK)
			{
				// テキストから先頭と末尾のhttp, https装飾を削除する
				string str = StripHttpsFormHostName(cmbTerminalName.Text);

				// 端末名、ユーザー名、パスワードのいずれかが未入力だったら
				if (str == "" || tbTerminalID.Text == "" || tbTerminalPassword.Text == "")
				{
					// 未入力メッセージ
					ShowMessage(MessageType.Info_NoInputSettingsParam);
					// Cancelling the close keeps the dialog open for correction, and nothing is
					// saved.
					e.Cancel = true;
					LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_FormClosing()");
					return;
				}
				else if (tbTerminalPassword.Text.Length < 6)
				{
					// ログインパスワードは6文字以上です。メッセージ
					ShowMessage(MessageType.Info_InputShortPassword);
					// At least six characters are required. A paired host's mask is eight
					// characters, so it always passes.
					e.Cancel = true;
					LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_FormClosing()");
					return;
				}

				// URL装飾文字を削除した後の文字列だったら
				if (str != cmbTerminalName.Text)
				{
					// 再チェックフラグON
					httpFlag = true;

					// テキストボックスの状態を変更してイベント発行
					cmbTerminalName.Text = str;
				}


				// コントロールの読み書きフラグを制御
				callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, true);

				// 接続判定の前にダイアログを閉じないようにフォーム非表示の間に行う
				SaveSettingsParam();

				// コントロールの読み書きフラグを制御
				callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, false);

				// ダイアログの戻り値が未定義になった場合は閉じないようにする
				if (this.DialogResult == DialogResult.None)
				{
					// SaveSettingsParam sets None when a first connection fails, so the dialog
					// stays open for another try.
					e.Cancel = true;
				}
			}
			// 適用ボタンの押下
			else if (this.DialogResult == DialogResult.Yes)
			{
				// テキストから先頭と末尾のhttp, https装飾を削除する
				string str = StripHttpsFormHostName(cmbTerminalName.Text);

				// 端末名、ユーザー名、パスワードのいずれかが未入力だったら
				if (str == "" || tbTerminalID.Text == "" || tbTerminalPassword.Text == "")
				{
					// 未入力メッセージ
					ShowMessage(MessageType.Info_NoInputSettingsParam);
					e.Cancel = true;
					LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_FormClosing()");
					return;
				}
				else if (tbTerminalPassword.Text.Length < 6)
				{
					// ログインパスワードは6文字以上です。メッセージ
					ShowMessage(MessageType.Info_InputShortPassword);
					e.Cancel = true;
					LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_FormClosing()");
					return;
				}

				// URL装飾文字を削除した後の文字列だったら
				if (str != cmbTerminalName.Text)
				{
					// 再チェックフラグON
					httpFlag = true;

					// テキストボックスの状態を変更してイベント発行
					cmbTerminalName.Text = str;
				}


				// コントロールの読み書きフラグを制御
				callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, true);

				// 接続判定の前にダイアログを閉じないようにフォーム非表示の間に行う
				SaveSettingsParam();

				// コントロールの読み書きフラグを制御
				callSettingsDialogCallback(SettingsDialog.InfoSTS.FreezeInfoUpdate, false);

				// Apply always cancels the close, whether or not the save succeeded, so the dialog
				// stays open.
				e.Cancel = true;
			}
			// フォームの戻り値がキャンセルかそれ以外のとき
			else
			{
				// 何もしない
			}

			LogOut.FUNC_OUT("SettingsDialog.SettingsDialog_FormClosing()");
		}
		#endregion
	}
}
