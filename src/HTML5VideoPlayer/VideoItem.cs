/*
 * Holds the metadata and edit settings of one media file and draws it as one row of a list.
 * Callers fill the public properties after the file is examined. ToString formats the name, size,
 * length and selected range through TimeConversion, and DrawItem paints the thumbnail with either
 * that text or the bare file name beside it. Static helpers build the paths of the external player
 * and encoder tools in an externalapp folder next to the entry assembly, and flag .mts and .m2ts
 * files for a forced lavf demuxer.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Collections.Generic;
using LibMPlayerCommon;

namespace HTML5VideoPlayer
{
	public class VideoItem
	{
	#region private variables
		/// <summary>
		/// Static, so one cancel flag is shared by every VideoItem in the process, and setting it
		/// through gCancelCommandFlag affects all items at once.
		/// </summary>
		private static bool _gCancelCommandFlag = false;
		public Image thumbnail;
		public string pathName;
		private double _mediaDuration = 0;
		private bool _isSeekable = false;
		private double _startPosition = -1;
		private double _selectDuration = -1;
		private int _videoWidth = 0;
		private int _videoHeight = 0;
		private double _videoAspect = 0;
		private double _videoBitrate = 0;
		private double _videoFPS = 0;
		private string _videoFormat = null;
		private string _videoCodec = null;
		private bool _hasAudioStream = false;
		private string _audioFormat = null;
		private string _audioCodec = null;
		private double _audioBitrate = 0;
		private double _audioSamplerate = 0;
		private uint _audioChannels = 0;
		private int _nRotate = 0;
		private bool _bFlip = false;
		private bool _bMirror = false;
		private string _outputPathName = null;
		/// <summary>
		/// Created only by the public constructor, so it stays null on an item made with the
		/// private one.
		/// </summary>
		private Dictionary<string, string> _infoDict = null;
		private System.Collections.Specialized.StringDictionary _dictHTML5VideoInfo = null;
		private string _previewVideoID = null;
		private string _outputVideoID = null;
		#endregion

		#region getter_setter
		public static bool gCancelCommandFlag { get { return _gCancelCommandFlag; } set { _gCancelCommandFlag = value; } }
		public double mediaDuration { get { return _mediaDuration; } set { _mediaDuration = value; } }
		public bool isSeekable { get { return _isSeekable; } set { _isSeekable = value; } }
		public double startPosition { get { return _startPosition; } set { _startPosition = value; } }
		public double selectDuration { get { return _selectDuration; } set { _selectDuration = value; } }
		public int videoWidth { get { return _videoWidth; } set { _videoWidth = value; } }
		public int videoHeight { get { return _videoHeight; } set { _videoHeight = value; } }
		public double videoAspect { get { return _videoAspect; } set { _videoAspect = value; } }
		public double videoBitrate { get { return _videoBitrate; } set { _videoBitrate = value; } }
		public double videoFPS { get { return _videoFPS; } set { _videoFPS = value; } }
		public string videoFormat { get { return _videoFormat; } set { _videoFormat = value; } }
		public string videoCodec { get { return _videoCodec; } set { _videoCodec = value; } }
		public bool hasAudioStream { get { return _hasAudioStream; } set { _hasAudioStream = value; } }
		public string audioFormat { get { return _audioFormat; } set { _audioFormat = value; } }
		public string audioCodec { get { return _audioCodec; } set { _audioCodec = value; } }
		public double audioBitrate { get { return _audioBitrate; } set { _audioBitrate = value; } }
		public double audioSamplerate { get { return _audioSamplerate; } set { _audioSamplerate = value; } }
		public uint audioChannels { get { return _audioChannels; } set { _audioChannels = value; } }
		public int nRotate { get { return _nRotate; } set { _nRotate = value; } }
		public bool bFlip { get { return _bFlip; } set { _bFlip = value; } }
		public bool bMirror { get { return _bMirror; } set { _bMirror = value; } }
		public string outputPathName { get { return _outputPathName; } set { _outputPathName = value; } }
		public Dictionary<string, string> infoDict { get { return _infoDict; } }
		public System.Collections.Specialized.StringDictionary dictHTML5VideoInfo {
			get {
				// Created on first read, so callers can add entries without a null check, and the
				// same instance is returned on every later read.
				if (_dictHTML5VideoInfo == null) {
					_dictHTML5VideoInfo = new System.Collections.Specialized.StringDictionary();
				}
				return _dictHTML5VideoInfo;
			}
		}
		public string previewVideoID { get { return _previewVideoID; } set { _previewVideoID = value; } }
		public string outputVideoID { get { return _outputVideoID; } set { _outputVideoID = value; } }
		#endregion

		#region static methods
		/// <summary>
		/// The three tool paths below are all built from this directory, so the executables must
		/// sit in an externalapp subfolder beside the entry assembly.
		/// </summary>
		public static string ExeAppPath()
		{
			return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
		}
		public static string MPlayerAppPath()
		{
			return Path.Combine(ExeAppPath(), "externalapp", "mplayer.exe");
		}
		public static string MEncoderAppPath()
		{
			return Path.Combine(ExeAppPath(), "externalapp", "mencoder.exe");
		}
		public static string FFMpegAppPath()
		{
			return Path.Combine(ExeAppPath(), "externalapp", "ffmpeg.exe");
		}

		public static bool doesNeedForceDemuxerLavf(string mediaFilePath)
		{
			bool bLavf = false;
			// ToLower makes the test case-insensitive, so .MTS and .M2TS also return true; every
			// other extension returns false.
			string ext = Path.GetExtension(mediaFilePath).ToLower();
			if (ext == ".mts" || ext == ".m2ts")
			{
				bLavf = true;
			}
			return bLavf;
		}
		#endregion

		#region constructors
		/// <summary>
		/// Kept private so that every item gets its infoDict and pathName through the public
		/// constructor.
		/// </summary>
		private VideoItem()
		{	// don't call me
		}

		public VideoItem(string fileName)
		{
			_infoDict = new Dictionary<string, string>();
			pathName = fileName;
		}
		#endregion

		public string GetVideoID(bool bPreview)
		{
			// Returns the preview ID when bPreview is true and the output ID otherwise; either may
			// still be null if it was never set.
			if (bPreview)
			{
				return previewVideoID;
			}
			else
			{
				return outputVideoID;
			}
		}

		#region ToString
		public override string ToString()
		{
			// The casts to int drop fractions, so a 90.7 s length shows as 00:01:30. startPosition
			// and selectDuration start at -1 and ConvertTimeHHMMSS throws on negative input, so
			// both must be set to zero or more before this is called.
			return "Name: " + Path.GetFileNameWithoutExtension(this.pathName) + "\n"
				+ "Width: " + this.videoWidth + "  Height:" + this.videoHeight + "\n"
				+ "Length: " + TimeConversion.ConvertTimeHHMMSS((int)this.mediaDuration) + "\n"
				+ "Start: " + TimeConversion.ConvertTimeHHMMSS((int)this.startPosition) + "\n"
				+ "Duration: " + TimeConversion.ConvertTimeHHMMSS((int)this.selectDuration) + "\n"
				+ "Format: " + this.videoFormat;
		}
		#endregion
		#region DrawItem
		/// <summary>
		/// thumbnail must be set before drawing, since its size is read for the source rectangle.
		/// </summary>
		public void DrawItem(Graphics gr, Rectangle bounds, Font font, bool showNameOnly)
		{
			// With a 100 px row, hMargin is 5, so the thumbnail is drawn 90 px high and 90*4/3 =
			// 120 px wide. DrawImage scales the whole thumbnail into that 4:3 box whatever its own
			// aspect.
			int hMargin = (int)(0.05 * bounds.Height);
			int videoHeight = bounds.Height - 2 * hMargin;

			Rectangle rcVideo = new Rectangle(0, 0, thumbnail.Width, thumbnail.Height);
			Rectangle rcDraw = new Rectangle(bounds.Left + hMargin, bounds.Top + hMargin, videoHeight * 4 / 3, videoHeight);
			gr.DrawImage(thumbnail, rcDraw, rcVideo, GraphicsUnit.Pixel);

			int xName = rcDraw.Right + hMargin;
			// The text area spans the full row height and starts one margin right of the
			// thumbnail, and LineAlignment Center centres the text vertically within it.
			Rectangle rcName = new Rectangle(xName, bounds.Top, bounds.Width - xName, bounds.Height);
			using (StringFormat sfName = new StringFormat())
			{
				sfName.LineAlignment = StringAlignment.Center;
				if (showNameOnly)
				{
					gr.DrawString(Path.GetFileNameWithoutExtension(this.pathName), font, Brushes.Black, rcName, sfName);
				}
				else
				{
					gr.DrawString(this.ToString(), font, Brushes.Black, rcName, sfName);
				}

			}
		}
		#endregion
	}
}
