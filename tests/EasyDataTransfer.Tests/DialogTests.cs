/*
 * Drives the program's dialogs against the StandIn phone. Each test builds a dialog inside
 * StandIn.OnUiThread and steers it from within its modal loop, using a Windows Forms timer or the
 * Shown event to click buttons and answer message boxes. It copies what it sees into locals and
 * asserts only after the UI thread has joined. The constructor pairs the RemoteTerminal singleton
 * with the fixture's host and account, so the dialogs talk to that phone. Remote "/mnt/sdcard/..."
 * paths correspond to the "sdcard" folder under phone.Data, so the tests seed and check files
 * there directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EasyDataTransferUI;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace EasyDataTransfer.Tests
{
    public class DialogTests : IClassFixture<StandIn>
    {
        private readonly StandIn phone;

        public DialogTests(StandIn phone)
        {
            this.phone = phone;
            // xUnit makes a new instance for every test while the fixture is shared, so this
            // pairing runs again before each test and undoes any other pairing an earlier test
            // left behind.
            RemoteTerminal.GetInstance().PairingRequest(StandIn.Host, StandIn.User, StandIn.Password);
        }

        private static Control Find(Form form, string name)
        {
            // Searches nested controls too; indexing [0] throws when no control has that name,
            // which fails the test.
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void CancelledDeletionDeletesNoMoreFiles()
        {
            string folder = Path.Combine(phone.Data, "sdcard", "Del");
            Directory.CreateDirectory(folder);
            List<WFileInfo> files = new List<WFileInfo>();
            // Two thousand files keep the deletion busy long enough for the abort click to land
            // partway through.
            for (int i = 0; i < 2000; i++)
            {
                File.WriteAllText(Path.Combine(folder, i + ".txt"), "");
                // Index i ties each remote path to the local file written just above.
                files.Add(new WFileInfo { Path = "/mnt/sdcard/Del/" + i + ".txt" });
            }
            DialogResult result = DialogResult.None;

            StandIn.OnUiThread(delegate ()
            {
                WaitDialog wait = new WaitDialog();
                bool pressed = false;
                Timer timer = new Timer { Interval = 20 };
                timer.Tick += delegate
                {
                    // Every tick after the first answers Yes to the abort confirmation; while no
                    // box is open, AnswerMessageBox finds nothing and returns null.
                    if (pressed) { StandIn.AnswerMessageBox("Yes"); return; }
                    pressed = true;
                    // BeginInvoke queues the click on the dialog's thread instead of running it
                    // inside the tick handler.
                    wait.BeginInvoke(new MethodInvoker(((Button)Find(wait, "btAbort")).PerformClick));
                };
                timer.Start();
                // The timer only ticks while this call runs its modal loop, so the clicks happen
                // mid-deletion.
                result = wait.WaitForDeleteFile(null, files);
                timer.Dispose();
            });
            // The request already sent when Abort was confirmed may still complete.
            Thread.Sleep(500);
            int left = Directory.GetFiles(folder).Length;
            Thread.Sleep(1000);

            Assert.Equal(DialogResult.Cancel, result);
            // At least one file deleted and at least one left proves the abort took effect partway
            // through.
            Assert.InRange(left, 1, 1999);
            // The same count after another second shows no deletions went on after the cancel.
            Assert.Equal(left, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void PlaceholderOfNoPhoneIsNoChoice()
        {
            Settings settings = Settings.GetInstance();
            // Removes every saved terminal, so the list holds no real phone to choose.
            foreach (string name in settings.GetAllname()) settings.RemoveTerminalInfo(name);
            List<string> select = new List<string>();
            DialogResult result = DialogResult.None;

            StandIn.OnUiThread(delegate ()
            {
                TerminalList list = new TerminalList(Point.Empty, new List<string>(), select);
                list.Shown += delegate
                {
                    ListBox box = (ListBox)Find(list, "lbTerminalList");
                    box.SelectedIndex = 0;
                    // OnClick is protected, so reflection calls it to act as a click on the entry
                    // just selected.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                };
                result = list.ShowDialog();
                list.Dispose();
            });

            Assert.NotEqual(DialogResult.OK, result);
            // The placeholder text must never be handed back as a selected terminal.
            Assert.DoesNotContain(Properties.Resources.TerminalNothing_Text, select);
        }

        [Fact]
        public void SettingsForANewPhoneNameShowThatName()
        {
            SettingInfo si = new SettingInfo();
            si.TerminalName = StandIn.Host;
            si.TerminalID = StandIn.User;
            si.TerminalPW = StandIn.Password;
            Settings.GetInstance().UpdateTerminalInfo(si);
            // An existing current terminal gives the dialog a different name it could show instead
            // of the one set below.
            Settings.GetInstance().SetCurrentTerminalName(StandIn.Host);
            string shown = null;

            StandIn.OnUiThread(delegate ()
            {
                SettingsDialog dialog = new SettingsDialog();
                dialog.SetTerminalName("new-phone");
                dialog.Shown += delegate
                {
                    shown = Find(dialog, "cmbTerminalName").Text;
                    // Close is queued so it runs after this Shown handler has returned.
                    dialog.BeginInvoke(new MethodInvoker(dialog.Close));
                };
                dialog.ShowDialog();
                dialog.Dispose();
            });

            Assert.Equal("new-phone", shown);
        }

        [Fact]
        public void GalleryFileIsRenamedTwiceAcrossAnExtensionChange()
        {
            // Not a picture, so that the other tests' image listings stay as they are.
            Directory.CreateDirectory(Path.Combine(phone.Data, "sdcard", "Ren"));
            File.WriteAllText(Path.Combine(phone.Data, "sdcard", "Ren", "p.txt"), "text");
            // The file is listed under the image tab even though it is text.
            GFileInfo picture = new GFileInfo { Path = "/mnt/sdcard/Ren/p.txt" };
            List<string> asked = new List<string>();

            StandIn.OnUiThread(delegate ()
            {
                ListView view = new ListView();
                view.Items.Add(new ListViewItem { Tag = picture });
                PropertyDialog dialog = new PropertyDialog(picture, TabType.Image, view.Items);
                // Step 0 types p.log and presses btAdapt, which changes .txt to .log and raises
                // the extension question; step 1 types q.log and presses btOK with the extension
                // unchanged.
                string[] names = { "p.log", "q.log" }, buttons = { "btAdapt", "btOK" };
                int step = 0;
                // Keeps later ticks from queuing the next step before the queued one has run and
                // advanced step.
                bool busy = false;
                Timer timer = new Timer { Interval = 20 };
                timer.Tick += delegate
                {
                    // Yes to the extension question, OK to a failure notice.
                    string text = StandIn.AnswerMessageBox("Yes");
                    if (text != null)
                    {
                        asked.Add(text);
                        StandIn.AnswerMessageBox("OK");
                    }
                    else if (!busy && step < names.Length && dialog.Visible)
                    {
                        // Apply (the extension changes, so the dialog reloads), then OK.
                        busy = true;
                        dialog.BeginInvoke(new MethodInvoker(delegate ()
                        {
                            Find(dialog, "tbName").Text = names[step];
                            ((Button)Find(dialog, buttons[step++])).PerformClick();
                            busy = false;
                        }));
                    }
                };
                timer.Start();
                dialog.ShowDialog();
                // Mono ends the modal loop on Apply; the dialog is shown again for the second step.
                if (step < names.Length) dialog.ShowDialog();
                timer.Dispose();
                dialog.Dispose();
            });

            // Exactly one question: only the first rename changed the extension.
            Assert.Equal(new[] { Properties.Resources.ChangeCheck_Message }, asked);
            // The second rename starts from p.log, so the file ends up as q.log.
            Assert.True(File.Exists(Path.Combine(phone.Data, "sdcard", "Ren", "q.log")));
        }
    }
}
