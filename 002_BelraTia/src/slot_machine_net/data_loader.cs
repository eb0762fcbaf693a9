/*
 * Turns the reel data text into the machine's model objects. Every reader goes through records,
 * which splits lines and fields, and through items and pairs for the lists inside a field, so a
 * malformed line throws FormatException, or a parse exception for a bad number. The readers depend
 * on each other's output: read_strip looks ids up in read_symbol's list, and read_reel_rate checks
 * bet ids against read_bet_info's list and then prunes it, so those readers must run first.
 */
using System;
using System.Collections.Generic;
using slot_machine;
using slot_machine.machine;

namespace slot_machine_net
{
	/*
	Reel data text, the strings SetReelInfo gets. One record a line; fields split by ',', list
	items inside a field by spaces, pairs by ':'. Blank lines and lines starting with '#' are
	skipped; a malformed record throws FormatException.
	  bet info : id,line_per_bet,total_bet                        1,10,500
	  symbol   : id,flags,size,count:multiple ...                 7,-,1,3:5 4:20 5:100   flags: w wild, s scatter, b bonus, - none
	  strip    : type,strength,ids of reel 0|...|ids of reel 4    base,reel_1,1 2 3|4 5 6|...   (rows from the caller)
	  rate     : type,bet id,strength:rate ...                    base,1,reel_1:70 special:10 social_bonus_0:5
	             type base|special|social|feature; a base draw of social_bonus_* stands for any player count.
	  option   : key,...   care,max level,bet id:care bet id ...  step,pieces:spin limit ... (steps 1, 2, ...)
	                       puzzle,9 multiples   mega,multiple:rate ...   wild_bonus,multiple:rate ...
	*/
	public static class data_loader
	{
		public static void read_bet_info( string text_, out List<bet_info> bet_l_ )
		{
			// The list is rebuilt on each call, and fields past the third are ignored.
			bet_l_ = new List<bet_info>();
			foreach( string[] f in records( text_, 3 ) )
			{
				bet_l_.Add( new bet_info( to_uint( f[0] ), to_ulong( f[1] ), to_ulong( f[2] ) ) );
			}
		}

		public static void read_symbol( string text_, out List<symbol> symbol_l_ )
		{
			symbol_l_ = new List<symbol>();
			foreach( string[] f in records( text_, 4 ) )
			{
				List<per_line> pay_l = new List<per_line>();
				foreach( string[] p in pairs( f[3] ) )
				{
					// Each pay pair is count:multiple, e.g. "3:5" pays a multiple of 5 for a count
					// of 3.
					pay_l.Add( new per_line( to_uint( p[0] ), to_ulong( p[1] ) ) );
				}
				// Flags are matched by letter anywhere in the field, so "ws" makes a wild scatter
				// and "-" sets none.
				symbol_l_.Add( new symbol( to_uint( f[0] ), f[1].Contains( "w" ), f[1].Contains( "s" ), f[1].Contains( "b" ), pay_l, (byte)to_uint( f[2] ) ) );
			}
		}

		public static void read_strip( string text_, ref List<symbol> symbol_l_, out List<reel<symbol>> reel_l_, int row_size_ )
		{
			reel_l_ = new List<reel<symbol>>();
			foreach( string[] f in records( text_, 3 ) )
			{
				// One column per reel, in order: "1 2 3|4 5 6" gives two reels of three ids each.
				string[] col = f[2].Split( '|' );
				reel<symbol>.strip[] strip_arr = new reel<symbol>.strip[col.Length];
				for( int c = 0 ; c < col.Length ; c ++ )
				{
					List<symbol> l = new List<symbol>();
					foreach( string id in items( col[c] ) )
					{
						uint n = to_uint( id );
						// Every id must already be in symbol_l_.
						symbol s = symbol_l_.Find( ( symbol r ) => r.get_id() == n );
						if( null == s ) { throw new FormatException( "unknown symbol " + id + ": " + string.Join( ",", f ) ); }
						l.Add( s );
					}
					strip_arr[c] = new reel<symbol>.strip( l );
				}
				// Type and strength use the enum names without their surrounding underscores, e.g.
				// "base" and "reel_1".
				reel_l_.Add( new reel<symbol>( to_enum<e_reel_type>( f[0] ), to_enum<e_reel_strength>( f[1] ), strip_arr, (byte)row_size_ ) );
			}
		}

		/// <summary>
		/// Bets left without a base rate cannot be played and are dropped from bet_l_.
		/// </summary>
		public static void read_reel_rate( string text_, ref List<bet_info> bet_l_, out List<base_reel_decision> base_l_, out List<reel_decision> decision_l_ )
		{
			base_l_ = new List<base_reel_decision>();
			decision_l_ = new List<reel_decision>();
			foreach( string[] f in records( text_, 3 ) )
			{
				e_reel_type type = to_enum<e_reel_type>( f[0] );
				uint bet_id = to_uint( f[1] );
				// A rate for a bet missing from bet_l_ throws, so bet info must be read first.
				if( null == bet_l_.Find( ( bet_info b ) => b.get_id() == bet_id ) ) { throw new FormatException( "unknown bet: " + string.Join( ",", f ) ); }
				List<e_reel_strength> strength_l = new List<e_reel_strength>();
				List<uint> rate_l = new List<uint>();
				foreach( string[] p in pairs( f[2] ) )
				{
					// Strengths and rates are kept as parallel lists in the order given.
					strength_l.Add( to_enum<e_reel_strength>( p[0] ) );
					rate_l.Add( to_uint( p[1] ) );
				}
				// Base rates become base decisions; every other type goes to the shared decision
				// list, tagged with its type.
				if( e_reel_type._base_ == type ) { base_l_.Add( new base_reel_decision( bet_id, strength_l, rate_l ) ); }
				else { decision_l_.Add( new reel_decision( type, bet_id, strength_l, rate_l ) ); }
			}
			// An out parameter can't be used inside a lambda, so the list is captured through a
			// local.
			List<base_reel_decision> l = base_l_;
			// For example, bets 1, 2 and 3 with base rates only for 1 and 3 leave bets 1 and 3.
			bet_l_.RemoveAll( ( bet_info b ) => null == l.Find( ( base_reel_decision d ) => d.get_bet_id() == b.get_id() ) );
		}

