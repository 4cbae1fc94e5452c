/*
 * Lets only one instance run: a later launch finds the named mutex held, shows a warning and
 * exits, while the first runs the Widget form and releases the mutex once it closes.
 */
using System;
using System.Windows.Forms;
using EasyDataTransferUI;

namespace EasyDataTransfer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // 同時起動防止のミューテックス
            string MUTEX_INSTANCE_KEY = "PCLinkTool_CA";
            System.Threading.Mutex mutex = new System.Threading.Mutex(false, MUTEX_INSTANCE_KEY);

            // A zero timeout means WaitOne does not block and returns false at once if another
            // process owns the mutex.
            if(!mutex.WaitOne(0, false)){
                MessageBox.Show(Properties.Resources.MultiBoot_Message,
                                Properties.Resources.MultiBoot_Title,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // ログの出力開始
            LogOut.Init();
            Application.Run(new Widget());
            //Widgetを実行

            // ミューテックス解放
            mutex.ReleaseMutex();
        }
    }
}
