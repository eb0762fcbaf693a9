using System.Collections.Generic;

namespace slot_machine
{
	/// <summary>
	/// One paying line: the symbol paid, the line bitmask, its pay entry, the wilds in the run
	/// and the run's symbols. Pooled, so init() clears everything.
	/// </summary>
	public class result<T> where T : symbol
	{
		T _symbol;
		ulong _line_no;
		per_line _per_line;
		byte _wild_count;
		List<T> _symbol_buf;

		public void init()
		{
			_symbol = null;
			_line_no = 0;
			_per_line = null;
			_wild_count = 0;
			_symbol_buf = null;
		}

		public void set_symbol( ref T s_ ) { _symbol = s_; }
		public T get_symbol() { return _symbol; }
		public void set_line_no( ulong line_no_ ) { _line_no = line_no_; }
		public ulong get_line_no() { return _line_no; }
		public void set_per_line( ref per_line pl_ ) { _per_line = pl_; }
		public per_line get_per_line() { return _per_line; }
		public void set_wild_count( byte count_ ) { _wild_count = count_; }
		public byte get_wild_count() { return _wild_count; }
		public void set_symbol_buf( ref List<T> l_ ) { _symbol_buf = l_; }
		public List<T> get_symbol_buf() { return _symbol_buf; }

		/// <summary>
		/// A copy that stays valid after this object goes back to the pool.
		/// </summary>
		public result<T> clone() { return (result<T>)MemberwiseClone(); }
	}

	public static class result_pool<T> where T : symbol
	{
		static readonly memory_pool<result<T>> _pool = new memory_pool<result<T>>();

		public static void bring_object( ref result<T> o_ ) { _pool.bring_object( ref o_ ); }
		public static void return_object( ref result<T> o_ ) { _pool.return_object( ref o_ ); }
	}
}
