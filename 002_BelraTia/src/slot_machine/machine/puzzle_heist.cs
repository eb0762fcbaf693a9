using System;
using System.Collections.Generic;

namespace slot_machine.machine
{
	/// <summary>
	/// The Bojph machine (3 rows × 5 reels). Base spins pay lines; each puzzle piece (a bonus
	/// symbol) landed counts toward the step's required pieces within its spin limit. A full step
	/// owes a puzzle spin: one of nine puzzles, not yet won, gets prize multiple × the step's average
	/// total bet. Nine won puzzles owe the mega bonus: their sum × a drawn multiple, then step 1
	/// again. Three scatters owe free spins, where each bonus wild (wild and bonus) carries a
	/// drawn multiple × total bet, and each free spin counts toward the step as a base spin does
	/// (a completed puzzle is played at once, without raising the step).
	/// </summary>
	public class puzzle_heist : base_3_5_machine
	{
		public enum e_size : byte
		{
			_puzzle_size_          = 9,
			_scatter_hit_          = 3,
			_default_use_line_size_= 50,
			_default_freespin_size_= 10,
		};

		/// <summary>
		/// The rules from the option data: per step (from 1) the pieces required and the spin limit;
		/// the nine puzzle multiples; weighted mega and bonus-wild multiples.
		/// </summary>
		public class bonus_manager
		{
			internal List<ushort> _collect_l = new List<ushort>();
			internal List<ushort> _limit_l = new List<ushort>();
			internal uint[] _puzzle_multiple_arr = new uint[(int)e_size._puzzle_size_];
			internal List<uint> _mega_multiple_l = new List<uint>();
			internal List<uint> _mega_rate_l = new List<uint>();
			internal List<uint> _wild_multiple_l = new List<uint>();
			internal List<uint> _wild_rate_l = new List<uint>();

			/// <summary>
			/// Steps past the table use its last entry.
			/// </summary>
			public void get_collect( ushort step_, ref ushort collect_cnt_, ref ushort limit_spin_cnt_ )
			{
				if( 0 == _collect_l.Count ) { return; }
				int i = Math.Min( Math.Max( step_, (ushort)1 ), _collect_l.Count ) - 1;
				collect_cnt_ = _collect_l[i];
				limit_spin_cnt_ = _limit_l[i];
			}
		}

		public class user_progress_info
		{
			internal ushort _step;
			internal ushort _progress;
			internal ushort _pieces;
			internal ulong _acc_total_bet;
			internal ulong[] _puzzle_data = new ulong[(int)e_size._puzzle_size_];

			public user_progress_info( ushort step_ ) { _step = step_; }

			public void set( ushort step_, ushort progress_, ushort pieces_, ulong acc_total_bet_, ulong[] puzzle_data_ )
			{
				_step = step_;
				_progress = progress_;
				_pieces = pieces_;
				_acc_total_bet = acc_total_bet_;
				Array.Copy( puzzle_data_, _puzzle_data, _puzzle_data.Length );
			}

			internal user_progress_info copy()
			{
				user_progress_info r = new user_progress_info( _step );
				r.set( _step, _progress, _pieces, _acc_total_bet, _puzzle_data );
				return r;
			}
		}

		public class puzzle_spin_result
		{
			readonly ulong _payout;
			readonly byte _puzzle_no;

			public puzzle_spin_result( ulong payout_, byte puzzle_no_ ) { _payout = payout_; _puzzle_no = puzzle_no_; }

			public ulong get_payout() { return _payout; }
			/// <summary>1-based.</summary>
			public byte get_puzzle_no() { return _puzzle_no; }
		}

		public class mega_bonus_result
		{
			readonly ulong _payout;
			readonly uint _multiple;

			public mega_bonus_result( ulong payout_, uint multiple_ ) { _payout = payout_; _multiple = multiple_; }

			public ulong get_payout() { return _payout; }
			public uint get_multiple() { return _multiple; }
		}

		/// <summary>
		/// One free spin: the board's lines, the bonus-wild prizes (ulong[15], index reel × 3 + row,
		/// the order the reels show them), any puzzle or mega bonus it completed, and the progress
		/// after it. Not pooled: the slot screen queues them.
		/// </summary>
		public class feature_result : base_spin_result_5_row<symbol>
		{
			internal ulong[] _wild_bonus = new ulong[15];
			internal puzzle_spin_result _puzzle;
			internal mega_bonus_result _mega;
			internal ulong _puzzle_total_average;
			internal user_progress_info _progress;

			public void get_wild_bonus( ref ulong[] wild_bonus_ ) { wild_bonus_ = _wild_bonus; }

			public ulong get_all_wild_bonus()
			{
				ulong r = 0;
				foreach( ulong li in _wild_bonus ) { r += li; }
				return r;
			}

