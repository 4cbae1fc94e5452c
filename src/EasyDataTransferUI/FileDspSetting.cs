/*
 * Lets the user choose which file columns a given tab shows, as checkboxes in a ListView. On Load
 * it reads that tab's column display setting from the shared Settings instance, appends items
 * after the Name item the designer created, and checks each one to match. The Display and Hide
 * buttons, or the checkboxes themselves, toggle items, while the selection and check handlers keep
 * Name checked and enable only the button that would change the current item. OK copies the check
 * states back into the setting and stores it; Cancel ends without storing anything.
 */
namespace EasyDataTransferUI {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using EasyDataTransfer;
    using Properties = EasyDataTransfer.Properties;

    /// <summary>
    /// ファイルの表示列設定ダイアログクラスです。
    /// </summary>
    public partial class FileDspSetting : EasyDataTransferUI.UIBaseForm {
        /// <summary>
        /// Settings object from Settings.GetInstance, read on Load and written on OK.
        /// </summary>
        private EasyDataTransfer.Settings settings = null;
        /// <summary>
        /// Tab whose settings are read and written; every getColumnIndex call also takes it, so it
        /// decides each column's item index and whether optional columns exist.
        /// </summary>
        private TabType selectedTab;

        /// <summary>
        /// ファイル表示列設定ダイアログクラスのコンストラクタです。
        /// </summary>
        /// <param name="tab">選択されたタブ。</param>
        public FileDspSetting(TabType tab) {
            InitializeComponent();
            selectedTab = tab;
            settings = Settings.GetInstance();
        }

        // イベント

