/*
 * Comparers that order file lists when a column is chosen for sorting. Each column-based comparer
 * is built with a column position, a direction and the current tab. Compare asks
 * Utilities.getColumnIndex which relative position each field has on that tab and compares by the
 * field that matches. On a tie it falls back to the file name, then multiplies the result by the
 * direction. WFileInfoComparer also separates folders from files first, and BackupListComparer
 * orders by creation time and then path, with no column or direction.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace EasyDataTransfer
{
    /// <summary>
    /// ファイル一覧ソート用
    /// </summary>
    public class WFileInfoComparer : IComparer<WFileInfo>
    {
        /// <summary>
        /// Relative column position to sort by. It is compared with the position getColumnIndex
        /// reports for each field on selectedTab, so the same number can pick different fields on
        /// different tabs.
        /// </summary>
        private int targetColumn;
        private TabType selectedTab;
        /// <summary>
        /// Direction multiplier applied to every result: 1 keeps the ascending order computed below
        /// and -1 reverses it. The initial -1 is always replaced by the constructor.
        /// </summary>
        private int setSortOrder = -1;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="columnNum">カラム位置</param>
        /// <param name="sortOrder">並び順</param>
        /// <param name="tab">現在表示しているタブ</param>
        public WFileInfoComparer(int columnNum, int sortOrder, TabType tab)
        {
            this.targetColumn = columnNum;
            this.setSortOrder = sortOrder;
            this.selectedTab = tab;
        }

        /// <summary>
        /// IComparable に実装されている比較インターフェースです。
        /// </summary>
        /// <param name="x">比較するファイル情報１</param>
        /// <param name="y">比較するファイル情報２</param>
        /// <returns>比較した結果</returns>
        public int Compare(WFileInfo x, WFileInfo y)
        {
            int sortOrder = 0;

            // Folders and files are separated before any column is examined. This -1 or 1 is also
            // multiplied by setSortOrder at the end, so with a direction of -1 folders come after
            // files instead of before.
            if (x.FolderFlag && !y.FolderFlag)
            {
                sortOrder = -1;
            }
            else if (!x.FolderFlag && y.FolderFlag)
            {
                sortOrder = 1;
            }
            else
            {
                // getColumnIndex is called afresh for each branch. If targetColumn matches none of
                // the four fields, sortOrder stays 0 and the name tie-break below decides the
                // order.
                if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
                {
                    // 名前
                    sortOrder = string.Compare(x.FileName, y.FileName);
                }
                else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Category))
                {
                    // カテゴリ
                    sortOrder = string.Compare(x.TypeName, y.TypeName);
                }
                else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Size))
                {
                    // サイズ
                    if (x.FileSize < y.FileSize)
                    {
                        // Sizes are compared with explicit branches, and equal sizes leave 0 for
                        // the name tie-break. Example: sizes 100 and 200 give -1, and with a
                        // direction of -1 the method returns 1.
                        sortOrder = -1;
                    }
                    else if (x.FileSize > y.FileSize)
                    {
                        sortOrder = 1;
                    }
                }
                else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.ModifyDate))
                {
                    // 日付
                    sortOrder = DateTime.Compare(x.TimeStamp, y.TimeStamp);
                }

                // 項目内で順位が付けられない場合は、名前で順位付ける
                if ((this.targetColumn != Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
                    && (sortOrder == 0))
                {
                    // Two items equal in the chosen column are ordered by FileName. This step is
                    // skipped for the Name column, which was already compared. string.Compare
                    // treats null as less than any string.
                    sortOrder = string.Compare(x.FileName, y.FileName);
                }
            }

            // Example: two files named "a" and "b" compared by name give -1, and this returns -1
            // with direction 1 or 1 with direction -1.
            return sortOrder * this.setSortOrder;
        }
    }

    /// <summary>
    /// ギャラリー一覧ソート用
    /// </summary>
    public class GFileInfoComparer : IComparer<GFileInfo>
    {
        private int targetColumn;
        private int setSortOrder = -1;
        /// <summary>
        /// The Image default is always overwritten by the constructor.
        /// </summary>
        private TabType selectedTab = TabType.Image;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="columnNum">カラム位置</param>
        /// <param name="sortOrder">並び順</param>
        /// <param name="tab">現在表示しているタブ</param>
        public GFileInfoComparer(int columnNum, int sortOrder, TabType tab)
        {
            this.targetColumn = columnNum;
            this.setSortOrder = sortOrder;
            this.selectedTab = tab;
        }

        /// <summary>
        /// IComparable に実装されている比較インターフェースです。
        /// </summary>
        /// <param name="x">比較するファイル情報１</param>
        /// <param name="y">比較するファイル情報２</param>
        /// <returns>比較した結果</returns>
        public int Compare(GFileInfo x, GFileInfo y)
        {
            int sortOrder = 0;

            // Unlike WFileInfoComparer, folders are not grouped apart here, and a CreateTime
            // column is recognised in addition to the four common fields.
            if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
            {
                // 名前
                sortOrder = string.Compare(x.FileName, y.FileName);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Category))
            {
                // カテゴリ
                sortOrder = string.Compare(x.TypeName, y.TypeName);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Size))
            {
                // サイズ
                if (x.FileSize < y.FileSize)
                {
                    sortOrder = -1;
                }
                else if (x.FileSize > y.FileSize)
                {
                    sortOrder = 1;
                }
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.ModifyDate))
            {
                // 日付
                sortOrder = DateTime.Compare(x.TimeStamp, y.TimeStamp);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.CreateTime))
            {
                // ビデオ&音楽の日付
                sortOrder = DateTime.Compare(x.CreateTime, y.CreateTime);
            }

            // 項目内で順位が付けられない場合は、名前で順位付ける
            if ((this.targetColumn != Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
                && (sortOrder == 0))
            {
                // Same tie-break as in WFileInfoComparer: the name decides whenever the chosen
                // column gives 0, including when no column matched.
                sortOrder = string.Compare(x.FileName, y.FileName);
            }

            // The direction flips every result, the name tie-break included.
            return sortOrder * this.setSortOrder;
        }
    }

    /// <summary>
    /// データフォルダ一覧ソート用
    /// </summary>
    public class MFileInfoComparer : IComparer<MFileInfo>
    {
        private int targetColumn;
        private int setSortOrder = -1;
        /// <summary>
        /// The Image default is always overwritten by the constructor.
        /// </summary>
        private TabType selectedTab = TabType.Image;
        /// <summary>
        /// コンストラクタ
        /// 
        /// </summary>
        /// <param name="columnNum">カラム位置</param>
        /// <param name="sortOrder">並び順</param>
        /// <param name="tab">現在表示しているタブ</param>
        public MFileInfoComparer(int columnNum, int sortOrder, TabType tab)
        {
            this.targetColumn = columnNum;
            this.setSortOrder = sortOrder;
            this.selectedTab = tab;
        }

        /// <summary>
        /// IComparable に実装されている比較インターフェースです。
        /// </summary>
        /// <param name="x">比較するファイル情報１</param>
        /// <param name="y">比較するファイル情報２</param>
        /// <returns>比較した結果</returns>
        public int Compare(MFileInfo x, MFileInfo y)
        {
            int sortOrder = 0;

            // Covers the common file fields plus media fields. Title, Artist, Album, Genre and
            // Track are compared as text, so a Track of "10" sorts before "9".
            if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
            {
                // 名前
                sortOrder = string.Compare(x.FileName, y.FileName);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Category))
            {
                // カテゴリ
                sortOrder = string.Compare(x.TypeName, y.TypeName);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Size))
            {
                // サイズ
                if (x.FileSize < y.FileSize)
                {
                    sortOrder = -1;
                }
                else if (x.FileSize > y.FileSize)
                {
                    sortOrder = 1;
                }
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.ModifyDate))
            {
                // 日付
                sortOrder = DateTime.Compare(x.TimeStamp, y.TimeStamp);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Title))
            {
                // タイトル
                sortOrder = string.Compare(x.Title, y.Title);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Artist))
            {
                // アーティスト
                sortOrder = string.Compare(x.Artist, y.Artist);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Album))
            {
                // アルバム
                sortOrder = string.Compare(x.Album, y.Album);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Duration))
            {
                // 再生時間
                if (x.Duration < y.Duration)
                {
                    // Duration is compared numerically with explicit branches, and equal durations
                    // fall through to the name tie-break.
                    sortOrder = -1;
                }
                else if (x.Duration > y.Duration)
                {
                    sortOrder = 1;
                }
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Track))
            {
                // トラック数
                sortOrder = string.Compare(x.Track, y.Track);
            }
            else if (this.targetColumn == Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Genre))
            {
                // ジャンル
                sortOrder = string.Compare(x.Genre, y.Genre);
            }

            // 項目内で順位が付けられない場合は、名前で順位付ける
            if ((this.targetColumn != Utilities.getColumnIndex(ColumnPosType.Rel, this.selectedTab, ColumnType.Name))
                && (sortOrder == 0))
            {
                // Applied for any column other than Name when the column comparison gives 0.
                sortOrder = string.Compare(x.FileName, y.FileName);
            }
            return sortOrder * this.setSortOrder;
        }
    }

    /// <summary>
    /// バックアップ一覧画面ソート用
    /// </summary>
    public class BackupListComparer : IComparer<GFileInfo>
    {
        /// <summary>
        /// IComparerに実装されている比較インターフェースです。
        /// </summary>
        /// <param name="x">比較するGFileInfo１</param>
        /// <param name="y">比較するGFileInfo２</param>
        public int Compare(GFileInfo x, GFileInfo y)
        {
            // Always ascending by CreateTime, regardless of any column or direction.
            int compResult = DateTime.Compare(x.CreateTime, y.CreateTime);
            if (compResult == 0)
            {
                // Entries created at the same moment are ordered by Path so that the result is
                // deterministic.
                compResult = string.Compare(x.Path, y.Path);
            }
            return compResult;
        }
    }
}
