/*
 * Shows a properties dialog for one file selected in a tab and lets the user rename it. The
 * constructor stores the file object, the calling tab and that tab's list items. The Load handler
 * casts the object to the type for the tab, fills the labels, hides rows that do not apply and
 * resizes the form. The buttons only set DialogResult and close, and FormClosing does the work. It
 * validates the new name, asks before an extension change, checks the tab's list for a clash, and
 * renames through WaitDialog. OK closes afterwards, Apply stays open and refreshes, and Cancel
 * closes without renaming.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using EasyDataTransfer;

namespace EasyDataTransferUI
{
	public class PropertyDialog : UIBaseForm
	{
		/// <summary>コンポーネント</summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>サイズ表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleSize;
		/// <summary>名前表示用テキストボックス</summary>
		private System.Windows.Forms.TextBox tbName;
		/// <summary>OKボタン</summary>
		private System.Windows.Forms.Button btOK;
		/// <summary>名前表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleName;
		/// <summary>分類表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleCategory;
		/// <summary>更新日時表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleModifyDate;
		/// <summary>適用ボタン</summary>
		private System.Windows.Forms.Button btAdapt;
		/// <summary>キャンセルボタン</summary>
		private System.Windows.Forms.Button Cancel;
		/// <summary>撮影日時表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleTake;
		/// <summary>撮影日時表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTake;
		/// <summary>サイズ表示ラベル参照</summary>
		private System.Windows.Forms.Label lbSize;
		/// <summary>分類表示ラベル参照</summary>
		private System.Windows.Forms.Label lbCategory;
		/// <summary>更新日時表示ラベル参照</summary>
		private System.Windows.Forms.Label lbModifyDate;
		/// <summary>アーティスト表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleArtist;
		/// <summary>アーティスト表示ラベル参照</summary>
		private System.Windows.Forms.Label lbArtist;
		/// <summary>アルバム表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleAlbum;
		/// <summary>アルバム表示ラベル参照</summary>
		private System.Windows.Forms.Label lbAlbum;
		/// <summary>再生時間表示ラベル参照</summary>
		private System.Windows.Forms.Label lbDuration;
		/// <summary>再生時間表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleDuration;
		/// <summary>トラック表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTrack;
		/// <summary>トラック表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleTrack;
		/// <summary>ジャンル表示ラベル参照</summary>
		private System.Windows.Forms.Label lbGenre;
		/// <summary>ジャンル表示ラベル参照</summary>
		private System.Windows.Forms.Label lbTitleGenre;
		/// <summary>編集前パス</summary>
		private String BeforePath;
		/// <summary>
		/// Full path of the file as last renamed. It is passed to WaitForRenameFile as the source
		/// and replaced by NewPath after a successful Apply, so a second Apply renames from the new
		/// name.
		/// </summary>
		private String BeforeNamePath;
		/// <summary>編集前名前</summary>
		private String BeforeName;
		/// <summary>編集前拡張子</summary>
		private String BeforeExt;
		/// <summary>選択されているタブ</summary>
		private TabType SelectedTab;
		/// <summary>information of selected file</summary>
		private Object FileInfo;
		/// <summary>information of selected file</summary>
		private WFileInfo File;
		/// <summary>information of selected file</summary>
		private GFileInfo Gallery;
		/// <summary>information of selected file</summary>
		private MFileInfo Music;
		/// <summary>ファイルリストビューアイテムコレクション</summary>
		private ListView.ListViewItemCollection FileCollection;

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the full music layout: every metadata row, buttons at y 233 and a 454 by 263
		/// client area. Load moves the buttons and shrinks the form for the folder and gallery
		/// tabs. The name box accepts at most 63 characters, and AcceptButton makes Enter act as
		/// OK, which goes through the same FormClosing checks.
		/// </summary>
		private void InitializeComponent()
        {
			this.btOK = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.btAdapt = new System.Windows.Forms.Button();
			this.lbTitleModifyDate = new System.Windows.Forms.Label();
			this.lbTitleCategory = new System.Windows.Forms.Label();
			this.lbTitleName = new System.Windows.Forms.Label();
			this.lbTitleSize = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.lbTitleTake = new System.Windows.Forms.Label();
			this.lbTake = new System.Windows.Forms.Label();
			this.lbSize = new System.Windows.Forms.Label();
			this.lbCategory = new System.Windows.Forms.Label();
			this.lbModifyDate = new System.Windows.Forms.Label();
			this.lbTitleArtist = new System.Windows.Forms.Label();
			this.lbArtist = new System.Windows.Forms.Label();
			this.lbTitleAlbum = new System.Windows.Forms.Label();
			this.lbAlbum = new System.Windows.Forms.Label();
			this.lbDuration = new System.Windows.Forms.Label();
			this.lbTitleDuration = new System.Windows.Forms.Label();
			this.lbTrack = new System.Windows.Forms.Label();
			this.lbTitleTrack = new System.Windows.Forms.Label();
			this.lbGenre = new System.Windows.Forms.Label();
			this.lbTitleGenre = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(191, 233);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 4;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// Cancel
			// 
			this.Cancel.Location = new System.Drawing.Point(272, 233);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 12;
			this.Cancel.Text = "キャンセル";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Cancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btAdapt
			// 
			this.btAdapt.Location = new System.Drawing.Point(353, 233);
			this.btAdapt.Name = "btAdapt";
			this.btAdapt.Size = new System.Drawing.Size(75, 23);
			this.btAdapt.TabIndex = 11;
			this.btAdapt.Text = "適用";
			this.btAdapt.UseVisualStyleBackColor = true;
			this.btAdapt.Click += new System.EventHandler(this.btAdapt_Click);
			// 
			// lbTitleModifyDate
			// 
			this.lbTitleModifyDate.AutoSize = true;
			this.lbTitleModifyDate.Location = new System.Drawing.Point(23, 86);
			this.lbTitleModifyDate.Name = "lbTitleModifyDate";
			this.lbTitleModifyDate.Size = new System.Drawing.Size(55, 12);
			this.lbTitleModifyDate.TabIndex = 10;
			this.lbTitleModifyDate.Text = "更新日時:";
			// 
			// lbTitleCategory
			// 
			this.lbTitleCategory.AutoSize = true;
			this.lbTitleCategory.Location = new System.Drawing.Point(23, 64);
			this.lbTitleCategory.Name = "lbTitleCategory";
			this.lbTitleCategory.Size = new System.Drawing.Size(31, 12);
			this.lbTitleCategory.TabIndex = 9;
			this.lbTitleCategory.Text = "種類:";
			// 
			// lbTitleName
			// 
			this.lbTitleName.AutoSize = true;
			this.lbTitleName.Location = new System.Drawing.Point(23, 22);
			this.lbTitleName.Name = "lbTitleName";
			this.lbTitleName.Size = new System.Drawing.Size(31, 12);
			this.lbTitleName.TabIndex = 7;
			this.lbTitleName.Text = "名前:";
			// 
			// lbTitleSize
			// 
			this.lbTitleSize.AutoSize = true;
			this.lbTitleSize.Location = new System.Drawing.Point(23, 43);
			this.lbTitleSize.Name = "lbTitleSize";
			this.lbTitleSize.Size = new System.Drawing.Size(36, 12);
			this.lbTitleSize.TabIndex = 8;
			this.lbTitleSize.Text = "サイズ:";
			// 
			// tbName
			// 
			this.tbName.Location = new System.Drawing.Point(97, 19);
			this.tbName.MaxLength = 63;
			this.tbName.Name = "tbName";
			this.tbName.Size = new System.Drawing.Size(331, 19);
			this.tbName.TabIndex = 1;
			// 
			// lbTitleTake
			// 
			this.lbTitleTake.AutoSize = true;
			this.lbTitleTake.Location = new System.Drawing.Point(23, 108);
			this.lbTitleTake.Name = "lbTitleTake";
			this.lbTitleTake.Size = new System.Drawing.Size(55, 12);
			this.lbTitleTake.TabIndex = 16;
			this.lbTitleTake.Text = "撮影日時:";
			// 
			// lbTake
			// 
			this.lbTake.AutoSize = true;
			this.lbTake.Location = new System.Drawing.Point(95, 108);
			this.lbTake.Name = "lbTake";
			this.lbTake.Size = new System.Drawing.Size(11, 12);
			this.lbTake.TabIndex = 17;
			this.lbTake.Text = "-";
			// 
			// lbSize
			// 
			this.lbSize.AutoSize = true;
			this.lbSize.Location = new System.Drawing.Point(95, 43);
			this.lbSize.Name = "lbSize";
			this.lbSize.Size = new System.Drawing.Size(11, 12);
			this.lbSize.TabIndex = 18;
			this.lbSize.Text = "-";
			// 
			// lbCategory
			// 
			this.lbCategory.AutoSize = true;
			this.lbCategory.Location = new System.Drawing.Point(95, 64);
			this.lbCategory.Name = "lbCategory";
			this.lbCategory.Size = new System.Drawing.Size(11, 12);
			this.lbCategory.TabIndex = 19;
			this.lbCategory.Text = "-";
			// 
			// lbModifyDate
			// 
			this.lbModifyDate.AutoSize = true;
			this.lbModifyDate.Location = new System.Drawing.Point(95, 86);
			this.lbModifyDate.Name = "lbModifyDate";
			this.lbModifyDate.Size = new System.Drawing.Size(11, 12);
			this.lbModifyDate.TabIndex = 20;
			this.lbModifyDate.Text = "-";
			// 
			// lbTitleArtist
			// 
			this.lbTitleArtist.AutoSize = true;
			this.lbTitleArtist.Location = new System.Drawing.Point(23, 129);
			this.lbTitleArtist.Name = "lbTitleArtist";
			this.lbTitleArtist.Size = new System.Drawing.Size(59, 12);
			this.lbTitleArtist.TabIndex = 21;
			this.lbTitleArtist.Text = "アーティスト:";
			// 
			// lbArtist
			// 
			this.lbArtist.AutoSize = true;
			this.lbArtist.Location = new System.Drawing.Point(95, 129);
			this.lbArtist.Name = "lbArtist";
			this.lbArtist.Size = new System.Drawing.Size(11, 12);
			this.lbArtist.TabIndex = 22;
			this.lbArtist.Text = "-";
			// 
			// lbTitleAlbum
			// 
			this.lbTitleAlbum.AutoSize = true;
			this.lbTitleAlbum.Location = new System.Drawing.Point(23, 148);
			this.lbTitleAlbum.Name = "lbTitleAlbum";
			this.lbTitleAlbum.Size = new System.Drawing.Size(46, 12);
			this.lbTitleAlbum.TabIndex = 23;
			this.lbTitleAlbum.Text = "アルバム:";
			// 
			// lbAlbum
			// 
			this.lbAlbum.AutoSize = true;
			this.lbAlbum.Location = new System.Drawing.Point(95, 148);
			this.lbAlbum.Name = "lbAlbum";
			this.lbAlbum.Size = new System.Drawing.Size(11, 12);
			this.lbAlbum.TabIndex = 24;
			this.lbAlbum.Text = "-";
			// 
			// lbDuration
			// 
			this.lbDuration.AutoSize = true;
			this.lbDuration.Location = new System.Drawing.Point(95, 168);
			this.lbDuration.Name = "lbDuration";
			this.lbDuration.Size = new System.Drawing.Size(11, 12);
			this.lbDuration.TabIndex = 26;
			this.lbDuration.Text = "-";
			// 
			// lbTitleDuration
			// 
			this.lbTitleDuration.AutoSize = true;
			this.lbTitleDuration.Location = new System.Drawing.Point(23, 168);
			this.lbTitleDuration.Name = "lbTitleDuration";
			this.lbTitleDuration.Size = new System.Drawing.Size(55, 12);
			this.lbTitleDuration.TabIndex = 25;
			this.lbTitleDuration.Text = "再生時間:";
			// 
			// lbTrack
			// 
			this.lbTrack.AutoSize = true;
			this.lbTrack.Location = new System.Drawing.Point(95, 188);
			this.lbTrack.Name = "lbTrack";
			this.lbTrack.Size = new System.Drawing.Size(11, 12);
			this.lbTrack.TabIndex = 28;
			this.lbTrack.Text = "-";
			// 
			// lbTitleTrack
			// 
			this.lbTitleTrack.AutoSize = true;
			this.lbTitleTrack.Location = new System.Drawing.Point(23, 188);
			this.lbTitleTrack.Name = "lbTitleTrack";
			this.lbTitleTrack.Size = new System.Drawing.Size(62, 12);
			this.lbTitleTrack.TabIndex = 27;
			this.lbTitleTrack.Text = "トラック番号:";
			// 
			// lbGenre
			// 
			this.lbGenre.AutoSize = true;
			this.lbGenre.Location = new System.Drawing.Point(95, 207);
			this.lbGenre.Name = "lbGenre";
			this.lbGenre.Size = new System.Drawing.Size(11, 12);
			this.lbGenre.TabIndex = 30;
			this.lbGenre.Text = "-";
			// 
			// lbTitleGenre
			// 
			this.lbTitleGenre.AutoSize = true;
			this.lbTitleGenre.Location = new System.Drawing.Point(23, 207);
			this.lbTitleGenre.Name = "lbTitleGenre";
			this.lbTitleGenre.Size = new System.Drawing.Size(44, 12);
			this.lbTitleGenre.TabIndex = 29;
			this.lbTitleGenre.Text = "ジャンル:";
			// 
			// PropertyDialog
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(454, 263);
			this.Controls.Add(this.lbGenre);
			this.Controls.Add(this.lbTitleGenre);
			this.Controls.Add(this.lbTrack);
			this.Controls.Add(this.lbTitleTrack);
			this.Controls.Add(this.lbDuration);
			this.Controls.Add(this.lbTitleDuration);
			this.Controls.Add(this.lbAlbum);
			this.Controls.Add(this.lbTitleAlbum);
			this.Controls.Add(this.lbArtist);
			this.Controls.Add(this.lbTitleArtist);
			this.Controls.Add(this.lbModifyDate);
			this.Controls.Add(this.lbCategory);
			this.Controls.Add(this.lbSize);
			this.Controls.Add(this.lbTake);
			this.Controls.Add(this.lbTitleTake);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.btAdapt);
			this.Controls.Add(this.lbTitleModifyDate);
			this.Controls.Add(this.lbTitleCategory);
			this.Controls.Add(this.lbTitleName);
			this.Controls.Add(this.lbTitleSize);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.tbName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PropertyDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "プロパティ";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PropertyDialog_FormClosing);
			this.Load += new System.EventHandler(this.PropertyDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#region コンストラクタ
		/// <summary>
		/// プロパティ画面コンストラクタ
		/// </summary>
		/// <param name="obj">選択してきたファイルの情報</param>
		/// <param name="Tab">このダイアログを呼び出したタブ</param>
		/// <param name="Collection">呼び出したタブのファイルリストビューアイテムコレクション</param>
		public PropertyDialog(Object obj, TabType Tab ,System.Windows.Forms.ListView.ListViewItemCollection Collection)
		{
			// Only stores the arguments and builds the controls. Nothing is read from the file
			// object until the Load event, so the object and the tab must agree by the time the
			// dialog is shown.
			LogOut.FUNC_IN("PropertyDialog()");

			//呼び出しタブを保存
			SelectedTab = Tab;
			//保存先格納場所
			FileInfo = obj;
			//ファイルリストビューを格納
			FileCollection = Collection;


			//初期化をする
			InitializeComponent();

			LogOut.FUNC_OUT("PropertyDialog()");
		}
		#endregion

		/// <summary>
		/// Also called again from FormClosing after an Apply that changed the extension. If the tab
		/// is none of Folder, Image, Movie or Music, no branch runs and every value label keeps its
		/// designer text "-".
		/// </summary>
		void PropertyDialog_Load(object sender, EventArgs e)
		{

			LogOut.FUNC_IN("PropertyDialog_Load()");
			// The object passed in must match the tab: WFileInfo for Folder, GFileInfo for Image and
			// Movie, and MFileInfo for Music. A mismatch throws InvalidCastException.
			if (SelectedTab == TabType.Folder)
			{
				File = (WFileInfo)FileInfo;

				// Height 180 leaves room for the name, size, type and modified rows only; the
				// buttons move up to y 115 to stay inside it.
				this.Height = 180;
				btOK.Location = new System.Drawing.Point(191, 115);
				Cancel.Location = new System.Drawing.Point(272, 115);
				btAdapt.Location = new System.Drawing.Point(353, 115);


				// PathOnly becomes the directory prefix of the new path in FormClosing, and Path
				// is the rename source.
				BeforePath = File.PathOnly;
				BeforeNamePath = File.Path;
				//ファイル名格納
				BeforeName = File.FileName;
				//拡張子を抜き出す
				if (BeforeName.LastIndexOf('.') != -1)
				{
					// The extension keeps its dot and is lower-cased, so Photo.JPG gives .jpg, and
					// a later rename to photo.jpg is not treated as an extension change. When the
					// name has no dot, BeforeExt is not assigned here.
					BeforeExt = BeforeName.Substring(BeforeName.LastIndexOf('.')).ToLower();
				}
				//画面への設定
				//文字列を表示
				tbName.Text = BeforeName;

				//種類欄設定
				lbCategory.Text = File.TypeName;

				//更新日時欄設定
				//期待値 16文字 例)2010/03/11 19:57
				lbModifyDate.Text = File.TimeStamp.ToString("yyyy/MM/dd HH:mm");

				//サイズ欄
				//ファイルサイズ
				double size = File.FileSize;
				//値を変える

				//KB単位
				size = Math.Ceiling(size / 1024);
				//文字列生成
				String size_unit = size.ToString("f0") + " KB";
				//表示
				lbSize.Text = size_unit;

				//Modifyタイトルラベルを非表示にする
				lbTitleAlbum.Visible = false;
				// The size above is rounded up to whole KB: 1500 bytes shows as 2 KB, 1 byte as 1
				// KB and 0 bytes as 0 KB. All six extra rows, with their titles, are hidden for a
				// folder-tab item.
				lbTitleArtist.Visible = false;
				lbTitleDuration.Visible = false;
				lbTitleGenre.Visible = false;
				lbTitleTake.Visible = false;
				lbTitleTrack.Visible = false;

				lbAlbum.Visible = false;
				lbArtist.Visible = false;
				lbDuration.Visible = false;
				lbGenre.Visible = false;
				lbTake.Visible = false;
				lbTrack.Visible = false;
			}
			else if (SelectedTab == TabType.Image || SelectedTab == TabType.Movie)
			{
				Gallery = (GFileInfo)FileInfo;


				// Height 200 keeps one more row than the folder layout, the taken-date row filled
				// from CreateTime; the buttons move to y 135.
				this.Height = 200;
				btOK.Location = new System.Drawing.Point(191, 135);
				Cancel.Location = new System.Drawing.Point(272, 135);
				btAdapt.Location = new System.Drawing.Point(353, 135);

				BeforePath = Gallery.PathOnly;
				BeforeNamePath = Gallery.Path;
				//ファイル名格納
				BeforeName = Gallery.FileName;
				if (BeforeName.LastIndexOf('.') != -1)
				{
					BeforeExt = BeforeName.Substring(BeforeName.LastIndexOf('.')).ToLower();
				}

				//画面への設定
				//文字列を表示
				tbName.Text = BeforeName;

				//種類欄設定
				lbCategory.Text = Gallery.TypeName;

				//更新日時欄設定
				//期待値 16文字 例)2010/03/11 19:57
				lbModifyDate.Text = Gallery.TimeStamp.ToString("yyyy/MM/dd HH:mm");

				//取得日時
				lbTake.Text = Gallery.CreateTime.ToString("yyyy/MM/dd HH:mm");
				

				//サイズ欄
				//ファイルサイズ
				double size = Gallery.FileSize;
				//値を変える

				//KB単位
				size = Math.Ceiling(size / 1024);
				//文字列生成
				String size_unit = size.ToString("f0") + " KB";
				//表示
				lbSize.Text = size_unit;





				//Modifyタイトルラベルを非表示にする
				lbTitleAlbum.Visible = false;
				lbTitleArtist.Visible = false;
				lbTitleDuration.Visible = false;
				lbTitleGenre.Visible = false;
				lbTitleTrack.Visible = false;

				lbAlbum.Visible = false;
				lbArtist.Visible = false;
				lbDuration.Visible = false;
				lbGenre.Visible = false;
				lbTrack.Visible = false;

			}
			else if (SelectedTab == TabType.Music)
			{
				// The music layout keeps the designer height and button positions and hides no
				// row. The taken-date row is reused for the title by changing its caption.
				Music = (MFileInfo)FileInfo;

				BeforePath = Music.PathOnly;
				BeforeNamePath = Music.Path;
				//ファイル名格納
				BeforeName = Music.FileName;
				if (BeforeName.LastIndexOf('.') != -1)
				{
					BeforeExt = BeforeName.Substring(BeforeName.LastIndexOf('.')).ToLower();
				}

				//画面への設定
				//文字列を表示
				tbName.Text = BeforeName;

				//種類欄設定
				lbCategory.Text = Music.TypeName;

				//更新日時欄設定
				//期待値 16文字 例)2010/03/11 19:57
				lbModifyDate.Text = Music.TimeStamp.ToString("yyyy/MM/dd HH:mm");

				//タイトルを表示
				lbTitleTake.Text = "タイトル";
				// A null Title, Artist, Album, Track or Genre leaves its label empty, because
				// WinForms shows a null Text as an empty string.
				lbTake.Text = Music.Title;

				//アーティストを表示
				lbArtist.Text = Music.Artist;

				//アルバムを表示
				lbAlbum.Text = Music.Album;

				//トラック表示
				lbTrack.Text = Music.Track;

				//ジャンル表示
				lbGenre.Text = Music.Genre;

				//サイズ欄
				//ファイルサイズ
				double size = Music.FileSize;
				//値を変える

				//KB単位
				size = Math.Ceiling(size / 1024);
				//文字列生成
				String size_unit = size.ToString("f0") + " KB";
				//表示
				lbSize.Text = size_unit;

				//再生時間欄
				int second = Music.Duration / 1000;

				// Duration is treated as thousandths of a second. For example, 3725000 gives 3725
				// seconds, which is 1 hour, 2 minutes and 5 seconds, shown as 1:02:05. Hours are
				// not padded or capped at 24, and the remainder after dividing by 1000 is dropped.
				int hour = second / 3600;
				int minute = second%3600/60;
				int sec = second%3600%60;
				String time = hour.ToString() + ":" + minute.ToString("D2") + ":" + sec.ToString("D2");

				lbDuration.Text = time;
			}
			LogOut.FUNC_OUT("PropertyDialog_Load()");
		}


		/// <summary>
		/// Each button only sets DialogResult before Close. PropertyDialog_FormClosing reads that
		/// value to decide whether to rename, and it can cancel the close.
		/// </summary>
		private void btOK_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("PropertyDialog.btOK_Click()");
			this.DialogResult = System.Windows.Forms.DialogResult.OK;


			//Form_Closingでイベント
			this.Close();

			LogOut.FUNC_OUT("PropertyDialog.btOK_Click()");
		}

		private void btCancel_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("PropertyDialog.btCancel_Click()");
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			

			this.Close();
			LogOut.FUNC_OUT("PropertyDialog.btCancel_Click()");
		}

		/// <summary>
		/// Apply is signalled with DialogResult.Yes so that FormClosing can tell it apart from OK.
		/// </summary>
		private void btAdapt_Click(object sender, EventArgs e)
		{
			LogOut.FUNC_IN("PropertyDialog.btAdapt_Click()");
			this.DialogResult = System.Windows.Forms.DialogResult.Yes;
			
			//Form_Closingでイベント
			this.Close();
			LogOut.FUNC_OUT("PropertyDialog.btAdapt_Click()");
		}


		#region プロパティ画面の終了時イベント
		/// <summary>
		/// 表示終了時イベント
		/// </summary>
		/// <param name="sender">
		/// このイベントを発生させたオブジェクト
						///   <para>Tabオブジェクト</para></param>
		/// <param name="e">An <see cref="FormClosingEventArgs"/> that contains the event data.終了状態情報</param>		
		private void PropertyDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			LogOut.FUNC_IN("PropertyDialog.PropertyDialog_FormClosing()");

			// Stays null unless the name changed. It is then built from the old directory, a
			// forward slash and the trimmed name: dir and b.mp3 give dir/b.mp3.
			String NewPath = null;


			//OKが選択された場合
			if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				// Surrounding spaces are trimmed before any check, so a name of only spaces counts
				// as empty and is rejected with the uninput warning.
				String BuffFileName = tbName.Text;
				BuffFileName = BuffFileName.Trim();

				//空白確認
				if (BuffFileName == "")
				{
					//名前指定がない例外処理
					ShowMessage(UIBaseForm.MessageType.Warning_Uninput);

					//選択されたファイルに戻す
					tbName.Text = BeforeName;

					//ダイアログを継続表示する
					e.Cancel = true;
					// FUNC_OUT is logged before returning because the return skips the log call at
					// the end of the handler.
					LogOut.FUNC_OUT("PropertyDialog.PropertyDialog_FormClosing()");
					return;
				}

				//ファイル名チェック
				if (!Utilities.isLegalFileName(BuffFileName))
				{
					//入力不正エラー
					ShowMessage(UIBaseForm.MessageType.Warning_IllegalFileName);
					// Each rejection puts the original name back in the box and sets e.Cancel, so
					// the form stays open for another try.
					tbName.Text = BeforeName;

					//ダイアログを継続表示する
					e.Cancel = true;
					LogOut.FUNC_OUT("PropertyDialog.PropertyDialog_FormClosing()");
					return;
				}


				//文字列が異なる場合
				if (BuffFileName != BeforeName)
				{
					//拡張子なし例外
					if (BuffFileName.IndexOf('.') == 0)
					{
						//拡張子がない例外処理
						ShowMessage(UIBaseForm.MessageType.Warning_Uninput);

						//選択されたファイルに戻す
						tbName.Text = BeforeName;

						//ダイアログを継続表示する
						e.Cancel = true;
						return;
					}
					//拡張定を抜き出し、小文字にする
					String AfterExt = null;
					// AfterExt stays null when the new name has no dot. Renaming a.txt to a
					// therefore counts as an extension change and asks for confirmation.
					if (BuffFileName.LastIndexOf('.') != -1)
					{
						AfterExt = BuffFileName.Substring(BuffFileName.LastIndexOf('.')).ToLower();
					}

					//パス格納
					NewPath = BeforePath + "/" + BuffFileName;


					//拡張子が異なる
					if (BeforeExt != AfterExt)
					{
						// Only an explicit No cancels; any other answer continues with the rename
						// under the new extension.
						DialogResult MyResult;
						//変更するかを確認
						MyResult = ShowMessage(UIBaseForm.MessageType.Info_ChangeCheck);
						if( MyResult == System.Windows.Forms.DialogResult.No)
						{
							//選択されたファイルに戻す
							tbName.Text = BeforeName;
							//ダイアログを継続表示
							e.Cancel = true;
							return;
						}

					}
					//同名ファイルが無いか調べる
					for (int i = 0; i < FileCollection.Count ; i++ )
					{
						// Compares the new full path with the Path of every item's tag in the
						// calling tab's list, ignoring case, so B.MP3 clashes with an existing
						// b.mp3.
						WFileInfo Info = FileCollection[i].Tag as WFileInfo;
						if (String.Compare(NewPath, Info.Path, true) == 0)
						{
							//同名ファイルが存在するのでエラー
							ShowMessage(UIBaseForm.MessageType.Warning_RenameFileExists, BuffFileName);

							//選択されたファイルに戻す
							tbName.Text = BeforeName;

							//ダイアログを継続表示
							e.Cancel = true;
							return;
						}
					}


					//変更しの場合
					//処理中画面 受け渡し情報はタブ, 変更前のPath, 変更後のPath
					WaitDialog WDialog = new WaitDialog();

					// WaitForRenameFile receives this form as owner along with the old and new
					// full paths; only a No result is treated as a failure.
					DialogResult Result = WDialog.WaitForRenameFile(this, BeforeNamePath, NewPath);

					if (Result == System.Windows.Forms.DialogResult.No)
					{
						//名前変更失敗のお知らせエラー
						ShowMessage(UIBaseForm.MessageType.Warning_RenameFileFailed);

						//選択されたファイルに戻す
						tbName.Text = BeforeName;
					}
					// On the OK path the dialog closes after the attempt whether or not it
					// succeeded. NewPath is not written back to the file object here.
					return;

				}

			}
			//反映ボタンが押されていたら
			else if (this.DialogResult == System.Windows.Forms.DialogResult.Yes)
			{
				String BuffFileName = tbName.Text;
				BuffFileName = BuffFileName.Trim();


				//空白確認
				if (BuffFileName == "")
				{
					//名前指定がない例外処理
					ShowMessage(UIBaseForm.MessageType.Warning_Uninput);

					//選択されたファイルに戻す
					tbName.Text = BeforeName;

					//ダイアログを継続表示する
					e.Cancel = true;
					LogOut.FUNC_OUT("PropertyDialog.PropertyDialog_FormClosing()");
					return;
				}

				//ファイル名チェック
				if (!Utilities.isLegalFileName(BuffFileName))
				{
					//入力不正エラー
					ShowMessage(UIBaseForm.MessageType.Warning_IllegalFileName);
					tbName.Text = BeforeName;

					//ダイアログを継続表示する
					e.Cancel = true;
					LogOut.FUNC_OUT("PropertyDialog.PropertyDialog_FormClosing()");
					return;
				}

				//文字列が異なる場合
				if (BuffFileName != BeforeName)
				{
					//拡張子なし例外
					if (BuffFileName.LastIndexOf('.') == 0)
					{
						//拡張子がない例外処理
						ShowMessage(UIBaseForm.MessageType.Warning_Uninput);

						//選択されたファイルに戻す
						tbName.Text = BeforeName;

						//ダイアログを継続表示する
						e.Cancel = true;
						return;
					}

					//拡張定を抜き出し、小文字にする
					String AfterExt = null;
					if (BuffFileName.LastIndexOf('.') != -1)
					{
						AfterExt = BuffFileName.Substring(BuffFileName.LastIndexOf('.')).ToLower();
					}

					//パス格納
					NewPath = BeforePath + "/" + BuffFileName;


					//拡張子が異なる
					if (BeforeExt != AfterExt)
					{
						DialogResult MyResult;
						//変更するかを確認
						MyResult = ShowMessage(UIBaseForm.MessageType.Info_ChangeCheck);
						if (MyResult == System.Windows.Forms.DialogResult.No)
						{
							//選択されたファイルに戻す
							tbName.Text = BeforeName;
							//ダイアログを継続表示
							e.Cancel = true;
							return;
						}

					}
					//同名ファイルが無いか調べる
					for (int i = 0; i < FileCollection.Count; i++)
					{
						WFileInfo Info = FileCollection[i].Tag as WFileInfo;
						if (String.Compare(NewPath, Info.Path, true) == 0)
						{
							//同名ファイルが存在するのでエラー
							ShowMessage(UIBaseForm.MessageType.Warning_RenameFileExists, BuffFileName);

							//選択されたファイルに戻す
							tbName.Text = BeforeName;

							//ダイアログを継続表示
							e.Cancel = true;
							return;
						}
					}

					//変更しの場合
					//処理中画面 受け渡し情報はタブ, 変更前のPath, 変更後のPath
					WaitDialog WDialog = new WaitDialog();


					DialogResult Result = WDialog.WaitForRenameFile(this, BeforeNamePath, NewPath);

					if (Result == System.Windows.Forms.DialogResult.No)
					{
						//名前変更失敗のお知らせ
						ShowMessage(UIBaseForm.MessageType.Warning_RenameFileFailed);

						//選択されたファイルに戻す
						tbName.Text = BeforeName;
					}
					//成功なら
					else if (Result == System.Windows.Forms.DialogResult.OK)
					{
						//変更前情報を格納
						BeforeNamePath = NewPath;

						//マスター情報を書き換え
						//ファイル時の場合
						//ビューのインデックスではなく、タブについて動作だから
						// The shown object takes the new path, since Load reads it again when the
						// extension changed.
						if (SelectedTab == TabType.Folder)
						{
							File.Path = NewPath;
						}
						else if (SelectedTab == TabType.Image || SelectedTab == TabType.Movie)
						{
							Gallery.Path = NewPath;
						}
						else if (SelectedTab == TabType.Music)
						{
							Music.Path = NewPath;
						}


						// BeforeName takes the box text so that a later Apply with the same text
						// counts as unchanged. FileName on the object is updated below only when
						// the extension changed.
						BeforeName = tbName.Text;



						// When the extension changed, the type name is recomputed from the full
						// new path. Load then runs again, which resets the before-values and
						// reformats every label from the updated object.
						if (BeforeExt != AfterExt)
						{
							//ファイルの種類を表すものを変える
							String buff = Utilities.GetFileTypeName(NewPath);
							if (SelectedTab == TabType.Folder)
							{
								File.FileName = BuffFileName;
								File.TypeName = buff;
							}
							else if (SelectedTab == TabType.Image || SelectedTab == TabType.Movie)
							{
								Gallery.FileName = BuffFileName;
								Gallery.TypeName = buff;
							}
							else if(SelectedTab == TabType.Music)
							{
								Music.FileName = BuffFileName;
								Music.TypeName = buff;		
							}

							//ダイアログを書き換える
							PropertyDialog_Load(sender, e);
						}


					}



				}


				//ダイアログを継続表示する
				e.Cancel = true;
			}
			// Reached for OK with an unchanged name, for Apply, and for any other DialogResult,
			// such as Cancel, which closes without renaming.
			LogOut.FUNC_OUT("PropertyDialog.PropertyDialog_FormClosing()");
		}

		#endregion

	}
}
