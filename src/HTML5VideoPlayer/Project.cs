//
// Project, launch parameters
//

using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace HTML5VideoPlayer
{
	/// <summary>
	/// Summary description for Project.
	/// </summary>
	public class Project
	{
		/// <summary>
		/// The order of these members matters: MakeFFMpegCommandParam picks its codec strings with
		/// (int)value % 3, so THEORA_OGG, WEBM and MP4 must stay at 0, 1 and 2 to match the
		/// positions in its video and audio arrays.
		/// </summary>
		public enum WebVideoType
		{
              THEORA_OGG,
              WEBM,
              MP4,
		}

		// application information
		public static string CST_PROGRAM_NAME = "HTML5 Video Player";
	    public static string CST_PROGRAM_WEBSITE = "http://www.product-site.example";
	    public static string CST_PUBLISH_NOTES = "http://www.product-site.example/release-notes.html";
	    public static string CST_ORDER_URL = "http://www.product-site.example/order.php";
	    
        // thumbnail folder
        public const string CST_THUMBNAIL_FOLDER_NAME = "thumbnail";
        public const string CST_POSTER_FOLDER_NAME = "poster";
        public const string CST_VIDEOS_FOLDER_NAME = "videos";
        public const string CST_HTML5_VIDEO_INDEX_HTML = "html5video.html";

	      // cache right path
	      public const string CST_CONVERTED_VIDEO_LIB_CACHE_NAME = "CovertedVideosLibraryCache";
        /// <summary>
        /// The XML file with this name sits inside the folder returned by strConvertedVideoLibPath,
        /// which is built from CST_CONVERTED_VIDEO_LIB_CACHE_NAME under the user's Personal folder.
        /// </summary>
        public const string CST_CONVERTED_VIDEO_LIB_INFO_FILENAME = "converted-video-lib-cache.xml";
	      /// <summary>
	      /// A single dictionary shared by the converted-video and the screenshot lookups; it stays
	      /// null until the first get or set call loads it from disk. Its values are paths relative
	      /// to the library folder, and each change is written back to the XML file at once.
	      /// </summary>
	      static SerializableStringDictionary  _gDictConvertedVideoLibrary = null;
             
        // html5 video player flashvars keys
        public const string cstVideoTypeTheora = "ogv";
        /// <summary>
        /// These three strings are the type tags placed in library keys; strVideoFileType maps
        /// .ogv, .webm and .mp4 extensions onto them.
        /// </summary>
        public const string cstVideoTypeWebM = "webm";
        public const string cstVideoTypeMP4 = "mp4";

        /// <summary>
        /// Key names for preview and output paths, one per container and one per JPG kind; nothing
        /// in this class reads them.
        /// </summary>
        public const string cstHTML5_VIDEO_PREVIEW_MP4_KEY    = "html5_video_preview_mp4";
        public const string cstHTML5_VIDEO_PREVIEW_WEBM_KEY   = "html5_video_preview_webm";
        public const string cstHTML5_VIDEO_PREVIEW_THEORA_KEY = "html5_video_preview_theora";
        public const string cstHTML5_VIDEO_OUTPUT_MP4_KEY     = "html5_video_output_mp4";
        public const string cstHTML5_VIDEO_OUTPUT_WEBM_KEY    = "html5_video_output_webm";
        public const string cstHTML5_VIDEO_OUTPUT_THEORA_KEY  = "html5_video_output_theora";

        public const string cstHTML5_THUMBNAIL_PREVIEW_JPG_KEY = "html5_thumbnail_preview_jpg";
        public const string cstHTML5_POSTER_PREVIEW_JPG_KEY    = "html5_poster_preview_jpg";
        public const string cstHTML5_THUMBNAIL_OUTPUT_JPG_KEY  = "html5_thumbnail_output_jpg";
        public const string cstHTML5_POSTER_OUTPUT_JPG_KEY     = "html5_poster_output_jpg";

        // singleton main project
        static Project _gMainProject=null;
		/// <summary>
		/// Created on first access. Every field of Project is static, so this instance holds no
		/// state of its own and only gives instance-style access to the class.
		/// </summary>
		public static Project gMainProject
		{
			get
			{
				if (_gMainProject == null)
				{
					_gMainProject = new Project();
				}
				return _gMainProject;
			}
		}

		/// <summary>
		/// Joins the roaming ApplicationData path and CST_PROGRAM_NAME, adding a backslash only
		/// when the base path lacks one, and creates the folder if needed. A failure in
		/// CreateDirectory is not caught here and reaches the caller.
		/// </summary>
		public static string ProjectAppDataFolder()
		{
			String config = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			String projFolder = "";
			if (config.EndsWith("\\"))
			{
				projFolder = String.Format("{0}{1}", config, CST_PROGRAM_NAME);
			}
			else
			{
				projFolder = String.Format("{0}\\{1}", config, CST_PROGRAM_NAME);
			}

			if (!Directory.Exists(projFolder))
			{
				Directory.CreateDirectory(projFolder);
			}
			return projFolder;
		}

        // remove specialcharacter , blank space, convert to lower case
        public static string FilterFilePathString(string pureFileName)
        {
            // The name is cleaned in two passes: first these punctuation, space and control
            // characters are deleted, then the rest is lower-cased and any character still outside
            // a-z and 0-9 is mapped onto a letter. The result can be used as a folder or file
            // name.
            char[] specialChars = new char[] { 
                '~' ,'`' ,'!' ,'@' ,'#' ,'$' ,'%' ,'^' ,'&' ,'*' ,'(' ,')' ,'-' ,'+' ,'=' ,'{' ,'}' ,'[' ,']' ,'|' ,':',
                ';' ,'\'' ,'<' ,'>' ,',' ,'.' ,'?' ,'/' ,' ' ,'\"' ,'\r' ,'\n' ,'\t'        
             };
			string strpureWebFileName = pureFileName;
			for (int i = 0; i < specialChars.Length; i++)
			{
                strpureWebFileName = strpureWebFileName.Replace(specialChars[i].ToString(), "");
			}
			// Lower-casing happens after the deletions, so "My Clip (2).MP4" becomes "myclip2mp4".
			// The dot is in the list, so a full name loses its extension separator.
			strpureWebFileName = strpureWebFileName.ToLower();
			StringBuilder strBuder = new System.Text.StringBuilder();
            int l = strpureWebFileName.Length;
			for (int i = 0; i < l; i++)
            {
				char c = strpureWebFileName[i];
				// Every remaining character that is not a lowercase ASCII letter or digit is
				// replaced by the letter at its code modulo 26. For example, 'é' (233) gives 233 %
				// 26 = 25, which is 'z'. Different characters can therefore end up as the same
				// letter.
				if ((c < 'a' || c > 'z') && (c < '0' || c > '9'))
                {
                  c = (char)(c % 26 + 'a');
				}
				strBuder.Append(c);
			}
			return strBuder.ToString();
		}

		/// <summary>
		/// Tries the plain name first and then numbered variants until it finds a path that does
		/// not exist. For "clip" and "mp4" it tries folder\clip.mp4, then folder\clip-1.mp4,
		/// folder\clip-2.mp4 and so on. A null or empty extension drops the dot. The file is not
		/// created, so the name is free only at the moment it is checked.
		/// </summary>
		public static string getUniqueFullFilePath(string strFolder, string strFileNameNoExt, string strFileExt)
		{
			string fullPath = null;
            int nDup = 0;
			while (true)
			{
				if (String.IsNullOrEmpty(strFileExt))
				{
					if (nDup == 0)
					{
						fullPath = String.Format("{0}\\{1}", strFolder, strFileNameNoExt);
					}
					else
					{
						fullPath = String.Format("{0}\\{1}-{2}", strFolder, strFileNameNoExt, nDup);
					}
				}
				else
				{
					if (nDup == 0)
					{
						fullPath = String.Format("{0}\\{1}.{2}", strFolder, strFileNameNoExt, strFileExt);
					}
					else
					{
						fullPath = String.Format("{0}\\{1}-{2}.{3}", strFolder, strFileNameNoExt, nDup, strFileExt);
					}
				}

				// Only File.Exists is checked. A directory that already has the candidate's name
				// does not count as taken.
				if (!File.Exists(fullPath))
				{
					break;
				}

				nDup++;
			}

			return fullPath;
		}

		/// <summary>
		/// Finds a base name that is free for every extension at once and returns only the name,
		/// not the full path. If clip.mp4 exists but clip.webm does not, "clip" is rejected and
		/// "clip-1" is tried next.
		/// </summary>
		public static string getUniqueFileNameNoExtInFolder(string strFolder, string strFileNameNoExt, string[] arrFileExt)
		{
			string fullPath = null;
			int nDup = 0;
			string strFileNameProcess = null;
			while (true)
			{
                int nFileExt = 0;

				if (nDup == 0)
				{
					strFileNameProcess = String.Format("{0}", strFileNameNoExt);
				}
				else
				{
					strFileNameProcess = String.Format("{0}-{1}", strFileNameNoExt, nDup);
				}

				// nFileExt counts the extensions checked before the first one found on disk. It
				// reaches arrFileExt.Length only when no candidate file exists. With an empty
				// array the first name is accepted immediately.
				for (int i = 0; i < arrFileExt.Length; i++)
				{
					string strFileExt = arrFileExt[i];

					// A null or empty entry in the array tests the bare name without any
					// extension.
					if (!String.IsNullOrEmpty(strFileExt))
					{
						fullPath = String.Format("{0}\\{1}.{2}", strFolder, strFileNameProcess, strFileExt);
					}
					else
					{
						fullPath = String.Format("{0}\\{1}", strFolder, strFileNameProcess);
					}


					if (File.Exists(fullPath))
					{
						break;
					}

                     nFileExt++;
				}

				if (nFileExt == arrFileExt.Length)
				{
					break;
				}

				nDup++;
			}

			return strFileNameProcess;
		}


		// feature mode
		static bool _isPreviewMode;
		/// <summary>
		/// When set, outputFolder returns the shared preview cache, and the library key and ffmpeg
		/// duration logic switch to their preview variants.
		/// </summary>
		public static bool isPreviewMode
		{
			get
			{
				return _isPreviewMode;
			}
			set
			{
				_isPreviewMode = value;
			}
		}

		// project
		static bool _projectDirty = false;
		public static bool projectDirty
		{
			get
			{
				return _projectDirty;
			}
			set
			{
				_projectDirty = value;

			}
		}

		// UI
		static Form1 _mainForm=null;
		public static Form1 mainForm
		{
			get
			{
				return _mainForm;
			}
			set
			{
				_mainForm = value;
			}
		}

		// project properties
		static long _projectID = 0;
		/// <summary>
		/// The ID is created lazily from DateTime.Now.Ticks on first read. RefreshProjectID gives
		/// the project a new ID, and with it a new output folder name.
		/// </summary>
		public static long projectID {
			get {
				if (_projectID == 0)
				{
					RefreshProjectID();
				}
				return _projectID;
			}
		}
		public static void RefreshProjectID()
		{
			_projectID = DateTime.Now.Ticks;
		}

		private static string _projectTitle = "New Project";
		public static string projectTitle
		{
			get
			{
				return _projectTitle;
			}
			set
			{
				// Assigning an empty string puts back the "New Project" default instead of storing
				// an empty title.
				if (value != "")
				{
					_projectTitle = value;
				}
				else
				{
					_projectTitle = "New Project";
				}

			}
		}

		private static string _projectFileFullPath = null;
		public static string projectFileFullPath
		{
			get
			{
				return _projectFileFullPath;
			}
			set
			{
				_projectFileFullPath = value;
			}
		}

        
		public static string projectFolderName
		{
			get
			{
				// Recomputed on every read from the current title and ID, so renaming the project
				// changes the output folder. For example, the title "My Clip!" gives "...-myclip-"
				// followed by the tick count. Tick values are much longer than nine digits, so D9
				// never pads them.
				string folder = "socuhvpayer-" + FilterFilePathString(projectTitle)+ "-" + String.Format("{0:D9}", projectID);
				return folder;
			}
		}
              
        // html5 player parameters
        public static int videoPlayerWidth
        {
            get
            {
                // These settings properties read and write Properties.Settings.Default directly.
                // The values are shared by all callers, and a setter's change is seen by the very
                // next read.
                return HTML5VideoPlayer.Properties.Settings.Default.VideoPlayerWidth;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoPlayerWidth = value;
            }
        }

        public static int videoPlayerHeight
        {
            get
            {
                  return HTML5VideoPlayer.Properties.Settings.Default.VideoPlayerHeight;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoPlayerHeight = value;
            }
        }

        // video size
        public static int videoSizeWidth
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoSizeWidth;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoSizeWidth = value;
            }
        }

        public static int videoSizeHeight
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoSizeHeight;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoSizeHeight = value;
            }
        }

        // compression
        public static double videoBitrate
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoBitrate;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoBitrate = value;
            }
        }

        public static double videoFramerate
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoFramerate;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoFramerate = value;
            }
        }

        // Thumbnail
        public static int thumbnailWidth
        {
            // Thumbnail size can only be read here; it can be changed only through the application
            // settings.
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.thumbWidth;
            }
        }

        public static int thumbnailHeight
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.thumbHeight;
            }
        }

        // Poster
        public static int posterWidth
        {
            // Posters use the conversion target size, so any change to videoSizeWidth or
            // videoSizeHeight also changes the poster size.
            get
            {
                return videoSizeWidth;
            }
        }

        public static int posterHeight
        {
            get
            {
                return videoSizeHeight;
            }
        }

        // server port
        public static int httpServerPort
        {
            get
            {
                // The HTTP port is read from settings each time. This class gives no way to change
                // it.
                return HTML5VideoPlayer.Properties.Settings.Default.HttpServerPort;
            }
        }

        // loop
        public static bool bVideoLoop
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoLoop;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoLoop = value;
            }
        }

        // autoplay
        public static bool bVideoAutoPlay
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.VideoAutoPlay;
            }
            set
            {
                HTML5VideoPlayer.Properties.Settings.Default.VideoAutoPlay = value;
            }
        }

        // skin
        public static int nPlayerSkinIndex
        {
            get
            {
                return HTML5VideoPlayer.Properties.Settings.Default.playerSkinIndex;
            }
            set
            {
                 //modulus the size
                String[] playerSkins = {"Default", "TED", "WMP"};
                int ni = value % playerSkins.Length;
                HTML5VideoPlayer.Properties.Settings.Default.playerSkinIndex = ni;
            }
        }

        public static string strPlayerSkin
        {
            get
            {
                int nSkinIndex = 0;
                String[] playerSkins = { "Default", "TED", "WMP" };
                // The modulo is applied again on read, so a stored index that is out of range
                // still maps to a valid name.
                nSkinIndex = HTML5VideoPlayer.Properties.Settings.Default.playerSkinIndex % playerSkins.Length;
                return playerSkins[nSkinIndex];
            }
        }

        // output folder
		public static string outputFolder
		{
			get
			{
				// Preview mode skips the per-project folder, so every preview writes into the same
				// shared cache folder.
				if (Project.isPreviewMode)
				{
					return previewFolder;
				}

				// setup normal output folder
				string strOutputFolder = HTML5VideoPlayer.Properties.Settings.Default.OutputFolder + "\\" + projectFolderName;
				// A failure to create the folder is only written to debug output, and the path is
				// returned anyway. Callers may therefore get a folder that does not exist.
				try
				{
					if(!Directory.Exists(strOutputFolder))
						Directory.CreateDirectory(strOutputFolder);
				}
				catch(Exception e)
				{
					System.Diagnostics.Debug.WriteLine(e.Message);
				}

				return strOutputFolder;
			}
		}

		public static string previewFolder
		{
			get
			{
				// preview folder
				string strPreviewFolder = HTML5VideoPlayer.Properties.Settings.Default.OutputFolder + "\\socuhtpreview-cache";
				try 
				{
					if (!Directory.Exists(strPreviewFolder)) 
						Directory.CreateDirectory(strPreviewFolder);
				} 
				catch (Exception e) 
				{
					System.Diagnostics.Debug.WriteLine(e.Message);
				}
				return strPreviewFolder;
			}
		}

        public static string strPureThumbnailFolderName
        {
            get
            {
                return CST_THUMBNAIL_FOLDER_NAME;
            }
        }

        public static string strPurePosterFolderName
        {
            get
            {
                return CST_POSTER_FOLDER_NAME;
            }
        }

        public static string strPureVideosFolderName
        {
            get
            {
                return CST_VIDEOS_FOLDER_NAME;
            }
        }


        ////////
        // built in default video sizes
        public static Size[] defaultVideoSizeArray
        {
            get
            {
                // A new array is built on each read, so a caller that changes an element does not
                // affect later reads.
                Size[] arraySize = new Size[]
				  {
                     new Size( 240, 160),
                     new Size( 640, 360),
                     new Size( 854, 480),
                     new Size(1280, 720),
                     new Size(1920, 1080),
				  };
                return arraySize;
            }
        }

		/////////////////////////////
		// converted video library cache
		// Documents and Settings/<user>/My Documents/<CST_PROGRAM_NAME>/CovertedVideosLibraryCache/
		/////////////////////////////
		public static string strConvertedVideoLibPath()
		{
			// The library lives under the Personal (Documents) folder, not under
			// ProjectAppDataFolder. If creation fails, the path is still returned after logging
			// the error.
			string personalFolder = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			string strConvertedVideoLibFolder = personalFolder + "\\" + CST_PROGRAM_NAME + "\\" + CST_CONVERTED_VIDEO_LIB_CACHE_NAME;
			try
			{
				if(!Directory.Exists(strConvertedVideoLibFolder))
				{
					Directory.CreateDirectory(strConvertedVideoLibFolder);
				}
			}
			catch(Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}

			return strConvertedVideoLibFolder;

		}


		//////////
		// mainly for video player
		public static string strConvertedVideoLibKey(VideoItem viInfo, string vtType)      
		{
			string strKey = null;
			// A null item gives a null key, and both the getter and the setter treat a null key as
			// "nothing to do".
			if ( (viInfo!= null) )
			{
				// da key
				// webPath, vtType, bPreview, videoSizeWidth, videoSizeHeight, startPosition, lastPosition, fRotate, bFlip, bMirror, videoBitrate, videoFramerate
				
              if (CallKeyCodeDLL.gIsRegisterCache || isPreviewMode)
              {
				     strKey = String.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}{8}{9}-{10}-{11}", 
							viInfo.pathName, vtType, isPreviewMode?1:0, videoSizeWidth, videoSizeHeight, viInfo.startPosition, viInfo.selectDuration, 
                            viInfo.nRotate, viInfo.bFlip?1:0, viInfo.bMirror?1:0, videoBitrate, videoFramerate);
              }
              else
              {
                  // When the registration flag is false and preview mode is off, selectDuration is
                  // replaced by startPosition + 120. A start of 10.5 therefore puts 130.5 in the
                  // key, whatever duration was selected. This matches the 120-second limit
                  // MakeFFMpegCommandParam uses in that same case.
                  strKey = String.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}-{7}{8}{9}-{10}-{11}",
                          viInfo.pathName, vtType, isPreviewMode ? 1 : 0, videoSizeWidth, videoSizeHeight, viInfo.startPosition, viInfo.startPosition+120.0,
                          viInfo.nRotate, viInfo.bFlip ? 1 : 0, viInfo.bMirror ? 1 : 0, videoBitrate, videoFramerate);
              }
			}

			return strKey;
		}
              
       // load converted video cache info from library
        private static bool loadConvertedVideoLibInfo()
        {
			bool ret = false;

			// The XML file sits directly inside the library folder, next to the per-video
			// subfolders.
			string strCacheInfoFilePath = strConvertedVideoLibPath() + "\\" + CST_CONVERTED_VIDEO_LIB_INFO_FILENAME;
              try
              {
                 if (File.Exists(strCacheInfoFilePath))
	                {
	                     using (FileStream fs = new FileStream(strCacheInfoFilePath, FileMode.Open))
	                     {
                              XmlSerializer xml = new XmlSerializer(typeof(SerializableStringDictionary));
                              XmlReaderSettings readerSettings = new XmlReaderSettings();
                              // DTD processing is prohibited and no resolver is set, so the reader
                              // refuses DTDs and does not fetch external resources while the
                              // library file is parsed.
                              readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                              readerSettings.XmlResolver = null;
                              using (XmlReader xr = XmlReader.Create(fs, readerSettings))
                              {
                                  _gDictConvertedVideoLibrary = (SerializableStringDictionary)xml.Deserialize(xr);
                              }
                              // Returns true only when the file existed and was deserialized. A
                              // missing file or a parse error returns false.
                              ret = true;
	                     }

	                }
              }
              catch(Exception  e)
              {
                  System.Diagnostics.Debug.WriteLine(e.Message);
              }
              finally
              {
                 // new object
                  if (_gDictConvertedVideoLibrary == null)
                  {
                    _gDictConvertedVideoLibrary = new SerializableStringDictionary();
                  }
              }

              return ret;
        }
        
        
       // save converted video cache info from library
        private static bool saveConvertedVideoLibInfo()
        {
             // The write does nothing while the dictionary has never been loaded.
             if (_gDictConvertedVideoLibrary != null)
             {
				string strCacheInfoFilePath = strConvertedVideoLibPath() +"\\"+ CST_CONVERTED_VIDEO_LIB_INFO_FILENAME;
                  // FileMode.Create truncates any existing file before writing. Exceptions from
                  // the file or the serializer are not caught here and reach the set methods that
                  // call this.
                  using (FileStream fs = new FileStream(strCacheInfoFilePath, FileMode.Create))
                  {
                      XmlSerializer xml = new XmlSerializer(typeof(SerializableStringDictionary));
                      XmlWriterSettings settings = new XmlWriterSettings();
                      settings.Encoding = System.Text.Encoding.UTF8;
                      settings.Indent = true;
                      settings.IndentChars = "\t";
                      settings.NewLineChars = Environment.NewLine;
                      settings.ConformanceLevel = ConformanceLevel.Document;

                      using (XmlWriter xw = XmlWriter.Create(fs, settings))
                      {
                          xml.Serialize(xw, _gDictConvertedVideoLibrary);
                      }
                  }
             }

             // The result is always true. Failure shows up only as an exception.
             return true;
        }
        
        
              
       // access converted video cache info from library
        public static string strConvertedVideoLibValue(VideoItem viInfo, string vtType) 
        {
              string ret = null;

              // load info at first
              if (_gDictConvertedVideoLibrary == null)
              {
                  loadConvertedVideoLibInfo();
              }
              
              try
              {
                  string key = strConvertedVideoLibKey(viInfo, vtType);
                  if (!String.IsNullOrEmpty(key))
                  {
                      // Stored values are relative to the library folder. They are turned back
                      // into full paths by adding strConvertedVideoLibPath in front, for example
                      // "clip\001234567.webm" becomes "<library>\clip\001234567.webm".
                      ret = _gDictConvertedVideoLibrary[key];
                      if (!String.IsNullOrEmpty(ret))
                      {
						  ret = String.Format("{0}\\{1}", strConvertedVideoLibPath(), ret);
                      }
                  }
              }
              catch(Exception e)
              {
                  // Any exception while building the key or looking it up is only logged, and the
                  // method returns whatever ret held at that point.
                  System.Diagnostics.Debug.WriteLine(e.Message);
              }
                      
              return ret;
        }

        public static void setStrConvertedVideoLibValue(VideoItem vInfoParam, string strValue)
        {
            // load info at first
            if (_gDictConvertedVideoLibrary == null)
            {
                loadConvertedVideoLibInfo();
            }

            bool bChange = false;

            string key = null;
            // A null, empty or missing file path is treated as a removal. The entries for all
            // three container types for this item under the current settings are dropped, because
            // the type cannot be taken from an empty path.
            if (String.IsNullOrEmpty(strValue) || !File.Exists(strValue))
            {
                 key = strConvertedVideoLibKey( vInfoParam, cstVideoTypeTheora);
                if (!String.IsNullOrEmpty(key))
                {
                     _gDictConvertedVideoLibrary.Remove(key);
                     // bChange is set whenever a key could be built, whether or not an entry was
                     // actually removed, so the file is rewritten on every removal call.
                     bChange = true;
                }

                 key = strConvertedVideoLibKey( vInfoParam, cstVideoTypeWebM);
                if (!String.IsNullOrEmpty(key))
                {
                     _gDictConvertedVideoLibrary.Remove(key);
                     bChange = true;
                }
              
                 key = strConvertedVideoLibKey( vInfoParam, cstVideoTypeMP4);
                if (!String.IsNullOrEmpty(key))
                {
                     _gDictConvertedVideoLibrary.Remove(key);
                     bChange = true;
                }
            }
            else
            {
				string strLibFolder = strConvertedVideoLibPath() + "\\";
				// The path is stored relative to the library by removing the library folder
				// prefix. A path outside the library keeps its full text, which
				// strConvertedVideoLibValue would later prefix with the library folder a second
				// time.
				string strLibPath = strValue.Replace(strLibFolder, "");

                String fileExt = Path.GetExtension(strLibPath);
                
                   
                // The extension picks the type tag used in the key. Any extension other than .ogv,
                // .webm or .mp4 gives null, and nothing is stored.
                string vtType = strVideoFileType(fileExt);

                if (!String.IsNullOrEmpty(vtType))
                {
                    key = strConvertedVideoLibKey(vInfoParam, vtType);
                    if (!String.IsNullOrEmpty(key))
                    {
                        _gDictConvertedVideoLibrary[key] = strLibPath;
                        bChange = true;
                    }
                }
            }

            if (bChange)
            {
                // Saving happens immediately after each change. There is no batching, so every set
                // call rewrites the whole XML file.
                saveConvertedVideoLibInfo();
            }
               
        }

        public static string strConvertedFileFullPathNoExtForVideoCache(VideoItem vInfoParam)
        {
              // Output goes into a subfolder named after the cleaned source file name. For
              // example, "C:\in\My Clip.mts" uses the subfolder "myclipmts"? No:
              // GetFileNameWithoutExtension strips ".mts" first, so the subfolder is "myclip".
              string strPureFileName = Path.GetFileNameWithoutExtension(vInfoParam.pathName);
              strPureFileName = FilterFilePathString(strPureFileName);
              string strFolderPath = String.Format("{0}\\{1}", strConvertedVideoLibPath(), strPureFileName);
              try
              {
                   if(!Directory.Exists(strFolderPath))
					          Directory.CreateDirectory(strFolderPath);
              }
              catch(Exception e)
              {
                  System.Diagnostics.Debug.WriteLine(e.Message);
              }
              DateTime dt = DateTime.Now;
              // The file name is the current tick count modulo one billion, padded to nine digits.
              // For example, ticks ending in ...001234567 give "001234567". The caller adds the
              // extension.
              long ticks = dt.Ticks % 1000000000;
              strPureFileName = String.Format("{0}\\{1:D9}", strFolderPath, ticks);

			return strPureFileName;
        }
        
        //////////
        // mainly for thumbnail & poster
        public static string strVideoScreenshotKey(VideoItem vInfoParam)
        {
            string strKey = null;
            // Screenshot keys use the item's own videoWidth and videoHeight rather than the
            // project conversion size, and have no type field. This keeps them separate from
            // converted-video keys in the shared dictionary.
            if ( (vInfoParam != null) )
            {
                // keys
                // webPath, videoSizeWidth, videoSizeHeight, startPosition, maxDuration, fRotate, bFlip, bMirror
                strKey = String.Format("{0}-{1}-{2}-{3}-{4}-{5}{6}{7}",
                          vInfoParam.pathName, vInfoParam.videoWidth, vInfoParam.videoHeight, vInfoParam.startPosition, vInfoParam.selectDuration,
                          vInfoParam.nRotate, vInfoParam.bFlip ? 1 : 0, vInfoParam.bMirror ? 1 : 0);
            }

            return strKey;
        }

        public static string strVideoScreenshotValue(VideoItem vInfoParam)
        {
            // load info at first
            if (_gDictConvertedVideoLibrary == null)
            {
                loadConvertedVideoLibInfo();
            }

            string ret = null;
            if (vInfoParam != null)
            {
                string key = strVideoScreenshotKey(vInfoParam);
                if (!String.IsNullOrEmpty(key))
                {
                     // The key is looked up directly, with no try block here, so any exception
                     // from the dictionary lookup reaches the caller.
                     ret = _gDictConvertedVideoLibrary[key];
                }
            }

            if (!String.IsNullOrEmpty(ret))
            {
                ret = String.Format("{0}\\{1}", strConvertedVideoLibPath(), ret);
            }
            
            return ret;
        }

        public static void setStrVideoScreenshotValue(VideoItem vInfoParam, string strValue)
        {
            // load info at first
            if (_gDictConvertedVideoLibrary == null)
            {
                loadConvertedVideoLibInfo();
            }

            string key = null;
            bool bChange = false;

            key = strVideoScreenshotKey(vInfoParam);
            if (!String.IsNullOrEmpty(key))
            {
                // An empty or missing file path removes the screenshot entry. Otherwise the path
                // is stored relative to the library folder, in the same way as converted videos.
                if (String.IsNullOrEmpty(strValue) || !File.Exists(strValue))
                {
				     try 
				           {
                          _gDictConvertedVideoLibrary.Remove(key);
                         bChange = true;
                     } 
					 catch (Exception e)
					   {
					       System.Diagnostics.Debug.WriteLine(e.Message);
					   }
                }
                else
                {
					string strLibFolder = strConvertedVideoLibPath() + "\\";
					string strLibPath = strValue.Replace(strLibFolder, "");
					try 
					{
                         _gDictConvertedVideoLibrary[key] = strLibPath;
                         bChange = true;
					} 
					catch (Exception e)
					{
					   System.Diagnostics.Debug.WriteLine(e.Message);
					}
                }
            }

            // As with converted videos, each change rewrites the whole library file right away.
            if (bChange)
            {
                saveConvertedVideoLibInfo();
            }
        }

        public static string strScreenshotFullPathNoExtForVideoCache(VideoItem vInfoParam)
        {
            // Unlike strConvertedFileFullPathNoExtForVideoCache, the name is built only from the
            // item's parameters, with no timestamp. The same source and settings always give the
            // same path, and a new screenshot overwrites the old one.
            string strPureFileName = Path.GetFileNameWithoutExtension(vInfoParam.pathName);
            strPureFileName = FilterFilePathString(strPureFileName);
            string strFolderPath = String.Format("{0}\\{1}", strConvertedVideoLibPath(), strPureFileName);
            try
            {
                if (!Directory.Exists(strFolderPath))
				   Directory.CreateDirectory(strFolderPath);
            }
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.Message);
			}
            // For example, source "clip", 640x360, start 5, duration 10, rotate 0 and no flip or
            // mirror give "<library>\clip\clip-640-360-5-10-000".
            strPureFileName = String.Format("{0}\\{1}-{2}-{3}-{4}-{5}-{6}{7}{8}", 
                strFolderPath,
                strPureFileName, vInfoParam.videoWidth, vInfoParam.videoHeight, 
                vInfoParam.startPosition, vInfoParam.selectDuration, vInfoParam.nRotate,
                vInfoParam.bFlip ? 1 : 0, vInfoParam.bMirror ? 1 : 0
                );

            return strPureFileName;
        }

        public static string strVideoFileType(string strFileExt)
        {
            string strType = null;
            // The comparison ignores case and expects the leading dot that Path.GetExtension
            // returns: ".MP4" matches, "mp4" does not. Any other input returns null.
            if (String.Compare(strFileExt, ".ogv", true) == 0)
            {
                strType = cstVideoTypeTheora;
            }
            else if (String.Compare(strFileExt, ".webm", true) == 0)
            {
                strType = cstVideoTypeWebM;
            }
            else if (String.Compare(strFileExt, ".mp4", true) == 0)
            {
                strType = cstVideoTypeMP4;
            }
            return strType;
        }

		////////////////////////////////////////////////////////////////////////////////
		// for web video convert
        public static string MakeFFMpegCommandParam(
          string strOutputFileFullPath,
          VideoItem viItem,
          Project.WebVideoType wvt,
          bool bPreview)
        {
            // The video and audio arrays are parallel and indexed by WebVideoType: Theora/Vorbis,
            // VP8/Vorbis, then H.264/AAC.
            string[] strVideoFormatArray = new string[] {
	              "-vcodec libtheora",
	              "-vcodec libvpx",
	              "-vcodec libx264" 
	      };

            string[] strAudioFormatArray = new string[] {
              "-acodec libvorbis",
              "-acodec libvorbis",
              "-acodec libfaac"
      };

            // ffmpeg -y (-pass 1) -startpos(-s) xxx -endpos(-t) xxx -i c:\transcode\test.mts  -sameq -pix_fmt tv -s 720x480 -ac 2 -ab 128k c:\transcode\out.ogg
            StringBuilder param = new StringBuilder();
            // -y (-pass 1) -startpos xxx -endpos xxx -s 720x480 -i c:\transcode\test.mts  -sameq -pix_fmt tv -ac 2 -ab 128k c:\transcode\out.ogg
            param.Append("-y");
            param.Append(" ");

            //-i c:\transcode\test.mts
            param.AppendFormat("-i \"{0}\"", viItem.pathName);
            param.Append(" ");

            //  -vcodec libtheora -acodec libvorbis
            int format = (int)wvt % 3;
            param.Append(strVideoFormatArray[format]);
            param.Append(" ");
            param.Append(strAudioFormatArray[format]);
            param.Append(" ");

            // -s 720x480
             if (  (Project.videoSizeWidth != 0) || (Project.videoSizeHeight != 0 ) )
             {
                 // no upscale
                 if (  (Project.videoSizeWidth < viItem.videoWidth)  ||(Project.videoSizeHeight < viItem.videoHeight) )
                 {
                     param.AppendFormat("-s {0}x{1}", Project.videoSizeWidth, Project.videoSizeHeight);
                     param.Append(" ");
                 }
             }

            // -bt 4000k -bufsize 4000k -maxrate 4000  (bitrate dependent parameter for mp4)
             string strBufSize = "2000k";  
             // An explicit bitrate is written with invariant culture, so 1500.5 becomes "1500.5k"
             // even on locales that use a comma. strBufSize keeps the same text for the MP4
             // rate-control options further down.
             if (Project.videoBitrate > 0)  
             {
		              strBufSize = String.Format(CultureInfo.InvariantCulture, "{0}k", Project.videoBitrate);
		              param.Append(String.Format("-b:v {0}",strBufSize));
                  param.Append(" ");
             }
             else  // default
             {
                  // With no bitrate set, the rate is picked by target pixel area. 640x360 (230400)
                  // gives 2000k. 854x480 (409920) is just above 408000 and gives 3500k. 1280x720
                  // (921600) also gives 3500k, and 1920x1080 gives 4500k. Anything larger adds no
                  // -b:v, and strBufSize stays at 2000k.
                  if ( (videoSizeWidth * videoSizeHeight)<= (320 * 720) )  //230400=320x720
                  {
                      strBufSize = "2000k";
				              param.Append("-b:v 2000k");
                          param.Append(" ");
                  }
                  else if ( (videoSizeWidth * videoSizeHeight)<= 408000 ) //408000=480x850
                  {
                      strBufSize = "2500k";
				              param.Append("-b:v 2500k");
                          param.Append(" ");
                  }
                  else if ( (videoSizeWidth * videoSizeHeight)<= 921600 ) //921600=1280x720
                  {
                      strBufSize = "3500k";
				              param.Append("-b:v 3500k");
                          param.Append(" ");
                  }
                  else if ( (videoSizeWidth * videoSizeHeight)<= (1920 * 1080) ) // 1920x1080
                  {
                      strBufSize = "4500k";
				              param.Append("-b:v 4500k");
                          param.Append(" ");
                  }
             }
             
             
             // -r 
             if (Project.videoFramerate > 0)
             {
		                // The framerate is formatted with invariant culture, so 29.97 stays
		                // "29.97". Zero or a negative value leaves the source rate unchanged.
		                param.Append(String.Format(CultureInfo.InvariantCulture, "-r {0}", Project.videoFramerate));
                    param.Append(" ");
             }

             // default audio
             param.AppendFormat("-ac 2 -ar 44100 -b:a 128k");
             param.Append(" ");

            // -ss 100.0 -t 100.0
            param.AppendFormat(CultureInfo.InvariantCulture, "-ss {0}", viItem.startPosition);
            param.Append(" ");

            // The clip length is chosen in this order: 6 seconds for a preview, otherwise 120
            // seconds when the registration flag is false, otherwise the selected duration. It is
            // then capped at the time left in the media. For example, mediaDuration 100, start 90
            // and selectDuration 30 give -t 10.
            double  setLeng = viItem.mediaDuration - viItem.startPosition;
            double  duration;
            if (bPreview)
            {
                duration = 6.0;  // six seconds for preview 
            }
            else if (!CallKeyCodeDLL.gIsRegisterCache)
            {
                duration = 120.0;
            }
            else
            {
                duration = viItem.selectDuration;
            }
            if (duration > setLeng)
            {
                duration = setLeng;
            }

            param.AppendFormat(CultureInfo.InvariantCulture, "-t {0}", duration);
            param.Append(" ");
            
            // rotation
            param.Append("-vf yadif=1:-1:1");

            // Deinterlacing is always applied. After it, at most one geometry filter is added:
            // rotation takes precedence over flip, and flip over mirror. nRotate is passed
            // straight through as ffmpeg's transpose value.
            if (viItem.nRotate != 0)
            {
                param.AppendFormat(",transpose={0}", viItem.nRotate);
            }
            else if (viItem.bFlip)
            {
                param.Append(",vflip");
            }
            else if (viItem.bMirror)
            {
                param.Append(",hflip");
            }
            param.Append(" ");
        
            // Only MP4 gets these extra x264 tuning options, plus -bt, -maxrate and -bufsize, all
            // set to the same rate chosen above.
            if (wvt == WebVideoType.MP4)
            {
                // -flags +loop+mv4 -cmp 256 -partitions +parti4x4+partp8x8+partb8x8 -subq 7 -trellis 1 -refs 5 -coder 0 -me_range 16 -keyint_min 25 -sc_threshold 40 -i_qfactor 0.71 -rc_eq 'blurCplx^(1-qComp)' -qcomp 0.6 -qmin 10 -qmax 51 -qdiff 4 -level 30 -g 90 -async 2 
                  param.Append("-flags +loop+mv4 -cmp 256 -partitions +parti4x4+partp8x8+partb8x8 -subq 7 -trellis 1 -refs 5 -coder 0 -me_range 16 -keyint_min 25 -sc_threshold 40 -i_qfactor 0.71 -rc_eq 'blurCplx^(1-qComp)' -qcomp 0.6 -qmin 10 -qmax 51 -qdiff 4 -level 30 -g 90 -async 2 ");

                 // -bt 4000k -bufsize 4000k -maxrate 4000
                param.AppendFormat(" -bt {0}", strBufSize);
                param.AppendFormat(" -maxrate {0}", strBufSize);
                param.AppendFormat(" -bufsize {0}", strBufSize);
                param.Append(" ");
            }

            // The quoted output path must come last, because ffmpeg treats the final non-option
            // argument as the output file. -y lets it overwrite an existing file without asking.
            param.AppendFormat("\"{0}\"", strOutputFileFullPath);

             return param.ToString();
        }
	}
}
