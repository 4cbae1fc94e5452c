/*
 * Tests how dropped data is sorted into files, URLs and search text, and how the widget asks
 * before closing while connected to the StandIn phone. The close test saves the phone as the
 * current terminal, runs the widget with Application.Run on its own UI thread, and uses a timer to
 * close it and answer the confirmation boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EasyDataTransferUI;
using Xunit;

namespace EasyDataTransfer.Tests
{
    public class WidgetTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// Taking the fixture starts the phone process for this class; no pairing is done here.
        /// </summary>
        public WidgetTests(StandIn phone)
        {
        }

        private static DragEventArgs Drop(string format, object data)
        {
            // The DataObject carries just the one format given.
            return new DragEventArgs(new DataObject(format, data), 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
        }

        [Fact]
        public void DropsAreSortedIntoFilesUrlsAndSearchText()
        {
            DragEventArgs files = Drop(DataFormats.FileDrop, new[] { "/tmp/a.jpg" });
            DragEventArgs url = Drop(DataFormats.Text, "http://example.test/page");
            DragEventArgs text = Drop(DataFormats.Text, "camera app");

            // A file drop is neither a URL nor text.
            Assert.Null(Utilities.GetDropURL(files));
            Assert.Equal(new[] { "/tmp/a.jpg" }, Utilities.GetDropFile(files));
            Assert.Equal("http://example.test/page", Utilities.GetDropURL(url));
            Assert.Null(Utilities.GetDropText(url));
            // Plain text that is not a URL comes back only as search text.
            Assert.Null(Utilities.GetDropURL(text));
            Assert.Equal("camera app", Utilities.GetDropText(text));
        }

        [Fact]
        public void ClosingWhileConnectedAsksAboutTheConnectionAndNoKeepsTheWindow()
        {
            Settings settings = Settings.GetInstance();
            SettingInfo si = new SettingInfo();
            si.TerminalName = StandIn.Host;
            si.TerminalID = StandIn.User;
            si.TerminalPW = StandIn.Password;
            settings.UpdateTerminalInfo(si);
            // Saved as the current terminal so the widget connects to the phone when it starts.
            settings.SetCurrentTerminalName(StandIn.Host);
            settings.SetDragDropHelpCheck(true);
            // Collects each message box's text, with a null marking the first close request.
            List<string> asked = new List<string>();
            bool openAfterNo = false;

            StandIn.OnUiThread(delegate ()
            {
                Widget widget = new Widget();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                DateTime start = DateTime.Now;
                timer.Tick += delegate
                {
                    // Answer No the first time, then Yes.
                    string text = StandIn.AnswerMessageBox(asked.Count == 1 ? "No" : "Yes");
                    if (text != null)
                    {
                        asked.Add(text);
                    }
                    else if (asked.Count == 0 && widget.Controls[1].Text.StartsWith("電池"))
                    {
                        asked.Add(null);
                        widget.BeginInvoke(new MethodInvoker(widget.Close));
                    }
                    else if (asked.Count == 2 && widget.Visible)
                    {
                        openAfterNo = widget.Visible;
                        widget.BeginInvoke(new MethodInvoker(widget.Close));
                    }
                    else if (DateTime.Now - start > TimeSpan.FromSeconds(30))
                    {
                        widget.Dispose();
                    }
                };
                timer.Start();
                Application.Run(widget);
                timer.Dispose();
            });

            // The first close asks about the connection and No keeps the window; the second close
            // asks the same question and Yes closes it.
            Assert.Equal(new[] { null, Properties.Resources.AppCloseCheckConnecting_Message, Properties.Resources.AppCloseCheckConnecting_Message }, asked);
            Assert.True(openAfterNo);
        }
    }
}
