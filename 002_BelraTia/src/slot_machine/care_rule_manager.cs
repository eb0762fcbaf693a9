using System.Collections.Generic;

namespace slot
{
	/// <summary>
	/// Beginner care: up to a player level, a bet id plays on the reel rates of another (care) bet
	/// id. The care ids are not shown in the bet list.
	/// </summary>
	public class care_rule_manager
	{
		readonly uint _max_level;
		readonly Dictionary<uint, uint> _care_bet_d;

		public care_rule_manager( uint max_level_, Dictionary<uint, uint> care_bet_d_ )
		{
			_max_level = max_level_;
			_care_bet_d = care_bet_d_;
		}

		/// <summary>
		/// bet id → care bet id; the values are the ids to drop from the shown bet list.
		/// </summary>
		public Dictionary<uint, uint> get_care_rule() { return _care_bet_d; }

		/// <summary>
		/// Sets bet_index_ to the care bet id when the rule applies (and returns true), else to the
		/// bet id itself.
		/// </summary>
		public bool is_type_1( uint level_, uint bet_id_, out uint bet_index_ )
		{
			if( level_ <= _max_level && _care_bet_d.TryGetValue( bet_id_, out bet_index_ ) )
			{
				return true;
			}
			bet_index_ = bet_id_;
			return false;
		}
	}
}
