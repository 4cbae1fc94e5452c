using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EasyDataTransferUI;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class BackupTests : IClassFixture<StandIn>
    {
        private readonly StandIn phone;
        private readonly SettingInfo si = new SettingInfo();
        /// <summary>
        /// Output folder for every backup. The constructor, which xUnit runs before each test,
        /// deletes it, so each test sees only its own copies.
        /// </summary>
        private readonly string save = Path.Combine(TestHome.Path, "save");

        public BackupTests(StandIn phone)
        {
            this.phone = phone;
            // The Many folder holds the abort test's 400 images. Left on the sdcard, they would
            // also be copied in the other test and break its exact file list.
            foreach (string dir in new[] { save, Path.Combine(phone.Data, "sdcard", "Many") })
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            si.TerminalName = StandIn.Host;
            si.TerminalID = StandIn.User;
            si.TerminalPW = StandIn.Password;
            si.backupSetting.saveFolder = save;
            Settings.GetInstance().UpdateTerminalInfo(si);
            Settings.GetInstance().SetCurrentTerminalName(StandIn.Host);
            RemoteTerminal.GetInstance().PairingRequest(StandIn.Host, StandIn.User, StandIn.Password);
            // The transfer dialog closes itself when the copy ends.
            Properties.Settings.Default.DataTransferDialogCloseFlag = true;
        }

        private string Media(string device, DateTime taken)
        {
            string path = Path.Combine(phone.Data, "sdcard", device);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, device);
            File.SetLastWriteTime(path, taken);
            return path;
        }

        /// <summary>
        /// Collects file names from each direct subfolder of folder, not from folder itself or from
        /// deeper levels, and sorts them. A missing folder gives an empty array.
        /// </summary>
        private static string[] Copied(string folder)
        {
            if (!Directory.Exists(folder)) return new string[0];
            List<string> names = new List<string>();
            foreach (string dir in Directory.GetDirectories(folder))
                foreach (string file in Directory.GetFiles(dir)) names.Add(Path.GetFileName(file));
            names.Sort();
            return names.ToArray();
        }

        /// <summary>Opens the confirmation as the main window does and answers Yes.</summary>
        private static void RunBackup(Action watch)
        {
            StandIn.OnUiThread(delegate ()
            {
                using (BackupMultimedia confirm = new BackupMultimedia())
                using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 })
                {
                    confirm.Shown += delegate { ((Button)confirm.Controls.Find("buttonYES", true)[0]).PerformClick(); };
                    // The timer ticks inside ShowDialog's message loop, so watch keeps being
                    // called while this modal dialog and any window it opens are up. It stops when
                    // the using block disposes the timer.
                    timer.Tick += delegate { watch(); };
                    timer.Start();
                    confirm.ShowDialog();
                }
            });
        }

        [Fact]
        public void ImagesAndMoviesAreCopiedThenOnlyNewerOnes()
        {
            File.SetLastWriteTime(Path.Combine(phone.Data, "sdcard", "DCIM", "a.jpg"), new DateTime(2026, 1, 1));
            Media("Pictures/b.jpg", new DateTime(2026, 1, 2));
            Media("Movies/m.mp4", new DateTime(2026, 1, 3));
            string images = Path.Combine(save, StandIn.Host + "_" + StandIn.User, "Image");
            string movies = Path.Combine(save, StandIn.Host + "_" + StandIn.User, "Movie");

            RunBackup(delegate { });
            string[] first = Copied(images), firstMovies = Copied(movies);
            Directory.Delete(save, true);
            Media("Pictures/c.jpg", new DateTime(2026, 1, 4));
            // The first run takes a.jpg (Jan 1), b.jpg (Jan 2) and m.mp4 (Jan 3). With the save
            // folder gone, the second run is expected to copy only c.jpg (Jan 4), the one file
            // newer than those, and no movie, since m.mp4 is not newer.
            RunBackup(delegate { });

            Assert.Equal(new[] { "a.jpg", "b.jpg" }, first);
            Assert.Equal(new[] { "m.mp4" }, firstMovies);
            Assert.Equal(new[] { "c.jpg" }, Copied(images));
            Assert.Empty(Copied(movies));
        }

        [Fact]
        public void AbortCancelsTheBackupOnThePhone()
        {
            si.lastBackupImage.filePath = null;
            si.backupSetting.movie = false;
            // Enough files that the copy is still running when Abort is pressed.
            for (int i = 0; i < 400; i++) Media("Many/" + i + ".jpg", new DateTime(2025, 1, 1).AddMinutes(i));
            List<string> asked = new List<string>();
            bool pressed = false;

            RunBackup(delegate ()
            {
                // The first box is answered Yes, which is the abort confirmation, and every later
                // one OK. A null return means no box was open on this tick.
                string text = StandIn.AnswerMessageBox(asked.Count == 0 ? "Yes" : "OK");
                if (text != null) asked.Add(text);
                foreach (Form f in Application.OpenForms)
                    if (f is DataTransferDialogForBackup && !pressed)
                    {
                        pressed = true;
                        Button abort = (Button)f.Controls.Find("btAbort", true)[0];
                        // BeginInvoke queues the click instead of running it inside this timer
                        // tick. The pressed flag keeps Abort from being clicked again on later
                        // ticks.
                        f.BeginInvoke(new MethodInvoker(abort.PerformClick));
                    }
            });

            Assert.Equal(new[] { Properties.Resources.AbortConfirm_Message, Properties.Resources.CancelComplete_Message }, asked);
            // At most 399 of the 400 images may arrive, which shows the copy stopped early.
            Assert.InRange(Copied(Path.Combine(save, StandIn.Host + "_" + StandIn.User, "Image")).Length, 0, 399);
            Assert.Contains("cancelBackup 1", File.ReadAllText(Path.Combine(phone.Data, "backup.log")));
        }
    }
}