		public static void read_puzzle_heist_option( string text_, ref puzzle_heist.bonus_manager bonus_manager_ )
		{
			// A null manager is created here and handed back through the ref parameter.
			puzzle_heist.bonus_manager m = bonus_manager_ = bonus_manager_ ?? new puzzle_heist.bonus_manager();
			foreach( string[] f in records( text_, 2 ) )
			{
				// Unknown keys are skipped. Repeated step, mega and wild_bonus records append to
				// their lists, and a repeated puzzle record overwrites the multiples.
				switch( f[0] )
				{
				case "step":
					// Each pair adds a collect count and a spin limit at the same index, step 1
					// first.
					foreach( string[] p in pairs( f[1] ) ) { m._collect_l.Add( (ushort)to_uint( p[0] ) ); m._limit_l.Add( (ushort)to_uint( p[1] ) ); }
					break;
				case "puzzle":
					string[] n = items( f[1] );
					// The number of multiples must equal the array's length.
					if( n.Length != m._puzzle_multiple_arr.Length ) { throw new FormatException( "puzzle needs 9 multiples: " + f[1] ); }
					for( int i = 0 ; i < n.Length ; i ++ ) { m._puzzle_multiple_arr[i] = to_uint( n[i] ); }
					break;
				case "mega":
					foreach( string[] p in pairs( f[1] ) ) { m._mega_multiple_l.Add( to_uint( p[0] ) ); m._mega_rate_l.Add( to_uint( p[1] ) ); }
					break;
				case "wild_bonus":
					foreach( string[] p in pairs( f[1] ) ) { m._wild_multiple_l.Add( to_uint( p[0] ) ); m._wild_rate_l.Add( to_uint( p[1] ) ); }
					break;
				}
			}
		}

		/// <summary>
		/// Without a care record no care rule applies.
		/// </summary>
		public static void get_care_rule_manager_option( string text_, out slot.care_rule_manager care_rule_manager_ )
		{
			uint max_level = 0;
			Dictionary<uint, uint> care_d = new Dictionary<uint, uint>();
			foreach( string[] f in records( text_, 2 ) )
			{
				// Only care records count here; other option records are left to their own
				// readers.
				if( "care" != f[0] ) { continue; }
				if( f.Length < 3 ) { throw new FormatException( "care needs a level and bet pairs: " + string.Join( ",", f ) ); }
				// A later care record replaces the level and overrides the pairs for the same bet.
				max_level = to_uint( f[1] );
				foreach( string[] p in pairs( f[2] ) ) { care_d[to_uint( p[0] )] = to_uint( p[1] ); }
			}
			// With no care record, the result is max level 0 and an empty map.
			care_rule_manager_ = new slot.care_rule_manager( max_level, care_d );
		}

		static List<string[]> records( string text_, int field_count_ )
		{
			List<string[]> l = new List<string[]>();
			// Null text gives no records, and Trim drops a trailing '\r', so CRLF lines read the
			// same.
			foreach( string line in ( text_ ?? "" ).Split( '\n' ) )
			{
				string t = line.Trim();
				if( 0 == t.Length || t.StartsWith( "#" ) ) { continue; }
				string[] f = t.Split( ',' );
				// Only a minimum is checked; extra fields are kept.
				if( f.Length < field_count_ ) { throw new FormatException( "too few fields: " + t ); }
				for( int i = 0 ; i < f.Length ; i ++ ) { f[i] = f[i].Trim(); }
				l.Add( f );
			}
			return l;
		}

		static string[] items( string field_ )
		{
			// Runs of spaces or tabs count as one separator.
			return field_.Split( new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
		}

		static List<string[]> pairs( string field_ )
		{
			List<string[]> l = new List<string[]>();
			foreach( string it in items( field_ ) )
			{
				string[] p = it.Split( ':' );
				// Every item must contain exactly one ':'.
				if( 2 != p.Length ) { throw new FormatException( "not a pair: " + it ); }
				l.Add( p );
			}
			return l;
		}

		/// <summary>
		/// Parses with the invariant culture, so the device's locale has no effect; a non-number
		/// throws.
		/// </summary>
		static uint to_uint( string s_ ) { return uint.Parse( s_, System.Globalization.CultureInfo.InvariantCulture ); }
		static ulong to_ulong( string s_ ) { return ulong.Parse( s_, System.Globalization.CultureInfo.InvariantCulture ); }

		static T to_enum<T>( string s_ ) where T : struct
		{
			T v;
			// The name is wrapped in underscores to match the enum's spelling, and the match is
			// case-sensitive. "invalid" throws, as does any name that isn't a defined value.
			if( false == Enum.TryParse<T>( "_" + s_ + "_", out v ) || "_invalid_" == "_" + s_ + "_" || false == Enum.IsDefined( typeof( T ), v ) )
			{
				throw new FormatException( "unknown " + typeof( T ).Name + ": " + s_ );
			}
			return v;
		}
	}
}
