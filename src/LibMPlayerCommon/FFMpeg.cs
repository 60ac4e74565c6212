/*
 * Runs ffmpeg as a child process and turns its progress lines into percentage events for one
 * VideoItem. Convert starts the process and feeds both output streams, line by line, into one
 * parser that reads the size and time from each progress report and raises PercentCompleted. When
 * the process ends, Exited raises ConversionComplete. The running process is kept in
 * FFMpegInstance, which HasExited, WaitForExit and TerminateCommand read, and each Convert call
 * replaces it.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;


namespace LibMPlayerCommon
{
    /// <summary>
    /// Wrapper class around FFMpeg process
    /// </summary>
    public class FFMpeg
    {
        /// <summary>
        /// Regex to match FFMpeg progress information
        /// </summary>
        public const string FFMPEG_PROGRESS_REGEX = @"size=\s*(?<" + FFMPEG_PROGRESS_REGEX_GROUP_SIZE + @">[\d\.]+)kB\s+time=(?<" + FFMPEG_PROGRESS_REGEX_GROUP_HOUR + @">\d+):(?<" + FFMPEG_PROGRESS_REGEX_GROUP_MIN + @">\d+):(?<" + FFMPEG_PROGRESS_REGEX_GROUP_SEC + @">[\d\.]+)\s+bitrate=\s*(?<" + FFMPEG_PROGRESS_REGEX_GROUP_BITRATE + @">[\d\.]+)kbits";
        /// <summary>
        /// A line such as "size= 1024kB time=00:01:02.50 bitrate= 135.2kbits" fills these groups
        /// with 1024, 00, 01, 02.50 and 135.2.
        /// </summary>
        public const string FFMPEG_PROGRESS_REGEX_GROUP_SIZE = "grpSize";
        public const string FFMPEG_PROGRESS_REGEX_GROUP_HOUR = "grpHour";
        public const string FFMPEG_PROGRESS_REGEX_GROUP_MIN = "grpMin";
        public const string FFMPEG_PROGRESS_REGEX_GROUP_SEC = "grpSec";
        public const string FFMPEG_PROGRESS_REGEX_GROUP_BITRATE = "grpBitrate";

        private BackendPrograms _backendProgram;
        private int _currentPercent;
        /// <summary>
        /// The item whose duration, start position and selection scale the percentage.
        /// </summary>
        private HTML5VideoPlayer.VideoItem _viInfo;
        #region Properties
        private Process FFMpegInstance { get; set; }
        #endregion
        #region Events
        /// <summary>
        /// Occurs when a percentage of the file has been completed
        /// </summary>
        public event MplayerEventHandler PercentCompleted;
        /// <summary>
        /// Occurs when conversion is complete
        /// </summary>
        public event MplayerEventHandler ConversionComplete;
        #endregion

        #region Constructors
        public FFMpeg(string ffmpegPath, HTML5VideoPlayer.VideoItem viInfo)
        {
            _backendProgram = new BackendPrograms("", "", ffmpegPath);
            _viInfo = viInfo;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs FFMpeg with the supplied command line
        /// </summary>
        public void Convert(string cmd)
        {
            // Each call makes a new process and drops the reference to any earlier one.
            FFMpegInstance = new Process();
            FFMpegInstance.StartInfo.CreateNoWindow = true;
            FFMpegInstance.StartInfo.UseShellExecute = false;
            FFMpegInstance.StartInfo.ErrorDialog = false;
            FFMpegInstance.StartInfo.RedirectStandardOutput = true;
            FFMpegInstance.StartInfo.RedirectStandardInput = true;
            FFMpegInstance.StartInfo.RedirectStandardError = true;
            FFMpegInstance.StartInfo.Arguments = cmd;
            FFMpegInstance.StartInfo.FileName = _backendProgram.FFMpeg;
            FFMpegInstance.Start();
            // Handlers are attached before the BeginReadLine calls, and no line is delivered
            // before those, so none is missed.
            FFMpegInstance.OutputDataReceived += new DataReceivedEventHandler(FFMpegInstance_OutputDataReceived);
            FFMpegInstance.ErrorDataReceived += new DataReceivedEventHandler(FFMpegInstance_ErrorDataReceived);
            FFMpegInstance.BeginErrorReadLine();
            FFMpegInstance.BeginOutputReadLine();
            FFMpegInstance.Exited += new EventHandler(FFMpegInstance_Exited);
            // Exited is raised only with this set; set after the handler, it still reports a
            // process that has already ended.
            FFMpegInstance.EnableRaisingEvents = true;
        }

        public bool HasExited()
        {
            // The property is read once into a local, so the null check and HasExited see the same
            // instance; before Convert this counts as exited.
            Process process = FFMpegInstance;
            return (process == null) || process.HasExited;
        }

        public void WaitForExit()
        {
            if (FFMpegInstance != null)
                FFMpegInstance.WaitForExit();
        }

        public bool WaitForExit(int milliseconds)
        {
            // With no process, the wait reports true at once.
            bool exited = true;
            if (FFMpegInstance != null)
                exited = FFMpegInstance.WaitForExit(milliseconds);
            return exited;
        }
        /// <summary>
        /// Terminates the running command by killing the process.
        /// </summary>
        public void TerminateCommand()
        {
            // A process that has already ended or never started makes Kill throw; such errors are
            // swallowed.
            try
            {
                if (FFMpegInstance != null)
                {
                    //await the process to finish
                    FFMpegInstance.Kill();
                    FFMpegInstance.WaitForExit();
                }
            }
            catch (Exception)
            {
                //eat this exception
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Only lines that match the progress regex count, and the last match on a line wins.
        /// </summary>
        void FFMpegInstance_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data != null)
            {
                string outString = e.Data;
                try
                {
                    Regex r = new Regex(FFMPEG_PROGRESS_REGEX);
                    if (r.IsMatch(outString))
                    {
                        MatchCollection mc = r.Matches(outString);
                        Match m = mc[mc.Count - 1];
                        double hours = System.Convert.ToDouble(m.Groups[FFMPEG_PROGRESS_REGEX_GROUP_HOUR].Value, CultureInfo.InvariantCulture);
                        double mins = System.Convert.ToDouble(m.Groups[FFMPEG_PROGRESS_REGEX_GROUP_MIN].Value, CultureInfo.InvariantCulture);
                        double sec = System.Convert.ToDouble(m.Groups[FFMPEG_PROGRESS_REGEX_GROUP_SEC].Value, CultureInfo.InvariantCulture);
                        string size = m.Groups[FFMPEG_PROGRESS_REGEX_GROUP_SIZE].Value;
                        size = size + " kB";
                        // Example: time=00:01:02.50 gives 62.5 seconds.
                        double currentTime = hours * 3600 + mins * 60 + sec; 
                        // With no known duration, no event is raised.
                        if (_viInfo.mediaDuration != 0) {
                            
                            // The denominator is 6 seconds in preview mode, 120 when
                            // gIsRegisterCache is false, and selectDuration otherwise, capped at
                            // the time left after startPosition. Example: mediaDuration 300,
                            // startPosition 250 and selectDuration 120 give 50, so 25 seconds
                            // reports 50 percent.
                            double totalTime = _viInfo.mediaDuration;
                            double limitTime = _viInfo.mediaDuration - _viInfo.startPosition;
                            
                            if (HTML5VideoPlayer.Project.isPreviewMode)
                            {
                                totalTime = 6;
                            }
                            else if ( !HTML5VideoPlayer.CallKeyCodeDLL.gIsRegisterCache )
                            {
                                totalTime = 120;
                            }
                            else
                            {
                                totalTime = _viInfo.selectDuration;
                            }

                            if (totalTime > limitTime)
                            {
                                totalTime = limitTime;
                            }
          
                            double percentage = 0.36;
                            try
                            {
                                percentage = currentTime / totalTime;
                            }
                            catch (Exception) { }

                            if (PercentCompleted != null)
                            {
                                this.PercentCompleted(this, new MplayerEvent(size, (int) (percentage*100)));
                            }
                        }
                    }
                }
                catch (Exception) { }
            }
        }
                
        /// <summary>
        /// Both streams go through the same parser, so progress is found on whichever stream
        /// carries it.
        /// </summary>
        void FFMpegInstance_ErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
          //error data
          FFMpegInstance_OutputDataReceived(sender, e);
        }

        /// <summary>
        /// Raised whenever the process ends, whether it finished, failed or was killed by
        /// TerminateCommand.
        /// </summary>
        void FFMpegInstance_Exited(object sender, EventArgs e)
        {
            if (ConversionComplete != null)
            {
                this.ConversionComplete(this, new MplayerEvent("Exiting File"));
            }
        }
        #endregion

    }
}
