namespace slot_machine
{
	/// <summary>
	/// A bet step: its id keys the reel decisions; a line pays line_per_bet × multiple.
	/// </summary>
	public class bet_info
	{
		readonly uint _id;
		readonly ulong _line_per_bet;
		readonly ulong _total_bet;

		public bet_info( uint id_, ulong line_per_bet_, ulong total_bet_ )
		{
			_id = id_;
			_line_per_bet = line_per_bet_;
			_total_bet = total_bet_;
		}

		public uint get_id() { return _id; }
		public ulong get_line_per_bet() { return _line_per_bet; }
		public ulong get_total_bet() { return _total_bet; }
	}
}
