using System.Collections.Generic;

namespace slot_machine.machine
{
	/// <summary>
	/// A weighted choice of reel strength for one bet id and reel type (special, social, feature).
	/// </summary>
	public class reel_decision
	{
		readonly e_reel_type _type;
		readonly uint _bet_id;
		readonly List<e_reel_strength> _strength_l;
		readonly List<uint> _rate_l;

		public reel_decision( e_reel_type type_, uint bet_id_, List<e_reel_strength> strength_l_, List<uint> rate_l_ )
		{
			_type = type_;
			_bet_id = bet_id_;
			_strength_l = strength_l_;
			_rate_l = rate_l_;
		}

		public e_reel_type get_reel_type() { return _type; }
		public uint get_bet_id() { return _bet_id; }

		public e_reel_strength reel_select( mersenne_twister gen_ )
		{
			int i = function.pick( gen_, _rate_l );
			return ( i < 0 ) ? e_reel_strength._invalid_ : _strength_l[i];
		}
	}

	/// <summary>
	/// The base-game choice for one bet id. A drawn social strength becomes the social bonus of
	/// the table's player count (_social_bonus_0_ + play type).
	/// </summary>
	public class base_reel_decision : reel_decision
	{
		public base_reel_decision( uint bet_id_, List<e_reel_strength> strength_l_, List<uint> rate_l_ )
			: base( e_reel_type._base_, bet_id_, strength_l_, rate_l_ )
		{
		}

		public e_reel_strength reel_select( e_play_type t_, mersenne_twister gen_ )
		{
			e_reel_strength s = reel_select( gen_ );
			return ( e_reel_strength._social_bonus_0_ <= s ) ? (e_reel_strength)( (byte)e_reel_strength._social_bonus_0_ + (byte)t_ ) : s;
		}
	}
}
