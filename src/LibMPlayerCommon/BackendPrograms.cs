/*
 * Holds the mplayer, mencoder and ffmpeg paths that the wrappers start; all three are set once by
 * a constructor and cannot change afterwards.
 */
namespace LibMPlayerCommon
{
    /// <summary>
    /// Paths of the external programs that the wrappers start.
    /// </summary>
    public class BackendPrograms
    {
        public string MPlayer { get; private set; }
        public string MEncoder { get; private set; }
        public string FFMpeg { get; private set; }

        /// <summary>
        /// The two-path form leaves FFMpeg as an empty string; MPlayer also passes an empty
        /// mencoder path here.
        /// </summary>
        public BackendPrograms(string mplayerPath, string mencoderPath) :
            this(mplayerPath, mencoderPath, "")
        {
        }

        public BackendPrograms(string mplayerPath, string mencoderPath, string ffmpegPath)
        {
            MPlayer = mplayerPath;
            MEncoder = mencoderPath;
            FFMpeg = ffmpegPath;
        }
    }
}
