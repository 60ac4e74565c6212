using System;

namespace LibMPlayerCommon
{
    /// <summary>
    /// Event data of MPlayer and FFMpeg: a message and a value, such as a position or a percentage.
    /// </summary>
    public class MplayerEvent : EventArgs
    {
        public string Message { get; private set; }
        public int Value { get; private set; }

        public MplayerEvent(string message) : this(message, 0)
        {
        }

        public MplayerEvent(string message, int value)
        {
            Message = message;
            Value = value;
        }
    }
}
