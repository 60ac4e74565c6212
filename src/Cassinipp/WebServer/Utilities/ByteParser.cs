/*
 * Splits a byte array into lines, handing each back as a ByteString built from the array, an
 * offset and a length, and moving a read position past it.
 */
namespace Cassinipp.WebServer.Utilities
{
	public class ByteParser
	{
		byte[] _bytes;
		int _pos;
		
		public ByteParser(byte[] bytes)
		{
			_bytes = bytes;
			_pos = 0;
		}
		
		public int CurrentOffset
		{
			get { return _pos; }
		}
		
		/// <summary>
		/// A '\n' ends a line and a '\r' just before it is dropped; text after the last '\n' comes
		/// back as a final line, then null. Example: "a\r\nb" gives "a", then "b", then null.
		/// </summary>
		public ByteString ReadLine()
		{
			ByteString ret = null;
			for (int i = _pos; i < _bytes.Length; i++)
			{
				if (_bytes[i] == '\n') 
				{
					int count = i-_pos;
					if (count>0 && _bytes[i-1]=='\r')
					{
						count--;
					}
					ret = new ByteString(_bytes, _pos, count);
					_pos = i + 1;
					return ret;
				}
			}
			//Return the last part of the string if no end was found
			if (_pos < _bytes.Length) 
			{
				ret = new ByteString(_bytes, _pos, _bytes.Length-_pos);
			}
			_pos = _bytes.Length;
			return ret;
		}
	}
}
