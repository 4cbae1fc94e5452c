/*
 * Builds a gallery file entry from one XML element describing an item of a given GalleryType, on
 * top of WFileInfo's path, size and timestamp fields. Every child tag is optional: when present
 * its first occurrence is read, and when absent the field keeps its default. Date strings are cut
 * at fixed character offsets rather than parsed by a format. Any exception is logged and rethrown,
 * and a finished entry is always marked as neither folder nor local, with no child list.
 */
using System;
using System.Xml;
using System.IO;

namespace EasyDataTransfer
{
    /// <summary>
    /// ギャラリーファイル情報
    /// </summary>
    [Serializable]
    public class GFileInfo : WFileInfo
    {
        /// <summary>ギャラリーの種類</summary>
        public GalleryType Type;
        /// <summary>ユニークID</summary>
        public String Id;
        /// <summary>Mimeタイプ</summary>
        public String MimeType;
        /// <summary>緯度情報</summary>
        public String GeoLatitude;
        /// <summary>経度情報</summary>
        public String GeoLongitude;
        /// <summary>生成時刻</summary>
        public DateTime CreateTime;
        /// <summary>ＤＲＭファイルかどうか</summary>
        public int IsDrm;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GFileInfo()
        {
            // Only logs, so every field keeps its default until the caller assigns it.
            LogOut.FUNC_IN("GFileInfo.GFileInfo()");

            LogOut.FUNC_OUT("GFileInfo.GFileInfo()");
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="element">XMLエレメント</param>
        /// <param name="type">GalleryType</param>
        public GFileInfo(XmlElement element, GalleryType type)
        {
            LogOut.FUNC_IN("GFileInfo.GFileInfo(XmlElement, GalleryType)");
            String time = null;
            int year;
            int month;
            int day;
            int hour;
            int minute;
            int second;
            int count = 0;

            try
            {
                // GetElementsByTagName searches all descendants, not only direct children. Only
                // the first match is used.
                count = element.GetElementsByTagName("name").Count;
                if (count > 0)
                {
                    this.Path = element.GetElementsByTagName("name")[0].InnerText;
                    // The name text becomes Path unchanged, and TypeName is fixed from its
                    // extension here instead of being left to WFileInfo's fallback.
                    this.TypeName = Utilities.GetFileTypeName(System.IO.Path.GetExtension(this.Path));
                }

                count = element.GetElementsByTagName("size").Count;
                if (count > 0)
                {
                    // Non-numeric text throws FormatException, which is caught below.
                    this.FileSize = Convert.ToInt64(element.GetElementsByTagName("size")[0].InnerText);
                }

                count = element.GetElementsByTagName("modified").Count;
                if (count > 0)
                {
                    time = element.GetElementsByTagName("modified")[0].InnerText;
                    // Digits are taken at offsets 0–3, 5–6, 8–9, 11–12, 14–15 and 17–18, and the
                    // separator characters between them are ignored. Text that is too short throws
                    // ArgumentOutOfRangeException and non-digit text throws FormatException, and
                    // both are caught below.
                    year = Convert.ToInt32(time.Substring(0, 4));
                    month = Convert.ToInt32(time.Substring(5, 2));
                    day = Convert.ToInt32(time.Substring(8, 2));
                    hour = Convert.ToInt32(time.Substring(11, 2));
                    minute = Convert.ToInt32(time.Substring(14, 2));
                    second = Convert.ToInt32(time.Substring(17, 2));
                    this.TimeStamp = new DateTime(year, month, day, hour, minute, second);
                }

                this.Type = type;

                count = element.GetElementsByTagName("date").Count;
                if (count > 0)
                {
                    time = element.GetElementsByTagName("date")[0].InnerText;
                    year = Convert.ToInt32(time.Substring(0, 4));
                    month = Convert.ToInt32(time.Substring(5, 2));
                    day = Convert.ToInt32(time.Substring(8, 2));
                    hour = Convert.ToInt32(time.Substring(11, 2));
                    minute = Convert.ToInt32(time.Substring(14, 2));
                    // The date text may omit seconds: they are read only when the text is at least
                    // 18 characters long, and are otherwise 0.
                    if (time.Length >= 18)
                    {
                        second = Convert.ToInt32(time.Substring(17, 2));
                    }
                    else
                    {
                        second = 0;
                    }
                    this.CreateTime = new DateTime(year, month, day, hour, minute, second);
                }

                count = element.GetElementsByTagName("id").Count;
                if (count > 0)
                {
                    this.Id = element.GetElementsByTagName("id")[0].InnerText;
                }

                count = element.GetElementsByTagName("mimeType").Count;
                if (count > 0)
                {
                    this.MimeType = element.GetElementsByTagName("mimeType")[0].InnerText;
                }

                count = element.GetElementsByTagName("latitude").Count;
                if (count > 0)
                {
                    // Coordinates are kept only for Image galleries. For other types they stay
                    // null even when the tags exist.
                    if (type == GalleryType.Image)
                    {
                        this.GeoLatitude = element.GetElementsByTagName("latitude")[0].InnerText;
                    }
                }

                count = element.GetElementsByTagName("longitude").Count;
                if (count > 0)
                {
                    if (type == GalleryType.Image)
                    {
                        this.GeoLongitude = element.GetElementsByTagName("longitude")[0].InnerText;
                    }
                }

                count = element.GetElementsByTagName("isDrm").Count;
                if (count > 0)
                {
                    // The tag must hold an integer. Text such as "true" throws FormatException.
                    this.IsDrm = Convert.ToInt32(element.GetElementsByTagName("isDrm")[0].InnerText);
                }
            }
            catch (NullReferenceException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "NullReferenceException");
                LogOut.FUNC_EXPOUT("GFileInfo.GFileInfo(XmlElement)");
                // Each handler logs the exception type and the abnormal exit, then rethrows, so
                // construction fails and the caller receives no half-filled object.
                throw e;
            }
            catch (ArgumentOutOfRangeException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "ArgumentOutOfRangeException");
                LogOut.FUNC_EXPOUT("GFileInfo.GFileInfo(XmlElement)");
                throw e;
            }
            catch (FormatException e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "FormatException");
                LogOut.FUNC_EXPOUT("GFileInfo.GFileInfo(XmlElement)");
                throw e;
            }
            catch (Exception e)
            {
                LogOut.WriteLine(LogOut.LogType_Information, "Exception");
                LogOut.FUNC_EXPOUT("GFileInfo.GFileInfo(XmlElement)");
                throw e;
            }

            // These are set only after parsing succeeds.
            this.FolderFlag = false;
            this.LocalFlag = false;
            this.FileList = null;

            LogOut.FUNC_OUT("GFileInfo.GFileInfo(XmlElement, GalleryType)");
        }
    }
}
