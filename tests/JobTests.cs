/*
 * Runs the program's jobs end to end through its own forms and classes: probing clips into
 * VideoItem values, the player window's playback, editing and times, the built-in HTTP server,
 * making a page in preview and publish mode, cancelling that work, and registration. Private
 * handlers and fields are reached with TestHelpers.Call and TestHelpers.Get, and TestHelpers.Pump
 * runs the message loop until a condition holds or its time runs out, which the tests then assert.
 * Many steps read static settings on Project such as the target size and preview mode, so each
 * test sets the values it relies on before starting a job.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using HTML5VideoPlayer;
using LibMPlayerCommon;
using MediaPlayer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's jobs, run through its own forms and classes on generated clips.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Fills the item's size and duration from the clip itself, so later checks can measure the
        /// files the program wrote.
        /// </summary>
        static VideoItem probe(string clip)
        {
            VideoItem vi = new VideoItem(clip);
            VideoInfoFromMPlayer.getVideoInfo(clip, vi);
            return vi;
        }

        static Form1 showMainForm()
        {
            // The scratch folder becomes the output folder before the window reads it.
            string folder = TestHelpers.Folder;
            Form1 form = new Form1();
            form.Show();
            // The half-second pump lets the shown window handle its load messages before any
            // handler is called.
            TestHelpers.Pump(500);
            return form;
        }

        /// <summary>
        /// The target size is stored on Project after the clip is added; the page jobs read it when
        /// they run.
        /// </summary>
        static Form1 showMainFormWithClip(string name, int seconds, int videoSizeWidth, int videoSizeHeight)
        {
            Form1 form = showMainForm();
            TestHelpers.Call(form, "addVideoFiles", (object)new[] { TestHelpers.Clip(name, seconds) });
            Project.videoSizeWidth = videoSizeWidth;
            Project.videoSizeHeight = videoSizeHeight;
            return form;
        }

        /// <summary>
        /// Dark pixels right of a row's thumbnail, where its text goes.
        /// </summary>
        static int textPixels(Action<Graphics, Rectangle> draw)
        {
            // Draws onto a white 400x100 bitmap, then counts pixels with brightness below 0.5 in
            // columns 130 to 399 of all 100 rows, at most 27,000 pixels.
            using (Bitmap bitmap = new Bitmap(400, 100))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    draw(g, new Rectangle(0, 0, 400, 100));
                }
                int count = 0;
                for (int x = 130; x < 400; x++)
                    for (int y = 0; y < 100; y++)
                        if (bitmap.GetPixel(x, y).GetBrightness() < 0.5) count++;
                return count;
            }
        }

        [Fact]
        public void AddVideoProbesEachClipAndRefusesAFileWithoutPicture()
        {
            // A 20-second clip and a plain text file are prepared; the window gets both, plus a
            // 5-second clip.
            string clip = TestHelpers.Clip("probe.avi", 20);
            string text = Path.Combine(TestHelpers.Folder, "notes.txt");
            File.WriteAllText(text, "not a video");
            Form1 form = showMainForm();

            // The short clip has no frame at 10 s and gets none from the clip before it.
            int dialogs = TestHelpers.DismissDialogs(() => TestHelpers.Call(form, "addVideoFiles", (object)new[] { clip, TestHelpers.Clip("short.avi", 5), text }));

            ListBox list = TestHelpers.Get<ListBox>(form, "videoListBox");
            // Of the three files only the 20-second clip ends up in the list, and one dialog was
            // dismissed on the way.
            Assert.Equal(1, dialogs);
            VideoItem vi = (VideoItem)Assert.Single(list.Items);
            Assert.Equal(640, vi.videoWidth);
            Assert.Equal(360, vi.videoHeight);
            // The duration is compared after rounding to whole seconds, since probed lengths are
            // not exact.
            Assert.Equal(20, vi.mediaDuration, 0);
            // A newly added clip starts with the whole clip selected: start 0 and a selection as
            // long as the clip.
            Assert.Equal(0, vi.startPosition);
            Assert.Equal(vi.mediaDuration, vi.selectDuration);
            // The thumbnail is 160x120 even though the clip is 640x360.
            Assert.Equal(new Size(160, 120), vi.thumbnail.Size);

            // The row shows the details beside the thumbnail; the name alone is less.
            int details = textPixels((g, bounds) => TestHelpers.Call(form, "videoListBox_DrawItem", null, new DrawItemEventArgs(g, form.Font, bounds, 0, DrawItemState.None)));
            int name = textPixels((g, bounds) => vi.DrawItem(g, bounds, form.Font, true));
            // The name alone must leave some dark pixels but no more than a third of the full
            // row's; a row giving 3000 allows the name at most 1000.
            Assert.InRange(name, 1, details / 3);
            form.Close();

            // A player that cannot be started leaves the working directory as it was.
            string mplayer = VideoItem.MPlayerAppPath();
            string directory = Directory.GetCurrentDirectory();
            // Moving the player executable aside makes the probe fail; the finally block moves it
            // back so later tests can still probe.
            File.Move(mplayer, mplayer + ".away");
            try
            {
                Assert.ThrowsAny<Exception>(() => probe(clip));
                // The working directory is the same as before even though the probe threw.
                Assert.Equal(directory, Directory.GetCurrentDirectory());
            }
            finally
            {
                File.Move(mplayer + ".away", mplayer);
            }
        }

        [Fact]
        public void EditPlaysTheClipAndStoresAScreenshotInTheCache()
        {
            VideoItem vi = probe(TestHelpers.Clip("edit.avi", 20));
            ListBox list = new ListBox();
            list.Items.Add(vi);
            Player player = new Player(vi, true, false, false);
            player.videoListBox = list;
            player.Show();
            // The player's MPlayer instance is taken from its private field so playback can be
            // watched directly.
            MPlayer play = TestHelpers.Get<MPlayer>(player, "_play");

            // Waiting up to 10 seconds for the position to reach 1 second shows the clip really
            // plays.
            Assert.True(TestHelpers.Pump(10000, () => play.GetCurrentPosition() >= 1));
            Assert.Equal(MediaStatus.Playing, play.CurrentStatus);
            // The player reports the 20-second length of the probed clip.
            Assert.Equal(20, play.totalTime);

            // After a rotate the stored screenshot is still the clip's own 640x360 frame.
            TestHelpers.Call(player, "buttonClockwiseRotate_Click", null, EventArgs.Empty);
            // Playback is waited for again after the rotate before the screenshot is taken.
            Assert.True(TestHelpers.Pump(10000, () => play.GetCurrentPosition() >= 1));
            // The old thumbnail is kept so the screenshot's arrival shows as a new image object on
            // the item.
            Image before = vi.thumbnail;
            TestHelpers.Call(player, "buttonScreenshot_Click", null, EventArgs.Empty);
            Assert.True(TestHelpers.Pump(10000, () => vi.thumbnail != before));
            // Reading the bytes into a MemoryStream first keeps Image from holding the cached file
            // open while the size is checked.
            using (Image shot = Image.FromStream(new MemoryStream(File.ReadAllBytes(Project.strVideoScreenshotValue(vi)))))
                Assert.Equal(new Size(640, 360), shot.Size);

            // F typed on a button goes through the form's key preview to full screen.
            Button btnPlay = TestHelpers.Get<Button>(player, "btnPlay");
            // A WM_CHAR message carrying 'f' is aimed at the button's own handle, not at the form.
            Message wmChar = Message.Create(btnPlay.Handle, 0x0102, (IntPtr)'f', IntPtr.Zero);
            // Control.ProcessKeyMessage is not public, so it is called by reflection; it lets the
            // parent form see the key first when key preview is on.
            btnPlay.GetType().GetMethod("ProcessKeyMessage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(btnPlay, new object[] { wmChar });
            // A borderless window is how full screen shows on the form.
            Assert.Equal(FormBorderStyle.None, player.FormBorderStyle);

            // A file dropped on the window plays.
            DataObject data = new DataObject(DataFormats.FileDrop, new[] { TestHelpers.Clip("dropped.avi", 12) });
            // OnDragDrop is protected, so it is called directly with a FileDrop payload instead of
            // a real mouse drag.
            TestHelpers.Call(player, "OnDragDrop", new DragEventArgs(data, 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move));
            // A total time of 12 seconds shows the dropped clip replaced the 20-second one and is
            // playing.
            Assert.True(TestHelpers.Pump(10000, () => play.totalTime == 12 && play.GetCurrentPosition() >= 1));

            // At the clip's end the play button is reset from the form's own thread.
            Control.CheckForIllegalCrossThreadCalls = true;
            Assert.True(TestHelpers.Pump(15000, () => play.CurrentStatus == MediaStatus.Stopped));
            // The extra pump lets the stop handling finish while the check is still on; the flag
            // is then turned off again for later tests.
            TestHelpers.Pump(500);
            Control.CheckForIllegalCrossThreadCalls = false;

            player.Close();
            // Closing the window leaves playback stopped.
            Assert.Equal(MediaStatus.Stopped, play.CurrentStatus);
        }

        [Fact]
        public void PlayerKeepsStartAndStopTimesInsideTheClip()
        {
            // The item is filled in by hand, 20 seconds at 640x360 with the whole clip selected,
            // so no probe is needed.
            VideoItem vi = new VideoItem(TestHelpers.Clip("edit.avi", 20));
            vi.mediaDuration = 20;
            vi.startPosition = 0;
            vi.selectDuration = 20;
            vi.videoWidth = 640;
            vi.videoHeight = 360;
            Player player = new Player(vi, false, false, false);
            player.Show();
            MaskedTextBox start = TestHelpers.Get<MaskedTextBox>(player, "maskedTextBoxStartTime");
            MaskedTextBox stop = TestHelpers.Get<MaskedTextBox>(player, "maskedTextBoxStopTime");

            start.Text = "00:00:05";
            // Start 5 leaves the stop at the clip's end, so the selection is 20 - 5 = 15 seconds.
            Assert.Equal(5, vi.startPosition);
            Assert.Equal(15, vi.selectDuration);

            stop.Text = "00:00:12";
            // Stop 12 with start 5 gives 12 - 5 = 7 seconds.
            Assert.Equal(7, vi.selectDuration);

            // A stop time before the start is replaced by the end of the clip.
            stop.Text = "00:00:03";
            // Stop 3 is before start 5, so the stop becomes 20 and the selection 20 - 5 = 15
            // seconds.
            Assert.Equal(15, vi.selectDuration);
            Assert.Equal("00:00:20", stop.Text);

            // A start past the end falls back to 0.
            start.Text = "00:00:30";
            // Start 30 lies beyond the 20-second clip, so it is reset.
            Assert.Equal(0, vi.startPosition);
            Assert.Equal("00:00:00", start.Text);

            // The start button moves the whole selection to the playing position.
            stop.Text = "00:00:05";
            MPlayer play = TestHelpers.Get<MPlayer>(player, "_play");
            // The private position field is set to 10 seconds so no real playback is needed.
            typeof(MPlayer).GetField("_currentPosition", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(play, 10);
            // The selection keeps its 5-second length and moves to 10..15 seconds.
            TestHelpers.Call(player, "buttonStartTime_Click", null, EventArgs.Empty);
            MB.Controls.ColorSlider slider = TestHelpers.Get<MB.Controls.ColorSlider>(player, "colorSliderPlayProgress");
            Assert.Equal(10, vi.startPosition);
            // The slider holds percentages of the clip: 10/20 = 50 and 15/20 = 75.
            Assert.Equal(50, slider.SelectionStart);
            Assert.Equal(75, slider.SelectionStop);
            player.Close();
        }

        /// <summary>
        /// Writes the raw request and returns everything read until the server closes the
        /// connection.
        /// </summary>
        static string send(int port, string request)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", port))
            using (NetworkStream ns = client.GetStream())
            {
                byte[] bytes = Encoding.ASCII.GetBytes(request);
                ns.Write(bytes, 0, bytes.Length);
                return new StreamReader(ns).ReadToEnd();
            }
        }

        [Fact]
        public void ServerAnswersWithTheFileNotFoundOrBadRequest()
        {
            string root = Path.Combine(TestHelpers.Folder, "www");
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "page.html"), "<p>hi</p>");
            // The server listens on fixed port 18080 and serves files from the www folder made
            // above.
            HttpServer server = new HttpServer(18080, root);
            server.Start();
            try
            {
                string answer = send(18080, "GET /page.html HTTP/1.1\r\nHost: localhost\r\n\r\n");
                Assert.StartsWith("HTTP/1.1 200", answer);
                Assert.Contains("Content-Type: text/html", answer);
                Assert.EndsWith("<p>hi</p>", answer);
                // A file that does not exist gives 404, here with no Host header at all.
                Assert.StartsWith("HTTP/1.1 404", send(18080, "GET /missing.html HTTP/1.1\r\n\r\n"));
                // A request line without URL and version gives 400.
                Assert.StartsWith("HTTP/1.1 400", send(18080, "NONSENSE\r\n\r\n"));
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                server.Stop();
            }
        }

        static void runPage(Form1 form, string handler)
        {
            // The page jobs run on this worker, so being idle again marks the job's end.
            BackgroundWorker worker = TestHelpers.Get<BackgroundWorker>(form, "backgroundWorkerPage");
            TestHelpers.Call(form, handler, null, EventArgs.Empty);
            // Conversions can be slow, so the wait allows up to 300 seconds.
            Assert.True(TestHelpers.Pump(300000, () => !worker.IsBusy));
            // A short pump after the worker finishes lets its completion handling run on the UI
            // thread.
            TestHelpers.Pump(200);
        }

        [Fact]
        public void PreviewMakesSixSecondVideosAndAServedPageThenReusesTheCache()
        {
            // The clip's name has a space, and the 240x160 target is smaller than the clip.
            Form1 form = showMainFormWithClip("preview clip.avi", 20, 240, 160);
            runPage(form, "buttonPreview_Click");

            VideoItem vi = (VideoItem)TestHelpers.Get<ListBox>(form, "videoListBox").Items[0];
            // The preview ID is the file name without its extension, lower case and with the space
            // dropped.
            Assert.Equal("previewclip", vi.previewVideoID);
            // The page is fetched through the program's own server on Project.httpServerPort, so
            // preview mode also serves it.
            string html = new WebClient().DownloadString("http://localhost:" + Project.httpServerPort + "/html5video.html");
            Assert.Contains("videos/previewclip.webm", html);
            Assert.Contains("trimmed to 6 seconds", html);
            foreach (string ext in new[] { "ogv", "webm", "mp4" })
            {
                // Every one of the three formats is trimmed to 6 seconds, rounded to whole
                // seconds.
                Assert.Equal(6, probe(Path.Combine(Project.previewFolder.Replace('\\', '/'), "videos", "previewclip." + ext)).mediaDuration, 0);
            }
            Assert.True(File.Exists(Project.previewFolder + "\\poster\\previewclip.jpg"));
            Assert.True(File.Exists(Project.previewFolder + "\\thumbnail\\previewclip.jpg"));

            // The cached WebM path and its write time are kept so a second run can show the file
            // was reused, not rewritten.
            string cached = Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM);
            DateTime written = File.GetLastWriteTime(cached);
            runPage(form, "buttonPreview_Click");
            Assert.Equal(cached, Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM));
            Assert.Equal(written, File.GetLastWriteTime(cached));
            form.Close();
        }

        [Fact]
        public void PublishMakesThePageInTheOutputFolderUpToTheClipsEnd()
        {
            Form1 form = showMainFormWithClip("publish.avi", 20, 240, 160);
            runPage(form, "buttonPublish_Click");

            // Publishing leaves preview mode off.
            Assert.False(Project.isPreviewMode);
            string folder = Project.outputFolder;
            Assert.Contains("socuhvpayer-newproject-", folder);
            string html = File.ReadAllText(folder + "\\html5video.html");
            Assert.Contains("videos/publish.mp4", html);
            // The published page carries no trimming notice and its MP4 runs the full 20 seconds
            // of the clip.
            Assert.DoesNotContain("trimmed", html);
            Assert.Equal(20, probe(Path.Combine(folder.Replace('\\', '/'), "videos", "publish.mp4")).mediaDuration, 0);
            form.Close();
        }

        [Fact]
        public void CancelStopsTheConversionAndMakesNoPage()
        {
            // A 60-second clip at full 640x360 keeps the conversion busy long enough to be
            // cancelled midway.
            Form1 form = showMainFormWithClip("cancel.avi", 60, 640, 360);
            Project.isPreviewMode = false;
            string page = Project.outputFolder + "\\html5video.html";
            // An earlier page is deleted first so its absence afterwards shows the cancelled run
            // wrote none.
            File.Delete(page);
            BackgroundWorker worker = TestHelpers.Get<BackgroundWorker>(form, "backgroundWorkerPage");
            ProgressBar progress = TestHelpers.Get<ProgressBar>(form, "progressBar");

            TestHelpers.Call(form, "buttonPublish_Click", null, EventArgs.Empty);
            // Cancel is pressed only after the progress bar moves, so the conversion has really
            // started.
            Assert.True(TestHelpers.Pump(60000, () => progress.Value > 0));
            TestHelpers.Call(form, "buttonCancel_Click", null, EventArgs.Empty);
            Assert.True(TestHelpers.Pump(10000, () => !worker.IsBusy));
            TestHelpers.Pump(200);

            Assert.Equal("Cancelled", TestHelpers.Get<Label>(form, "labelStatus").Text);
            Assert.False(File.Exists(page));
            VideoItem vi = (VideoItem)TestHelpers.Get<ListBox>(form, "videoListBox").Items[0];
            // No Theora conversion was stored in the cache for the clip after the cancel.
            Assert.Null(Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeTheora));
            form.Close();
        }

        [Fact]
        public void RegisterRefusesAMadeUpKeyCode()
        {
            Form1 form = showMainForm();
            // A fresh window shows the unregistered state in its title.
            Assert.EndsWith("Unregistered Version", form.Text);
            TestHelpers.Get<TextBox>(form, "textBoxUserName").Text = "Some User";
            TestHelpers.Get<TextBox>(form, "textBoxKeyCode").Text = "1234-5678-9ABC";

            // Exactly one dialog is dismissed, the refusal of the key.
            int dialogs = TestHelpers.DismissDialogs(() => TestHelpers.Call(form, "buttonRegister_Click", null, EventArgs.Empty));

            Assert.Equal(1, dialogs);
            // Both the static registration flag and the key name keep their unregistered values,
            // and the title is unchanged.
            Assert.False(CallKeyCodeDLL.gIsRegisterCache);
            Assert.Equal("Unregistered Version", CallKeyCodeDLL.keyName);
            Assert.EndsWith("Unregistered Version", form.Text);
            form.Close();
        }
    }
}
