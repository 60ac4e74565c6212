/*
 * Hosts a video preview and trim editor: an MPlayer engine draws into panelVideo while the form
 * offers play, pause and stop, slider seeking, start/stop trim times, rotate/flip/mirror toggles
 * and a screenshot that becomes the item's thumbnail. The constructor stores the path and flags,
 * Player_Load creates the engine with the panel's window handle and subscribes to its events, and
 * a one-shot 100 ms timer then starts playback when _playNow is set. Engine events arrive off the
 * UI thread and are marshalled through Invoke. The slider always works in percent (0 to 100) of
 * the media length. Edits to trim, rotation or flip are written to the shared VideoItem and mark
 * Project.projectDirty.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using HTML5VideoPlayer;
using LibMPlayerCommon;
using Timer = System.Threading.Timer;

namespace MediaPlayer
{
    /// <summary>
    /// Only the VideoItem constructor is public, so every instance created outside the class has
    /// playingVideoItem set; updateButtonStatus, updateVideoItemStartStopTime and the trim handlers
    /// read it without a null check.
    /// </summary>
    public class Player : Form
    {
        /// <summary>
        /// Border style saved by ToggleFormFullScreen before it goes borderless, and put back when
        /// it leaves fullscreen.
        /// </summary>
        private FormBorderStyle _border = FormBorderStyle.Sizable;
        private MPlayer _play;
        private string _filePath;
        /// <summary>
        /// True between MouseDown and MouseUp on the slider, so position events do not move the
        /// thumb while the user drags it.
        /// </summary>
        private bool _trackBarMousePushedDown;
        /// <summary>
        /// Current position in seconds, as last reported by the engine or as adjusted after a
        /// relative seek; it is only written inside Invoke on the UI thread.
        /// </summary>
        private int _currentTime;
        /// <summary>
        /// Fullscreen request from the constructor, applied once in Player_Load.
        /// </summary>
        private bool _fullscreen;
        /// <summary>
        /// When true, the delayed timer callback after Load presses Play.
        /// </summary>
        private bool _playNow;
        /// <summary>
        /// When true, the form closes itself once the engine reports that the video has exited.
        /// </summary>
        private bool _playOnceAndClose;
        /// <summary>
        /// Raised while updateVideoItemStartStopTime writes the masked boxes, so their TextChanged
        /// handlers do not feed the formatted text back into the item.
        /// </summary>
        private bool _disableStartStopTimeEvent;

        /// <summary>
        /// One-shot timer created in Player_Load; its period is Infinite, so it fires only once,
        /// 100 ms after Load.
        /// </summary>
        private Timer _timer;

        private VideoItem _playingVideoItem;
        /// <summary>
        /// The setter forwards the item to the engine when one exists. Before Load _play is null,
        /// so Player_Load copies the item across itself.
        /// </summary>
        public VideoItem playingVideoItem
        {
            get
            {
                return _playingVideoItem;
            }
            set
            {
                _playingVideoItem = value;
                if (_play != null)
                    _play.playingVideoItem = value;
            }
        }
        private ListBox _videoListBox = null;
        /// <summary>
        /// List that is invalidated after a screenshot replaces the item's thumbnail;
        /// RunScreenshotChanged calls Invalidate on it directly, so it must be assigned before a
        /// screenshot is taken.
        /// </summary>
        public ListBox videoListBox
        {
            get
            {
                return _videoListBox;
            }
            set
            {
                _videoListBox = value;
            }
        }
        /// <summary>
        /// Window state saved before entering fullscreen, restored when leaving it.
        /// </summary>
        private FormWindowState _windowstate;
        #region Designer members
        private System.ComponentModel.IContainer components = null;
        private Panel panelVideo;
        private OpenFileDialog openFileDialog1;
        private Label lblVideoLength;
        private Panel panel1;
        private Label lblVideoPosition;
        private Button btnStop;
        private Button btnPlay;
        private Panel panelVideoFrame;
        private Button buttonClose;
        private Button buttonScreenshot;
        private Label label1;
        private Button buttonStartTime;
        private Button buttonStopTime;
        private Label label2;
        private Button buttonHMirror;
        private Button buttonVFlip;
        private Button buttonAntiClockwiseRotate;
        private Button buttonClockwiseRotate;
        private MB.Controls.ColorSlider colorSliderPlayProgress;
        private MaskedTextBox maskedTextBoxStartTime;
        private MaskedTextBox maskedTextBoxStopTime;
        #endregion
        #region Constructors
        /// <summary>
        /// Skips InitializeComponent, so every designer field stays null for an instance built this
        /// way.
        /// </summary>
        private Player()
        {
        }
        private Player(string url, bool playNow, bool fullScreen) :
            this(url, playNow, fullScreen, false)
        {
        }
        /// <summary>
        /// Controls are created first, then the flags are stored; the path is trimmed, so a null
        /// url throws here.
        /// </summary>
        private Player(string url, bool playNow, bool fullScreen, bool playOnceAndClose)
        {
            InitializeComponent();
            _fullscreen = fullScreen;
            _playNow = playNow;
            _filePath = url.Trim();
            _playOnceAndClose = playOnceAndClose;
        }
        /// <summary>
        /// The chained constructor runs first, so the controls exist and _filePath is set from
        /// pathName before the item is assigned; _play is still null, so the setter only stores the
        /// item.
        /// </summary>
        public Player(VideoItem viItem, bool playNow, bool fullScreen, bool playOnceAndClose) :
            this(viItem.pathName, playNow, fullScreen, playOnceAndClose)
        {
            this.playingVideoItem = viItem;
        }
        #endregion

        ~Player()
        {
        }

        /// <summary>
        /// Switches media in place: it kills the engine and relies on btnPlay_Click to start the
        /// new path, then refreshes the trim boxes, the rotate/flip icons and the video panel
        /// layout. It always returns true.
        /// </summary>
        bool playFile(string filePath)
        {
            bool bRet = true;
            this._play.KillMPlayer();
            this._filePath = filePath;
            this.btnPlay_Click(new object(), new EventArgs());
            updateVideoItemStartStopTime();
            updateButtonStatus();
            this.panelVideoFrame_Resize(new object(), new EventArgs());
            return bRet;
        }
        /// <summary>
        /// Sets the item first, so the engine, the trim boxes and the layout code all see the new
        /// item's times and dimensions before playback restarts.
        /// </summary>
        public bool playFile(VideoItem viItem)
        {
            this.playingVideoItem = viItem;
            return playFile(viItem.pathName);
        }

        #region UI events

        private void Player_Load(object sender, System.EventArgs e)
        {
            // Initialise the back-end using the correct paths
            BackendPrograms backend = new BackendPrograms(VideoItem.MPlayerAppPath(), VideoItem.MEncoderAppPath());
            // Unix gets GL2, MacOSX gets OpenGL, and every other platform gets Direct3D.
            MplayerBackends backendToUse;

            PlatformID p = Environment.OSVersion.Platform;

            if (p == PlatformID.Unix)
                backendToUse = MplayerBackends.GL2;
            else if (p == PlatformID.MacOSX)
                backendToUse = MplayerBackends.OpenGL;
            else
                backendToUse = MplayerBackends.Direct3D;

            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.DoubleBuffer, true);

            // The engine renders into panelVideo through its window handle, passed as a 32-bit
            // integer; this needs the controls that InitializeComponent created in the
            // constructor.
            _play = new MPlayer(panelVideo.Handle.ToInt32(), backendToUse, VideoItem.MPlayerAppPath());
            _play.VideoExited += new MplayerEventHandler(play_VideoExited);
            _play.CurrentPosition += new MplayerEventHandler(_play_CurrentPosition);
            // Copied here because the property setter could not forward the item while _play was
            // still null.
            _play.playingVideoItem = this.playingVideoItem;

            // Fullscreen is only entered if the form is not already maximized, because
            // ToggleFormFullScreen on a maximized form restores it instead.
            if (_fullscreen && this.WindowState != FormWindowState.Maximized)
            {
                ToggleFormFullScreen();
            }
            updateVideoItemStartStopTime();
            updateButtonStatus();
            // Runs a layout pass so panelVideo already has the video's aspect ratio before the
            // first frame.
            this.panelVideoFrame_Resize(new object(), new EventArgs());

            // Starting playback is deferred to a thread-pool timer; delay_callPlayCond then
            // marshals back to the UI thread with Invoke.
            _timer = new Timer((obj) =>
            {
                delay_callPlayCond();
            }, null, 100, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Runs on the timer thread. It does nothing unless playback was requested and a path is
        /// set, and it invokes the Play handler on the form's thread.
        /// </summary>
        private void delay_callPlayCond()
        {
            if ((_playNow == true) && (_filePath != ""))
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    btnPlay_Click(new object(), new System.EventArgs());
                });
            }
        }

        /// <summary>
        /// IsDisposed is checked before the Invoke that closes the form, and an exception from a
        /// form being torn down is logged rather than rethrown.
        /// </summary>
        private void play_VideoExited(object sender, MplayerEvent e)
        {
            // Raised on the engine's thread, so the button is changed on the form's own.
            this.Invoke((System.Windows.Forms.MethodInvoker)delegate
            {
                btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_play_icon_24;
            });
            // After stopping, ResetTime zeroes the counter, the position label and the slider.
            _play.Stop();
            ResetTime();
            if (_playOnceAndClose)
            {
                try
                {
                    if (this.IsDisposed)
                    {
                        return;
                    }
                    this.Invoke((System.Windows.Forms.MethodInvoker)Close);
                }
                catch (System.Exception ex)
                {
                    LibMPlayerCommon.Logging.Instance.WriteLine(ex);
                }
            }

        }


        /// <summary>
        /// Handles each position report from the engine. SetExactTime stores e.Value through a
        /// synchronous Invoke, so _currentTime is already updated when the percent is computed. A
        /// zero length returns before the division. Example: position 45 of 180 gives (45 / 180) *
        /// 100 = 25. Exceptions raised while the window closes are swallowed.
        /// </summary>
        private void _play_CurrentPosition(object sender, MplayerEvent e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            try
            {
                SetExactTime(e.Value);
                float total = _play.CurrentPlayingFileLength();

                if (total == 0)
                {
                    return;
                }

                int percent = (int)((_currentTime / total) * 100);
                // Clamps reports past the end so the slider never goes above its 100 scale.
                if (percent >= 100) percent = 100;

                // Skipped while the user is dragging, so the thumb stays where the mouse holds it.
                if (!_trackBarMousePushedDown)
                {
                    if (this.IsDisposed)
                    {
                        return;
                    }
                    this.Invoke((System.Windows.Forms.MethodInvoker)delegate()
                    {
                        colorSliderPlayProgress.Value = percent;
                    });
                }
            }
            catch (System.Exception)
            {
                // this happens when window is closing.
            }
        }

        /// <summary>
        /// Acts as play/pause. When the engine is not stopped, the icon is set to the action that
        /// will follow and Pause() toggles the state. When it is stopped, the current path starts
        /// and the slider is laid out from the item's trim range. Example: start 30, selection 60
        /// and duration 300 give SelectionStart 10, SelectionStop 30 and Value 10. Any exception in
        /// those updates is swallowed, so the length label and pause icon are left unchanged if an
        /// earlier line throws.
        /// </summary>
        private void btnPlay_Click(object sender, System.EventArgs e)
        {
            if (_play.CurrentStatus != MediaStatus.Stopped)
            {
                // If required, change to pause/play button
                if (_play.CurrentStatus == MediaStatus.Paused)
                {
                    btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_pause_icon_24;
                }

                if (_play.CurrentStatus == MediaStatus.Playing)
                {
                    btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_play_icon_24;
                }
                _play.Pause();
            }
            else
            {
                // A missing path shows a message instead of calling the engine.
                if ((_filePath == string.Empty) || (_filePath == null))
                {
                    MessageBox.Show("You must select a video file.", "Select a file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    _play.Play(_filePath);
                    try
                    {
                        colorSliderPlayProgress.SelectionStart = (int)(100 * playingVideoItem.startPosition / playingVideoItem.mediaDuration);
                        colorSliderPlayProgress.SelectionStop = (int)(100 * (playingVideoItem.startPosition + playingVideoItem.selectDuration) / playingVideoItem.mediaDuration);

                        colorSliderPlayProgress.Value = (int)(100 * playingVideoItem.startPosition / playingVideoItem.mediaDuration);

                        lblVideoLength.Text = TimeConversion.ConvertTimeHHMMSS(_play.totalTime);
                        btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_pause_icon_24;
                    }
                    catch (System.Exception)
                    {
                    }

                }
            }
        }

        /// <summary>
        /// Guarded because _play is null until Player_Load has run.
        /// </summary>
        private void btnStop_Click(object sender, System.EventArgs e)
        {
            if (_play != null)
            {
                btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_play_icon_24;
                _play.Stop();
                ResetTime();
            }
        }

        /// <summary>
        /// Sets an absolute position. The synchronous Invoke makes the new value visible to the
        /// caller as soon as this returns, and exceptions from a form that is closing are
        /// swallowed.
        /// </summary>
        private void SetExactTime(int newTime)
        {
            if (this.IsDisposed)
            {
                return;
            }
            try
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    _currentTime = newTime;
                    lblVideoPosition.Text = TimeConversion.ConvertTimeHHMMSS(_currentTime);
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Relative counterpart of SetExactTime, used right after a relative seek. The result is
        /// not clamped; the next position event replaces it with the engine's own value.
        /// </summary>
        private void SetTime(int timeInSecondsAdded)
        {
            if (this.IsDisposed)
            {
                return;
            }
            try
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    _currentTime += timeInSecondsAdded;
                    lblVideoPosition.Text = TimeConversion.ConvertTimeHHMMSS(_currentTime);
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Zeroes the counter, label and slider on the UI thread; this is used after every stop.
        /// </summary>
        private void ResetTime()
        {
            try
            {
                if (this.IsDisposed)
                {
                    return;
                }
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    _currentTime = 0;
                    lblVideoPosition.Text = TimeConversion.ConvertTimeHHMMSS(_currentTime);
                    colorSliderPlayProgress.Value = 0;
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Skips forward 60 seconds and moves the counter by the same amount without waiting for
        /// the engine's report.
        /// </summary>
        private void btnFastforward_Click(object sender, System.EventArgs e)
        {
            _play.Seek(60, Seek.Relative);
            SetTime(60);
        }

        /// <summary>
        /// Skips back 60 seconds, mirroring btnFastforward_Click.
        /// </summary>
        private void btnRewind_Click(object sender, System.EventArgs e)
        {
            _play.Seek(-60, Seek.Relative);
            SetTime(-60);
        }

        private void colorSliderPlayProgress_ValueChanged(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Starts a drag; _play_CurrentPosition stops moving the thumb until MouseUp.
        /// </summary>
        private void colorSliderPlayProgress_MouseDown(object sender, MouseEventArgs e)
        {
            _trackBarMousePushedDown = true;

        }

        /// <summary>
        /// Maps the 0 to 100 slider value to seconds and seeks by the difference from the current
        /// position. Example: length 200 and value 40 give desired 80; with _currentTime 50 the
        /// change is +30. An unknown length of 0 returns before any seek.
        /// </summary>
        private void colorSliderPlayProgress_MouseUp(object sender, MouseEventArgs e)
        {
            int total = _play.CurrentPlayingFileLength();
            if (total == 0)
            {
                return;
            }
            int sliderMax = 100;
            int newValue = colorSliderPlayProgress.Value;

            int desiredTime = (int)((newValue / ((float)sliderMax)) * total);
            int change = desiredTime - _currentTime;

            _play.Seek(change, Seek.Relative);
            SetTime(change);

            _trackBarMousePushedDown = false;

        }

        /// <summary>
        /// Matches 'f' in either case, because both sides are lowercased, or a lowercase 'z';
        /// KeyPreview is set in InitializeComponent, so the form sees keys before its child
        /// controls.
        /// </summary>
        private void Player_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (((e.KeyChar.ToString().ToLower() == Keys.F.ToString().ToLower()) || (e.KeyChar == 'z'))) ToggleFormFullScreen();
        }

        /// <summary>
        /// The maximized state decides the direction. Entering saves the border and window state
        /// and then goes borderless and maximized; leaving restores the saved pair. A window that
        /// was maximized before any toggle gets the field defaults, Sizable and Normal.
        /// </summary>
        private void ToggleFormFullScreen()
        {
            if (WindowState == FormWindowState.Maximized)
            {
                FormBorderStyle = this._border;
                WindowState = _windowstate;
            }
            else
            {
                _border = FormBorderStyle;
                _windowstate = WindowState;
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
            }
        }

        private void panelVideo_DoubleClick(object sender, System.EventArgs e)
        {
            ToggleFormFullScreen();
        }

        /// <summary>
        /// Shows the properties dialog modally and disposes it once the dialog closes.
        /// </summary>
        private void btnPlayerProperties_Click(object sender, System.EventArgs e)
        {
            PlayerProperties playerProperties = new PlayerProperties();
            playerProperties.ShowDialog();
            playerProperties.Dispose();
        }

        /// <summary>
        /// Stops the current playback and stores the chosen path without starting it; the user
        /// presses Play to begin.
        /// </summary>
        private void btnLoadFile_Click(object sender, System.EventArgs e)
        {
            DialogResult result = openFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                btnStop_Click(sender, e);
                btnPlay.Image = HTML5VideoPlayer.Properties.Resources.playback_play_icon_24;
                _filePath = openFileDialog1.FileName;

            }
            openFileDialog1.Dispose();
        }

        private void Player_DragDrop(object sender, DragEventArgs e)
        {
            // Only the first dropped file is used; it replaces the current media and starts
            // playing straight away.
            string[] data = (string[])e.Data.GetData(DataFormats.FileDrop, false);

            if (data.Length > 0)
            {
                btnStop_Click(sender, e);
                _filePath = data[0];
                btnPlay_Click(sender, e);
            }
        }

        private void Player_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts every drag as a move so that Player_DragDrop is raised.
            e.Effect = DragDropEffects.Move;
        }

        private void Player_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        private void btnLoadFile_MouseHover(object sender, System.EventArgs e)
        {
        }

        private void btnLoadFile_MouseLeave(object sender, System.EventArgs e)
        {
        }

        private void btnRewind_MouseHover(object sender, System.EventArgs e)
        {
        }

        private void btnRewind_MouseLeave(object sender, System.EventArgs e)
        {
        }

        private void btnFastforward_MouseHover(object sender, System.EventArgs e)
        {
        }

        private void btnFastforward_MouseLeave(object sender, System.EventArgs e)
        {
        }

        private void btnStop_MouseHover(object sender, System.EventArgs e)
        {
            btnStop.FlatStyle = FlatStyle.Popup;
        }

        private void btnStop_MouseLeave(object sender, System.EventArgs e)
        {
            btnStop.FlatStyle = FlatStyle.Flat;

        }

        private void btnPlay_MouseHover(object sender, System.EventArgs e)
        {
            btnPlay.FlatStyle = FlatStyle.Popup;
        }

        private void btnPlay_MouseLeave(object sender, System.EventArgs e)
        {
            btnPlay.FlatStyle = FlatStyle.Flat;
        }

        /// <summary>
        /// Passes the new panel size to the engine; resizes that happen before Load, while _play is
        /// null, are ignored.
        /// </summary>
        private void panelVideo_Resize(object sender, System.EventArgs e)
        {
            if (_play != null)
            {
                _play.SetSize(panelVideo.Width, panelVideo.Height);
            }
        }

        /// <summary>
        /// Unsubscribes first so no late engine event reaches a disposed form, then shuts the
        /// engine down and disposes the form. A new delegate instance still removes the handler,
        /// because delegate equality compares target and method.
        /// </summary>
        private void Player_FormClosed(object sender, FormClosedEventArgs e)
        {
            _play.VideoExited -= new MplayerEventHandler(play_VideoExited);
            _play.CurrentPosition -= new MplayerEventHandler(_play_CurrentPosition);

            _play.FormClosed();
            Dispose();
        }

        private void Player_SizeChanged(object sender, EventArgs e)
        {
        }


        #endregion

        /// <summary>
        /// Letterboxes panelVideo inside panelVideoFrame at the video's aspect ratio, with 4 px
        /// kept free at the bottom. Any rotation swaps width and height. Example: frame 884x436
        /// gives frmH 432; a 640x480 video gives nWidth = 432*640/480 = 576, which fits, so the
        /// panel is 576x432 at left (884-576)/2 = 154. Integer division truncates each size.
        /// </summary>
        private void panelVideoFrame_Resize(object sender, EventArgs e)
        {
            Panel frm = panelVideoFrame;
            int frmW = frm.Width;
            int frmH = frm.Height;
            frmH -= 4;

            VideoItem vi = playingVideoItem;
            // Mono's auto-scaling resizes the frame inside InitializeComponent, before the item is
            // set.
            if (vi == null) return;
            int vidW = vi.videoWidth;
            int vidH = vi.videoHeight;
            if (vi.nRotate != 0)
            {
                int nTmp = vidW;
                vidW = vidH;
                vidH = nTmp;
            }

            int nWidth = frmH * vidW / vidH;
            if (nWidth <= frmW)
            {
                panelVideo.Left = (frmW - nWidth) / 2;
                panelVideo.Top = 0;
                panelVideo.Width = nWidth;
                panelVideo.Height = frmH;
            }
            else
            {
                // The full-height fit was too wide, so the panel is fitted to the frame's width
                // instead and centred vertically.
                int nHeight = frmW * vidH / vidW;
                panelVideo.Left = 0;
                panelVideo.Top = (frmH - nHeight) / 2;
                panelVideo.Width = frmW;
                panelVideo.Height = nHeight;
            }
        }
        #region Utility button operation
        #region Operation: Screenshot
        /// <summary>
        /// Shared hover and leave handlers; the sender is checked, so a non-Button sender is
        /// ignored.
        /// </summary>
        private void button_MouseHover(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
                btn.FlatStyle = FlatStyle.Popup;
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
                btn.FlatStyle = FlatStyle.Flat;
        }
        #endregion
        #region Operation: Start Time
        private void buttonStartTime_MouseHover(object sender, EventArgs e)
        {
            button_MouseHover(sender, e);
        }

        private void buttonStartTime_MouseLeave(object sender, EventArgs e)
        {
            button_MouseLeave(sender, e);
        }
        #endregion
        #region Operation: Play/Pause
        #endregion
        #region Operation: Rotate
        /// <summary>
        /// Toggles nRotate between 0 and 2, and a clockwise value of 1 also goes to 0. It then
        /// kills the engine, presses Play again, refreshes the icons and re-lays-out the panel,
        /// because any rotation swaps the aspect ratio.
        /// </summary>
        private void buttonAntiClockwiseRotate_Click(object sender, EventArgs e)
        {
            if (playingVideoItem.nRotate == 0)
            {
                playingVideoItem.nRotate = 2;
            }
            else
            {
                playingVideoItem.nRotate = 0;
            }
            Project.projectDirty = true;
            this._play.KillMPlayer();
            this.btnPlay_Click(new object(), new EventArgs());
            updateButtonStatus();
            this.panelVideoFrame_Resize(new object(), new EventArgs());
        }

        /// <summary>
        /// Shows the clicked image for nRotate 2 on the anticlockwise button, for nRotate 1 on the
        /// clockwise button, and for set bFlip and bMirror flags.
        /// </summary>
        private void updateButtonStatus()
        {
            // Rotate Operation
            if (playingVideoItem.nRotate == 2)
            {
                buttonAntiClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_anticlockwise_clicked;
            }
            else
            {
                buttonAntiClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_anticlockwise;
            }
            if (playingVideoItem.nRotate == 1)
            {
                buttonClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_clockwise_clicked;
            }
            else
            {
                buttonClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_clockwise;
            }
            // Flip Operation
            if (playingVideoItem.bFlip)
            {
                buttonVFlip.BackgroundImage = HTML5VideoPlayer.Properties.Resources.flip_vertical_clicked;
            }
            else
            {
                buttonVFlip.BackgroundImage = HTML5VideoPlayer.Properties.Resources.gnome_object_flip_vertical;
            }
            if (playingVideoItem.bMirror)
            {
                buttonHMirror.BackgroundImage = HTML5VideoPlayer.Properties.Resources.flip_horizontal_clicked;
            }
            else
            {
                buttonHMirror.BackgroundImage = HTML5VideoPlayer.Properties.Resources.gnome_object_flip_horizontal;
            }
        }
        /// <summary>
        /// Writes start and start+selectDuration as HH:MM:SS, truncated to whole seconds; the flag
        /// keeps the TextChanged handlers from rewriting the item during these writes.
        /// </summary>
        private void updateVideoItemStartStopTime()
        {
            MaskedTextBox textStartTime = this.maskedTextBoxStartTime;
            MaskedTextBox textStopTime = this.maskedTextBoxStopTime;
            this._disableStartStopTimeEvent = true;
            textStartTime.Text = TimeConversion.ConvertTimeHHMMSS((int)(playingVideoItem.startPosition));
            textStopTime.Text = TimeConversion.ConvertTimeHHMMSS((int)((playingVideoItem.startPosition + playingVideoItem.selectDuration)));
            this._disableStartStopTimeEvent = false;
        }
        /// <summary>
        /// Toggles nRotate between 0 and 1, and an anticlockwise value of 2 also goes to 0; then
        /// restarts playback as the anticlockwise handler does.
        /// </summary>
        private void buttonClockwiseRotate_Click(object sender, EventArgs e)
        {
            if (playingVideoItem.nRotate == 0)
            {
                playingVideoItem.nRotate = 1;
            }
            else
            {
                playingVideoItem.nRotate = 0;
            }
            Project.projectDirty = true;
            this._play.KillMPlayer();
            this.btnPlay_Click(new object(), new EventArgs());
            updateButtonStatus();
            this.panelVideoFrame_Resize(new object(), new EventArgs());
        }
        #endregion
        #region Operation: Flip
        /// <summary>
        /// Flips bFlip, then restarts playback and refreshes the icons and layout in the same order
        /// as the rotate handlers.
        /// </summary>
        private void buttonVFlip_Click(object sender, EventArgs e)
        {
            Project.projectDirty = true;
            playingVideoItem.bFlip = !playingVideoItem.bFlip;
            this._play.KillMPlayer();
            this.btnPlay_Click(new object(), new EventArgs());
            updateButtonStatus();
            this.panelVideoFrame_Resize(new object(), new EventArgs());
        }

        /// <summary>
        /// Same sequence as buttonVFlip_Click, for bMirror.
        /// </summary>
        private void buttonHMirror_Click(object sender, EventArgs e)
        {
            Project.projectDirty = true;
            playingVideoItem.bMirror = !playingVideoItem.bMirror;
            this._play.KillMPlayer();
            this.btnPlay_Click(new object(), new EventArgs());
            updateButtonStatus();
            this.panelVideoFrame_Resize(new object(), new EventArgs());
        }
        #endregion
        #endregion

        /// <summary>
        /// Close raises FormClosed, where the engine is shut down.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Takes the engine's current position as the trim start, with -1 meaning no position. The
        /// selection is shortened so it cannot run past the end. Example: duration 300, selection
        /// 120 and a new start of 250 leave a maximum of 50, so the selection becomes 50; the
        /// slider shows 83 to 100.
        /// </summary>
        private void buttonStartTime_Click(object sender, EventArgs e)
        {
            int nTime = this._play.GetCurrentPosition();
            if (nTime != -1)
            {
                playingVideoItem.startPosition = nTime;
                double nMaxDuration = playingVideoItem.mediaDuration - playingVideoItem.startPosition;
                if (nMaxDuration < playingVideoItem.selectDuration)
                {
                    playingVideoItem.selectDuration = nMaxDuration;
                }

                Project.projectDirty = true;
                colorSliderPlayProgress.SelectionStart = (int)(100 * playingVideoItem.startPosition / playingVideoItem.mediaDuration);
                colorSliderPlayProgress.SelectionStop = (int)(100 * (playingVideoItem.startPosition + playingVideoItem.selectDuration) / playingVideoItem.mediaDuration);
                updateVideoItemStartStopTime();
            }
        }

        /// <summary>
        /// Takes the current position as the trim end, but only when it lies after the start.
        /// Example: start 30 and position 90 give a selection of 60.
        /// </summary>
        private void buttonStopTime_Click(object sender, EventArgs e)
        {
            int nTime = this._play.GetCurrentPosition();
            if (nTime != -1)
            {
                double nSelectTime = nTime - playingVideoItem.startPosition;
                if (nSelectTime > 0)
                {
                    playingVideoItem.selectDuration = nSelectTime;
                    Project.projectDirty = true;
                    colorSliderPlayProgress.SelectionStop = (int)(100 * (playingVideoItem.startPosition + playingVideoItem.selectDuration) / playingVideoItem.mediaDuration);
                    updateVideoItemStartStopTime();
                }
            }
        }
        private void buttonScreenshot_Click(object sender, EventArgs e)
        {
            // This is an expensive operation (about 1 sec)
            // so we use a different thread

            System.ComponentModel.BackgroundWorker bkWorker = new System.ComponentModel.BackgroundWorker();
            // Progress reporting carries the loaded image back to the UI thread; BackgroundWorker
            // raises ProgressChanged and RunWorkerCompleted on the thread that created it.
            bkWorker.WorkerReportsProgress = true;
            bkWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoWorkRunScreenshotProc);
            bkWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(RunScreenshotChanged);
            bkWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(RunScreenshotCompleted);

            bkWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread. It asks the engine for a screenshot, waits 900 ms for the file,
        /// loads it, saves a JPEG at quality 90 to the item's cache path and records that path in
        /// the project. The image is then handed to RunScreenshotChanged, which owns and disposes
        /// it. A save failure disposes the image and rethrows, so the error reaches
        /// RunScreenshotCompleted as e.Error.
        /// </summary>
        private void DoWorkRunScreenshotProc(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            _play.Screenshot();
            System.Threading.Thread.Sleep(900);
            string strFullFilePath = _play.screenshotFullFilePath;
            if (File.Exists(strFullFilePath))
            {
                Image imgTemp = Image.FromFile(strFullFilePath);
                string strScreenshotFullPath = Project.strScreenshotFullPathNoExtForVideoCache(playingVideoItem) + ".jpg";
                try
                {
                    MyImageLib.SaveJpeg(strScreenshotFullPath, imgTemp, 90);
                }
                catch (System.Exception)
                {
                    imgTemp.Dispose();
                    throw;
                }
                if (File.Exists(strScreenshotFullPath))
                {
                    Project.setStrVideoScreenshotValue(playingVideoItem, strScreenshotFullPath);
                    worker.ReportProgress(100, imgTemp);
                }
                else
                {
                    imgTemp.Dispose();
                }
            }
        }

        /// <summary>
        /// Crops the capture to a 160x120 thumbnail for the item, disposes the full image and
        /// repaints the list so the new thumbnail shows.
        /// </summary>
        private void RunScreenshotChanged(object sender, ProgressChangedEventArgs e)
        {
            Image imgTemp = e.UserState as Image;
            if (imgTemp != null)
            {
                Image imgSnapshot = MyImageLib.GetCroppedImage(imgTemp, new System.Drawing.Size(160, 120));
                this.playingVideoItem.thumbnail = imgSnapshot;
                imgTemp.Dispose();
                this.videoListBox.Invalidate();
            }
        }

        /// <summary>
        /// Reports any error raised in DoWork and disposes the worker in every case.
        /// </summary>
        private void RunScreenshotCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, "Screenshot", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            worker.Dispose();
        }

        /// <summary>
        /// Parses the typed start. A time at or past the end resets it to 0 and rewrites the box,
        /// and that rewrite re-enters this handler once on the normal path. The selection is
        /// clamped to the media's end, and the stop box is always rewritten. Example: duration 300,
        /// typed 00:04:10 (250) and selection 120 give a selection of 50 and a stop of 00:05:00.
        /// </summary>
        private void maskedTextBoxStartTime_TextChanged(object sender, EventArgs e)
        {
            if (this._disableStartStopTimeEvent == false)
            {
                double nTime = TimeConversion.ConvertTimeHHMMSS(this.maskedTextBoxStartTime.Text);
                bool bResetText = false;
                if (nTime >= playingVideoItem.mediaDuration)
                {
                    bResetText = true;
                    nTime = 0;
                }
                playingVideoItem.startPosition = nTime;
                double nMaxDuration = playingVideoItem.mediaDuration - playingVideoItem.startPosition;
                if (nMaxDuration < playingVideoItem.selectDuration)
                {
                    playingVideoItem.selectDuration = nMaxDuration;
                }

                Project.projectDirty = true;
                colorSliderPlayProgress.SelectionStart = (int)(100 * playingVideoItem.startPosition / playingVideoItem.mediaDuration);
                colorSliderPlayProgress.SelectionStop = (int)(100 * (playingVideoItem.startPosition + playingVideoItem.selectDuration) / playingVideoItem.mediaDuration);
                if (bResetText)
                {
                    maskedTextBoxStartTime.Text = TimeConversion.ConvertTimeHHMMSS((int)(playingVideoItem.startPosition));
                }
                maskedTextBoxStopTime.Text = TimeConversion.ConvertTimeHHMMSS((int)((playingVideoItem.startPosition + playingVideoItem.selectDuration)));
            }
        }

        /// <summary>
        /// Parses the typed stop. A time at or before the start is taken as the end of the media,
        /// and a time past the end is clamped; either case rewrites the box. Example: start 30,
        /// duration 300 and typed 00:06:00 (360) give 330, which is clamped to 270, so the box
        /// shows 00:05:00.
        /// </summary>
        private void maskedTextBoxStopTime_TextChanged(object sender, EventArgs e)
        {
            if (this._disableStartStopTimeEvent == false)
            {
                bool bResetText = false;

                double nStopTime = TimeConversion.ConvertTimeHHMMSS(this.maskedTextBoxStopTime.Text);
                if (nStopTime <= playingVideoItem.startPosition)
                {
                    bResetText = true;
                    nStopTime = playingVideoItem.mediaDuration;
                }

                double nTime = nStopTime - playingVideoItem.startPosition;
                double nMaxDuration = playingVideoItem.mediaDuration - playingVideoItem.startPosition;

                if (nTime > 0)
                {
                    if (nTime > nMaxDuration)
                    {
                        nTime = nMaxDuration;
                        bResetText = true;
                    }
                    Project.projectDirty = true;
                    playingVideoItem.selectDuration = nTime;
                    colorSliderPlayProgress.SelectionStop = (int)(100 * (playingVideoItem.startPosition + playingVideoItem.selectDuration) / playingVideoItem.mediaDuration);
                    if (bResetText)
                    {
                        maskedTextBoxStopTime.Text = TimeConversion.ConvertTimeHHMMSS((int)((playingVideoItem.startPosition + playingVideoItem.selectDuration)));
                    }
                }
            }
        }

        #region Designer-generated code
        /// <summary>
        /// Disposes the designer's component container before the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires every event handler used above, including the form's Load,
        /// FormClosed, KeyPress and drag events. KeyPreview and AllowDrop are set here. The
        /// slider's designer selection of 10 to 60 stays until playback starts.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Player));
            this.panelVideo = new System.Windows.Forms.Panel();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.lblVideoLength = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.maskedTextBoxStopTime = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBoxStartTime = new System.Windows.Forms.MaskedTextBox();
            this.buttonAntiClockwiseRotate = new System.Windows.Forms.Button();
            this.buttonClockwiseRotate = new System.Windows.Forms.Button();
            this.buttonHMirror = new System.Windows.Forms.Button();
            this.buttonVFlip = new System.Windows.Forms.Button();
            this.buttonStopTime = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonStartTime = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonScreenshot = new System.Windows.Forms.Button();
            this.lblVideoPosition = new System.Windows.Forms.Label();
            this.btnStop = new System.Windows.Forms.Button();
            this.btnPlay = new System.Windows.Forms.Button();
            this.panelVideoFrame = new System.Windows.Forms.Panel();
            this.colorSliderPlayProgress = new MB.Controls.ColorSlider();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelVideo
            // 
            this.panelVideo.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.panelVideo.BackColor = System.Drawing.Color.Black;
            this.panelVideo.Location = new System.Drawing.Point(47, 27);
            this.panelVideo.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.panelVideo.Name = "panelVideo";
            this.panelVideo.Size = new System.Drawing.Size(784, 380);
            this.panelVideo.TabIndex = 3;
            this.panelVideo.DoubleClick += new System.EventHandler(this.panelVideo_DoubleClick);
            this.panelVideo.Resize += new System.EventHandler(this.panelVideo_Resize);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Video Files|*.asf;*.asx;*.avi;*.mkv;*.wmv;*.mov;*.mpeg;*.mpg;*.mp2;*.mp4;*.flv;*.we" +
                "bm;*.ogv;*.ogm;*.ogg;*.swf;*.vob;*.xvid;*.yuv;*.divx|All Files|*.*";
            // 
            // lblVideoLength
            // 
            this.lblVideoLength.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVideoLength.BackColor = System.Drawing.Color.Transparent;
            this.lblVideoLength.ForeColor = System.Drawing.Color.Black;
            this.lblVideoLength.Location = new System.Drawing.Point(593, 18);
            this.lblVideoLength.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblVideoLength.Name = "lblVideoLength";
            this.lblVideoLength.Size = new System.Drawing.Size(66, 14);
            this.lblVideoLength.TabIndex = 6;
            this.lblVideoLength.Text = "01:01:01";
            this.lblVideoLength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.maskedTextBoxStopTime);
            this.panel1.Controls.Add(this.maskedTextBoxStartTime);
            this.panel1.Controls.Add(this.colorSliderPlayProgress);
            this.panel1.Controls.Add(this.buttonAntiClockwiseRotate);
            this.panel1.Controls.Add(this.buttonClockwiseRotate);
            this.panel1.Controls.Add(this.buttonHMirror);
            this.panel1.Controls.Add(this.buttonVFlip);
            this.panel1.Controls.Add(this.buttonStopTime);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.buttonStartTime);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.buttonClose);
            this.panel1.Controls.Add(this.buttonScreenshot);
            this.panel1.Controls.Add(this.lblVideoLength);
            this.panel1.Controls.Add(this.lblVideoPosition);
            this.panel1.Controls.Add(this.btnStop);
            this.panel1.Controls.Add(this.btnPlay);
            this.panel1.Location = new System.Drawing.Point(0, 432);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(885, 100);
            this.panel1.TabIndex = 2;
            // 
            // maskedTextBoxStopTime
            // 
            this.maskedTextBoxStopTime.Culture = new System.Globalization.CultureInfo("en-US");
            this.maskedTextBoxStopTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxStopTime.Location = new System.Drawing.Point(416, 49);
            this.maskedTextBoxStopTime.Mask = "90:00:00";
            this.maskedTextBoxStopTime.Name = "maskedTextBoxStopTime";
            this.maskedTextBoxStopTime.Size = new System.Drawing.Size(75, 24);
            this.maskedTextBoxStopTime.TabIndex = 25;
            this.maskedTextBoxStopTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.maskedTextBoxStopTime.TextChanged += new System.EventHandler(this.maskedTextBoxStopTime_TextChanged);
            // 
            // maskedTextBoxStartTime
            // 
            this.maskedTextBoxStartTime.Culture = new System.Globalization.CultureInfo("en-US");
            this.maskedTextBoxStartTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxStartTime.Location = new System.Drawing.Point(159, 49);
            this.maskedTextBoxStartTime.Mask = "90:00:00";
            this.maskedTextBoxStartTime.Name = "maskedTextBoxStartTime";
            this.maskedTextBoxStartTime.Size = new System.Drawing.Size(73, 24);
            this.maskedTextBoxStartTime.TabIndex = 24;
            this.maskedTextBoxStartTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.maskedTextBoxStartTime.TextChanged += new System.EventHandler(this.maskedTextBoxStartTime_TextChanged);
            // 
            // buttonAntiClockwiseRotate
            // 
            this.buttonAntiClockwiseRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAntiClockwiseRotate.BackColor = System.Drawing.SystemColors.Control;
            this.buttonAntiClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_anticlockwise;
            this.buttonAntiClockwiseRotate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonAntiClockwiseRotate.FlatAppearance.BorderSize = 0;
            this.buttonAntiClockwiseRotate.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonAntiClockwiseRotate.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonAntiClockwiseRotate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAntiClockwiseRotate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAntiClockwiseRotate.Location = new System.Drawing.Point(535, 45);
            this.buttonAntiClockwiseRotate.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAntiClockwiseRotate.Name = "buttonAntiClockwiseRotate";
            this.buttonAntiClockwiseRotate.Size = new System.Drawing.Size(29, 26);
            this.buttonAntiClockwiseRotate.TabIndex = 22;
            this.buttonAntiClockwiseRotate.UseVisualStyleBackColor = false;
            this.buttonAntiClockwiseRotate.Click += new System.EventHandler(this.buttonAntiClockwiseRotate_Click);
            this.buttonAntiClockwiseRotate.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.buttonAntiClockwiseRotate.MouseHover += new System.EventHandler(this.button_MouseHover);
            // 
            // buttonClockwiseRotate
            // 
            this.buttonClockwiseRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClockwiseRotate.BackColor = System.Drawing.SystemColors.Control;
            this.buttonClockwiseRotate.BackgroundImage = HTML5VideoPlayer.Properties.Resources.shape_rotate_clockwise;
            this.buttonClockwiseRotate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonClockwiseRotate.FlatAppearance.BorderSize = 0;
            this.buttonClockwiseRotate.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonClockwiseRotate.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonClockwiseRotate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClockwiseRotate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClockwiseRotate.Location = new System.Drawing.Point(571, 45);
            this.buttonClockwiseRotate.Margin = new System.Windows.Forms.Padding(0);
            this.buttonClockwiseRotate.Name = "buttonClockwiseRotate";
            this.buttonClockwiseRotate.Size = new System.Drawing.Size(29, 26);
            this.buttonClockwiseRotate.TabIndex = 21;
            this.buttonClockwiseRotate.UseVisualStyleBackColor = false;
            this.buttonClockwiseRotate.Click += new System.EventHandler(this.buttonClockwiseRotate_Click);
            this.buttonClockwiseRotate.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.buttonClockwiseRotate.MouseHover += new System.EventHandler(this.button_MouseHover);
            // 
            // buttonHMirror
            // 
            this.buttonHMirror.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHMirror.BackColor = System.Drawing.SystemColors.Control;
            this.buttonHMirror.BackgroundImage = global::HTML5VideoPlayer.Properties.Resources.gnome_object_flip_horizontal;
            this.buttonHMirror.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonHMirror.FlatAppearance.BorderSize = 0;
            this.buttonHMirror.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonHMirror.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonHMirror.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonHMirror.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonHMirror.Location = new System.Drawing.Point(631, 46);
            this.buttonHMirror.Margin = new System.Windows.Forms.Padding(0);
            this.buttonHMirror.Name = "buttonHMirror";
            this.buttonHMirror.Size = new System.Drawing.Size(31, 26);
            this.buttonHMirror.TabIndex = 20;
            this.buttonHMirror.UseVisualStyleBackColor = false;
            this.buttonHMirror.Click += new System.EventHandler(this.buttonHMirror_Click);
            this.buttonHMirror.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.buttonHMirror.MouseHover += new System.EventHandler(this.button_MouseHover);
            // 
            // buttonVFlip
            // 
            this.buttonVFlip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonVFlip.BackColor = System.Drawing.SystemColors.Control;
            this.buttonVFlip.BackgroundImage = global::HTML5VideoPlayer.Properties.Resources.gnome_object_flip_vertical;
            this.buttonVFlip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonVFlip.FlatAppearance.BorderSize = 0;
            this.buttonVFlip.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonVFlip.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonVFlip.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonVFlip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonVFlip.Location = new System.Drawing.Point(603, 47);
            this.buttonVFlip.Margin = new System.Windows.Forms.Padding(0);
            this.buttonVFlip.Name = "buttonVFlip";
            this.buttonVFlip.Size = new System.Drawing.Size(23, 26);
            this.buttonVFlip.TabIndex = 19;
            this.buttonVFlip.UseVisualStyleBackColor = false;
            this.buttonVFlip.Click += new System.EventHandler(this.buttonVFlip_Click);
            this.buttonVFlip.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.buttonVFlip.MouseHover += new System.EventHandler(this.button_MouseHover);
            // 
            // buttonStopTime
            // 
            this.buttonStopTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStopTime.BackColor = System.Drawing.SystemColors.Control;
            this.buttonStopTime.BackgroundImage = global::HTML5VideoPlayer.Properties.Resources._219_scissors;
            this.buttonStopTime.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonStopTime.FlatAppearance.BorderSize = 0;
            this.buttonStopTime.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonStopTime.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonStopTime.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonStopTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStopTime.Location = new System.Drawing.Point(493, 45);
            this.buttonStopTime.Margin = new System.Windows.Forms.Padding(0);
            this.buttonStopTime.Name = "buttonStopTime";
            this.buttonStopTime.Size = new System.Drawing.Size(41, 31);
            this.buttonStopTime.TabIndex = 18;
            this.buttonStopTime.UseVisualStyleBackColor = false;
            this.buttonStopTime.Click += new System.EventHandler(this.buttonStopTime_Click);
            this.buttonStopTime.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.buttonStopTime.MouseHover += new System.EventHandler(this.button_MouseHover);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(275, 54);
            this.label2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(139, 15);
            this.label2.TabIndex = 16;
            this.label2.Text = "Stop Time (HH:MM:SS):";
            // 
            // buttonStartTime
            // 
            this.buttonStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStartTime.BackColor = System.Drawing.SystemColors.Control;
            this.buttonStartTime.BackgroundImage = global::HTML5VideoPlayer.Properties.Resources._219_scissors;
            this.buttonStartTime.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.buttonStartTime.FlatAppearance.BorderSize = 0;
            this.buttonStartTime.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.buttonStartTime.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.buttonStartTime.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonStartTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStartTime.Location = new System.Drawing.Point(232, 45);
            this.buttonStartTime.Name = "buttonStartTime";
            this.buttonStartTime.Size = new System.Drawing.Size(41, 31);
            this.buttonStartTime.TabIndex = 15;
            this.buttonStartTime.UseVisualStyleBackColor = false;
            this.buttonStartTime.Click += new System.EventHandler(this.buttonStartTime_Click);
            this.buttonStartTime.MouseLeave += new System.EventHandler(this.buttonStartTime_MouseLeave);
            this.buttonStartTime.MouseHover += new System.EventHandler(this.buttonStartTime_MouseHover);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(16, 52);
            this.label1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(139, 15);
            this.label1.TabIndex = 13;
            this.label1.Text = "Start Time (HH:MM:SS):";
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonClose.Image = global::HTML5VideoPlayer.Properties.Resources._298_circlex;
            this.buttonClose.Location = new System.Drawing.Point(774, 16);
            this.buttonClose.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(88, 64);
            this.buttonClose.TabIndex = 12;
            this.buttonClose.Text = "Close";
            this.buttonClose.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonScreenshot
            // 
            this.buttonScreenshot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonScreenshot.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonScreenshot.Image = global::HTML5VideoPlayer.Properties.Resources.photo_icon_32;
            this.buttonScreenshot.Location = new System.Drawing.Point(670, 16);
            this.buttonScreenshot.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.buttonScreenshot.Name = "buttonScreenshot";
            this.buttonScreenshot.Size = new System.Drawing.Size(88, 64);
            this.buttonScreenshot.TabIndex = 11;
            this.buttonScreenshot.TabStop = false;
            this.buttonScreenshot.Text = "Screenshot";
            this.buttonScreenshot.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.buttonScreenshot.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.buttonScreenshot.UseVisualStyleBackColor = true;
            this.buttonScreenshot.Click += new System.EventHandler(this.buttonScreenshot_Click);
            // 
            // lblVideoPosition
            // 
            this.lblVideoPosition.AutoSize = true;
            this.lblVideoPosition.BackColor = System.Drawing.Color.Transparent;
            this.lblVideoPosition.ForeColor = System.Drawing.Color.Black;
            this.lblVideoPosition.Location = new System.Drawing.Point(85, 20);
            this.lblVideoPosition.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.lblVideoPosition.Name = "lblVideoPosition";
            this.lblVideoPosition.Size = new System.Drawing.Size(65, 14);
            this.lblVideoPosition.TabIndex = 2;
            this.lblVideoPosition.Text = "00:00:00";
            // 
            // btnStop
            // 
            this.btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnStop.BackColor = System.Drawing.SystemColors.Control;
            this.btnStop.FlatAppearance.BorderSize = 0;
            this.btnStop.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnStop.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnStop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStop.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStop.Image = global::HTML5VideoPlayer.Properties.Resources.playback_stop_icon_24;
            this.btnStop.Location = new System.Drawing.Point(49, 11);
            this.btnStop.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(21, 29);
            this.btnStop.TabIndex = 1;
            this.btnStop.UseVisualStyleBackColor = false;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            this.btnStop.MouseLeave += new System.EventHandler(this.btnStop_MouseLeave);
            this.btnStop.MouseHover += new System.EventHandler(this.btnStop_MouseHover);
            // 
            // btnPlay
            // 
            this.btnPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnPlay.BackColor = System.Drawing.SystemColors.Control;
            this.btnPlay.FlatAppearance.BorderSize = 0;
            this.btnPlay.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
            this.btnPlay.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.btnPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlay.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPlay.Image = global::HTML5VideoPlayer.Properties.Resources.playback_play_icon_24;
            this.btnPlay.Location = new System.Drawing.Point(19, 12);
            this.btnPlay.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(20, 29);
            this.btnPlay.TabIndex = 0;
            this.btnPlay.UseVisualStyleBackColor = false;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            this.btnPlay.MouseLeave += new System.EventHandler(this.btnPlay_MouseLeave);
            this.btnPlay.MouseHover += new System.EventHandler(this.btnPlay_MouseHover);
            // 
            // panelVideoFrame
            // 
            this.panelVideoFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.panelVideoFrame.BackColor = System.Drawing.Color.Black;
            this.panelVideoFrame.CausesValidation = false;
            this.panelVideoFrame.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelVideoFrame.Location = new System.Drawing.Point(0, 0);
            this.panelVideoFrame.Margin = new System.Windows.Forms.Padding(0);
            this.panelVideoFrame.Name = "panelVideoFrame";
            this.panelVideoFrame.Size = new System.Drawing.Size(885, 432);
            this.panelVideoFrame.TabIndex = 4;
            this.panelVideoFrame.Resize += new System.EventHandler(this.panelVideoFrame_Resize);
            // 
            // colorSliderPlayProgress
            // 
            this.colorSliderPlayProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.colorSliderPlayProgress.BackColor = System.Drawing.Color.Transparent;
            this.colorSliderPlayProgress.BarInnerColor = System.Drawing.Color.Lavender;
            this.colorSliderPlayProgress.BorderRoundRectSize = new System.Drawing.Size(4, 4);
            this.colorSliderPlayProgress.ElapsedInnerColor = System.Drawing.Color.Lavender;
            this.colorSliderPlayProgress.ElapsedOuterColor = System.Drawing.Color.SkyBlue;
            this.colorSliderPlayProgress.LargeChange = ((uint)(5u));
            this.colorSliderPlayProgress.Location = new System.Drawing.Point(159, 18);
            this.colorSliderPlayProgress.Name = "colorSliderPlayProgress";
            this.colorSliderPlayProgress.SelectionInnerColor = System.Drawing.Color.Chartreuse;
            this.colorSliderPlayProgress.SelectionOuterColor = System.Drawing.Color.Gray;
            this.colorSliderPlayProgress.SelectionStart = 10;
            this.colorSliderPlayProgress.SelectionStop = 60;
            this.colorSliderPlayProgress.Size = new System.Drawing.Size(426, 14);
            this.colorSliderPlayProgress.SmallChange = ((uint)(1u));
            this.colorSliderPlayProgress.TabIndex = 23;
            this.colorSliderPlayProgress.Text = "colorSlider1";
            this.colorSliderPlayProgress.ThumbInnerColor = System.Drawing.Color.Silver;
            this.colorSliderPlayProgress.ThumbPenColor = System.Drawing.Color.Gray;
            this.colorSliderPlayProgress.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
            this.colorSliderPlayProgress.ThumbSize = 8;
            this.colorSliderPlayProgress.ValueChanged += new System.EventHandler(this.colorSliderPlayProgress_ValueChanged);
            this.colorSliderPlayProgress.MouseDown += new System.Windows.Forms.MouseEventHandler(this.colorSliderPlayProgress_MouseDown);
            this.colorSliderPlayProgress.MouseUp += new System.Windows.Forms.MouseEventHandler(this.colorSliderPlayProgress_MouseUp);
            // 
            // Player
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(879, 525);
            this.Controls.Add(this.panelVideo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelVideoFrame);
            this.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.Name = "Player";
            this.ShowInTaskbar = false;
            this.Text = "Preview & Edit";
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Player_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Player_DragEnter);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.Player_DragOver);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Player_FormClosed);
            this.Load += new System.EventHandler(this.Player_Load);
            this.SizeChanged += new System.EventHandler(this.Player_SizeChanged);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Player_KeyPress);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
