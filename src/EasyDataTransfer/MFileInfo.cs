/*
 * Builds a file-info record for one music file from an XML element, filling the inherited path,
 * type name, size and time stamp as well as the music fields declared here. The XML constructor
 * looks up each tag by name, copies the text of the first match when the tag is present, and
 * converts the numeric and date values. A tag that is absent leaves its field at its default. Any
 * exception during parsing is logged by type and rethrown. The folder and local flags and the
 * child list are set only after every tag was read without error.
 */
using System;
using System.IO;
using System.Xml;

namespace EasyDataTransfer
{
    /// <summary>
    /// ファイル情報クラス
    /// </summary> 
    [Serializable()]
    public class MFileInfo : WFileInfo
    {
		#region メンバ変数

		/// <summary>ファイルID</summary>
		public string Id;
		/// <summary>タイトル</summary>
		public string Title;
		/// <summary>アーティスト</summary>
		public string Artist;
		/// <summary>アルバム名</summary>
		public string Album;
		/// <summary>ジャンル</summary>
		public string Genre;
		/// <summary>トラック</summary>
		public string Track;
		/// <summary>再生時間</summary>
		public int Duration;
		/// <summary>MIMEタイプ</summary>
		public string MimeType;
		/// <summary>アルバムアート(0:不許可 1:許可)</summary>
		public int IsAlbumArt;
		/// <summary>DRM(0:不許可 1:許可)</summary>
		public int IsDrm;

		#endregion

		#region 生成・破棄
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
        public MFileInfo()
        {
			// Creates an empty record; every field keeps its default (null strings, zero numbers)
			// until the caller fills it.
			LogOut.FUNC_IN("MFileInfo.MFileInfo()");
			LogOut.FUNC_OUT("MFileInfo.MFileInfo()");
		}

