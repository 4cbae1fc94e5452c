using System;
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
        /// コンストラクタ
        /// </summary>
        public Widget()
        {
            LogOut.FUNC_IN("Widget.Widget()");
            InitializeComponent();
            settings = Settings.GetInstance();
            rt = RemoteTerminal.GetInstance();
            LogOut.FUNC_OUT("Widget.Widget()");
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Widget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(240, 120);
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
            this.Location = settings.GetWidgetPoint();
            this.WindowState = settings.GetWidgetState();
            Properties.Settings.Default.WidgetMinimumFlag = (this.WindowState == FormWindowState.Minimized);
            LogOut.FUNC_OUT("Widget.Widget_Load()");
        }

        /// <summary>
        /// 端末未設定なら初期設定、設定済みならペアリングする
        /// </summary>
        private void Widget_Shown(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("Widget.Widget_Shown()");
            SettingInfo si = settings.GetCurrentTerminalInfo();
            if (si == null)
            {
                ShowMessage(MessageType.Info_FirstSettings);
                SettingsDialog dialog = new SettingsDialog();
                dialog.ShowDialog(this);
                dialog.Dispose();
                SaveSettings();
            }
            else
            {
                rt.PairingRequest(si.TerminalName, si.TerminalID, si.TerminalPW);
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
            if (ShowMessage(MessageType.Info_AppCloseCheck) == DialogResult.No)
            {
                e.Cancel = true;
                LogOut.FUNC_OUT("Widget.Widget_FormClosing()");
                return;
            }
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
    }
}
