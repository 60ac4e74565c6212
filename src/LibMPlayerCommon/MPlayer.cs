using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using HTML5VideoPlayer;

namespace LibMPlayerCommon
{
    /// <summary>
    /// Runs mplayer in slave mode inside the window whose handle it is given, and follows its
    /// state through the answers it prints.
    /// </summary>
    public class MPlayer
    {
        private static readonly string[] _videoOutputs = { "gl", "gl", "gl2", "direct3d", "directx", "x11", "vesa", "quartz", "corevideo", "sdl", "vdpau", "aa", "caca", "directfb", "wii", "v4l2" };
        private static readonly string[] _audioExts = { ".mp3", ".wav", ".wma", ".aac", ".m4a", ".flac", ".ac3", ".mka", ".ra" };

        private readonly int _wid;
        private readonly MplayerBackends _backend;
        private readonly BackendPrograms _backendPrograms;
        private Process _mplayer;
        private Timer _positionTimer;
        private readonly ManualResetEvent _lengthKnown = new ManualResetEvent(false);
        private int _currentPosition = -1;

        public event MplayerEventHandler VideoExited;
        public event MplayerEventHandler CurrentPosition;

        public VideoItem playingVideoItem { get; set; }
        public MediaStatus CurrentStatus { get; private set; }
        public int totalTime { get; private set; }
        public string screenshotFullFilePath { get; private set; }

        public MPlayer(int wid, MplayerBackends backend, string mplayerPath)
        {
            _wid = wid;
            _backend = backend;
            _backendPrograms = new BackendPrograms(mplayerPath, "");
            CurrentStatus = MediaStatus.Stopped;
        }

        public static bool IsAudioFileExt(string filePath)
        {
            return Array.IndexOf(_audioExts, Path.GetExtension(filePath).ToLower()) >= 0;
        }

        /// <summary>
        /// Starts the file at the item's start position with its rotation, flip and mirror, and
        /// returns once mplayer has told the length (or after three seconds).
        /// </summary>
        public void Play(string filePath)
        {
            KillMPlayer();
            // The screenshot filter goes first, with scale after it: Debian's mplayer gives black
            // shots or hangs when it follows rotate, flip or mirror.
            string filters = "screenshot,scale";
            double start = 0;
            VideoItem vi = playingVideoItem;
            if (vi != null)
            {
                if (vi.startPosition > 0) start = vi.startPosition;
                if (vi.nRotate != 0) filters += ",rotate=" + vi.nRotate;
                if (vi.bFlip) filters += ",flip";
                if (vi.bMirror) filters += ",mirror";
            }
            string args = String.Format(CultureInfo.InvariantCulture, "-slave -quiet -identify -wid {0} -vo {1} -vf {2} -ss {3}", _wid, _videoOutputs[(int)_backend], filters, start);
            if (VideoItem.doesNeedForceDemuxerLavf(filePath)) args += " -demuxer lavf";

            Process p = new Process();
            p.StartInfo.FileName = _backendPrograms.MPlayer;
            p.StartInfo.Arguments = args + " \"" + filePath + "\"";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.WorkingDirectory = Path.GetTempPath();
            p.EnableRaisingEvents = true;
            p.OutputDataReceived += mplayer_OutputDataReceived;
            p.Exited += mplayer_Exited;

            _lengthKnown.Reset();
            totalTime = 0;
            _currentPosition = (int)start;
            _mplayer = p;
            p.Start();
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            CurrentStatus = MediaStatus.Playing;
            _positionTimer = new Timer(askPosition, null, 500, 500);
            _lengthKnown.WaitOne(3000);
        }

        public void Pause()
        {
            if (CurrentStatus == MediaStatus.Stopped) return;
            SendCommand("pause");
            CurrentStatus = CurrentStatus == MediaStatus.Paused ? MediaStatus.Playing : MediaStatus.Paused;
        }

        public void Stop()
        {
            KillMPlayer();
        }

        /// <summary>
        /// Ends mplayer without raising VideoExited.
        /// </summary>
        public void KillMPlayer()
        {
            Process p = _mplayer;
            _mplayer = null;
            CurrentStatus = MediaStatus.Stopped;
            _currentPosition = -1;
            if (_positionTimer != null)
            {
                _positionTimer.Dispose();
                _positionTimer = null;
            }
            if (p == null) return;
            try
            {
                p.StandardInput.WriteLine("quit");
                p.StandardInput.Flush();
                if (!p.WaitForExit(1000)) p.Kill();
            }
            catch (Exception) { }
        }

        public void FormClosed()
        {
            KillMPlayer();
        }

        public void Seek(int value, Seek type)
        {
            // mplayer's seek types are 0 relative, 1 percentage and 2 absolute, as in Seek.
            SendCommand(String.Format("seek {0} {1}", value, (int)type));
        }

        public int GetCurrentPosition()
        {
            return _currentPosition;
        }

        public int CurrentPlayingFileLength()
        {
            return totalTime;
        }

        /// <summary>
        /// mplayer writes the current frame as shotNNNN.png into the temporary folder and names it
        /// in its output, which sets screenshotFullFilePath.
        /// </summary>
        public void Screenshot()
        {
            SendCommand("pausing_keep_force screenshot 0");
        }

        /// <summary>
        /// Nothing is passed on: mplayer follows the size of the -wid window by itself, and -x/-y
        /// would size the picture (and its screenshots) from the unrotated clip's aspect.
        /// </summary>
        public void SetSize(int width, int height)
        {
        }

        private void SendCommand(string command)
        {
            try
            {
                Process p = _mplayer;
                if (p != null && !p.HasExited)
                {
                    p.StandardInput.WriteLine(command);
                    p.StandardInput.Flush();
                }
            }
            catch (Exception ex)
            {
                Logging.Instance.WriteLine(ex);
            }
        }

        private void askPosition(object state)
        {
            if (CurrentStatus == MediaStatus.Playing)
                SendCommand("pausing_keep_force get_time_pos");
        }

        private void mplayer_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            if (e.Data == null || sender != _mplayer) return;
            string line = e.Data.Trim();
            if (line.StartsWith("ID_LENGTH="))
            {
                totalTime = (int)double.Parse(line.Substring(10), CultureInfo.InvariantCulture);
                _lengthKnown.Set();
            }
            else if (line.StartsWith("ANS_TIME_POSITION="))
            {
                _currentPosition = (int)double.Parse(line.Substring(18), CultureInfo.InvariantCulture);
                if (CurrentPosition != null) CurrentPosition(this, new MplayerEvent("Current Position", _currentPosition));
            }
            else if (line.StartsWith("*** screenshot '"))
            {
                screenshotFullFilePath = Path.Combine(Path.GetTempPath(), line.Split('\'')[1]);
            }
        }

        private void mplayer_Exited(object sender, EventArgs e)
        {
            _lengthKnown.Set();
            // Only an mplayer that ended by itself is reported; KillMPlayer has already cleared it.
            if (sender != _mplayer) return;
            KillMPlayer();
            if (VideoExited != null) VideoExited(this, new MplayerEvent("Exiting File"));
        }
    }
}