		/// <summary>
		/// XML解析後コンストラクタ
		/// </summary>
		/// <param name="element">
		/// <pre>
		/// Xmlのリストから復旧したXmlオブジェクト
		/// </pre>
		/// </param>
		public MFileInfo(XmlElement element)
		{
			// GetElementsByTagName searches all descendants of the element, not only direct
			// children, and each block reads index 0, so a repeated tag contributes only its first
			// occurrence.
			LogOut.FUNC_IN("MFileInfo.MFileInfo(XmlElement)");

			String isoDate = null;	//ISODate形式の文字列
			//year yyyy
			int year;
			//month mm
			int month;
			//date dd
			int date;
			//hours hh
			int hours;
			//minutes mm
			int minutes;
			//seconds ss
			int seconds;

			int count = 0;

			try
			{
				// A null element fails here with NullReferenceException, which the first catch
				// logs and rethrows.
				count = element.GetElementsByTagName("name").Count;
				// The type name is derived from the extension of the name text, so it is set only
				// together with Path.
				if (count > 0)
				{
					//ファイル名
					this.Path = element.GetElementsByTagName("name")[0].InnerText;
					//種類名
					this.TypeName = Utilities.GetFileTypeName(System.IO.Path.GetExtension(this.Path));
				}

				count = element.GetElementsByTagName("size").Count;
				if (count > 0)
				{
					//ファイルサイズ
					this.FileSize = Convert.ToInt64(element.GetElementsByTagName("size")[0].InnerText);
				}

				count = element.GetElementsByTagName("title").Count;
				if (count > 0)
				{
					//タイトル
					this.Title = element.GetElementsByTagName("title")[0].InnerText;
				}

				count = element.GetElementsByTagName("modified").Count;
				if (count > 0)
				{
					//更新日(作成日)
					isoDate = element.GetElementsByTagName("modified")[0].InnerText;
					// The date is cut at fixed offsets: year at 0-3, month at 5-6, day at 8-9,
					// hour at 11-12, minute at 14-15, second at 17-18. For 2010-03-11T19:57:30
					// this gives 2010, 03, 11, 19, 57 and 30. Separator characters and anything
					// after position 18, such as a zone suffix, are ignored, and a string shorter
					// than 19 characters throws ArgumentOutOfRangeException.
					year = Convert.ToInt32(isoDate.Substring(0, 4));
					month = Convert.ToInt32(isoDate.Substring(5, 2));
					date = Convert.ToInt32(isoDate.Substring(8, 2));
					hours = Convert.ToInt32(isoDate.Substring(11, 2));
					minutes = Convert.ToInt32(isoDate.Substring(14, 2));
					seconds = Convert.ToInt32(isoDate.Substring(17, 2));
					// An out-of-range part such as month 13 makes the DateTime constructor throw
					// ArgumentOutOfRangeException.
					this.TimeStamp = new System.DateTime(year, month, date, hours, minutes, seconds);
				}

				count = element.GetElementsByTagName("id").Count;
				if (count > 0)
				{
					//Id
					this.Id = element.GetElementsByTagName("id")[0].InnerText;
				}

				count = element.GetElementsByTagName("mimeType").Count;
				if (count > 0)
				{
					//MimeType
					this.MimeType = element.GetElementsByTagName("mimeType")[0].InnerText;
				}

				count = element.GetElementsByTagName("artist").Count;
				if (count > 0)
				{
					//アーティスト
					this.Artist = element.GetElementsByTagName("artist")[0].InnerText;
				}

				count = element.GetElementsByTagName("album").Count;
				if (count > 0)
				{
					//アルバム
					this.Album = element.GetElementsByTagName("album")[0].InnerText;
				}

				count = element.GetElementsByTagName("duration").Count;
				if (count > 0)
				{
					//再生時間
					this.Duration = Convert.ToInt32(element.GetElementsByTagName("duration")[0].InnerText);
				}

				count = element.GetElementsByTagName("track").Count;
				if (count > 0)
				{
					//トラック
					this.Track = element.GetElementsByTagName("track")[0].InnerText;
				}

				count = element.GetElementsByTagName("genre").Count;
				if (count > 0)
				{
					//ジャンル
					this.Genre = element.GetElementsByTagName("genre")[0].InnerText;
				}

				count = element.GetElementsByTagName("isAlbumArt").Count;
				if (count > 0)
				{
					//アルバムアート
					this.IsAlbumArt = Convert.ToInt32(element.GetElementsByTagName("isAlbumArt")[0].InnerText);
				}

				count = element.GetElementsByTagName("isDrm").Count;
				if (count > 0)
				{
					//Drm
					this.IsDrm = Convert.ToInt32(element.GetElementsByTagName("isDrm")[0].InnerText);
				}

			}
			catch (NullReferenceException ex)
			{
				// Each handler logs the exception type and the function-exit marker, then rethrows
				// so the caller still sees the failure; C# requires these specific clauses to come
				// before the general Exception clause.
				LogOut.WriteLine(LogOut.LogType_Error, "NullReferenceException");
				LogOut.FUNC_EXPOUT("MFileInfo.MFileInfo(XmlElement)");
				throw ex;
			}
			catch (ArgumentOutOfRangeException ex)
			{
				LogOut.WriteLine(LogOut.LogType_Error, "ArgumentOutOfRangeException");
				LogOut.FUNC_EXPOUT("MFileInfo.MFileInfo(XmlElement)");
				throw ex;
			}
			catch (FormatException ex)
			{
				LogOut.WriteLine(LogOut.LogType_Error, "FormatException");
				LogOut.FUNC_EXPOUT("MFileInfo.MFileInfo(XmlElement)");
				throw ex;
			}
			catch (Exception ex)
			{
				LogOut.WriteLine(LogOut.LogType_Error, "Exception");
				LogOut.FUNC_EXPOUT("MFileInfo.MFileInfo(XmlElement)");
				throw ex;
			}

			// Reached only when parsing succeeded: a record built from XML is marked as a
			// non-folder, non-local entry with no child list.
			this.FolderFlag = false;
			this.LocalFlag = false;
			this.FileList = null;

			LogOut.FUNC_OUT("MFileInfo.MFileInfo(XmlElement)");
		}
		#endregion
    }
}
