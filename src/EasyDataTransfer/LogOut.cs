/*
 * Writes a timestamped log to InfoFile.log under the user's application-data folder by pointing
 * Console output at a Shift_JIS file writer. Init must run first: it picks the severity threshold
 * from marker files, opens the file for appending and redirects Console. WriteLine then filters by
 * that threshold, writes one prefixed line and flushes. Final restores standard output and closes
 * the file. The threshold and the writer are static state shared by every caller.
 */
using System;
using System.IO;
using System.Text;

namespace EasyDataTransfer
{
    internal static class LogOut
    {
        /// <summary>
        /// Severity rises as the number falls, and WriteLine keeps a message only when its type is
        /// at most the current level, so these values must stay in this order.
        /// </summary>
        public const int LogType_Error = 0;
        public const int LogType_Warning = 1;
        public const int LogType_Information = 2;
        public const int LogType_Trace = 3;

        private static int level = LogType_Error;
        static StreamWriter sw;
        private static string logOutPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\NCMC\IS11CA PC Link Tool"; //log出力フォルダ

        public static void Init()
        {

            try
            {
                // These are relative names, so they are looked up in the process's current working
                // directory; the first match wins, so LL3.txt outranks the other two.
                if (File.Exists("LL3.txt"))
                {   //LL3.txt が存在したら、ログレベルをTRACE_L3にする。
                    level = LogOut.LogType_Trace;

                }
                else if (File.Exists("LL2.txt"))
                {   //LL2.txt が存在したら、ログレベルをTRACE_L2にする。
                    level = LogOut.LogType_Information;
                }
                else if (File.Exists("LL1.txt"))
                {   //LL1.txt が存在したら、ログレベルをTRACE_L1にする。
                    level = LogOut.LogType_Warning;
                }
                else if (Directory.Exists(logOutPath))
                {
                    //ログファイルあれば、削除
                    if (File.Exists(logOutPath + @"\InfoFile.log"))
                    {
                        File.Delete(logOutPath + @"\InfoFile.log");
                    }
                }
                else
                {
                    Directory.CreateDirectory(logOutPath);
                }

                // This runs after every branch, so the folder also exists when a marker file set
                // the level.
                if (!Directory.Exists(logOutPath))
                {
                    Directory.CreateDirectory(logOutPath);
                }
            }
            catch (Exception)
            {
            }

            try
            {
                // Passing true opens in append mode, and lines reach the disk when WriteLine
                // flushes or Final closes the writer.
                sw = new StreamWriter(logOutPath + @"\InfoFile.log", true, Encoding.GetEncoding("Shift_JIS"));
                Console.SetOut(sw);
            }
            catch (Exception)
            {
            }

        }

        public static void Final()
        {
            if (sw != null)
            {
                // Console goes back to standard output before the log file is flushed and closed.
                Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
                sw.Close();
                sw = null;
            }
        }

        public static void WriteLine(int type, string message)
        {
            // Messages above the current level are dropped; the default level keeps only errors,
            // and LL3.txt raises it so trace calls are written too.
            if (type > level)
            {
                return;
            }
            try
            {
                // Each entry is the timestamp, " : ", a prefix such as "[WAR] ", then the message.
                String timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff");
                String strType;

                switch (type)
                {
                    case LogOut.LogType_Error:          // エラー
                        strType = "[ERR] ";
                        break;

                    case LogOut.LogType_Warning:        // 警告
                        strType = "[WAR] ";
                        break;

                    case LogOut.LogType_Information:    // 情報
                        strType = "[INF] ";
                        break;

                    // Trace and any other value land here; a negative type also passes the level
                    // check and is written as [TRC].
                    default:                            // トレース
                        strType = "[TRC] ";
                        break;
                }
                Console.Write(timeStamp + " : ");
                Console.Write(strType);
                Console.WriteLine(message);
                sw.Flush();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Entry, exit and exception markers use trace level, so they are written only when LL3.txt
        /// set the level.
        /// </summary>
        public static void FUNC_IN(string func)
        {
            LogOut.WriteLine(LogOut.LogType_Trace, "IN  " + func);
        }
        public static void FUNC_OUT(string func)
        {
            LogOut.WriteLine(LogOut.LogType_Trace, "OUT " + func);
        }
        public static void FUNC_EXPOUT(string func)
        {
            LogOut.WriteLine(LogOut.LogType_Trace, "EXP " + func);
        }
    }
}
