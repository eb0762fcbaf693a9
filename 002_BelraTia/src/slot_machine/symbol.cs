using System.Collections.Generic;

namespace slot_machine
{
	/// <summary>
	/// One pay-table entry: a run of get_count() symbols pays get_multiple() times the line bet.
	/// </summary>
	public class per_line
	{
		readonly uint _count;
		readonly ulong _multiple;

		public per_line( uint count_, ulong multiple_ )
		{
			_count = count_;
			_multiple = multiple_;
		}

		public uint get_count() { return _count; }
		public ulong get_multiple() { return _multiple; }
	}

	/// <summary>
	/// A reel symbol. Id 0 with no pay table is the erased cell of a cascade.
	/// </summary>
	public class symbol
	{
		readonly uint _id;
		readonly bool _wild;
		readonly bool _scatter;
		readonly bool _bonus;
		readonly byte _size;
		// Never null: the matchers probe Count on any cell that follows a wild.
		readonly List<per_line> _per_line_l;

		public symbol( uint id_, bool wild_, bool scatter_, bool bonus_, List<per_line> per_line_l_, byte size_ )
		{
			_id = id_;
			_wild = wild_;
			_scatter = scatter_;
			_bonus = bonus_;
			_per_line_l = per_line_l_ ?? new List<per_line>();
			_size = size_;
		}

		public uint get_id() { return _id; }
		public bool is_wild() { return _wild; }
		public bool is_scatter() { return _scatter; }
		public bool is_bonus() { return _bonus; }
		public List<per_line> get_per_line() { return _per_line_l; }

		public bool is_in_per_line_count( uint count_, ref per_line pl_ )
		{
			return find( _per_line_l, count_, ref pl_ );
		}

		protected static bool find( List<per_line> l_, uint count_, ref per_line pl_ )
		{
			foreach( per_line li in l_ )
			{
				if( li.get_count() == count_ )
				{
					pl_ = li;
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A symbol of the 1x3 mixed machines: a bar or a seven may also pay in an "any bar" or
	/// "any 7" run through its own tables.
	/// </summary>
	public class mixed_symbol : symbol
	{
		readonly bool _bar_any;
		readonly bool _7_any;
		readonly List<per_line> _bar_any_l;
		readonly List<per_line> _7_any_l;

		public mixed_symbol( uint id_, bool wild_, bool scatter_, bool bonus_, List<per_line> per_line_l_, byte size_
						   , bool bar_any_, bool seven_any_, List<per_line> bar_any_l_, List<per_line> seven_any_l_ )
			: base( id_, wild_, scatter_, bonus_, per_line_l_, size_ )
		{
			_bar_any = bar_any_;
			_7_any = seven_any_;
			_bar_any_l = bar_any_l_ ?? new List<per_line>();
			_7_any_l = seven_any_l_ ?? new List<per_line>();
		}

		public bool is_bar_any() { return _bar_any; }
		public bool is_7_any() { return _7_any; }

		public bool is_in_bar_any_mixed_per_line_count( uint count_, ref per_line pl_ )
		{
			return find( _bar_any_l, count_, ref pl_ );
		}

		public bool is_in_7_any_mixed_per_line_count( uint count_, ref per_line pl_ )
		{
			return find( _7_any_l, count_, ref pl_ );
		}
	}
}
