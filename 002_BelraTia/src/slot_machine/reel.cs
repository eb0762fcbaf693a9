using System.Collections.Generic;
using slot_machine.machine;

namespace slot_machine
{
	/// <summary>
	/// One reel set: a strip per column, tagged with its reel type and strength. A spin draws a
	/// stop per column and shows rows stop, stop+1, ... (wrapping) top to bottom.
	/// </summary>
	public class reel<T> where T : symbol
	{
		public class strip
		{
			readonly List<T> _list;

			public strip( List<T> list_ ) { _list = list_; }

			public List<T> GetStripList { get { return _list; } }
		}

		readonly e_reel_type _type;
		readonly e_reel_strength _strength;
		readonly strip[] _strip_arr;
		readonly byte _row_size;

		public reel( e_reel_type type_, e_reel_strength strength_, strip[] strip_arr_, byte row_size_ )
		{
			_type = type_;
			_strength = strength_;
			_strip_arr = strip_arr_;
			_row_size = row_size_;
		}

		public strip[] GetStrip { get { return _strip_arr; } }
		public e_reel_type get_reel_type() { return _type; }
		public e_reel_strength get_strength() { return _strength; }

		/// <summary>
		/// Fills board_[row * columns + column] and pos_[column]. False when the board or the stop
		/// array does not fit, or a strip is empty or longer than a byte stop can address.
		/// </summary>
		public bool spin( mersenne_twister gen_, ref T[] board_, ref byte[] pos_ )
		{
			int cols = _strip_arr.Length;
			if( null == board_ || null == pos_ || board_.Length != cols * _row_size || pos_.Length != cols )
			{
				return false;
			}

			for( int c = 0 ; c < cols ; c ++ )
			{
				List<T> l = _strip_arr[c].GetStripList;
				if( 0 == l.Count || 256 < l.Count )
				{
					return false;
				}

				pos_[c] = (byte)gen_.rand( (ulong)( l.Count - 1 ) );
				for( int r = 0 ; r < _row_size ; r ++ )
				{
					board_[r * cols + c] = l[( pos_[c] + r ) % l.Count];
				}
			}
			return true;
		}
	}
}
