using System.Windows.Forms;
namespace EasyDataTransfer
{
    /// <summary>
    /// ダブルバッファリング機能を持たせたListViewを作成するクラスです。
    /// </summary>
    class ListViewDB : ListView
    {
        /// <summary>
        /// DoubleBufferedの値を作成・取得します。
        /// </summary>
        protected override bool DoubleBuffered
        {
            // The base property sets the control styles that do the double buffering.
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }

        /// <summary>
        /// ダブルバッファリングの状態を設定します。
        /// </summary>
        /// <value>
        /// リストビューが描画ダブルバッファリングを使って
        /// 描画されている場合は、true。それ以外の場合は、false。
        /// </value>
        public bool DoubleBuffer
        {
            // DoubleBuffered is protected on Control. This property lets code outside the class
            // turn double buffering on, which reduces flicker when the list redraws.
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }
    }
}