			public ulong get_puzzle_bonus_payout() { return null == _puzzle ? 0 : _puzzle.get_payout(); }
			public ulong get_mega_bonus_payout() { return null == _mega ? 0 : _mega.get_payout(); }
			public ulong get_puzzle_total_average() { return _puzzle_total_average; }
			public void get_puzzle_spin_result( out puzzle_spin_result r_ ) { r_ = _puzzle; }
			public void get_mega_bonus_result( out mega_bonus_result r_ ) { r_ = _mega; }
			public void get_user_progress_info( out user_progress_info r_ ) { r_ = _progress; }

			public void get_user_progress_info( ref ushort step_, ref ushort progress_, ref ushort pieces_ )
			{
				step_ = _progress._step;
				progress_ = _progress._progress;
				pieces_ = _progress._pieces;
			}
		}

		public delegate void puzzle_spin_result_callback( ref puzzle_spin_result r_ );
		public delegate void mega_bonus_result_callback( ref mega_bonus_result r_ );
		public delegate void feature_result_list_callback( ref List<feature_result> l_ );

		bonus_manager _bonus_manager;
		user_progress_info _progress = new user_progress_info( 1 );

		public puzzle_heist( ref List<symbol> symbol_l_
						   , ref List<reel<symbol>> reel_l_
						   , ref List<base_reel_decision> base_decision_l_
						   , ref List<reel_decision> reel_decision_l_
						   , ref slot.care_rule_manager care_rule_manager_
						   , ref bonus_manager bonus_manager_
						   , ulong seed_ = 0
						   , byte use_line_size_ = (byte)e_size._default_use_line_size_ )
			: base( ref symbol_l_, ref reel_l_, ref base_decision_l_, ref reel_decision_l_, ref care_rule_manager_, use_line_size_, seed_ )
		{
			_bonus_manager = bonus_manager_ ?? new bonus_manager();
		}

		public void get_bonus_data( ref bonus_manager bonus_manager_ ) { bonus_manager_ = _bonus_manager; }

		/// <summary>
		/// Restores the player's progress (as the server keeps it).
		/// </summary>
		public void set_progress_info( ref user_progress_info info_ ) { _progress = info_.copy(); }

		public void get_progress_info( ref ushort step_, ref ushort progress_, ref ushort pieces_ )
		{
			step_ = _progress._step;
			progress_ = _progress._progress;
			pieces_ = _progress._pieces;
		}

		/// <summary>
		/// The step's average total bet, the base of the puzzle prizes.
		/// </summary>
		public ulong get_normal_total_bet()
		{
			return _progress._acc_total_bet / Math.Max( (ulong)1, _progress._progress );
		}

		public bool is_next_puzzle_spin()
		{
			ushort collect = 0, limit = 0;
			_bonus_manager.get_collect( _progress._step, ref collect, ref limit );
			return 0 < collect && collect <= _progress._pieces;
		}

		public bool is_next_mega_bonus()
		{
			return Array.TrueForAll( _progress._puzzle_data, ( ulong p ) => 0 < p );
		}

		/// <summary>
		/// A base spin: refused while free spins, a puzzle spin or the mega bonus are owed. The
		/// result carries the scatter flag (free spins owed) and the bonus flag (a bonus owed).
		/// </summary>
		public bool spin( uint level_, ref bet_info bet_info_, e_play_type t_, base_spin_result_5_rows_callback callback_, ulong seed_ = 0 )
		{
			base_spin_result_5_row<symbol> r = null;
			if( is_next_puzzle_spin() || is_next_mega_bonus() || false == base_spin( level_, bet_info_, t_, seed_, ref r ) )
			{
				return false;
			}

			count_spin( bet_info_ );

			if( (int)e_size._scatter_hit_ <= function.count( _symbols_buf, ( symbol s ) => s.is_scatter() ) )
			{
				r.set_scatter();
				_is_next_feature = true;
			}
			if( is_next_puzzle_spin() || is_next_mega_bonus() )
			{
				r.set_bonus();
			}
			callback_( ref r );
			return true;
		}

		public bool puzzle_spin( puzzle_spin_result_callback callback_, ulong seed_ = 0 )
		{
			if( false == is_next_puzzle_spin() )
			{
				log_tool.log( "no puzzle spin owed ( {0} )", _progress._pieces );
				return false;
			}
			reseed( seed_ );
			puzzle_spin_result r = play_puzzle( true, get_normal_total_bet() );
			callback_( ref r );
			return true;
		}

		public bool mega_bonus( mega_bonus_result_callback callback_, ulong seed_ = 0 )
		{
			if( false == is_next_mega_bonus() )
			{
				log_tool.log( "no mega bonus owed" );
				return false;
			}
			reseed( seed_ );
			mega_bonus_result r = play_mega();
			callback_( ref r );
			return true;
		}

