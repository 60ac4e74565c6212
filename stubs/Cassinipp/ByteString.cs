// Part of a small working replacement for the missing classes of the Cassini++ web server
// library, which no package registry serves: only what src/Cassinipp and its example use.
using System.Text;

namespace Cassinipp.WebServer
{
    /// <summary>
    /// A range of bytes inside a larger buffer.
    /// </summary>
    public class ByteString
    {
        private readonly byte[] _bytes;
        private readonly int _offset;
        private readonly int _length;

        public ByteString(byte[] bytes, int offset, int length)
        {
            _bytes = bytes;
            _offset = offset;
            _length = length;
        }

        public int Length
        {
            get { return _length; }
        }

        public string GetString()
        {
            return Encoding.UTF8.GetString(_bytes, _offset, _length);
        }
    }
}
