/*
 * Produces a repeatable 64-bit random sequence from a ulong seed. reset_seed fills the 312-word
 * state, next regenerates the whole state once every 312 draws and tempers one word per call, and
 * rand scales a draw to a range.
 */
namespace slot_machine.machine
{
	/// <summary>
	/// MT19937-64 (init_genrand64 seeding), so a spin replays from its ulong seed.
	/// </summary>
	public class mersenne_twister
	{
		const int NN = 312;
		const int MM = 156;
		const ulong MATRIX_A = 0xB5026F5AA96619E9UL;
		const ulong UM = 0xFFFFFFFF80000000UL;
		const ulong LM = 0x7FFFFFFFUL;

		readonly ulong[] _mt = new ulong[NN];
		int _mti;

		public mersenne_twister( ulong seed_ )
		{
			reset_seed( seed_ );
		}

		public void reset_seed( ulong seed_ )
		{
			_mt[0] = seed_;
			// Leaves _mti at NN, so the first draw after a reseed regenerates the state.
			for( _mti = 1 ; _mti < NN ; _mti ++ )
			{
				_mt[_mti] = 6364136223846793005UL * ( _mt[_mti - 1] ^ ( _mt[_mti - 1] >> 62 ) ) + (ulong)_mti;
			}
		}

		/// <summary>
		/// A draw in [0, n_], both ends included; rand(ulong.MaxValue) is the raw 64-bit output.
		/// </summary>
		public ulong rand( ulong n_ )
		{
			ulong x = next();
			// For example, rand(9) gives x mod 10, a value from 0 to 9. The MaxValue case exists
			// because n_ + 1 would wrap to 0 there.
			return ( ulong.MaxValue == n_ ) ? x : x % ( n_ + 1 );
		}

		ulong next()
		{
			ulong x;
			if( _mti >= NN )
			{
				int i;
				for( i = 0 ; i < NN - MM ; i ++ )
				{
					x = ( _mt[i] & UM ) | ( _mt[i + 1] & LM );
					_mt[i] = _mt[i + MM] ^ ( x >> 1 ) ^ ( ( x & 1UL ) * MATRIX_A );
				}
				for( ; i < NN - 1 ; i ++ )
				{
					x = ( _mt[i] & UM ) | ( _mt[i + 1] & LM );
					_mt[i] = _mt[i + ( MM - NN )] ^ ( x >> 1 ) ^ ( ( x & 1UL ) * MATRIX_A );
				}
				x = ( _mt[NN - 1] & UM ) | ( _mt[0] & LM );
				_mt[NN - 1] = _mt[MM - 1] ^ ( x >> 1 ) ^ ( ( x & 1UL ) * MATRIX_A );
				_mti = 0;
			}

			// Then tempers the next stored word into the output.
			x = _mt[_mti ++];
			x ^= ( x >> 29 ) & 0x5555555555555555UL;
			x ^= ( x << 17 ) & 0x71D67FFFEDA60000UL;
			x ^= ( x << 37 ) & 0xFFF7EEE000000000UL;
			x ^= ( x >> 43 );
			return x;
		}
	}
}
