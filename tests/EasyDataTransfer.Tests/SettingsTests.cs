/*
 * Tests the Settings singleton and the Utilities helpers that read it, using the scratch home set
 * in the static constructor. Because Settings is one shared instance, terminal entries, column
 * choices and widget state carry over between tests. Tests run one at a time, as the assembly
 * attribute in StandIn requires.
 */
using System.Drawing;
using System.Windows.Forms;
using EasyDataTransfer;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class SettingsTests
    {
        static SettingsTests()
        {
            TestHome.Use();
        }

        [Fact]
        public void TerminalEntryIsSavedAndReadBackWithItsPassword()
        {
            Settings settings = Settings.GetInstance();
            SettingInfo si = new SettingInfo();
            si.TerminalName = "phone.test";
            si.TerminalID = "user1";
            si.TerminalPW = "secret99";
            si.NotifyInterval = 5;
            settings.UpdateTerminalInfo(si);
            // Saving and then removing the entry from memory means Load must restore it, password
            // included, from the file.
            settings.Save();

            settings.RemoveTerminalInfo("phone.test");
            settings.Load();

            SettingInfo back = settings.GetCurrentTerminalInfo();
            Assert.Equal("phone.test", back.TerminalName);
            Assert.Equal("user1", back.TerminalID);
            Assert.Equal("secret99", back.TerminalPW);
            Assert.Equal(5, back.NotifyInterval);
        }

        [Fact]
        public void CorruptFileFailsToLoadAndIsThenSavedOver()
        {
            Settings settings = Settings.GetInstance();
            settings.Save();
            // The first .bin file under the scratch home is the settings file just saved.
            string file = System.IO.Directory.GetFiles(TestHome.Path, "*.bin", System.IO.SearchOption.AllDirectories)[0];
            System.IO.File.WriteAllText(file, "not settings");

            // Loading text that is not settings throws.
            Assert.ThrowsAny<System.Exception>(() => settings.Load());
            settings.Save();
            // After Save overwrites the corrupt file, Load succeeds again without throwing.
            settings.Load();
        }

        [Fact]
        public void WidgetPointIsKeptOnlyInNormalState()
        {
            Settings settings = Settings.GetInstance();
            settings.SetWidgetState(FormWindowState.Normal);
            settings.SetWidgetPoint(new Point(30, 40));
            settings.SetWidgetState(FormWindowState.Minimized);
            // -32000 is the position Windows reports for a minimized window; in Minimized state
            // the point is not stored.
            settings.SetWidgetPoint(new Point(-32000, -32000));

            // The point saved in Normal state survives.
            Assert.Equal(new Point(30, 40), settings.GetWidgetPoint());
            Assert.Equal(FormWindowState.Minimized, settings.GetWidgetState());
        }

        [Fact]
        public void HiddenColumnsAreSkippedInRelativePositions()
        {
            Settings settings = Settings.GetInstance();
            Settings.columnDispSetting st = settings.GetColumnDisplaySetting(TabType.Music);
            st.size = false;
            st.artist = false;
            // Hides size and artist on the Music tab only.
            settings.SetColumnDisplaySetting(st, TabType.Music);

            // Absolute positions ignore hiding, so the hidden Artist column keeps index 5.
            Assert.Equal(5, Utilities.getColumnIndex(ColumnPosType.Abs, TabType.Music, ColumnType.Artist));
            // A hidden column has no relative position.
            Assert.Equal(-1, Utilities.getColumnIndex(ColumnPosType.Rel, TabType.Music, ColumnType.Artist));
            // Relative positions skip the hidden columns ahead of Album.
            Assert.Equal(4, Utilities.getColumnIndex(ColumnPosType.Rel, TabType.Music, ColumnType.Album));
            // CreateTime has no index on the Folder tab, even as an absolute position.
            Assert.Equal(-1, Utilities.getColumnIndex(ColumnPosType.Abs, TabType.Folder, ColumnType.CreateTime));
            // The Image tab's setting is separate and keeps size shown.
            Assert.True(settings.GetColumnDisplaySetting(TabType.Image).size);
        }

        [Fact]
        public void StartupShortcutTargetIsReadBack()
        {
            string link = System.IO.Path.Combine(TestHome.Path, "start.lnk");
            // Writes a shortcut and reads it back, so the target must survive the round trip
            // through the file.
            Utilities.CreateShortcutFile(link, "/opt/app/EasyDataTransfer.exe", "", "/opt/app", "", 1, "desc", "");

            Assert.Equal("/opt/app/EasyDataTransfer.exe", Utilities.GetShortcutFileTargetPath(link));
        }
    }
}
