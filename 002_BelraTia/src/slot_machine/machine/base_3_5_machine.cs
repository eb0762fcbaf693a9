/*
 * Holds what the 3-row, 5-reel machines share, sorted once in the constructor: reels split into
 * lists by type, reel decisions keyed by bet id, one seeded generator and one line matcher.
 * base_spin picks a reel set by drawing a strength from the bet's base decision, with a second
 * draw from that type's decision for special or social strengths. play then spins that set into
 * _symbols_buf, matches lines into _match_line_buf_l and sums the coins. Every spin reuses both
 * buffers, so they hold only the last board and its wins.
 */
using System;
using System.Collections.Generic;

namespace slot_machine.machine
{
	/// <summary>
	/// Common ground of the 3-row, 5-reel machines: the reels split by type, the reel decisions by
	/// bet id, the generator, the care rules and a match_line_3_5 over use_line_size_ lines.
	/// </summary>
	public class base_3_5_machine
	{
		readonly List<symbol> _symbol_l;
		readonly List<reel<symbol>> _base_reels = new List<reel<symbol>>();
		readonly List<reel<symbol>> _special_reels = new List<reel<symbol>>();
		readonly List<reel<symbol>> _feature_reels = new List<reel<symbol>>();
		readonly List<reel<symbol>> _social_reels = new List<reel<symbol>>();
		readonly Dictionary<uint, base_reel_decision> _base_decisions = new Dictionary<uint, base_reel_decision>();
		readonly Dictionary<uint, reel_decision> _special_decisions = new Dictionary<uint, reel_decision>();
		readonly Dictionary<uint, reel_decision> _social_decisions = new Dictionary<uint, reel_decision>();
		readonly Dictionary<uint, reel_decision> _feature_decisions = new Dictionary<uint, reel_decision>();
		readonly slot.care_rule_manager _care_rule_manager;
		/// <summary>
		/// One generator serves every draw of this machine, so a spin's outcome depends on its seed
		/// and on the draws before it.
		/// </summary>
		readonly mersenne_twister _gen;
		readonly match_line_3_5 _match_line;

		protected List<result<symbol>> _match_line_buf_l = new List<result<symbol>>();
		/// <summary>
		/// One cell per row and reel, 3 × 5.
		/// </summary>
		protected symbol[] _symbols_buf = new symbol[15];
		// Set while a feature (free spins) is owed; base spins are refused meanwhile.
		protected bool _is_next_feature;

		public base_3_5_machine( ref List<symbol> symbol_l_
							   , ref List<reel<symbol>> reel_l_
							   , ref List<base_reel_decision> base_decision_l_
							   , ref List<reel_decision> reel_decision_l_
							   , ref slot.care_rule_manager care_rule_manager_
							   , byte use_line_size_
							   , ulong seed_ )
		{
			// A null list counts as empty, which is_loaded then reports as not loaded.
			_symbol_l = symbol_l_ ?? new List<symbol>();
			foreach( reel<symbol> li in reel_l_ ?? new List<reel<symbol>>() )
			{
				// Each reel goes to the list of its type; a type not listed here is dropped.
				switch( li.get_reel_type() )
				{
				case e_reel_type._base_:    _base_reels.Add( li ); break;
				case e_reel_type._special_: _special_reels.Add( li ); break;
				case e_reel_type._feature_: _feature_reels.Add( li ); break;
				case e_reel_type._social_:  _social_reels.Add( li ); break;
				}
			}
			foreach( base_reel_decision li in base_decision_l_ ?? new List<base_reel_decision>() )
			{
				// A later decision for the same bet id replaces the earlier one.
				_base_decisions[li.get_bet_id()] = li;
			}
			foreach( reel_decision li in reel_decision_l_ ?? new List<reel_decision>() )
			{
				// Base-typed entries in this list are ignored; base decisions come only from
				// base_decision_l_.
				switch( li.get_reel_type() )
				{
				case e_reel_type._special_: _special_decisions[li.get_bet_id()] = li; break;
				case e_reel_type._social_:  _social_decisions[li.get_bet_id()] = li; break;
				case e_reel_type._feature_: _feature_decisions[li.get_bet_id()] = li; break;
				}
			}
			// Without a manager, an empty one with max level 0 is used.
			_care_rule_manager = care_rule_manager_ ?? new slot.care_rule_manager( 0, new Dictionary<uint, uint>() );
			_gen = new mersenne_twister( seed_ );
			_match_line = new match_line_3_5( use_line_size_ );
		}

		public bool is_loaded()
		{
			// Special, social and feature data are optional.
			return 0 < _symbol_l.Count && 0 < _base_reels.Count && 0 < _base_decisions.Count;
		}

		public bool is_next_feature() { return _is_next_feature; }

