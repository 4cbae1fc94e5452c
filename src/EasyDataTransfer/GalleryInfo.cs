namespace EasyDataTransfer {
	#region 列挙体

	/// <summary>
	/// 列位置の指定方法を表わします。
	/// </summary>
	public enum ColumnPosType {
		/// <summary>絶対位置。</summary>
		Abs = 0,

		/// <summary>相対位置。</summary>
		Rel = 1
	}

	/// <summary>
	/// 一覧表示の列の種別を表わします。
	/// </summary>
	public enum ColumnType {
		/// <summary>最小値。</summary>
		Min = -1,

		/// <summary>名前。</summary>
		Name = 0,

		/// <summary>サイズ。</summary>
		Size = 1,

		/// <summary>種類。</summary>
		Category = 2,

		/// <summary>更新日時。</summary>
		ModifyDate = 3,

		/// <summary>作成日時。</summary>
		CreateTime = 4,

		/// <summary>タイトル。</summary>
		Title = 5,

		/// <summary>アーティスト。</summary>
		Artist = 6,

		/// <summary>アルバム。</summary>
		Album = 7,

		/// <summary>再生時間。</summary>
		Duration = 8,

		/// <summary>トラック。</summary>
		Track = 9,

		/// <summary>ジャンル。</summary>
		Genre = 10,

		/// <summary>最大値。</summary>
		Max = 11
	}

	/// <summary>
	/// データの種別を表わします。
	/// </summary>
	public enum DataType {
		/// <summary>連絡先。</summary>
		Contact = 0,

		/// <summary>メール。</summary>
		Email = 1,

		/// <summary>SMS。</summary>
		SMS = 2,

		/// <summary>ブックマーク。</summary>
		Bookmark = 3,

		/// <summary>静止画。</summary>
		Image = 4,

		/// <summary>動画。</summary>
		Movie = 5,

		/// <summary>音楽。</summary>
		Music = 6,

		/// <summary>初期値。</summary>
		Init = 7,

		/// <summary>ファイル。</summary>
		File = -1
	}

	/// <summary>
	/// 表示モードを表わします。
	/// </summary>
	public enum DisplayModeType {
		/// <summary>サムネイル表示。</summary>
		Thumbnail = 0,

		/// <summary>詳細表示。</summary>
		Detail = 1
	}

	/// <summary>
	/// ファイルの種別を表わします。
	/// </summary>
	public enum FileType {
		/// <summary>その他。</summary>
		Other = 0,

		/// <summary>静止画。</summary>
		Image = 1,

		/// <summary>動画。</summary>
		Movie = 2,

		/// <summary>音楽。</summary>
		Music = 3,

		/// <summary>フォルダ。</summary>
		Folder = -1
	}

	/// <summary>
	/// ギャラリー画面との通信で使用する種別を表わします。
	/// </summary>
	public enum GalleryType {
		/// <summary>初期値。</summary>
		Init = 0,

		/// <summary>静止画。</summary>
		Image = 3,

		/// <summary>動画。</summary>
		Movie = 2
	}

	/// <summary>
	/// メディアファイル一覧要求のパラメータを保持します。
	/// </summary>
	public struct ReqParamMediaFileList {
		/// <summary>種別。</summary>
		public int type;

		/// <summary>ID。</summary>
		public long id;

		/// <summary>並び替えの種別。</summary>
		public int sortType;
	}

	/// <summary>
	/// 並び順を表わします。
	/// </summary>
	public enum SortValue {
		/// <summary>昇順。</summary>
		Ascend = 1,

		/// <summary>降順。</summary>
		Descend = -1
	}

	/// <summary>
	/// タブの種別を表わします。
	/// </summary>
	public enum TabType {
		/// <summary>フォルダ。</summary>
		Folder = 0,

		/// <summary>静止画。</summary>
		Image = 1,

		/// <summary>動画。</summary>
		Movie = 2,

		/// <summary>音楽。</summary>
		Music = 3
	}

	#endregion
}