		/// <summary>
		/// A batch of free spins on one feature reel (drawn once), as wild_nightmare's batch.
		/// </summary>
		public bool spin( uint level_, ref bet_info bet_info_, feature_result_list_callback callback_, ulong seed_ = 0, byte freespin_count_ = (byte)e_size._default_freespin_size_ )
		{
			uint bet_index = 0;
			if( null != bet_info_ )
			{
				get_care_rule_manager().is_type_1( level_, bet_info_.get_id(), out bet_index );
			}
			reel<symbol> reel = null;
			if( null == bet_info_ || 0 == freespin_count_ || false == get_feature_decisions().ContainsKey( bet_index ) )
			{
				log_tool.log( "free spins refused ( {0} )", freespin_count_ );
				return false;
			}
			reseed( seed_ );
			e_reel_strength strength = get_feature_decisions()[bet_index].reel_select( get_gen() );
			if( false == get_reel( get_feature_reels(), (byte)strength, ref reel ) )
			{
				log_tool.log( "no feature reel {0}", strength );
				return false;
			}

			List<feature_result> l = new List<feature_result>();
			for( int n = 0 ; n < freespin_count_ ; n ++ )
			{
				feature_result r = new feature_result();
				r.init();
				byte[] pos = new byte[5];
				ulong coin = 0;
				if( false == play( reel, bet_info_, pos, ref coin ) )
				{
					log_tool.log( "{0} not played", strength );
					return false;
				}
				r.set_reel_type( e_reel_type._feature_ );
				r.set_reel_strength( strength );
				r.set_return_coin( coin );
				r.set_stop_pos( pos );
				r.set_result_match_line( _match_line_buf_l );

				for( int c = 0 ; c < 5 ; c ++ )
				{
					for( int row = 0 ; row < 3 ; row ++ )
					{
						symbol s = _symbols_buf[row * 5 + c];
						int i = ( s.is_wild() && s.is_bonus() ) ? function.pick( get_gen(), _bonus_manager._wild_rate_l ) : -1;
						if( 0 <= i )
						{
							r._wild_bonus[c * 3 + row] = _bonus_manager._wild_multiple_l[i] * bet_info_.get_total_bet();
						}
					}
				}

				count_spin( bet_info_ );
				if( is_next_puzzle_spin() )
				{
					r._puzzle_total_average = get_normal_total_bet();
					r._puzzle = play_puzzle( false, r._puzzle_total_average );
					if( is_next_mega_bonus() )
					{
						r._mega = play_mega();
					}
				}
				r._progress = _progress.copy();
				l.Add( r );
			}
			_is_next_feature = false;
			callback_( ref l );
			return true;
		}

		/// <summary>
		/// A base or free spin played at bet_info_ counts toward the step, as the slot screen's panel
		/// counts it: the pieces on the board, within the step's spin limit.
		/// </summary>
		void count_spin( bet_info bet_info_ )
		{
			ushort collect = 0, limit = 0;
			_bonus_manager.get_collect( _progress._step, ref collect, ref limit );
			_progress._progress ++;
			_progress._acc_total_bet += bet_info_.get_total_bet();
			_progress._pieces = (ushort)Math.Min( collect, _progress._pieces + function.count( _symbols_buf, ( symbol s ) => s.is_bonus() && false == s.is_wild() ) );
			if( _progress._pieces < collect && limit <= _progress._progress )
			{
				// The spin limit ran out: the step starts over.
				_progress.set( _progress._step, 0, 0, 0, _progress._puzzle_data );
			}
		}

		void reseed( ulong seed_ )
		{
			if( 0 != seed_ ) { get_gen().reset_seed( seed_ ); }
		}

		puzzle_spin_result play_puzzle( bool next_step_, ulong total_bet_ )
		{
			List<byte> open_l = new List<byte>();
			for( byte i = 0 ; i < _progress._puzzle_data.Length ; i ++ )
			{
				if( 0 == _progress._puzzle_data[i] ) { open_l.Add( i ); }
			}
			byte no = open_l[(int)get_gen().rand( (ulong)( open_l.Count - 1 ) )];
			ulong payout = _bonus_manager._puzzle_multiple_arr[no] * total_bet_;
			_progress._puzzle_data[no] = payout;
			_progress.set( (ushort)( _progress._step + ( next_step_ ? 1 : 0 ) ), 0, 0, 0, _progress._puzzle_data );
			return new puzzle_spin_result( payout, (byte)( no + 1 ) );
		}

		mega_bonus_result play_mega()
		{
			int i = function.pick( get_gen(), _bonus_manager._mega_rate_l );
			uint multiple = ( i < 0 ) ? 1 : _bonus_manager._mega_multiple_l[i];
			ulong sum = 0;
			foreach( ulong li in _progress._puzzle_data ) { sum += li; }
			_progress = new user_progress_info( 1 );
			return new mega_bonus_result( sum * multiple, multiple );
		}
	}
}
