/*
 * Shows a small borderless popup while a request goes to the remote terminal, and closes itself
 * with a DialogResult that reports how the request ended. On Load it prepares the sending image
 * and, depending on the SendingDialogType given to the constructor, calls AppLaunch or
 * MarketSearch on RemoteTerminal with the stored word and a callback. The callback can arrive on
 * another thread, so the image change and the close are marshalled to the UI thread with Invoke.
 * Success swaps in the completion image and starts a one-shot 3000 ms timer whose handler closes
 * with OK; other results close at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EasyDataTransfer;

namespace EasyDataTransferUI
{
    /// <summary>
    /// 画像データの更新、PCから端末へのデータ送信時に表示するダイアログ
    /// </summary>
    public class SendingDialog : UIBaseForm
    {
        /// <summary> 必要なデザイナ変数です。 </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) ) {
                components.Dispose();
            }
            if( disposing ) {
                // The timer is not in components, and the bitmap is made in code.
                sendTimer.Dispose();
                // sendingBmp is still null if Load never ran.
                if( sendingBmp != null ) {
                    sendingBmp.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.pbProgressBar = new System.Windows.Forms.PictureBox();
            this.sendTimer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendTimer)).BeginInit();
            this.SuspendLayout();
            // 
            // pbProgressBar
            // 
            this.pbProgressBar.BackColor = System.Drawing.Color.Transparent;
            this.pbProgressBar.Image = global::EasyDataTransfer.Properties.Resources.popup_sending_animation;
            this.pbProgressBar.Location = new System.Drawing.Point(25, 46);
            this.pbProgressBar.Name = "pbProgressBar";
            this.pbProgressBar.Size = new System.Drawing.Size(86, 7);
            this.pbProgressBar.TabIndex = 0;
            this.pbProgressBar.TabStop = false;
            // 
            // sendTimer
            // 
            this.sendTimer.AutoReset = false;
            this.sendTimer.Interval = 3000D;
            this.sendTimer.SynchronizingObject = this;
            this.sendTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.sendTimer_Elapsed);
            // 
            // SendingDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(136, 76);
            this.Controls.Add(this.pbProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SendingDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.TransparencyKey = System.Drawing.SystemColors.Control;
            this.Load += new System.EventHandler(this.SendingDialog_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SendingDialog_Paint);
            ((System.ComponentModel.ISupportInitialize)(this.pbProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sendTimer)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region コンストラクタ・シグネチャ定義
        public SendingDialog(SendingDialogType type, string word) : base()
        {
            LogOut.FUNC_IN("SendingDialog.SendingDialog()");
            // InitializeComponent runs first so sendTimer and pbProgressBar exist; the type and
            // word are only stored here and used when Load fires.
            InitializeComponent();
            rt = RemoteTerminal.GetInstance();
            sendType = type;
            sendingWord = word;
            LogOut.FUNC_OUT("SendingDialog.SendingDialog()");
        }
        #endregion

        #region private メソッド
        /// <summary>
        /// 送信中の画像から、送信完了の画像に更新する
        /// </summary>
        private delegate void changeCompleteImageDelegate();
        /// <summary>
        /// 送信中の画像から、送信完了の画像に変更する
        /// </summary>
        private void changeCompleteImage()
        {
            LogOut.FUNC_IN("SendingDialog.changeCompleteImage()");
            // Invoke reruns this method on the UI thread and waits for it to finish before
            // returning.
            if (this.InvokeRequired) {
                this.Invoke(new changeCompleteImageDelegate(changeCompleteImage), new object[] { });
                return;
            }

            // The old bitmap is disposed before it is replaced so its GDI resources are freed;
            // Paint only ever draws the current one.
            if (sendingBmp != null) {
                sendingBmp.Dispose();
            }
            sendingBmp = new Bitmap(EasyDataTransfer.Properties.Resources.popup_sending_2);
            // Red pixels turn transparent, so the form background, which is the TransparencyKey
            // colour, shows through and those areas become see-through.
            sendingBmp.MakeTransparent(Color.Red);
            // The animated bar is hidden and Refresh repaints at once, so the completion image
            // appears before the timer starts.
            pbProgressBar.Visible = false;
            Refresh();
            LogOut.FUNC_OUT("SendingDialog.changeCompleteImage()");
        }

        /// <summary>
        /// 起動処理のコールバック
        /// </summary>
        /// <param name="result"></param>
        private void appLaunch_CB(int result)
        {
            LogOut.FUNC_IN("SendingDialog.appLaunch_CB() result="+result.ToString());
            // Codes come from RemoteTerminal: ResultOK shows the done image and closes with OK
            // after the timer, ResultDisconn closes with Abort, and ResultError or any other
            // value closes with No.
            switch (result) {
            case RemoteTerminal.ResultOK:
                changeCompleteImage();
                // AutoReset is false, so the timer raises Elapsed once and the dialog closes with
                // OK three seconds after success.
                sendTimer.Enabled = true;
                sendTimer.Start();
                break;
            case RemoteTerminal.ResultDisconn:
                invokeClose(DialogResult.Abort);
                break;
            case RemoteTerminal.ResultError:
            default:
                invokeClose(DialogResult.No);
                break;
            }
            LogOut.FUNC_OUT("SendingDialog.appLaunch_CB()");
        }
        /// <summary>
        /// 検索のコールバック
        /// </summary>
        /// <param name="result"></param>
        private void marketSearch_CB(int result)
        {
            LogOut.FUNC_IN("SendingDialog.marketSearch_CB() result="+result.ToString());
            // Same result mapping as appLaunch_CB.
            switch (result) {
            case RemoteTerminal.ResultOK:
                changeCompleteImage();
                sendTimer.Enabled = true;
                sendTimer.Start();
                break;
            case RemoteTerminal.ResultDisconn:
                invokeClose(DialogResult.Abort);
                break;
            case RemoteTerminal.ResultError:
            default:
                invokeClose(DialogResult.No);
                break;
            }
            LogOut.FUNC_OUT("SendingDialog.marketSearch_CB()");
        }

        /// <summary>
        /// SendingDialogを閉じる
        /// </summary>
        /// <param name="result">DialogResult</param>
        private delegate void invokeCloseDelegate(DialogResult result);
        /// <summary>
        /// SendingDialogを閉じる
        /// </summary>
        /// <param name="result">DialogResult</param>
        /// <remarks>呼出しスレッドの違いにより処理を分ける</remarks>
        private void invokeClose(DialogResult result)
        {
            LogOut.FUNC_IN("SendingDialog.invokeClose()");
            if (this.InvokeRequired) {
                // From another thread the close is marshalled with Invoke, skipped when the form
                // is already disposed, since Invoke on a disposed control throws.
                if (!this.IsDisposed) {
                    this.Invoke(new invokeCloseDelegate(invokeClose), new object[] { result });
                }
            } else {
                // Setting DialogResult gives ShowDialog its return value; Close then ends the
                // dialog.
                DialogResult = result;
                Close();
            }
            LogOut.FUNC_OUT("SendingDialog.invokeClose()");
        }
        #endregion

        #region Event ハンドラ
        private void sendTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            LogOut.FUNC_IN("SendingDialog.sendTimer_Elapsed()");
            // SynchronizingObject is this form, so Elapsed is raised on the UI thread and
            // invokeClose takes its direct path.
            DialogResult result = DialogResult.OK;
            invokeClose(result);
            LogOut.FUNC_OUT("SendingDialog.sendTimer_Elapsed()");
        }

        private void SendingDialog_Load(object sender, EventArgs e)
        {
            LogOut.FUNC_IN("SendingDialog.SendingDialog_Load()");
            //送信中画面の背景により、picture boxを透明し、中心にピュルと背景だけ見えるように
            sendingBmp = new Bitmap(EasyDataTransfer.Properties.Resources.popup_sending_1);
            // Same red-to-transparent treatment as the completion image in changeCompleteImage.
            sendingBmp.MakeTransparent(Color.Red);

            // For a type other than AppLaunch or SearchMarket no request is sent and no timer
            // starts, so nothing in this class closes the dialog.
            switch (sendType) {
            case SendingDialogType.AppLaunch:
                rt.AppLaunch(sendingWord, appLaunch_CB);
                break;
            case SendingDialogType.SearchMarket:
                rt.MarketSearch(sendingWord, marketSearch_CB);
                break;
            default:
                break;
            }
            LogOut.FUNC_OUT("SendingDialog.SendingDialog_Load()");
        }

        private void SendingDialog_Paint(object sender, PaintEventArgs e)
        {
            LogOut.FUNC_IN("SendingDialog.SendingDialog_Paint()");
            // Draws the current sending or completion bitmap at the top left of the client area on
            // every repaint.
            e.Graphics.DrawImage(sendingBmp, 0, 0);
            LogOut.FUNC_OUT("SendingDialog.SendingDialog_Paint()");
        }
        #endregion

        #region private メンバ
        private RemoteTerminal rt;
        /// <summary>
        /// Created in Load, replaced in changeCompleteImage and disposed in Dispose.
        /// </summary>
        private Bitmap sendingBmp;
        private SendingDialogType sendType;
        private string sendingWord;
        /// <summary>
        /// One-shot timer started only after a successful result.
        /// </summary>
        private System.Timers.Timer sendTimer;
        private PictureBox pbProgressBar;
        #endregion

    }
}
