using HTML5VideoPlayer;

namespace LibMPlayerCommon
{
    /// <summary>
    /// Basic delegate used to handle Mplayer events
    /// </summary>
    public delegate void MplayerEventHandler(object sender, MplayerEvent e);

    #region Enumerations
    /// <summary>
    /// Enumeration of states the Mplayer object can be in
    /// </summary>
    public enum MediaStatus
    {
        /// <summary>
        /// Members take implicit values 0, 1 and 2 in this order. Reordering them changes any value
        /// stored or compared as a number.
        /// </summary>
        Paused,
        Playing,
        Stopped
    }

    /// <summary>
    /// Enumeration of MPlayer supported backends
    /// </summary>
    public enum MplayerBackends
    {
        /// <summary>
        /// Implicit values start at 0 with OpenGL, so new members belong at the end if these
        /// numbers are stored.
        /// </summary>
        OpenGL,
        GL,
        GL2,
        Direct3D,
        DirectX,
        X11,
        VESA,
        Quartz,
        CoreVideo,
        SDL,
        Vdpau,
        ASCII,
        ColorASCII,
        Directfb,
        Wii,
        V4l2
    }

    /// <summary>
    /// Enumeration of different ways the seek command can operate
    /// </summary>
    public enum Seek
    {
        Relative,       //Seek relative to the current position
        Percentage,     //Seek relative to the beginning of the file (0-100%)
        Absolute     //Seek to the absolution position. Either postive or negative
    }
    #endregion
}
