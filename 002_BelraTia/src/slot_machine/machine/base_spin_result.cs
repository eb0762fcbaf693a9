using System.Collections.Generic;

namespace slot_machine.machine
{
	/// <summary>
	/// Named only by the 3-row callbacks; no 3-row machine is in the game.
	/// </summary>
	public class base_spin_result_3_row<T> where T : symbol
	{
	}

	/// <summary>
	/// The outcome of one 3x5 spin: reel type and strength, the coins won, the 5 stop positions and
	/// the paying lines. Pooled, so init() clears everything.
	/// </summary>
	public class base_spin_result_5_row<T> where T : symbol
	{
		e_reel_type _reel_type;
		e_reel_strength _reel_strength;
		ulong _return_coin;
		byte[] _stop_pos;
		readonly List<result<T>> _result_match_line_l = new List<result<T>>();
		bool _is_bonus;
		bool _is_scatter;

		public virtual void init()
		{
			_reel_type = e_reel_type._invalid_;
			_reel_strength = e_reel_strength._invalid_;
			_return_coin = 0;
			_stop_pos = null;
			_result_match_line_l.Clear();
			_is_bonus = false;
			_is_scatter = false;
		}

		public void set_reel_type( e_reel_type t_ ) { _reel_type = t_; }
		public e_reel_type get_reel_type() { return _reel_type; }
		public void set_reel_strength( e_reel_strength s_ ) { _reel_strength = s_; }
		public e_reel_strength get_reel_strength() { return _reel_strength; }
		public void set_return_coin( ulong coin_ ) { _return_coin = coin_; }
		public ulong get_return_coin() { return _return_coin; }
		public void set_stop_pos( byte[] pos_ ) { _stop_pos = pos_; }
		public byte[] get_stop_pos() { return _stop_pos; }

		/// <summary>
		/// Copies the list: the machine clears and reuses its own.
		/// </summary>
		public void set_result_match_line( List<result<T>> l_ )
		{
			_result_match_line_l.Clear();
			_result_match_line_l.AddRange( l_ );
		}

		public List<result<T>> get_result_match_line() { return _result_match_line_l; }
		public void set_bonus() { _is_bonus = true; }
		public bool is_hit_bonus() { return _is_bonus; }
		public void set_scatter() { _is_scatter = true; }
		public bool is_hit_scatter() { return _is_scatter; }
	}

	public static class base_spin_result_5_rows_pool<T> where T : symbol
	{
		static readonly memory_pool<base_spin_result_5_row<T>> _pool = new memory_pool<base_spin_result_5_row<T>>();

		public static void bring_object( ref base_spin_result_5_row<T> o_ ) { _pool.bring_object( ref o_ ); }
		public static void return_object( ref base_spin_result_5_row<T> o_ ) { _pool.return_object( ref o_ ); }
	}
}
