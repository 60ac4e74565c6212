/*
 * Runs mplayer on one media file to read its properties and grab a still frame, then turns that
 * frame into HTML5 thumbnail and poster JPEGs. getVideoInfo starts mplayer with -identify, and the
 * asynchronous output handler passes each line to getGeneralInfoFromOutputLine, which writes the
 * ID_ values into the VideoItem held in the static viInfoCurrent. CreateThumbImageForHTML5Video
 * runs the same command but ignores the output. Both switch the working directory to the app data
 * folder, where 00000001.jpg is deleted and later read, poll the shared cancel flag while mplayer
 * runs, and restore the directory afterwards. saveThumbImageForHTML5Video crops the frame to the
 * project's sizes and records the saved paths.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Timers;
using System.Drawing;
using LibMPlayerCommon;

namespace HTML5VideoPlayer
{
    class VideoInfoFromMPlayer
    {
        /// <summary>
        /// The name group is greedy, so the split falls at the last '=': "ID_VIDEO_WIDTH=1280"
        /// gives VIDEO_WIDTH and 1280, while "ID_A=b=c" gives "A=b" and "c".
        /// </summary>
        public const string MI_DEFINE_REGEX = @"^ID_(?<" + MI_DEFINE_REGEX_GROUP_ID_NAME + @">.*)=(?<" + MI_DEFINE_REGEX_GROUP_ID_VALUE + @">.*)$";
        public const string MI_DEFINE_REGEX_GROUP_ID_NAME = "idName";
        public const string MI_DEFINE_REGEX_GROUP_ID_VALUE = "idValue";
        public const string MI_REPLY_REGEX = @"^ANS_(.*)=(.*)$";
        public const string MI_STREAM_REGEX = @"^ID_(.*)_(\d+)_(.*)=(.*)$";
        public const string MI_MKVCHP_REGEX = @"^\[mkv\] Chapter (\d+) from (\d+):(\d+):(\d+\.\d+) to (\d+):(\d+):(\d+\.\d+), (.+)$";
        public const string MI_EXIT_REGEX = @"^ID_EXIT=(.*)$";
        public const string MY_PROGRESS_REGEX = @"^A:  (\d+\.\d+) V:  (\d+\.\d+) A-V: -(\d+\.\d+) ct:  (\d+\.\d+) (\d+)/(\d+)  (\d+)   (\d+\.\d+)$";

        /// <summary>
        /// The output handler reads this on another thread; it points at the item from the latest
        /// getVideoInfo call, so calls must not overlap.
        /// </summary>
        private static VideoItem viInfoCurrent;

        /// <summary>
        /// Skips the null that marks the end of the stream, as well as empty lines.
        /// </summary>
        private static void VideoInfoOutputDataHandler(object sendingProcess, DataReceivedEventArgs outLine)
        {
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                getGeneralInfoFromOutputLine(outLine.Data, viInfoCurrent);
            }
        }
        /// <summary>
        /// Standard error is read only to keep its pipe drained; the lines are dropped.
        /// </summary>
        private static void VideoInfoErrorDataHandler(object sendingProcess, DataReceivedEventArgs errLine)
        {
            if (!String.IsNullOrEmpty(errLine.Data))
            {
         
            }
        }

        /// <summary>
        /// Returns false whenever it returns; the results reach the caller through viInfo.
        /// </summary>
        public static bool getVideoInfo(string srcFilePath, VideoItem viInfo)
        {
            bool ret = false;

            viInfoCurrent = viInfo;
          
            string strCurDir = Directory.GetCurrentDirectory();

            // The code deletes and later reads 00000001.jpg in this folder.
            Directory.SetCurrentDirectory(Project.ProjectAppDataFolder());

            Process proc = new Process();
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.OutputDataReceived += new DataReceivedEventHandler(VideoInfoOutputDataHandler);
            proc.StartInfo.RedirectStandardError = true;
            proc.ErrorDataReceived += new DataReceivedEventHandler(VideoInfoErrorDataHandler);
            // Standard input is kept open so that quit can be sent on cancel.
            proc.StartInfo.RedirectStandardInput = true;
            proc.StartInfo.FileName = VideoItem.MPlayerAppPath();

            String strCmd = "";
            // Example: a video that needs no lavf gives -ss 10 -frames 1 -vo jpeg -ao null
            // -identify "file", one frame taken 10 seconds in; files forced to lavf start at 0.
            if (VideoItem.doesNeedForceDemuxerLavf(srcFilePath))
            {
                strCmd += "-ss 0 -demuxer lavf ";
            }
            else
            {
                strCmd += "-ss 10 ";
            }

            // Audio files decode no frames, so no jpeg appears and the image step finds a file
            // only if a saved screenshot exists.
            if (MPlayer.IsAudioFileExt(srcFilePath))
            {
                strCmd += String.Format("-frames 0 -ao null -identify \"{0}\"", srcFilePath);
            }
            else
            {
                strCmd += String.Format("-frames 1 -vo jpeg -ao null -identify \"{0}\"", srcFilePath);
            }

            proc.StartInfo.Arguments = strCmd;
            File.Delete(Project.ProjectAppDataFolder() + @"\00000001.jpg");
            try
            {
                proc.Start();
            }
            catch (Exception)
            {
                // A player that cannot be started leaves the working directory as it was.
                Directory.SetCurrentDirectory(strCurDir);
                throw;
            }
            // Output is read asynchronously, so the ID_ lines reach the handler while this thread
            // polls.
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();

            // The cancel flag is checked on every pass, so a cancel is seen within about 300 ms
            // while mplayer is still running.
            while (true)
            {
                if (VideoItem.gCancelCommandFlag)
                {
                    try
                    {
                        // Reading stops before quit is sent, so no further lines update viInfo.
                        proc.CancelOutputRead();
                        proc.CancelErrorRead();
                        proc.StandardInput.WriteLine("quit");
                        proc.StandardInput.Flush();
                    }
                    catch (ObjectDisposedException){}
                    break;
                }

                // Check to see if it has exited
                if (proc.HasExited)
                {
                    // 00000001.jpg file is still under process,
                    // because file handle is returned before process is terminated...
                    Thread.Sleep(300);
                    break;
                }

                // Sleep a bit, give mplayer some time to work :)
                proc.WaitForExit(300);
            }
                      
            // A negative start or length selects the whole clip; with ID_LENGTH=93.5 the start
            // becomes 0 and the length 93.5.
            if (viInfo.startPosition < 0 || viInfo.selectDuration < 0) {
                viInfo.startPosition = 0;
                viInfo.selectDuration = viInfo.mediaDuration;
            }

            if (VideoItem.gCancelCommandFlag)
            {
                // A cancelled probe gets a width and height of 0.
                viInfo.videoWidth = viInfo.videoHeight = 0;
                try
                {
                    proc.Kill();
                }
                // mplayer may have ended on the quit command already.
                catch (InvalidOperationException) { }
            }
            else
            {
                // The jpeg is this clip's own frame: the previous one was deleted before mplayer started.
                string strScreenShotFile = Project.ProjectAppDataFolder() + @"\00000001.jpg";
                string savePath = Project.strVideoScreenshotValue(viInfo);
                // A screenshot saved earlier for this item takes the place of mplayer's frame.
                if (!String.IsNullOrEmpty(savePath) && File.Exists(savePath))
                {
                    strScreenShotFile = savePath;
                }
                
                if (File.Exists(strScreenShotFile))
                {
                    try
                    {
                        // The image reads from its stream until Dispose, so the image is
                        // disposed only after the crops are made. File.ReadAllBytes maps the
                        // backslash path under Mono, which Image.FromFile does not, and holds
                        // no file open.
                        Image imageSrc = Image.FromStream(new MemoryStream(File.ReadAllBytes(strScreenShotFile)));
                        saveThumbImageForHTML5Video(imageSrc, viInfo);
  
                        // The 160 by 120 crop becomes the item's in-memory thumbnail, apart from
                        // the JPEG files.
                        viInfo.thumbnail = MyImageLib.GetCroppedImage(imageSrc, new Size(160, 120));
                        imageSrc.Dispose();
                    }
                    catch (Exception) { }
                }
            }//end if

            proc.Close();
            // The working directory is restored here and on the failed-start path, the two ways
            // out of this method after it was changed.
            Directory.SetCurrentDirectory(strCurDir);

            return ret;
        }

        /// <summary>
        /// Each ID_ line is stored in infoDict under its name, and the known names are also parsed
        /// into typed fields. Decimals use the invariant culture, so "29.970" parses the same under
        /// any locale.
        /// </summary>
        private static void getGeneralInfoFromOutputLine(string line, VideoItem viInfo)
        {
            if (line != null)
            {
                Console.WriteLine("{0}", line);
                // Define
                Regex r1 = new Regex(MI_DEFINE_REGEX);
                if (r1.IsMatch(line))
                {
                    MatchCollection mc = r1.Matches(line);

                    foreach (Match m in mc)
                    {
                        // get the name and the value
                        string strIDName = m.Groups[MI_DEFINE_REGEX_GROUP_ID_NAME].Value;
                        string strIDValue = m.Groups[MI_DEFINE_REGEX_GROUP_ID_VALUE].Value;
                        viInfo.infoDict[strIDName] = strIDValue;

                        // Example: ID_LENGTH=120.50 sets mediaDuration to 120.5, which
                        // getVideoInfo then uses when the selection is negative.
                        if (strIDName.Equals("LENGTH"))
                        {
                            viInfo.mediaDuration = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("SEEKABLE")) {
                            // Only the exact value "1" marks the file as seekable; any other value
                            // clears the flag.
                            if (strIDValue.Equals("1")) {
                                viInfo.isSeekable = true;
                            }else{
                                viInfo.isSeekable = false;
                            }
                        } else if (strIDName.Equals("VIDEO_WIDTH")) {
                            viInfo.videoWidth = Convert.ToInt32(strIDValue);
                        } else if (strIDName.Equals("VIDEO_HEIGHT")) {
                            viInfo.videoHeight = Convert.ToInt32(strIDValue);
                        } else if (strIDName.Equals("VIDEO_FORMAT")) {
                            viInfo.videoFormat = strIDValue;
                        } else if (strIDName.Equals("VIDEO_CODEC")) {
                            viInfo.videoCodec = strIDValue;
                        } else if (strIDName.Equals("VIDEO_BITRATE")) {
                            viInfo.videoBitrate = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("VIDEO_FPS")) {
                            viInfo.videoFPS = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("VIDEO_ASPECT")) {
                            viInfo.videoAspect = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("AUDIO_FORMAT")) {
                            viInfo.audioFormat = strIDValue;
                        } else if (strIDName.Equals("AUDIO_CODEC")) {
                            viInfo.audioCodec = strIDValue;
                        } else if (strIDName.Equals("AUDIO_BITRATE")) {
                            viInfo.audioBitrate = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("AUDIO_RATE")) {
                            viInfo.audioSamplerate = Convert.ToDouble(strIDValue, CultureInfo.InvariantCulture);
                        } else if (strIDName.Equals("AUDIO_NCH")) {
                            viInfo.audioChannels = Convert.ToUInt32(strIDValue);
                        }
                    }
                }
            } // -- end if
        }

        /// <summary>
        /// Makes only the thumbnail and poster files and their dictionary entries; the other
        /// properties of viInfo are left as they are.
        /// </summary>
        public static void CreateThumbImageForHTML5Video(VideoItem viInfo)
        {
            string strCurDir = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Project.ProjectAppDataFolder());

            Process proc = new Process();
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true;
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            // Standard error is drained too, or a full pipe would stop mplayer.
            proc.ErrorDataReceived += new DataReceivedEventHandler(VideoInfoErrorDataHandler);
            proc.StartInfo.FileName = VideoItem.MPlayerAppPath();

            String strCmd = "";
            String strSrcFilePath = viInfo.pathName;
            if (VideoItem.doesNeedForceDemuxerLavf(strSrcFilePath))
            {
                strCmd += "-ss 0 -demuxer lavf ";
            }
            else
            {
                strCmd += "-ss 10 ";
            }

            if (MPlayer.IsAudioFileExt(strSrcFilePath))
            {
                strCmd += String.Format("-frames 0 -ao null -identify \"{0}\"", strSrcFilePath);
            }
            else
            {
                strCmd += String.Format("-frames 1 -vo jpeg -ao null -identify \"{0}\"", strSrcFilePath);
            }

            proc.StartInfo.Arguments = strCmd;
            File.Delete(Project.ProjectAppDataFolder() + @"\00000001.jpg");
            try
            {
                proc.Start();
            }
            catch (Exception)
            {
                // A player that cannot be started leaves the working directory as it was.
                Directory.SetCurrentDirectory(strCurDir);
                throw;
            }
            // Only standard error is read asynchronously; standard output is read on this thread
            // below.
            proc.BeginErrorReadLine();
            string strLine = "";

            // Output lines are read and dropped. ReadLine blocks until a line or the end of the
            // stream arrives, so the cancel flag is checked between lines.
            while (true)
            {
                if (VideoItem.gCancelCommandFlag)
                {
                    // mplayer is ended too, so it does not run on after a cancel.
                    try
                    {
                        proc.Kill();
                    }
                    catch (InvalidOperationException) { }
                    break;
                }

                strLine = proc.StandardOutput.ReadLine();
                // A null line means standard output has ended; the loop then waits in 250 ms steps
                // until the process reports that it has exited.
                if (strLine == null)
                {
                    if (proc.HasExited) { break; }
                    Thread.Sleep(250);
                    continue;
                }//end if strLine == null
            }

            // After a cancel no images are made.
            if (VideoItem.gCancelCommandFlag == false)
            {
                string strScreenShotFile = Project.ProjectAppDataFolder() + @"\00000001.jpg";
                string savePath = Project.strVideoScreenshotValue(viInfo);
                if (!String.IsNullOrEmpty(savePath) && File.Exists(savePath))
                {
                    strScreenShotFile = savePath;
                }

                if (File.Exists(strScreenShotFile))
                {
                    try
                    {
                        // Reading the bytes first keeps no file handle open while the image is
                        // used; the image is disposed once the crops are saved.
                        Image imageSrc = Image.FromStream(new MemoryStream(File.ReadAllBytes(strScreenShotFile)));
                        saveThumbImageForHTML5Video(imageSrc, viInfo);
                        imageSrc.Dispose();
                    }
                    catch (Exception) { }
                }
            }//end if flag

            proc.Close();
            Directory.SetCurrentDirectory(strCurDir);
        }

        /// <summary>
        /// Crops imageSrc into a thumbnail and a poster saved as JPEG at quality 90, and records
        /// both paths in dictHTML5VideoInfo. The caller keeps imageSrc and disposes it.
        /// </summary>
        public static void saveThumbImageForHTML5Video(Image imageSrc, VideoItem viInfo)
        {
            String thumbnailFolder = null;
            String posterFolder = null;
            String thumbnailDicKey = null;
            String posterDicKey = null;

            // プレビューモードと出力モード
            if (Project.isPreviewMode)
            {
                // Preview mode writes under previewFolder with the preview keys; otherwise
                // outputFolder and the output keys are used. Each path is the mode's folder, the
                // subfolder name, then the file name with .jpg.
                thumbnailFolder = string.Format(@"{0}\{1}", Project.previewFolder, Project.strPureThumbnailFolderName);
                posterFolder = string.Format(@"{0}\{1}", Project.previewFolder, Project.strPurePosterFolderName);
                thumbnailDicKey = Project.cstHTML5_THUMBNAIL_PREVIEW_JPG_KEY;
                posterDicKey = Project.cstHTML5_POSTER_PREVIEW_JPG_KEY;
            }
            else
            {
                thumbnailFolder = string.Format(@"{0}\{1}", Project.outputFolder, Project.strPureThumbnailFolderName);
                posterFolder = string.Format(@"{0}\{1}", Project.outputFolder, Project.strPurePosterFolderName);
                thumbnailDicKey = Project.cstHTML5_THUMBNAIL_OUTPUT_JPG_KEY;
                posterDicKey = Project.cstHTML5_POSTER_OUTPUT_JPG_KEY;
            }

            //フォルダがない場合は作成
            try
            {
                if (!Directory.Exists(thumbnailFolder))
                {
                    Directory.CreateDirectory(thumbnailFolder);
                }

                if (!Directory.Exists(posterFolder))
                {
                    Directory.CreateDirectory(posterFolder);
                }
            }
            catch (Exception) { }

            String fileName = viInfo.GetVideoID(Project.isPreviewMode);
            // An empty video ID falls back to the source file name without its extension, passed
            // through FilterFilePathString.
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = Path.GetFileNameWithoutExtension(viInfo.pathName);
                fileName = Project.FilterFilePathString(fileName);
            }
            
            String thumbnailPath = string.Format(@"{0}\{1}.jpg", thumbnailFolder, fileName);
            try {
                // Each image has its own try, so a failed thumbnail does not stop the poster.
                Image thumbnailImage = MyImageLib.GetCroppedImage(imageSrc, new Size(Project.thumbnailWidth, Project.thumbnailHeight));
                MyImageLib.SaveJpeg(thumbnailPath, thumbnailImage, 90);
                thumbnailImage.Dispose();
            }catch(Exception){}

            String posterPath = string.Format(@"{0}\{1}.jpg", posterFolder, fileName);
            try {
                Image posterImage = MyImageLib.GetCroppedImage(imageSrc, new Size(Project.posterWidth, Project.posterHeight));
                MyImageLib.SaveJpeg(posterPath, posterImage, 90);
                posterImage.Dispose();
            }catch(Exception){}

            // The paths are recorded even when a save failed, so a listed file may not exist.
            viInfo.dictHTML5VideoInfo[thumbnailDicKey] = thumbnailPath;
            viInfo.dictHTML5VideoInfo[posterDicKey] = posterPath;
        }//end function saveThumbImageForHTML5Video
    }// end class
}
