/*
 * Builds an HTML5 video page from theme templates listed in a property-list file beside the
 * executable. loadPageTheme reads the theme list and starts a background worker. The worker makes
 * a 256×144 preview for each theme, and the progress callback attaches it to that theme's
 * dictionary. When the worker finishes, the caller's list box is filled. SetCurrentTheme picks a
 * theme index. CreatePreviewHTML then writes the filled-in CSS, copies the theme's folders,
 * expands the per-video fragment once per list entry and writes the index page into the project
 * output folder. The theme list must be loaded before either of those two methods runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Net.Sockets;
using HTML5VideoPlayer.Properties;
using HTML5VideoPlayer;
using PlistCS;

namespace HTML5VideoPlayer
{
    class HTML5Object
    {
        public const int CST_TEMPLATE_PREVIEW_THUMB_WIDTH = 256;
        public const int CST_TEMPLATE_PREVIEW_THUMB_HEIGHT = 144;

        /// <summary>
        /// Theme entries read from the plist. Each is expected to be a string-keyed dictionary, and
        /// the background loader adds a preview image to it under imageThemePreviewThumb.
        /// </summary>
        public List<object> templateList;
        public string templateBaseFolder;
        public string outputHTMLFile;

        public int playerWidth;
        public int playerHeight;

        /// <summary>
        /// Index into templateList of the chosen theme. SetCurrentTheme and CreatePreviewHTML both
        /// pull it back to 0 when it falls outside the list.
        /// </summary>
        int nCurrentTheme = 0;
        /// <summary>
        /// Output folder with a trailing backslash, set at the start of CreatePreviewHTML so every
        /// generated path is a plain concatenation.
        /// </summary>
        string _outputFolder;
        public int currentThemeIndex
        {
            get { return nCurrentTheme; }            
        }

        public static string GetExecutePath()
        {
            return Path.GetDirectoryName(Application.ExecutablePath);
        }

        /// <summary>
        /// Keeps the list box for the completion handler, then reads the theme plist. If the plist
        /// has no PageTheme key, nothing is loaded and the list box is left as it was.
        /// </summary>
        public void loadPageTheme(ListBox templateListBox)
        {
            m_lbThemeList = templateListBox;
            string strFilePath = GetExecutePath() + "\\template\\playerTheme.plist";
            Dictionary<string, object> dict = (Dictionary<string, object>)Plist.readPlist(strFilePath);

            object objectPageTheme;
            if (dict.TryGetValue("PageTheme", out objectPageTheme))
            {
                // The cast assumes PageTheme holds an array. The thumbnail pass runs
                // asynchronously, so this method returns before any previews or list box entries
                // exist.
                templateList = (List<object>) objectPageTheme;

                LoadPageThemePreviewThumbnail(templateList);
            }
        }

        /// <summary>
        /// Set by loadPageTheme and filled by the completion handler once the preview pass ends.
        /// </summary>
        ListBox m_lbThemeList = null;
        /// <summary>
        /// Runs the thumbnail work on a BackgroundWorker. The theme list is passed as the worker
        /// argument, and each result comes back through ProgressChanged rather than being written
        /// directly by the worker.
        /// </summary>
        public void LoadPageThemePreviewThumbnail(List<object> templateList)
        {
           var worker = new BackgroundWorker();
           worker.WorkerReportsProgress = true;
           worker.ProgressChanged += LoadThemePreviewThumbnailProgressChanged;
           worker.DoWork += DoWorkLoadThemePreviewThumbnail;
           worker.RunWorkerCompleted += WorkerLoadThemePreviewThumbnailCompleted;
           worker.RunWorkerAsync(templateList);
        }

        /// <summary>
        /// Worker-thread side. For each theme that names a preview file, it loads and shrinks the
        /// image, then hands the theme dictionary and thumbnail to the progress handler. Themes
        /// without that key are skipped. An exception ends the loop and reaches the completion
        /// handler as e.Error.
        /// </summary>
        void DoWorkLoadThemePreviewThumbnail(object sender, DoWorkEventArgs e)
        {
            var worker = sender as BackgroundWorker; 
            var templateList = e.Argument as List<object>;
            for (int i = 0; i < templateList.Count; i++)
            {
                Dictionary<string, object> dictTemplateItem = (Dictionary<string, object>)templateList[i];

                object objPreviewThumbnailFile;
                if (dictTemplateItem.TryGetValue("theme_preview_thumbnail", out objPreviewThumbnailFile))
                {
                    string strPreviewThumbnailFile = GetExecutePath() + "\\template\\theme_preview_thumbnail\\" + (string)objPreviewThumbnailFile;
                    // File.ReadAllBytes closes the file before decoding, so the image depends only
                    // on the in-memory copy.
                    Image fullsizeImage = Image.FromStream(new MemoryStream(File.ReadAllBytes(strPreviewThumbnailFile)));
                    Image imageThemePreviewThumb = MyImageLib.ResizeImage(fullsizeImage, new Size(CST_TEMPLATE_PREVIEW_THUMB_WIDTH, CST_TEMPLATE_PREVIEW_THUMB_HEIGHT), false);

                    if (imageThemePreviewThumb != null)
                    {
                        Dictionary<string, object> dictLoadProgress = new Dictionary<string, object>();
                        dictLoadProgress.Add("dictTemplateItem", dictTemplateItem);
                        dictLoadProgress.Add("imageThumbnail", imageThemePreviewThumb);
                        // The percentage is a fixed 100 on every report; only the user state
                        // carries data.
                        worker.ReportProgress(100, dictLoadProgress);
                    }
                    // The full-size image is no longer needed once the thumbnail exists; the
                    // thumbnail itself is handed on, not disposed.
                    fullsizeImage.Dispose();
                }

            }
        }

        /// <summary>
        /// Raised on the side that started the worker, so the shared theme dictionaries are written
        /// there rather than on the worker thread. If either entry is missing or of the wrong type,
        /// the theme is left without a preview.
        /// </summary>
        private void LoadThemePreviewThumbnailProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Dictionary<string, object> dictLoadProgress =  e.UserState as Dictionary<string, object> ;
           
            object objTemp;
            Dictionary<string, object> dictTemplateItem = null;
            Image imageThumbnail = null;
            if (dictLoadProgress.TryGetValue("dictTemplateItem", out objTemp))
            {
                dictTemplateItem = objTemp as Dictionary<string, object>;
            }
            if( dictLoadProgress.TryGetValue("imageThumbnail", out objTemp))
            {
                imageThumbnail = objTemp as Image;
            }

            if (dictTemplateItem != null && imageThumbnail != null)
            {
                // Dictionary.Add requires that imageThemePreviewThumb is not already present on
                // this theme.
                dictTemplateItem.Add("imageThemePreviewThumb", imageThumbnail);
            }
        }

        /// <summary>
        /// Shows any worker error, then lists every dictionary entry of templateList in the list
        /// box even if some previews failed. When at least one entry is added, the first is
        /// selected.
        /// </summary>
        private void WorkerLoadThemePreviewThumbnailCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, Project.CST_PROGRAM_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (m_lbThemeList != null)
            {
                m_lbThemeList.Items.Clear();
                for (int i = 0; i < templateList.Count; i++)
                {
                    Dictionary<string, object> dictTemplateItem = templateList.ElementAt(i) as Dictionary<string, object>;
                    if(dictTemplateItem != null)
                        m_lbThemeList.Items.Add(dictTemplateItem);
                }

                if (m_lbThemeList.Items.Count > 0)
                    m_lbThemeList.SetSelected(0, true);
            }

            var worker = sender as BackgroundWorker;
            if (worker != null)
                worker.Dispose();
        }

        /// <summary>
        /// Out-of-range values fall back to theme 0: with three themes, both 3 and -1 become 0.
        /// templateList must already be loaded.
        /// </summary>
        public void SetCurrentTheme(int nThemeIdx)
        {
            nCurrentTheme = nThemeIdx;

            if (nCurrentTheme  < 0 || nCurrentTheme >=  templateList.Count )
            {
                nCurrentTheme = 0;
            }
        }

        /// <summary>
        /// Recursively copies files and subfolders. Both paths get a trailing backslash so names
        /// can be appended directly. A missing source copies nothing and still returns true. Any
        /// exception returns false and leaves whatever was already copied in place.
        /// </summary>
        public bool CopyDirectory(string SourcePath, string DestinationPath, bool overwriteexisting)
        {
            bool ret = true;
            try
            {
                SourcePath = SourcePath.EndsWith(@"\") ? SourcePath : SourcePath + @"\";
                DestinationPath = DestinationPath.EndsWith(@"\") ? DestinationPath : DestinationPath + @"\";

                if (Directory.Exists(SourcePath))
                {
                    if (Directory.Exists(DestinationPath) == false)
                        Directory.CreateDirectory(DestinationPath);

                    foreach (string fls in Directory.GetFiles(SourcePath))
                    {
                        FileInfo flinfo = new FileInfo(fls);
                        flinfo.CopyTo(DestinationPath + flinfo.Name, overwriteexisting);
                    }
                    foreach (string drs in Directory.GetDirectories(SourcePath))
                    {
                        DirectoryInfo drinfo = new DirectoryInfo(drs);
                        // A failed subfolder marks the result false, but the remaining sibling
                        // folders are still copied.
                        if (CopyDirectory(drs, DestinationPath + drinfo.Name, overwriteexisting) == false)
                            ret = false;
                    }
                }
            }
            catch (Exception)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 when the key is absent. A present value must be a boxed int, because the
        /// unboxing cast does not convert other numeric types.
        /// </summary>
        private int getIntValueByKey(string key, Dictionary<string, object> dictTemplateItem)
        {
            int ret = 0;
            object objTmp;
            if (dictTemplateItem.TryGetValue(key, out objTmp))
            {
                ret = (int)objTmp;
            }

            return ret;
        }

        /// <summary>
        /// Generates the page for the current theme in four steps, each keyed by an entry in the
        /// theme dictionary. A missing key returns false, and files already written by earlier
        /// steps stay in the output folder. The width and height parameters shadow the fields of
        /// the same names.
        /// </summary>
        public bool CreatePreviewHTML(ListBox videoListBox,
                                                    int playerWidth, int playerHeight, 
                                                    string strPlayerSkin)
        {

            _outputFolder = Project.outputFolder +"\\";
            
            templateBaseFolder = GetExecutePath() + "\\template\\";

            // Clamps again so an out-of-range index picks theme 0 here too.
            if (nCurrentTheme < 0 || nCurrentTheme >= templateList.Count)
            {
                nCurrentTheme = 0;
            }
            Dictionary<string, object> dictTemplateItem = (Dictionary<string, object>)templateList[nCurrentTheme];
            // common params
            int nWrapDivFixPaddingWidth      = getIntValueByKey("WrapperPaddingWidth", dictTemplateItem);
            int nWrapDivFixPaddingHeight = getIntValueByKey("WrapperPaddingHeight", dictTemplateItem);

            object objectCssFile;
            // 0. css file
            if ( dictTemplateItem.TryGetValue("cssFile", out objectCssFile) )
            {
                string strCssFile       =   (string) objectCssFile;

                string pathCssFileIn     =   templateBaseFolder + strCssFile;
                string[] allLines = File.ReadAllLines(pathCssFileIn);

                // The _HALF tokens must be replaced first, because WRAPPER_DIV_WIDTH is a prefix
                // of WRAPPER_DIV_WIDTH_HALF and would otherwise leave a stray _HALF. With width
                // 640 and padding 20, the half token becomes 330px and the full token 660px.
                // Halves use integer division, so 641 + 20 also gives 330px.
                for(int i =0 ;i< allLines.Length ;i++)
                {
                    allLines[i] = allLines[i].Replace("WRAPPER_DIV_WIDTH_HALF", System.Convert.ToString((playerWidth + nWrapDivFixPaddingWidth) / 2) + "px");
                    allLines[i] = allLines[i].Replace("WRAPPER_DIV_HEIGHT_HALF", System.Convert.ToString((playerHeight + nWrapDivFixPaddingHeight) / 2) + "px");
                    allLines[i] = allLines[i].Replace("WRAPPER_DIV_WIDTH", System.Convert.ToString(playerWidth + nWrapDivFixPaddingWidth) + "px");
                    allLines[i] = allLines[i].Replace("WRAPPER_DIV_HEIGHT", System.Convert.ToString(playerHeight + nWrapDivFixPaddingHeight) + "px");

                    allLines[i] = allLines[i].Replace("VIDEO_WIDTH", System.Convert.ToString(playerWidth) + "px");
                    allLines[i] = allLines[i].Replace("VIDEO_HEIGHT", System.Convert.ToString(playerHeight) + "px");
                }

                // The CSS keeps its template-relative name, so a name containing a subfolder needs
                // that folder to exist under the output folder at this point.
                string pathCssFileOut = _outputFolder + strCssFile;
                File.WriteAllLines(pathCssFileOut, allLines);
            }
            else
            {
                return false;
            }




            // 1. need to copy dirs
            object objectFoldersToCopy;
            if (dictTemplateItem.TryGetValue("FoldersToCopy", out objectFoldersToCopy))
            {
                List<object> folderList = (List<object>)objectFoldersToCopy;
                for (int i = 0; i < folderList.Count; i++)
                {
                    // Each entry is a folder name relative to the template folder. It is recreated
                    // under the same name in the output folder, overwriting existing files.
                    string srcFoldersToCopy = (string)folderList[i];
                    string srcDir = templateBaseFolder + srcFoldersToCopy;
                    string strDstFoldersToCopy = _outputFolder + srcFoldersToCopy;

                    if (!CopyDirectory(srcDir, strDstFoldersToCopy, true))
                        return false;
                }
            }
            else
            {
                return false;
            }

            // 2. generate pathHTML5VideoList
            StringBuilder strBuilder = new StringBuilder();
            object objectVideoListFile;
            string strVideoListFile;
            string pathHTML5VideoList;
            if (dictTemplateItem.TryGetValue("VideoListFile", out objectVideoListFile))
            {
                 strVideoListFile = (string)objectVideoListFile;

                 pathHTML5VideoList = templateBaseFolder + strVideoListFile;

                // Builds one expanded copy of the fragment per list box entry, in list order, with
                // each line ending in CRLF. Each entry is expected to be a VideoItem. Replacements
                // overwrite allLines in place, so the fragment is reread for every video to start
                // from the raw tokens.
                for (int i = 0; i < videoListBox.Items.Count; i++)
                {
                    VideoItem vi = videoListBox.Items[i] as VideoItem;

                    // The same ID fills the ID, title and thumbnail tokens. For example, ID clip1
                    // gives the thumbnail folder name followed by /clip1.jpg.
                    string html5_video_id = vi.GetVideoID(Project.isPreviewMode);

                    String[] allLines = File.ReadAllLines(pathHTML5VideoList);

                    for (int j = 0; j < allLines.Length; j++)
                    {
                        allLines[j] = allLines[j].Replace("HTML5_VIDEO_ID", html5_video_id);

                        allLines[j] = allLines[j].Replace("HTML5VIDEO_WIDTH", System.Convert.ToString(playerWidth));
                        allLines[j] = allLines[j].Replace("HTML5VIDEO_HEIGHT", System.Convert.ToString(playerHeight));

                        allLines[j] = allLines[j].Replace("HTML5_VIDEO_TITLE", html5_video_id);

                        // Each setting either inserts its attribute or replaces the token with a
                        // single space.
                        if (HTML5VideoPlayer.Properties.Settings.Default.VideoAutoPlay)
                            allLines[j] = allLines[j].Replace("HTML5_AUTOPLAY", "autoplay=\"autoplay\"");
                        else
                            allLines[j] = allLines[j].Replace("HTML5_AUTOPLAY", " ");

                        if (HTML5VideoPlayer.Properties.Settings.Default.VideoLoop)
                            allLines[j] = allLines[j].Replace("HTML5_LOOP", "loop=\"loop\"");
                        else
                            allLines[j] = allLines[j].Replace("HTML5_LOOP", " ");

                        // An empty or null skin argument falls back to WMP.
                        if (String.IsNullOrEmpty(strPlayerSkin))
                        {
                            allLines[j] = allLines[j].Replace("HTML5_PLAYER_SKIN", "WMP");
                        }
                        else
                        {
                            allLines[j] = allLines[j].Replace("HTML5_PLAYER_SKIN", strPlayerSkin);
                        }

                        allLines[j] = allLines[j].Replace("HTML5_VIDEO_THUMBNAIL", Project.CST_THUMBNAIL_FOLDER_NAME + "/" + html5_video_id + ".jpg");

                        strBuilder.Append(allLines[j]);
                        strBuilder.Append("\r\n");
                    }
                }
            }
            else
            {
                return false;
            }

            // 3. now generate the Final HTML File
            object objectTemFile;
            // The whole video list is substituted into any line holding HTML5_VIDEOS_LIST, and the
            // footer text depends on preview mode.
            if (dictTemplateItem.TryGetValue("TemplateFile", out objectTemFile))
            {
                string footerWatermark;
                if (Project.isPreviewMode)
                    footerWatermark = "<div id=\"footer_msg\"><h3>Notes: The preview video is trimmed to 6 seconds</h3></div>";
                else
                    footerWatermark = "<br/>";

                string strTemFile      =   (string) objectTemFile;
                string pathTemFileIn = templateBaseFolder + strTemFile;
                String[] allLines = File.ReadAllLines(pathTemFileIn);
                for (int i = 0; i < allLines.Length; i++)
                {
                    allLines[i] = allLines[i].Replace("HTML5_VIDEOS_LIST", strBuilder.ToString());
                    allLines[i] = allLines[i].Replace("HTML5_VIDEOPLAYER_FOOTER", footerWatermark);
                }

                string pathHTMLFileOut = _outputFolder + Project.CST_HTML5_VIDEO_INDEX_HTML;
                File.WriteAllLines(pathHTMLFileOut, allLines);
                // outputHTMLFile is set only when this last step completes.
                outputHTMLFile = pathHTMLFileOut;
            }
            else
            {
                return false;
            }
            return true;
        }
    }             
}
