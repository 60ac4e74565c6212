/*
 * This is the main window of a tool that builds an HTML5 video page from a list of clips. Each
 * settings control writes its value straight into a static Project field as it changes, and
 * Form1_Load seeds those controls from Project. Load also checks the stored registration, fills
 * the theme list and starts a local HttpServer on the preview folder. Preview and Publish both go
 * through makePage, which stores the mode in Project.isPreviewMode and starts
 * backgroundWorkerPage. The worker converts every clip to three formats and writes the page; on
 * success, RunWorkerCompleted points the server at the output folder and opens a browser. The
 * static VideoItem.gCancelCommandFlag is shared: Cancel sets it, the worker polls it, and
 * completion clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using LibMPlayerCommon;
using MediaPlayer;

namespace HTML5VideoPlayer
{
    /// <summary>
    /// The main window: the video list, the page themes, the output settings, Preview and
    /// Publish, and registration.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Holds the loaded themes and the current theme, and writes the page at the end of the
        /// worker.
        /// </summary>
        private HTML5Object html5Object = new HTML5Object();
        /// <summary>
        /// Created in Form1_Load and stopped in Form1_FormClosed; after a successful run its Folder
        /// is switched to the output folder.
        /// </summary>
        private HttpServer httpServer;

        #region Designer members
        private System.ComponentModel.IContainer components = null;
        private ListBox videoListBox;
        private ListBox listBoxTheme;
        private Button buttonAddVideo;
        private Button buttonEdit;
        private Button buttonPreview;
        private Button buttonPublish;
        private Button buttonCancel;
        private GroupBox groupBoxOutput;
        private Label labelTitle;
        private TextBox textBoxTitle;
        private Label labelVideoSize;
        private ComboBox comboBoxVideoSize;
        private Label labelBitrate;
        private NumericUpDown numericUpDownBitrate;
        private Label labelFramerate;
        private NumericUpDown numericUpDownFramerate;
        private Label labelPlayerSize;
        private NumericUpDown numericUpDownPlayerWidth;
        private NumericUpDown numericUpDownPlayerHeight;
        private Label labelSkin;
        private ComboBox comboBoxSkin;
        private CheckBox checkBoxLoop;
        private CheckBox checkBoxAutoPlay;
        private Label labelOutputFolder;
        private TextBox textBoxOutputFolder;
        private Button buttonOutputFolder;
        private GroupBox groupBoxRegister;
        private Label labelUserName;
        private TextBox textBoxUserName;
        private Label labelKeyCode;
        private TextBox textBoxKeyCode;
        private Button buttonRegister;
        private ProgressBar progressBar;
        private Label labelStatus;
        private LinkLabel linkLabelAddress;
        private OpenFileDialog openFileDialogVideo;
        private FolderBrowserDialog folderBrowserDialogOutput;
        private BackgroundWorker backgroundWorkerPage;
        #endregion

        public Form1()
        {
            InitializeComponent();
        }

        private void updateTitle()
        {
            this.Text = Project.CST_PROGRAM_NAME + " - " + CallKeyCodeDLL.keyName;
        }

        #region UI events
        private void Form1_Load(object sender, EventArgs e)
        {
            // The registration result is worked out once here for the stored name and key;
            // buttonRegister_Click sets it to true after a valid key.
            CallKeyCodeDLL.gIsRegisterCache = CallKeyCodeDLL.isRegisterVersion(CallKeyCodeDLL.keyName, CallKeyCodeDLL.keyCode);
            updateTitle();

            html5Object.loadPageTheme(listBoxTheme);

            textBoxTitle.Text = Project.projectTitle;
            Size[] sizes = Project.defaultVideoSizeArray;
            // The entry that matches the saved size gets selected, and its SelectedIndexChanged
            // handler writes the same size back. If no entry matches, nothing is selected and the
            // Project size stays unchanged.
            for (int i = 0; i < sizes.Length; i++)
            {
                comboBoxVideoSize.Items.Add(sizes[i].Width + " x " + sizes[i].Height);
                if (sizes[i].Width == Project.videoSizeWidth && sizes[i].Height == Project.videoSizeHeight)
                    comboBoxVideoSize.SelectedIndex = i;
            }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside the Minimum and
            // Maximum set in InitializeComponent. Those limits are 0–20000 for bitrate, 0–60 for
            // frame rate, 100–1920 for width and 100–1080 for height.
            numericUpDownBitrate.Value = (decimal)Project.videoBitrate;
            numericUpDownFramerate.Value = (decimal)Project.videoFramerate;
            numericUpDownPlayerWidth.Value = Project.videoPlayerWidth;
            numericUpDownPlayerHeight.Value = Project.videoPlayerHeight;
            // comboBoxSkin holds three entries, so the saved index must be between -1 and 2.
            comboBoxSkin.SelectedIndex = Project.nPlayerSkinIndex;
            checkBoxLoop.Checked = Project.bVideoLoop;
            checkBoxAutoPlay.Checked = Project.bVideoAutoPlay;
            textBoxOutputFolder.Text = Properties.Settings.Default.OutputFolder;

            // The server starts with the preview folder. It serves the output folder only after a
            // run has succeeded.
            httpServer = new HttpServer(Project.httpServerPort, Project.previewFolder);
            httpServer.Start();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // If a conversion is still running, this raises the cancel flag so the worker stops
            // its conversion process.
            if (backgroundWorkerPage.IsBusy)
                buttonCancel_Click(sender, e);
            if (httpServer != null)
                httpServer.Stop();
            // Saves OutputFolder, which may have been changed by buttonOutputFolder_Click.
            Properties.Settings.Default.Save();
        }

        private void videoListBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when an empty list is painted, so there is no item to draw.
            if (e.Index < 0) return;
            e.DrawBackground();
            VideoItem vi = videoListBox.Items[e.Index] as VideoItem;
            // The VideoItem draws itself inside the fixed 100-pixel item height set in
            // InitializeComponent.
            vi.DrawItem(e.Graphics, e.Bounds, e.Font, false);
            e.DrawFocusRectangle();
        }

        private void listBoxTheme_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            // Theme items are dictionaries. An item without a thumbnail gets only its background
            // and focus rectangle.
            Dictionary<string, object> dictTemplateItem = listBoxTheme.Items[e.Index] as Dictionary<string, object>;
            object objThumb;
            if (dictTemplateItem != null && dictTemplateItem.TryGetValue("imageThemePreviewThumb", out objThumb))
            {
                Image imageThumb = (Image)objThumb;
                // The thumbnail is drawn at its own size, 4 pixels from the left and 3 from the
                // top of the 150-pixel row.
                e.Graphics.DrawImage(imageThumb, e.Bounds.Left + 4, e.Bounds.Top + 3, imageThumb.Width, imageThumb.Height);
            }
            e.DrawFocusRectangle();
        }

        private void listBoxTheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and that value is passed on as it
            // is.
            html5Object.SetCurrentTheme(listBoxTheme.SelectedIndex);
        }

        private void buttonAddVideo_Click(object sender, EventArgs e)
        {
            if (openFileDialogVideo.ShowDialog(this) == DialogResult.OK)
            {
                addVideoFiles(openFileDialogVideo.FileNames);
            }
        }

        /// <summary>
        /// Probes each file with mplayer; a file that gives no picture is not added.
        /// </summary>
        private void addVideoFiles(string[] fileNames)
        {
            // Only file names are collected, so all refused files appear together in one message
            // after the loop.
            List<string> refused = new List<string>();
            this.Cursor = Cursors.WaitCursor;
            foreach (string fileName in fileNames)
            {
                VideoItem vi = new VideoItem(fileName);
                VideoInfoFromMPlayer.getVideoInfo(fileName, vi);
                // A file is refused when the probe leaves no thumbnail or a width or height of
                // zero.
                if (vi.thumbnail == null || vi.videoWidth == 0 || vi.videoHeight == 0)
                    refused.Add(Path.GetFileName(fileName));
                else
                    videoListBox.Items.Add(vi);
            }
            this.Cursor = Cursors.Default;
            if (refused.Count > 0)
            {
                MessageBox.Show(this, "No video picture could be read from:\n" + String.Join("\n", refused.ToArray()), Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            VideoItem vi = videoListBox.SelectedItem as VideoItem;
            if (vi == null)
            {
                MessageBox.Show(this, "Please select a video to edit.", Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The dialog gets the list box. After the modal dialog closes, the list is repainted
            // so any change to the item shows. Double-clicking the list also calls this handler.
            Player player = new Player(vi, true, false, false);
            player.videoListBox = videoListBox;
            player.ShowDialog(this);
            videoListBox.Invalidate();
        }

        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            Project.projectTitle = textBoxTitle.Text;
        }

        private void comboBoxVideoSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo entries were added from this same array in the same order, so the index
            // maps straight to a size.
            Size size = Project.defaultVideoSizeArray[comboBoxVideoSize.SelectedIndex];
            Project.videoSizeWidth = size.Width;
            Project.videoSizeHeight = size.Height;
        }

        private void numericUpDownBitrate_ValueChanged(object sender, EventArgs e)
        {
            Project.videoBitrate = (double)numericUpDownBitrate.Value;
        }

        private void numericUpDownFramerate_ValueChanged(object sender, EventArgs e)
        {
            Project.videoFramerate = (double)numericUpDownFramerate.Value;
        }

        private void numericUpDownPlayerWidth_ValueChanged(object sender, EventArgs e)
        {
            Project.videoPlayerWidth = (int)numericUpDownPlayerWidth.Value;
        }

        private void numericUpDownPlayerHeight_ValueChanged(object sender, EventArgs e)
        {
            Project.videoPlayerHeight = (int)numericUpDownPlayerHeight.Value;
        }

        private void comboBoxSkin_SelectedIndexChanged(object sender, EventArgs e)
        {
            Project.nPlayerSkinIndex = comboBoxSkin.SelectedIndex;
        }

        private void checkBoxLoop_CheckedChanged(object sender, EventArgs e)
        {
            Project.bVideoLoop = checkBoxLoop.Checked;
        }

        private void checkBoxAutoPlay_CheckedChanged(object sender, EventArgs e)
        {
            Project.bVideoAutoPlay = checkBoxAutoPlay.Checked;
        }

        private void buttonOutputFolder_Click(object sender, EventArgs e)
        {
            folderBrowserDialogOutput.SelectedPath = Properties.Settings.Default.OutputFolder;
            if (folderBrowserDialogOutput.ShowDialog(this) == DialogResult.OK)
            {
                Properties.Settings.Default.OutputFolder = folderBrowserDialogOutput.SelectedPath;
                textBoxOutputFolder.Text = folderBrowserDialogOutput.SelectedPath;
            }
        }

        private void buttonRegister_Click(object sender, EventArgs e)
        {
            // The name and key are stored only if they validate together. A failed attempt keeps
            // the previous registration.
            if (CallKeyCodeDLL.isRegisterVersion(textBoxUserName.Text, textBoxKeyCode.Text))
            {
                CallKeyCodeDLL.keyName = textBoxUserName.Text;
                CallKeyCodeDLL.keyCode = textBoxKeyCode.Text;
                CallKeyCodeDLL.gIsRegisterCache = true;
                updateTitle();
            }
            else
            {
                MessageBox.Show(this, "The key code is not valid.", Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void linkLabelAddress_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            openBrowser(linkLabelAddress.Text);
        }

        private void openBrowser(string address)
        {
            try
            {
                // Process.Start with an address opens it in the default handler. Any failure is
                // only written to debug output.
                Process.Start(address);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
        #endregion

        #region Preview and Publish
        private void buttonPreview_Click(object sender, EventArgs e)
        {
            makePage(true);
        }

        private void buttonPublish_Click(object sender, EventArgs e)
        {
            makePage(false);
        }

        /// <summary>
        /// This handler is also called from Form1_FormClosed. It only sets the flag, so the
        /// conversion stops at the worker's next 300 ms poll.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // The page worker sees the flag and ends the running conversion.
            VideoItem.gCancelCommandFlag = true;
        }

        private void makePage(bool bPreview)
        {
            // With no clips there is nothing to convert, so the worker is not started.
            if (videoListBox.Items.Count == 0)
            {
                MessageBox.Show(this, "Please add a video first.", Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // A second click while a run is in progress is ignored.
            if (backgroundWorkerPage.IsBusy) return;

            // The mode is passed through this static field, and DoWork reads it once at its start.
            Project.isPreviewMode = bPreview;
            // The buttons are switched back only in backgroundWorkerPage_RunWorkerCompleted.
            buttonPreview.Enabled = buttonPublish.Enabled = false;
            buttonCancel.Enabled = true;
            progressBar.Value = 0;
            linkLabelAddress.Text = "";
            backgroundWorkerPage.RunWorkerAsync();
        }

        /// <summary>
        /// Converts each clip into the cache unless it is there already, copies the three files
        /// into the page's videos folder, makes the thumbnail and poster, then the page.
        /// </summary>
        private void backgroundWorkerPage_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            bool bPreview = Project.isPreviewMode;
            // CreateDirectory does nothing if the folder already exists.
            string strVideosFolder = Project.outputFolder + "\\" + Project.strPureVideosFolderName;
            Directory.CreateDirectory(strVideosFolder);
            // The index i picks the extension, the dictionary key and, through the cast to
            // Project.WebVideoType, the type. The three arrays must therefore stay in the same
            // order.
            string[] arrFileExt = { Project.cstVideoTypeTheora, Project.cstVideoTypeWebM, Project.cstVideoTypeMP4 };
            string[] arrDictKeys = bPreview
                ? new string[] { Project.cstHTML5_VIDEO_PREVIEW_THEORA_KEY, Project.cstHTML5_VIDEO_PREVIEW_WEBM_KEY, Project.cstHTML5_VIDEO_PREVIEW_MP4_KEY }
                : new string[] { Project.cstHTML5_VIDEO_OUTPUT_THEORA_KEY, Project.cstHTML5_VIDEO_OUTPUT_WEBM_KEY, Project.cstHTML5_VIDEO_OUTPUT_MP4_KEY };

            foreach (VideoItem vi in videoListBox.Items)
            {
                // Preview and output each keep their own ID per clip, so a later run in the same
                // mode reuses the same file names.
                string strID = vi.GetVideoID(bPreview);
                if (String.IsNullOrEmpty(strID))
                {
                    // A new ID comes from the clip's file name after FilterFilePathString. It is
                    // made unique in the videos folder across all three extensions.
                    strID = Project.getUniqueFileNameNoExtInFolder(strVideosFolder, Project.FilterFilePathString(Path.GetFileNameWithoutExtension(vi.pathName)), arrFileExt);
                    if (bPreview)
                        vi.previewVideoID = strID;
                    else
                        vi.outputVideoID = strID;
                }

                for (int i = 0; i < arrFileExt.Length; i++)
                {
                    string strConverted = Project.strConvertedVideoLibValue(vi, arrFileExt[i]);
                    // A clip is converted again only when the cache has no path for this format or
                    // the cached file is gone.
                    if (String.IsNullOrEmpty(strConverted) || !File.Exists(strConverted))
                    {
                        strConverted = Project.strConvertedFileFullPathNoExtForVideoCache(vi) + "." + arrFileExt[i];
                        string strStatus = Path.GetFileName(vi.pathName) + ": " + arrFileExt[i];
                        // Reports 0% together with a label such as "clip.avi: " plus the
                        // extension, before conversion begins.
                        worker.ReportProgress(0, strStatus);
                        FFMpeg ffmpeg = new FFMpeg(VideoItem.FFMpegAppPath(), vi);
                        ffmpeg.PercentCompleted += delegate(object s, MplayerEvent me)
                        {
                            // The value is clamped because ProgressBar.Value throws outside 0–100;
                            // a reported 104 becomes 100.
                            worker.ReportProgress(Math.Max(0, Math.Min(100, me.Value)), strStatus);
                        };
                        ffmpeg.Convert(Project.MakeFFMpegCommandParam(strConverted, vi, (Project.WebVideoType)i, bPreview));
                        // Waits in 300 ms steps so the cancel flag can be checked between them.
                        // The loop ends once the process has exited, whether it finished or was
                        // terminated.
                        while (!ffmpeg.WaitForExit(300))
                        {
                            if (VideoItem.gCancelCommandFlag)
                                ffmpeg.TerminateCommand();
                        }
                        // Waits for the last output lines too.
                        ffmpeg.WaitForExit();
                        // A cancelled run returns before the cache entry is recorded, so a partly
                        // written file is not reused. Setting e.Cancel makes e.Cancelled true in
                        // RunWorkerCompleted.
                        if (VideoItem.gCancelCommandFlag)
                        {
                            e.Cancel = true;
                            return;
                        }
                        Project.setStrConvertedVideoLibValue(vi, strConverted);
                    }
                    string strVideoFile = strVideosFolder + "\\" + strID + "." + arrFileExt[i];
                    // Overwriting lets a later run replace the copy an earlier run left under the
                    // same ID.
                    File.Copy(strConverted, strVideoFile, true);
                    // The key depends on the mode, so preview paths and output paths are stored
                    // apart.
                    vi.dictHTML5VideoInfo[arrDictKeys[i]] = strVideoFile;
                }

                // The thumbnail and poster are made after all three formats are in place. The
                // cancel flag is checked again afterwards.
                VideoInfoFromMPlayer.CreateThumbImageForHTML5Video(vi);
                if (VideoItem.gCancelCommandFlag)
                {
                    e.Cancel = true;
                    return;
                }
            }

            worker.ReportProgress(100, "Making the page");
            // The exception reaches backgroundWorkerPage_RunWorkerCompleted as e.Error.
            if (!html5Object.CreatePreviewHTML(videoListBox, Project.videoPlayerWidth, Project.videoPlayerHeight, Project.strPlayerSkin))
                throw new InvalidOperationException("The page theme is incomplete.");
        }

        private void backgroundWorkerPage_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
            // This runs on the UI thread and shows text such as "clip.avi: ext 42%".
            labelStatus.Text = e.UserState + " " + e.ProgressPercentage + "%";
        }

        private void backgroundWorkerPage_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            buttonPreview.Enabled = buttonPublish.Enabled = true;
            buttonCancel.Enabled = false;
            // The next probe or conversion starts clear.
            VideoItem.gCancelCommandFlag = false;
            // Error is checked before Cancelled, so a run that failed always shows "Failed".
            if (e.Error != null)
            {
                labelStatus.Text = "Failed";
                MessageBox.Show(this, e.Error.Message, Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Cancelled)
            {
                labelStatus.Text = "Cancelled";
            }
            else
            {
                labelStatus.Text = "Done: " + Project.outputFolder;
                // The server now serves the output folder, so the address below opens the page
                // that was just written.
                httpServer.Folder = Project.outputFolder;
                linkLabelAddress.Text = "http://localhost:" + Project.httpServerPort + "/" + Project.CST_HTML5_VIDEO_INDEX_HTML;
                openBrowser(linkLabelAddress.Text);
            }
        }
        #endregion

        #region Designer-generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers are wired here. Cancel starts disabled, and the video list's DoubleClick reuses
        /// buttonEdit_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.videoListBox = new System.Windows.Forms.ListBox();
            this.listBoxTheme = new System.Windows.Forms.ListBox();
            this.buttonAddVideo = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.buttonPreview = new System.Windows.Forms.Button();
            this.buttonPublish = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.groupBoxOutput = new System.Windows.Forms.GroupBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelVideoSize = new System.Windows.Forms.Label();
            this.comboBoxVideoSize = new System.Windows.Forms.ComboBox();
            this.labelBitrate = new System.Windows.Forms.Label();
            this.numericUpDownBitrate = new System.Windows.Forms.NumericUpDown();
            this.labelFramerate = new System.Windows.Forms.Label();
            this.numericUpDownFramerate = new System.Windows.Forms.NumericUpDown();
            this.labelPlayerSize = new System.Windows.Forms.Label();
            this.numericUpDownPlayerWidth = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownPlayerHeight = new System.Windows.Forms.NumericUpDown();
            this.labelSkin = new System.Windows.Forms.Label();
            this.comboBoxSkin = new System.Windows.Forms.ComboBox();
            this.checkBoxLoop = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoPlay = new System.Windows.Forms.CheckBox();
            this.labelOutputFolder = new System.Windows.Forms.Label();
            this.textBoxOutputFolder = new System.Windows.Forms.TextBox();
            this.buttonOutputFolder = new System.Windows.Forms.Button();
            this.groupBoxRegister = new System.Windows.Forms.GroupBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelKeyCode = new System.Windows.Forms.Label();
            this.textBoxKeyCode = new System.Windows.Forms.TextBox();
            this.buttonRegister = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelStatus = new System.Windows.Forms.Label();
            this.linkLabelAddress = new System.Windows.Forms.LinkLabel();
            this.openFileDialogVideo = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialogOutput = new System.Windows.Forms.FolderBrowserDialog();
            this.backgroundWorkerPage = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFramerate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPlayerWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPlayerHeight)).BeginInit();
            this.groupBoxOutput.SuspendLayout();
            this.groupBoxRegister.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonAddVideo
            // 
            this.buttonAddVideo.Image = global::HTML5VideoPlayer.Properties.Resources.round_plus_icon_32;
            this.buttonAddVideo.Location = new System.Drawing.Point(12, 12);
            this.buttonAddVideo.Name = "buttonAddVideo";
            this.buttonAddVideo.Size = new System.Drawing.Size(110, 40);
            this.buttonAddVideo.TabIndex = 0;
            this.buttonAddVideo.Text = "Add Video";
            this.buttonAddVideo.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonAddVideo.Click += new System.EventHandler(this.buttonAddVideo_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Image = global::HTML5VideoPlayer.Properties.Resources.doc_edit_icon_24;
            this.buttonEdit.Location = new System.Drawing.Point(128, 12);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(90, 40);
            this.buttonEdit.TabIndex = 1;
            this.buttonEdit.Text = "Edit";
            this.buttonEdit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // buttonPreview
            // 
            this.buttonPreview.Image = global::HTML5VideoPlayer.Properties.Resources.eye_inv_icon_24;
            this.buttonPreview.Location = new System.Drawing.Point(224, 12);
            this.buttonPreview.Name = "buttonPreview";
            this.buttonPreview.Size = new System.Drawing.Size(100, 40);
            this.buttonPreview.TabIndex = 2;
            this.buttonPreview.Text = "Preview";
            this.buttonPreview.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonPreview.Click += new System.EventHandler(this.buttonPreview_Click);
            // 
            // buttonPublish
            // 
            this.buttonPublish.Image = global::HTML5VideoPlayer.Properties.Resources.export_icon_32;
            this.buttonPublish.Location = new System.Drawing.Point(330, 12);
            this.buttonPublish.Name = "buttonPublish";
            this.buttonPublish.Size = new System.Drawing.Size(100, 40);
            this.buttonPublish.TabIndex = 3;
            this.buttonPublish.Text = "Publish";
            this.buttonPublish.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonPublish.Click += new System.EventHandler(this.buttonPublish_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Enabled = false;
            this.buttonCancel.Image = global::HTML5VideoPlayer.Properties.Resources.stop;
            this.buttonCancel.Location = new System.Drawing.Point(436, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(90, 40);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // videoListBox
            // 
            this.videoListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.videoListBox.IntegralHeight = false;
            this.videoListBox.ItemHeight = 100;
            this.videoListBox.Location = new System.Drawing.Point(12, 60);
            this.videoListBox.Name = "videoListBox";
            this.videoListBox.Size = new System.Drawing.Size(514, 520);
            this.videoListBox.TabIndex = 5;
            this.videoListBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.videoListBox_DrawItem);
            this.videoListBox.DoubleClick += new System.EventHandler(this.buttonEdit_Click);
            // 
            // listBoxTheme
            // 
            this.listBoxTheme.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxTheme.IntegralHeight = false;
            this.listBoxTheme.ItemHeight = 150;
            this.listBoxTheme.Location = new System.Drawing.Point(540, 12);
            this.listBoxTheme.Name = "listBoxTheme";
            this.listBoxTheme.Size = new System.Drawing.Size(290, 160);
            this.listBoxTheme.TabIndex = 6;
            this.listBoxTheme.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxTheme_DrawItem);
            this.listBoxTheme.SelectedIndexChanged += new System.EventHandler(this.listBoxTheme_SelectedIndexChanged);
            // 
            // groupBoxOutput
            // 
            this.groupBoxOutput.Controls.Add(this.labelTitle);
            this.groupBoxOutput.Controls.Add(this.textBoxTitle);
            this.groupBoxOutput.Controls.Add(this.labelVideoSize);
            this.groupBoxOutput.Controls.Add(this.comboBoxVideoSize);
            this.groupBoxOutput.Controls.Add(this.labelBitrate);
            this.groupBoxOutput.Controls.Add(this.numericUpDownBitrate);
            this.groupBoxOutput.Controls.Add(this.labelFramerate);
            this.groupBoxOutput.Controls.Add(this.numericUpDownFramerate);
            this.groupBoxOutput.Controls.Add(this.labelPlayerSize);
            this.groupBoxOutput.Controls.Add(this.numericUpDownPlayerWidth);
            this.groupBoxOutput.Controls.Add(this.numericUpDownPlayerHeight);
            this.groupBoxOutput.Controls.Add(this.labelSkin);
            this.groupBoxOutput.Controls.Add(this.comboBoxSkin);
            this.groupBoxOutput.Controls.Add(this.checkBoxLoop);
            this.groupBoxOutput.Controls.Add(this.checkBoxAutoPlay);
            this.groupBoxOutput.Controls.Add(this.labelOutputFolder);
            this.groupBoxOutput.Controls.Add(this.textBoxOutputFolder);
            this.groupBoxOutput.Controls.Add(this.buttonOutputFolder);
            this.groupBoxOutput.Location = new System.Drawing.Point(540, 180);
            this.groupBoxOutput.Name = "groupBoxOutput";
            this.groupBoxOutput.Size = new System.Drawing.Size(290, 290);
            this.groupBoxOutput.TabIndex = 7;
            this.groupBoxOutput.TabStop = false;
            this.groupBoxOutput.Text = "Output";
            // 
            // labelTitle
            // 
            this.labelTitle.Location = new System.Drawing.Point(8, 22);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(100, 20);
            this.labelTitle.Text = "Page title:";
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Location = new System.Drawing.Point(110, 20);
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.Size = new System.Drawing.Size(170, 20);
            this.textBoxTitle.TabIndex = 0;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.textBoxTitle_TextChanged);
            // 
            // labelVideoSize
            // 
            this.labelVideoSize.Location = new System.Drawing.Point(8, 52);
            this.labelVideoSize.Name = "labelVideoSize";
            this.labelVideoSize.Size = new System.Drawing.Size(100, 20);
            this.labelVideoSize.Text = "Video size:";
            // 
            // comboBoxVideoSize
            // 
            this.comboBoxVideoSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVideoSize.Location = new System.Drawing.Point(110, 50);
            this.comboBoxVideoSize.Name = "comboBoxVideoSize";
            this.comboBoxVideoSize.Size = new System.Drawing.Size(170, 21);
            this.comboBoxVideoSize.TabIndex = 1;
            this.comboBoxVideoSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxVideoSize_SelectedIndexChanged);
            // 
            // labelBitrate
            // 
            this.labelBitrate.Location = new System.Drawing.Point(8, 82);
            this.labelBitrate.Name = "labelBitrate";
            this.labelBitrate.Size = new System.Drawing.Size(100, 20);
            this.labelBitrate.Text = "Bitrate (kbit/s):";
            // 
            // numericUpDownBitrate
            // 
            this.numericUpDownBitrate.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownBitrate.Location = new System.Drawing.Point(110, 80);
            this.numericUpDownBitrate.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            this.numericUpDownBitrate.Name = "numericUpDownBitrate";
            this.numericUpDownBitrate.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownBitrate.TabIndex = 2;
            this.numericUpDownBitrate.ValueChanged += new System.EventHandler(this.numericUpDownBitrate_ValueChanged);
            // 
            // labelFramerate
            // 
            this.labelFramerate.Location = new System.Drawing.Point(8, 112);
            this.labelFramerate.Name = "labelFramerate";
            this.labelFramerate.Size = new System.Drawing.Size(100, 20);
            this.labelFramerate.Text = "Frame rate:";
            // 
            // numericUpDownFramerate
            // 
            this.numericUpDownFramerate.DecimalPlaces = 2;
            this.numericUpDownFramerate.Location = new System.Drawing.Point(110, 110);
            this.numericUpDownFramerate.Maximum = new decimal(new int[] { 60, 0, 0, 0 });
            this.numericUpDownFramerate.Name = "numericUpDownFramerate";
            this.numericUpDownFramerate.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownFramerate.TabIndex = 3;
            this.numericUpDownFramerate.ValueChanged += new System.EventHandler(this.numericUpDownFramerate_ValueChanged);
            // 
            // labelPlayerSize
            // 
            this.labelPlayerSize.Location = new System.Drawing.Point(8, 142);
            this.labelPlayerSize.Name = "labelPlayerSize";
            this.labelPlayerSize.Size = new System.Drawing.Size(100, 20);
            this.labelPlayerSize.Text = "Player size:";
            // 
            // numericUpDownPlayerWidth
            // 
            this.numericUpDownPlayerWidth.Location = new System.Drawing.Point(110, 140);
            this.numericUpDownPlayerWidth.Maximum = new decimal(new int[] { 1920, 0, 0, 0 });
            this.numericUpDownPlayerWidth.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownPlayerWidth.Name = "numericUpDownPlayerWidth";
            this.numericUpDownPlayerWidth.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPlayerWidth.TabIndex = 4;
            this.numericUpDownPlayerWidth.Value = new decimal(new int[] { 640, 0, 0, 0 });
            this.numericUpDownPlayerWidth.ValueChanged += new System.EventHandler(this.numericUpDownPlayerWidth_ValueChanged);
            // 
            // numericUpDownPlayerHeight
            // 
            this.numericUpDownPlayerHeight.Location = new System.Drawing.Point(200, 140);
            this.numericUpDownPlayerHeight.Maximum = new decimal(new int[] { 1080, 0, 0, 0 });
            this.numericUpDownPlayerHeight.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericUpDownPlayerHeight.Name = "numericUpDownPlayerHeight";
            this.numericUpDownPlayerHeight.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPlayerHeight.TabIndex = 5;
            this.numericUpDownPlayerHeight.Value = new decimal(new int[] { 360, 0, 0, 0 });
            this.numericUpDownPlayerHeight.ValueChanged += new System.EventHandler(this.numericUpDownPlayerHeight_ValueChanged);
            // 
            // labelSkin
            // 
            this.labelSkin.Location = new System.Drawing.Point(8, 172);
            this.labelSkin.Name = "labelSkin";
            this.labelSkin.Size = new System.Drawing.Size(100, 20);
            this.labelSkin.Text = "Player skin:";
            // 
            // comboBoxSkin
            // 
            this.comboBoxSkin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSkin.Items.AddRange(new object[] { "Default", "TED", "WMP" });
            this.comboBoxSkin.Location = new System.Drawing.Point(110, 170);
            this.comboBoxSkin.Name = "comboBoxSkin";
            this.comboBoxSkin.Size = new System.Drawing.Size(170, 21);
            this.comboBoxSkin.TabIndex = 6;
            this.comboBoxSkin.SelectedIndexChanged += new System.EventHandler(this.comboBoxSkin_SelectedIndexChanged);
            // 
            // checkBoxLoop
            // 
            this.checkBoxLoop.Location = new System.Drawing.Point(110, 198);
            this.checkBoxLoop.Name = "checkBoxLoop";
            this.checkBoxLoop.Size = new System.Drawing.Size(80, 20);
            this.checkBoxLoop.TabIndex = 7;
            this.checkBoxLoop.Text = "Loop";
            this.checkBoxLoop.CheckedChanged += new System.EventHandler(this.checkBoxLoop_CheckedChanged);
            // 
            // checkBoxAutoPlay
            // 
            this.checkBoxAutoPlay.Location = new System.Drawing.Point(200, 198);
            this.checkBoxAutoPlay.Name = "checkBoxAutoPlay";
            this.checkBoxAutoPlay.Size = new System.Drawing.Size(80, 20);
            this.checkBoxAutoPlay.TabIndex = 8;
            this.checkBoxAutoPlay.Text = "Autoplay";
            this.checkBoxAutoPlay.CheckedChanged += new System.EventHandler(this.checkBoxAutoPlay_CheckedChanged);
            // 
            // labelOutputFolder
            // 
            this.labelOutputFolder.Location = new System.Drawing.Point(8, 228);
            this.labelOutputFolder.Name = "labelOutputFolder";
            this.labelOutputFolder.Size = new System.Drawing.Size(270, 20);
            this.labelOutputFolder.Text = "Output folder:";
            // 
            // textBoxOutputFolder
            // 
            this.textBoxOutputFolder.Location = new System.Drawing.Point(8, 252);
            this.textBoxOutputFolder.Name = "textBoxOutputFolder";
            this.textBoxOutputFolder.ReadOnly = true;
            this.textBoxOutputFolder.Size = new System.Drawing.Size(236, 20);
            this.textBoxOutputFolder.TabIndex = 9;
            // 
            // buttonOutputFolder
            // 
            this.buttonOutputFolder.Location = new System.Drawing.Point(248, 250);
            this.buttonOutputFolder.Name = "buttonOutputFolder";
            this.buttonOutputFolder.Size = new System.Drawing.Size(32, 23);
            this.buttonOutputFolder.TabIndex = 10;
            this.buttonOutputFolder.Text = "...";
            this.buttonOutputFolder.Click += new System.EventHandler(this.buttonOutputFolder_Click);
            // 
            // groupBoxRegister
            // 
            this.groupBoxRegister.Controls.Add(this.labelUserName);
            this.groupBoxRegister.Controls.Add(this.textBoxUserName);
            this.groupBoxRegister.Controls.Add(this.labelKeyCode);
            this.groupBoxRegister.Controls.Add(this.textBoxKeyCode);
            this.groupBoxRegister.Controls.Add(this.buttonRegister);
            this.groupBoxRegister.Location = new System.Drawing.Point(540, 478);
            this.groupBoxRegister.Name = "groupBoxRegister";
            this.groupBoxRegister.Size = new System.Drawing.Size(290, 102);
            this.groupBoxRegister.TabIndex = 8;
            this.groupBoxRegister.TabStop = false;
            this.groupBoxRegister.Text = "Registration";
            // 
            // labelUserName
            // 
            this.labelUserName.Location = new System.Drawing.Point(8, 22);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(100, 20);
            this.labelUserName.Text = "User name:";
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new System.Drawing.Point(110, 20);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(170, 20);
            this.textBoxUserName.TabIndex = 0;
            // 
            // labelKeyCode
            // 
            this.labelKeyCode.Location = new System.Drawing.Point(8, 48);
            this.labelKeyCode.Name = "labelKeyCode";
            this.labelKeyCode.Size = new System.Drawing.Size(100, 20);
            this.labelKeyCode.Text = "Key code:";
            // 
            // textBoxKeyCode
            // 
            this.textBoxKeyCode.Location = new System.Drawing.Point(110, 46);
            this.textBoxKeyCode.Name = "textBoxKeyCode";
            this.textBoxKeyCode.Size = new System.Drawing.Size(170, 20);
            this.textBoxKeyCode.TabIndex = 1;
            // 
            // buttonRegister
            // 
            this.buttonRegister.Location = new System.Drawing.Point(190, 72);
            this.buttonRegister.Name = "buttonRegister";
            this.buttonRegister.Size = new System.Drawing.Size(90, 24);
            this.buttonRegister.TabIndex = 2;
            this.buttonRegister.Text = "Register";
            this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 590);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(514, 20);
            this.progressBar.TabIndex = 9;
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(540, 590);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(290, 20);
            // 
            // linkLabelAddress
            // 
            this.linkLabelAddress.Location = new System.Drawing.Point(12, 616);
            this.linkLabelAddress.Name = "linkLabelAddress";
            this.linkLabelAddress.Size = new System.Drawing.Size(514, 20);
            this.linkLabelAddress.TabIndex = 10;
            this.linkLabelAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelAddress_LinkClicked);
            // 
            // openFileDialogVideo
            // 
            this.openFileDialogVideo.Filter = "Video Files|*.asf;*.avi;*.mkv;*.wmv;*.mov;*.mpeg;*.mpg;*.mp4;*.m4v;*.flv;*.webm;*.ogv;*.ogg;*.vob;*.mts;*.m2ts;*.3gp|All Files|*.*";
            this.openFileDialogVideo.Multiselect = true;
            // 
            // backgroundWorkerPage
            // 
            this.backgroundWorkerPage.WorkerReportsProgress = true;
            this.backgroundWorkerPage.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerPage_DoWork);
            this.backgroundWorkerPage.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerPage_ProgressChanged);
            this.backgroundWorkerPage.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerPage_RunWorkerCompleted);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(844, 644);
            this.Controls.Add(this.buttonAddVideo);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonPreview);
            this.Controls.Add(this.buttonPublish);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.videoListBox);
            this.Controls.Add(this.listBoxTheme);
            this.Controls.Add(this.groupBoxOutput);
            this.Controls.Add(this.groupBoxRegister);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.linkLabelAddress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = global::HTML5VideoPlayer.Properties.Resources.html5videoplayer;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "HTML5 Video Player";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBitrate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFramerate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPlayerWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPlayerHeight)).EndInit();
            this.groupBoxOutput.ResumeLayout(false);
            this.groupBoxOutput.PerformLayout();
            this.groupBoxRegister.ResumeLayout(false);
            this.groupBoxRegister.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
