/*
 * Shows a borderless pop-up list of devices next to the widget and passes the user's pick back to
 * the caller. The constructor keeps the caller's position and lists, Load fills the list box, and
 * Shown sizes and places the form. Clicking or leaving the list adds a name to the caller's list
 * and sets DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EasyDataTransfer;

namespace EasyDataTransferUI{
	public partial class TerminalList : UIBaseForm{

		public delegate void FirstSettingsDelegate(int result, int level);
		private delegate void invokeCloseDelegate(DialogResult result);

		private string tmpName = "";
		private Settings s;
		private Point widgetPosition;
		private Point terminalListPosition;
		private List<string> selectTerminal;
		private List<string> existTerminalList;
		private List<string> pairingTerminalList;

		/// <summary>
		/// select is kept by reference, so names added to it here are seen by the caller.
		/// </summary>
		public TerminalList(Point position, List<string> list, List<string> select){
			LogOut.FUNC_IN("TerminalList.TerminalList()");
			InitializeComponent();

			widgetPosition = position;
			existTerminalList = list;
			selectTerminal = select;
			LogOut.FUNC_OUT("TerminalList.TerminalList()");
		}


		/// <summary>　
		/// TerminalListをクリックした時
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lbTerminalList_Click(object sender, EventArgs e){
			LogOut.FUNC_IN("TerminalList.lbTerminalList_Click()");
			// The greyed placeholder shown when no device is set names no device.
			if(lbTerminalList.SelectedItem != null &&
			   lbTerminalList.SelectedItem.ToString() != EasyDataTransfer.Properties.Resources.TerminalNothing_Text){
				tmpName = lbTerminalList.SelectedItem.ToString();
				// Setting DialogResult closes a modal form before the mouse may leave the list, so
				// the choice is handed to the caller here too; it reads it after ShowDialog returns.
				selectTerminal.Add(tmpName);
				this.DialogResult = DialogResult.OK;
			}
			else{
				this.Close();
			}
			LogOut.FUNC_OUT("TerminalList.lbTerminalList_Click()");
		}

		/// <summary>
		/// ListBoxから範囲外に移動したらTerminalListを閉じる
		/// </summary>
		private void lbTerminalList_MouseLeave(object sender, EventArgs e){
			LogOut.FUNC_IN("TerminalList.lbTerminalList_MouseLeave()");
			//選択中の端末名をリストに追加し閉じる 
			selectTerminal.Add(tmpName);
			// An OK already set by a click is kept, and otherwise leaving the list cancels and
			// closes the form.
			if(this.DialogResult != DialogResult.OK){
				this.DialogResult = DialogResult.Cancel;
			}
			LogOut.FUNC_OUT("TerminalList.lbTerminalList_MouseLeave()");
		}

		/// <summary>
		/// TerminalListを表示する前にサイズと位置を変更する
		/// </summary>
		private void TerminalList_Shown(object sender, EventArgs e){
			LogOut.FUNC_IN("TerminalList.TerminalList_Shown()");
			// Puts the list's right edge 140 and its bottom edge 255 pixels from the widget's
			// corner, so a widget at (100, 200) with a 164x49 list gives (76, 406).
			terminalListPosition.X = widgetPosition.X + 140 - lbTerminalList.Width;
			terminalListPosition.Y = widgetPosition.Y + 255 - lbTerminalList.Height;
			this.Size = new Size(lbTerminalList.Width, lbTerminalList.Height);
			this.Location = terminalListPosition;
			LogOut.FUNC_OUT("TerminalList.TerminalList_Shown()");
		}


		/// <summary>
		/// Widgetが開いている端末のリストを作る
		/// </summary>
		private void TerminalList_Load(object sender, EventArgs e){
			LogOut.FUNC_IN("TerminalList.TerminalList_Load()");
			s = Settings.GetInstance();
			// Drops the designer's sample entries before filling.
			lbTerminalList.Items.Clear();

			// With no names from the caller, only the current device is listed, or a greyed
			// placeholder that a click just closes.
			if(existTerminalList.Count == 0){
				SettingInfo tmpTerminalInfo = s.GetCurrentTerminalInfo();
				if (tmpTerminalInfo != null)
				{
					lbTerminalList.Items.Add(tmpTerminalInfo.TerminalName);
				}
				else
				{
					lbTerminalList.Items.Add(EasyDataTransfer.Properties.Resources.TerminalNothing_Text);
					lbTerminalList.ForeColor = Color.FromArgb(170, 170, 170);
				}
			}
			else{
				pairingTerminalList = s.GetAllname();
				foreach(string name in existTerminalList){
					lbTerminalList.Items.Add(name);
				}
			}
			LogOut.FUNC_OUT("TerminalList.TerminalList_Load()");
		}
	}
}
