using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EasyDataTransfer.Tests
{
    /// <summary>
    /// Starts the phone stand-in on a loopback address of the tests' own, with a data folder that
    /// holds a registered account, a picture, contacts, a battery level and a notification.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Host = "127.0.0.77";
        public const string User = "user1";
        public const string Password = "pass123";
        public readonly string Data;
        private readonly Process process;

        public StandIn() : this(Host, "phone", true)
        {
        }

        /// <summary>A phone at another address, with or without a registered account.</summary>
        internal StandIn(string host, string folder, bool account)
        {
            TestHome.Use();
            Data = Path.Combine(TestHome.Path, folder);
            Directory.CreateDirectory(Path.Combine(Data, "sdcard", "DCIM"));
            File.WriteAllText(Path.Combine(Data, "sdcard", "DCIM", "a.jpg"), "picture");
            if (account) File.WriteAllLines(Path.Combine(Data, "account.txt"), new[] { User, Password });
            File.WriteAllText(Path.Combine(Data, "contacts.vcf"), "BEGIN:VCARD\r\nVERSION:2.1\r\nN:Sato;Ichiro\r\nEND:VCARD\r\n");
            File.WriteAllText(Path.Combine(Data, "battery.txt"), "57");
            File.WriteAllText(Path.Combine(Data, "notifications.txt"), "com.android.mms\tHello\t2024/01/02 03:04:05 +0900\n");

            string exe = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandIn).Assembly.CodeBase).LocalPath), "PhoneStandIn.exe");
            process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + host + " \"" + Data + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("listening", process.StandardOutput.ReadLine());
            new Thread(delegate () { while (process.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
        }

        /// <summary>
        /// Runs forms on a UI thread of their own. Mono posts to a Windows Forms synchronization
        /// context through one control made on the first UI thread of the process, which an
        /// earlier test may already have ended; the phone's replies go to the thread pool instead,
        /// and the forms invoke themselves as they do for any worker thread.
        /// </summary>
        public static void OnUiThread(ThreadStart body)
        {
            Thread thread = new Thread(delegate ()
            {
                System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                body();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
        }

        /// <summary>
        /// Answers the open message box (Mono's own form) with the button of that text, and returns
        /// the box's message, or null when no box is open.
        /// </summary>
        public static string AnswerMessageBox(string answer)
        {
            foreach (System.Windows.Forms.Form box in System.Windows.Forms.Application.OpenForms)
            {
                if (box.GetType().Name != "MessageBoxForm") continue;
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                foreach (System.Windows.Forms.Button b in (System.Windows.Forms.Button[])box.GetType().GetField("buttons", flags).GetValue(box))
                    if (b != null && b.Text == answer) b.PerformClick();
                return (string)box.GetType().GetField("msgbox_text", flags).GetValue(box);
            }
            return null;
        }

        /// <summary>Waits for a callback that the program's own code calls on another thread.</summary>
        public static T Await<T>(Action<Action<T>> start)
        {
            T result = default(T);
            ManualResetEvent done = new ManualResetEvent(false);
            // The client's WebClient calls back through the current synchronization context; the
            // test thread waits here, so the callbacks go to the thread pool as in a plain program.
            System.ComponentModel.AsyncOperationManager.SynchronizationContext = new SynchronizationContext();
            start(delegate (T value) { result = value; done.Set(); });
            Assert.True(done.WaitOne(30000), "no callback");
            return result;
        }
    }
}
