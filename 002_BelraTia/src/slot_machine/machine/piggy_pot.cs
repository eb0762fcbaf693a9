using System.Collections.Generic;

namespace slot_machine.machine
{
	/// <summary>
	/// The Rtppp machine (3 rows × 5 reels). Base spins pay lines and drop their bonus symbols
	/// into the pot; 250 of them (the gauge's 50 coins of 5) complete a step, and the count goes on
	/// from the remainder.
	/// </summary>
	public class piggy_pot : base_3_5_machine
	{
		public enum e_size : ushort
		{
			_default_use_line_size_ = 50,
			_step_symbol_size_      = 250,
		};

		byte _compleate_step;
		ushort _progress_symbol_count;

		public piggy_pot( ref List<symbol> symbol_l_
						, ref List<reel<symbol>> reel_l_
						, ref List<base_reel_decision> base_decision_l_
						, ref List<reel_decision> reel_decision_l_
						, ref slot.care_rule_manager care_rule_manager_
						, ulong seed_ = 0
						, byte use_line_size_ = (byte)e_size._default_use_line_size_ )
			: base( ref symbol_l_, ref reel_l_, ref base_decision_l_, ref reel_decision_l_, ref care_rule_manager_, use_line_size_, seed_ )
		{
		}

		/// <summary>
		/// Restores the pot (as the server keeps it): completed steps and symbols in the current step.
		/// The step's total bet and accumulated payout are the server's; the machine uses neither.
		/// </summary>
		public void set_progress_step( byte compleate_step_, ushort symbol_count_, ulong step_total_bet_, ulong acc_payout_ )
		{
			_compleate_step = compleate_step_;
			_progress_symbol_count = symbol_count_;
		}

		public byte get_compleate_step() { return _compleate_step; }
		public ushort get_progress_symbol_count() { return _progress_symbol_count; }

		public bool spin( uint level_, ref bet_info bet_info_, e_play_type t_, base_spin_result_5_rows_callback callback_, ulong seed_ = 0 )
		{
			base_spin_result_5_row<symbol> r = null;
			if( false == base_spin( level_, bet_info_, t_, seed_, ref r ) )
			{
				return false;
			}

			int count = _progress_symbol_count + function.count( _symbols_buf, ( symbol s ) => s.is_bonus() );
			if( (int)e_size._step_symbol_size_ <= count )
			{
				count -= (int)e_size._step_symbol_size_;
				_compleate_step ++;
				r.set_bonus();
			}
			_progress_symbol_count = (ushort)count;
			callback_( ref r );
			return true;
		}
	}
}