		public List<reel<symbol>> get_base_reels() { return _base_reels; }
		public List<reel<symbol>> get_special_reels() { return _special_reels; }
		public List<reel<symbol>> get_feature_reels() { return _feature_reels; }
		public List<reel<symbol>> get_social_reels() { return _social_reels; }
		public Dictionary<uint, base_reel_decision> get_base_decisions() { return _base_decisions; }
		public Dictionary<uint, reel_decision> get_special_decisions() { return _special_decisions; }
		public Dictionary<uint, reel_decision> get_social_decisions() { return _social_decisions; }
		public Dictionary<uint, reel_decision> get_feature_decisions() { return _feature_decisions; }
		public mersenne_twister get_gen() { return _gen; }
		public slot.care_rule_manager get_care_rule_manager() { return _care_rule_manager; }
		public match_line_3_5 get_match_line() { return _match_line; }

		public bool get_reel( List<reel<symbol>> reel_l_, byte strength_, ref reel<symbol> reel_ )
		{
			// Takes the first reel of that strength; if there is none, reel_ is null and the
			// method returns false.
			reel_ = reel_l_.Find( ( reel<symbol> r ) => (byte)r.get_strength() == strength_ );
			return null != reel_;
		}

		/// <summary>
		/// The base play of puzzle_heist and piggy_pot: the checks and draws of wild_nightmare's
		/// base spin (no added wilds), the board left in _symbols_buf. r_ is null when refused.
		/// </summary>
		protected bool base_spin( uint level_, bet_info bet_info_, e_play_type t_, ulong seed_, ref base_spin_result_5_row<symbol> r_ )
		{
			// r_ is set to null first, so every refusal leaves it null.
			r_ = null;
			uint bet_index = 0;
			if( null != bet_info_ )
			{
				// The care rule manager turns the bet id into bet_index, the key for every
				// decision lookup; without a bet it stays 0.
				_care_rule_manager.is_type_1( level_, bet_info_.get_id(), out bet_index );
			}
			// The spin is refused when there is no bet, a feature is owed or the bet has no base
			// decision.
			if( null == bet_info_ || _is_next_feature || false == _base_decisions.ContainsKey( bet_index ) )
			{
				log_tool.log( "base spin refused ( {0} )", null == bet_info_ ? "no bet" : bet_info_.get_id().ToString() );
				return false;
			}
			// A seed of 0 keeps the generator's current sequence. Any other seed restarts it, so
			// the same seed replays the same spin.
			if( 0 != seed_ )
			{
				_gen.reset_seed( seed_ );
			}

			e_reel_type type = e_reel_type._base_;
			// The base decision's draw chooses the reel set. Special and social strengths need a
			// second draw from that type's decision, other strengths play the base reels, and
			// feature reels are never chosen here.
			e_reel_strength strength = _base_decisions[bet_index].reel_select( t_, _gen );
			List<reel<symbol>> reel_l = _base_reels;
			Dictionary<uint, reel_decision> second = null;
			if( e_reel_strength._special_ == strength )
			{
				type = e_reel_type._special_; reel_l = _special_reels; second = _special_decisions;
			}
			else if( e_reel_strength._social_bonus_0_ <= strength )
			{
				type = e_reel_type._social_; reel_l = _social_reels; second = _social_decisions;
			}
			if( null != second )
			{
				if( false == second.ContainsKey( bet_index ) )
				{
					log_tool.log( "no {0} decision for {1}", type, bet_index );
					return false;
				}
				strength = second[bet_index].reel_select( _gen );
			}

			reel<symbol> reel = null;
			// One stop position per reel, filled in by the spin.
			byte[] pos = new byte[5];
			ulong coin = 0;
			// Fails when the chosen list has no reel of that strength, or when the spin or the
			// match fails.
			if( false == get_reel( reel_l, (byte)strength, ref reel ) || false == play( reel, bet_info_, pos, ref coin ) )
			{
				log_tool.log( "{0}, {1} not played", type, strength );
				return false;
			}

			// The result comes from a pool and is reset with init before its fields are set.
			base_spin_result_5_rows_pool<symbol>.bring_object( ref r_ );
			r_.init();
			r_.set_reel_type( type );
			r_.set_reel_strength( strength );
			r_.set_return_coin( coin );
			r_.set_stop_pos( pos );
			r_.set_result_match_line( _match_line_buf_l );
			return true;
		}

		/// <summary>
		/// Spins reel_ into _symbols_buf, matches it into _match_line_buf_l (cleared first) and sums
		/// line bet × multiple into coin_.
		/// </summary>
		protected bool play( reel<symbol> reel_, bet_info bet_info_, byte[] pos_, ref ulong coin_ )
		{
			_match_line_buf_l.Clear();
			// Cleared first so a failed spin leaves no cells from the previous board.
			Array.Clear( _symbols_buf, 0, _symbols_buf.Length );
			if( false == reel_.spin( _gen, ref _symbols_buf, ref pos_ ) || false == _match_line.match( _symbols_buf, ref _match_line_buf_l ) )
			{
				return false;
			}
			// Reset only after the match succeeds.
			coin_ = 0;
			foreach( result<symbol> li in _match_line_buf_l )
			{
				// For example, a line bet of 10 with wins of multiple 5 and 20 gives 10 × 5 + 10 ×
				// 20 = 250.
				coin_ += bet_info_.get_line_per_bet() * li.get_per_line().get_multiple();
			}
			return true;
		}
	}
}