        private void FileDspSetting_Load(object sender, EventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.FileDspSetting_Load()");

            Settings.columnDispSetting st = settings.GetColumnDisplaySetting(selectedTab);

            // The Name item is already at index 0, added and checked by the designer. These three
            // are appended in a fixed order and, like the optional ones below, must land at the
            // indexes getColumnIndex reports for this tab, since every later lookup goes by index,
            // not by text.
            lvDispColumn.Items.Add(Properties.Resources.Column_Size_Text);
            lvDispColumn.Items.Add(Properties.Resources.Column_Category_Text);
            lvDispColumn.Items.Add(Properties.Resources.Column_ModifyDate_Text);
            // Each check state is copied from the matching flag; setting Checked raises
            // ItemChecked, which only logs when no item is focused.
            if (st.size) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Size)].Checked = true; } else {
                lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Size)].Checked = false;
            }
            if (st.category) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Category)].Checked = true; } else {
                lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Category)].Checked = false;
            }
            if (st.modifyDate) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.ModifyDate)].Checked = true; } else {
                lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.ModifyDate)].Checked = false;
            }
            // A non-positive index is taken to mean the tab has no such column, so neither the
            // item nor its check state is touched. CreateTime through Genre must be appended in
            // this order for indexes to line up: with Name 0, Size 1, Category 2 and ModifyDate 3,
            // a tab without CreateTime needs Title's index to be 4.
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.CreateTime) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_CreateTime_Text);
                if (st.createTime) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.CreateTime)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.CreateTime)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Title) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Title_Text);
                if (st.title) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Title)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Title)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Artist) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Artist_Text);
                if (st.artist) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Artist)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Artist)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Album) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Album_Text);
                if (st.album) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Album)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Album)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Duration) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Duration_Text);
                if (st.duration) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Duration)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Duration)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Track) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Track_Text);
                if (st.track) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Track)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Track)].Checked = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Genre) > 0) {
                lvDispColumn.Items.Add(Properties.Resources.Column_Genre_Text);
                if (st.genre) { lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Genre)].Checked = true; } else {
                    lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Genre)].Checked = false;
                }
            }

            // Starts with Name selected and focused; selecting it raises ItemSelectionChanged,
            // which disables both buttons because Name cannot be hidden.
            this.ActiveControl = lvDispColumn;
            lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Name)].Selected = true;
            lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Name)].Focused = true;

            LogOut.FUNC_OUT("FileDspSetting.FileDspSetting_Load()");
        }

        /// <summary>
        /// Stores nothing; setting DialogResult closes the dialog when it is shown modally. The
        /// designer also makes this the CancelButton with DialogResult.Cancel, so Esc ends the same
        /// way.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.btCancel_Click()");
            this.DialogResult = DialogResult.Cancel;
            LogOut.FUNC_OUT("FileDspSetting.btCancel_Click()");
        }

        private void btOK_Click(object sender, EventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.btOK_Click()");
            // Starts from the stored setting, so flags for columns this tab lacks keep their
            // stored values; Name has no flag here.
            Settings.columnDispSetting st = settings.GetColumnDisplaySetting(selectedTab);

            if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Size)].Checked) { st.size = true; } else { st.size = false; }
            if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Category)].Checked) { st.category = true; } else { st.category = false; }
            if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.ModifyDate)].Checked) { st.modifyDate = true; } else { st.modifyDate = false; }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.CreateTime) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.CreateTime)].Checked) { st.createTime = true; } else {
                    st.createTime = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Title) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Title)].Checked) { st.title = true; } else {
                    st.title = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Artist) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Artist)].Checked) { st.artist = true; } else {
                    st.artist = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Album) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Album)].Checked) { st.album = true; } else {
                    st.album = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Duration) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Duration)].Checked) { st.duration = true; } else {
                    st.duration = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Track) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Track)].Checked) { st.track = true; } else {
                    st.track = false;
                }
            }
            if (Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Genre) > 0) {
                if (lvDispColumn.Items[Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Genre)].Checked) { st.genre = true; } else {
                    st.genre = false;
                }
            }

            // The setting is written back for this tab before DialogResult is set, so the caller
            // sees OK only after the store.
            settings.SetColumnDisplaySetting(st, selectedTab);
            this.DialogResult = DialogResult.OK;
            LogOut.FUNC_OUT("FileDspSetting.btCancel_Click()");
        }

        /// <summary>
        /// Shared Click handler for Display and Hide. It acts on the first selected item, falling
        /// back to the focused one, and does nothing when neither exists.
        /// </summary>
        private void btDispOnOff_Click(object sender, EventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.btDisp_Click()");

            ListViewItem item = null;

            if (lvDispColumn.SelectedItems.Count > 0) {
                item = lvDispColumn.SelectedItems[0];
            } else if (lvDispColumn.FocusedItem != null) {
                item = lvDispColumn.FocusedItem;
            }

            if (item != null) {
                ButtonBase senderObj = sender as ButtonBase;
                // The two buttons are told apart by their Text, so their captions must stay
                // different.
                if (senderObj.Text == btDisp.Text) {
                    // Changing Checked raises ItemChecked, which updates which button is enabled.
                    item.Checked = true;
                } else if(senderObj.Text == btNonDisp.Text){
                    item.Checked = false;
                }
                // Clicking the button took focus off the list, so the item is reselected and focus
                // returned to keep the highlight and keyboard use on it.
                item.Selected = true;
                item.Focused = true;
                lvDispColumn.Focus();
            }

            LogOut.FUNC_OUT("FileDspSetting.btDisp_Click()");
        }
        
        /// <summary>
        /// Runs on deselection as well as selection. With nothing selected the buttons keep their
        /// state; otherwise only the button that would change the item is enabled: Hide for a
        /// checked item, Display for an unchecked one, neither for Name.
        /// </summary>
        private void lvDispColumn_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.lvDispColumn_ItemSelectionChanged()");

            if (lvDispColumn.SelectedItems.Count <= 0) {
                LogOut.WriteLine(LogOut.LogType_Error, "not select item");
            } else if (e.ItemIndex == Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Name)) {
                // Also re-checks Name in case it was unchecked, since it cannot be hidden.
                lvDispColumn.Items[e.ItemIndex].Checked = true;
                btDisp.Enabled = false;
                btNonDisp.Enabled = false;
            } else if (e.Item.Checked == true) {
                btDisp.Enabled = false;
                btNonDisp.Enabled = true;
            } else {
                btDisp.Enabled = true;
                btNonDisp.Enabled = false;
            }

            LogOut.FUNC_OUT("FileDspSetting.lvDispColumn_ItemSelectionChanged()");
        }

        /// <summary>
        /// Also fires when the user clicks a checkbox directly. The toggled item becomes the
        /// selected and focused one so the buttons follow it, and Name is re-checked so it never
        /// stays unchecked; that re-check raises this event again, which lands in the same branch
        /// with nothing left to change.
        /// </summary>
        private void lvDispColumn_ItemChecked(object sender, ItemCheckedEventArgs e) {
            LogOut.FUNC_IN("FileDspSetting.lvDispColumn_ItemChecked()");

            ListView lstview = sender as ListView;

            // With no focused item only an error is logged, and neither the selection nor the
            // buttons change.
            if (lstview.FocusedItem == null) {
                LogOut.WriteLine(LogOut.LogType_Error, "not focus item");
            } else {
                e.Item.Selected = true;
                e.Item.Focused = true;
                if (e.Item.Index == Utilities.getColumnIndex(ColumnPosType.Abs, selectedTab, ColumnType.Name)) {
                    e.Item.Checked = true;
                    btDisp.Enabled = false;
                    btNonDisp.Enabled = false;
                } else if (e.Item.Checked == true) {
                    btDisp.Enabled = false;
                    btNonDisp.Enabled = true;
                } else {
                    btDisp.Enabled = true;
                    btNonDisp.Enabled = false;
                }
            }

            LogOut.FUNC_OUT("FileDspSetting.lvDispColumn_ItemChecked()");
        }
    }
}
