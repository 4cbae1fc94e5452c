using System.Windows.Forms;
using EasyDataTransferUI;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class FormsTests
    {
        static FormsTests()
        {
            TestHome.Use();
        }

        [Fact]
        public void FormsLoadTheirResources()
        {
            // Forms are made on a thread of their own, so the Windows Forms synchronization
            // context they install does not stay on the test thread.
            System.Threading.Thread thread = new System.Threading.Thread(LoadForms);
            thread.Start();
            thread.Join();
        }

        private static void LoadForms()
        {
            using (Widget widget = new Widget())
            using (Backup backup = new Backup())
            using (SendingDialog sending = new SendingDialog(SendingDialogType.AppLaunch, "http://example.test/"))
            {
                Assert.NotNull(widget.Icon);
                ListView categories = (ListView)backup.Controls.Find("BackupDataCategory", true)[0];
                Assert.Equal(4, categories.SmallImageList.Images.Count);
            }
        }
    }
}
