/*
 * Sends RemoteTerminal requests to the StandIn phone process and checks the replies and the
 * phone's data folder. Most requests report through callbacks, which StandIn.Await turns into
 * return values by blocking until the callback fires or 30 seconds pass. The rt field is the
 * shared singleton, and the constructor pairs it with the fixture's account before every test. A
 * test that pairs differently, such as the wrong-password one, therefore affects no later test.
 * Local files are written under TestHome.Path, and the results are checked in phone.Data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EasyDataTransferUI;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class PhoneTests : IClassFixture<StandIn>
    {
        private readonly StandIn phone;
        private readonly RemoteTerminal rt = RemoteTerminal.GetInstance();

        public PhoneTests(StandIn phone)
        {
            this.phone = phone;
            rt.PairingRequest(StandIn.Host, StandIn.User, StandIn.Password);
        }

        [Fact]
        public void PairingRegistersTheAccountAndReadsTheBattery()
        {
            // Account update and battery read are awaited one after the other, so the battery
            // request runs with the account already confirmed.
            int res = StandIn.Await<int>(done => rt.UpdateIDandPassRequest(StandIn.User, StandIn.Password, r => done(r)));
            // The callback's result code and level are packed into one array so a single Await
            // returns both.
            int[] battery = StandIn.Await<int[]>(done => rt.GetBatteryLevel((r, level) => done(new[] { r, level })));

            Assert.Equal(RemoteTerminal.ResultOK, res);
            // 57 is the value the fixture wrote to battery.txt.
            Assert.Equal(new[] { RemoteTerminal.ResultOK, 57 }, battery);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // Re-pairing with a bad password replaces the pairing the constructor made, for this
            // test only.
            rt.PairingRequest(StandIn.Host, StandIn.User, "wrong-password");

            // The call's direct return value is checked; its callback is ignored.
            Assert.Equal(RemoteTerminal.ResultInvalidIDorPass, rt.UpdateIDandPassRequest(StandIn.User, "wrong-password", r => { }));
            Assert.Equal(RemoteTerminal.ResultInvalidIDorPass, StandIn.Await<int>(done => rt.GetBatteryLevel((r, level) => done(r))));
        }

        [Fact]
        public void FolderIsListed()
        {
            List<WFileInfo> list = StandIn.Await<List<WFileInfo>>(done =>
                Assert.Equal(RemoteTerminal.ResultOK, rt.GetSDWFileInfoListRequest("/mnt/sdcard/DCIM", (r, files, info) => done(files), null)));

            // The fixture puts just one file, a.jpg, in DCIM.
            WFileInfo file = Assert.Single(list);
            Assert.Equal("/mnt/sdcard/DCIM/a.jpg", file.Path);
            Assert.Equal("a.jpg", file.FileName);
            // 7 is the length of the text "picture" the fixture wrote into a.jpg.
            Assert.Equal(7, file.FileSize);
        }

        [Fact]
        public void FileIsUploadedAndDownloadedBack()
        {
            string local = Path.Combine(TestHome.Path, "up.txt");
            File.WriteAllText(local, "from the PC");
            // LocalFlag marks Path as a PC-side source for the upload.
            WFileInfo upload = new WFileInfo { Path = local, LocalFlag = true };
            int up = StandIn.Await<int>(done => rt.SaveSDFileRequest(new List<WFileInfo> { upload }, "/mnt/sdcard", (r, f, remote) => done(r)));

            string back = Path.Combine(TestHome.Path, "back");
            Directory.CreateDirectory(back);
            WFileInfo remoteFile = new WFileInfo { Path = "/mnt/sdcard/up.txt" };
            // The callback's f carries the local path of the downloaded copy, which is read below.
            WFileInfo got = StandIn.Await<WFileInfo>(done => rt.LoadSDFileRequest(new List<WFileInfo> { remoteFile }, back, (r, f, remote) => done(f)));

            Assert.Equal(RemoteTerminal.ResultOK, up);
            // The upload to "/mnt/sdcard" lands in the sdcard folder of the phone's data.
            Assert.Equal("from the PC", File.ReadAllText(Path.Combine(phone.Data, "sdcard", "up.txt")));
            Assert.Equal("from the PC", File.ReadAllText(got.Path));
        }

        [Fact]
        public void FolderIsCreatedAndDeleted()
        {
            // A local folder entry uploaded into "/mnt/sdcard" shows up as sdcard/Music in the
            // phone's data.
            WFileInfo folder = new WFileInfo { Path = Path.Combine(TestHome.Path, "Music"), FolderFlag = true, LocalFlag = true };
            int created = StandIn.Await<int>(done => rt.SaveSDFileRequest(new List<WFileInfo> { folder }, "/mnt/sdcard", (r, f, path) => done(r)));
            Assert.Equal(RemoteTerminal.ResultOK, created);
            Assert.True(Directory.Exists(Path.Combine(phone.Data, "sdcard", "Music")));

            WFileInfo remote = new WFileInfo { Path = "/mnt/sdcard/Music", FolderFlag = true };
            int deleted = StandIn.Await<int>(done => rt.DeleteFileRequest(remote, (r, info) => done(r), null));
            Assert.Equal(RemoteTerminal.ResultOK, deleted);
            Assert.False(Directory.Exists(Path.Combine(phone.Data, "sdcard", "Music")));
        }

        [Fact]
        public void ContactsAreBackedUpRestoredAndBackedUpAgain()
        {
            string file = Path.Combine(TestHome.Path, "contacts.vcf");
            // bt selects the contacts backup; Path is the local .vcf file it writes and reads.
            VObjectFileInfo contacts = new VObjectFileInfo { Path = file, bt = BackupType.Contact };
            Assert.Equal(RemoteTerminal.ResultOK, StandIn.Await<int>(done => rt.GetvObjectRequest(new List<VObjectFileInfo> { contacts }, (r, f) => done(r))));
            // The backup copies the fixture's vCard, so its N: line appears in the local file.
            Assert.Contains("N:Sato;Ichiro", File.ReadAllText(file));

            // Changes the given name in the local copy, which the restore then sends to the phone.
            File.WriteAllText(file, File.ReadAllText(file).Replace("Ichiro", "Jiro"));
            Assert.Equal(RemoteTerminal.ResultOK, StandIn.Await<int>(done => rt.SetvObjectRequest(new List<VObjectFileInfo> { contacts }, (r, f) => done(r))));

            // Deleting the local file makes the next backup rewrite it from the phone, so the
            // check below sees the phone's data.
            File.Delete(file);
            StandIn.Await<int>(done => rt.GetvObjectRequest(new List<VObjectFileInfo> { contacts }, (r, f) => done(r)));
            Assert.Contains("N:Sato;Jiro", File.ReadAllText(file));
        }

        [Fact]
        public void DeclinedFilesAreSkippedAndTheNextFolderStillDownloaded()
        {
            Directory.CreateDirectory(Path.Combine(phone.Data, "sdcard", "Sub"));
            File.WriteAllText(Path.Combine(phone.Data, "sdcard", "Sub", "s.txt"), "in a folder");
            string local = Path.Combine(TestHome.Path, "declined");
            Directory.CreateDirectory(local);
            // A local a.jpg already exists, so downloading a.jpg raises an overwrite question.
            File.WriteAllText(Path.Combine(local, "a.jpg"), "kept");
            List<WFileInfo> files = new List<WFileInfo> {
                new WFileInfo { Path = "/mnt/sdcard/DCIM/a.jpg" },
                new WFileInfo { Path = "/mnt/sdcard/Sub", FolderFlag = true } };
            // The test expects ShowDialog to return OK with no click, so the dialog has to close
            // itself once the transfer ends.
            Properties.Settings.Default.DataTransferDialogCloseFlag = true;
            DialogResult result = DialogResult.None;

            StandIn.OnUiThread(delegate ()
            {
                DataTransferDialog dialog = new DataTransferDialog(files, local, DataTransferDialog.DataTransferKind.downloadSD);
                DateTime start = DateTime.Now;
                Timer timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    // Declines overwriting a.jpg; a transfer that stalls is given up after a while.
                    if (StandIn.AnswerMessageBox("No") == null && DateTime.Now - start > TimeSpan.FromSeconds(15))
                        dialog.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                result = dialog.ShowDialog();
                timer.Dispose();
                dialog.Dispose();
            });

            Assert.Equal(DialogResult.OK, result);
            // Answering No leaves the existing file's content as it was.
            Assert.Equal("kept", File.ReadAllText(Path.Combine(local, "a.jpg")));
            // The folder after the declined file is still downloaded, together with its contents.
            Assert.Equal("in a folder", File.ReadAllText(Path.Combine(local, "Sub", "s.txt")));
        }

        [Fact]
        public void NotificationsAreRead()
        {
            object[] got = StandIn.Await<object[]>(done => rt.GetNotification((r, counts, msg, when) => done(new object[] { r, counts, msg }), true));

            Assert.Equal(RemoteTerminal.ResultOK, got[0]);
            // Index 1 of both arrays holds the fixture's single notification.
            Assert.Equal(1, ((int[])got[1])[1]);
            Assert.Equal("Hello", ((string[])got[2])[1]);
        }

        [Fact]
        public void FileIsRenamedAndAMissingOneIsNot()
        {
            File.WriteAllText(Path.Combine(phone.Data, "sdcard", "old.txt"), "text");
            DialogResult renamed = DialogResult.None, missing = DialogResult.None;

            StandIn.OnUiThread(delegate ()
            {
                // Made on the UI thread because WaitDialog is a form; the first rename has an
                // existing source file.
                renamed = new WaitDialog().WaitForRenameFile(null, "/mnt/sdcard/old.txt", "/mnt/sdcard/new.txt");
                missing = new WaitDialog().WaitForRenameFile(null, "/mnt/sdcard/none.txt", "/mnt/sdcard/other.txt");
            });

            Assert.Equal(DialogResult.OK, renamed);
            Assert.True(File.Exists(Path.Combine(phone.Data, "sdcard", "new.txt")));
            // Renaming a file that does not exist gives No rather than OK.
            Assert.Equal(DialogResult.No, missing);
        }

        [Fact]
        public void NamesWithSpacesAmpersandsAndHashesArriveWhole()
        {
            // Space, ampersand and hash have special meanings inside a URL, so they test how names
            // are carried.
            string folder = Path.Combine(phone.Data, "sdcard", "A b&c#d");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "x &y #1.txt"), "odd name");
            string back = Path.Combine(TestHome.Path, "odd");
            Directory.CreateDirectory(back);

            List<WFileInfo> list = StandIn.Await<List<WFileInfo>>(done => rt.GetSDWFileInfoListRequest("/mnt/sdcard/A b&c#d", (r, files, info) => done(files), null));
            WFileInfo file = Assert.Single(list);
            // The listed entry is used unchanged for download and delete, so the path as the phone
            // reported it must work for both.
            WFileInfo got = StandIn.Await<WFileInfo>(done => rt.LoadSDFileRequest(new List<WFileInfo> { file }, back, (r, f, remote) => done(f)));
            int deleted = StandIn.Await<int>(done => rt.DeleteFileRequest(file, (r, info) => done(r), null));

            Assert.Equal("/mnt/sdcard/A b&c#d/x &y #1.txt", file.Path);
            Assert.Equal("odd name", File.ReadAllText(got.Path));
            Assert.Equal(RemoteTerminal.ResultOK, deleted);
            Assert.False(File.Exists(Path.Combine(folder, "x &y #1.txt")));
        }

        [Fact]
        public void PhoneWithoutAccountGetsItsOwnTokenAfterAPairedOne()
        {
            // A first request to the paired phone, so the client already holds that phone's
            // session before switching.
            StandIn.Await<int>(done => rt.UpdateHostNameRequest("first", r => done(r)));
            // A second phone process on another loopback address with no account file; Dispose
            // kills it at the end of the block.
            using (StandIn second = new StandIn("127.0.0.78", "phone2", false))
            {
                // Pairs with no ID or password, since this phone has no account.
                rt.PairingRequest("127.0.0.78", null, null);
                int res = StandIn.Await<int>(done => rt.UpdateHostNameRequest("second", r => done(r)));

                Assert.Equal(RemoteTerminal.ResultOK, res);
                // The name reaches the second phone's folder, not the first one's.
                Assert.Equal("second", File.ReadAllText(Path.Combine(second.Data, "hostname.txt")));
            }
        }

        [Fact]
        public void HostNameIsChanged()
        {
            int res = StandIn.Await<int>(done => rt.UpdateHostNameRequest("my-phone", r => done(r)));

            Assert.Equal(RemoteTerminal.ResultOK, res);
            Assert.Equal("my-phone", File.ReadAllText(Path.Combine(phone.Data, "hostname.txt")));
        }
    }
}
