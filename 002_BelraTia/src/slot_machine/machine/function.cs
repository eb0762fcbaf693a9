using System.Collections.Generic;

namespace slot_machine.machine
{
	public static class function
	{
		/// <summary>
		/// Fisher–Yates shuffle drawing on gen_.
		/// </summary>
		public static void shuffle<T>( mersenne_twister gen_, ref List<T> l_ )
		{
			for( int i = l_.Count - 1 ; 0 < i ; i -- )
			{
				int j = (int)gen_.rand( (ulong)i );
				T t = l_[i]; l_[i] = l_[j]; l_[j] = t;
			}
		}

		/// <summary>
		/// True when at least count_ cells are bonus symbols.
		/// </summary>
		public static bool is_hit_bonus( ref symbol[] symbols_, int count_ )
		{
			return count_ <= count( symbols_, ( symbol s ) => s.is_bonus() );
		}

		internal static int count( symbol[] symbols_, System.Predicate<symbol> p_ )
		{
			int n = 0;
			foreach( symbol li in symbols_ )
			{
				if( null != li && p_( li ) ) { n ++; }
			}
			return n;
		}

		/// <summary>
		/// Weighted draw: the index of the entry the draw falls in, or -1 when every rate is 0.
		/// </summary>
		internal static int pick( mersenne_twister gen_, IList<uint> rate_l_ )
		{
			ulong total = 0;
			foreach( uint li in rate_l_ ) { total += li; }
			if( 0 == total )
			{
				return -1;
			}

			ulong draw = gen_.rand( total - 1 );
			for( int i = 0 ; i < rate_l_.Count ; i ++ )
			{
				if( draw < rate_l_[i] ) { return i; }
				draw -= rate_l_[i];
			}
			return -1;
		}
	}
}
