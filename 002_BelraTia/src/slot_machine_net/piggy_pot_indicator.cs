/*
 * Plays one piggy_pot base spin per run call and turns its outcome into a SlotSpinRequestParam for
 * the SlotManager. SetSlotManager must come before SetReelList, which builds the machine from the
 * manager's symbol, strip and decision lists. run records the bet id and seed, and the machine
 * calls back result, which fills the request with the payout and winning line numbers, keeps the
 * result in _result and queues the request.
 */
using System.Collections.Generic;
using slot_machine;
using slot_machine.machine;

namespace slot_machine_net
{
	/// <summary>
	/// Bridges the piggy_pot machine to the Rtppp screen, as wild_nightmare_indicator does for its
	/// machine: each run plays a base spin, reports it to the table and keeps it for the screen.
	/// </summary>
	public class piggy_pot_indicator
	{
		public piggy_pot _machine = null;
		public base_spin_result_5_row<symbol> _result;
		/// <summary>
		/// One request object serves every spin; run and result overwrite its fields before each
		/// AddSlotSpinRequestParam call.
		/// </summary>
		private SlotSpinRequestParam _spin_request = new SlotSpinRequestParam();
		private SlotManager _slot_manager;

		private void result( ref base_spin_result_5_row<symbol> r_ )
		{
			int scount = r_.get_result_match_line().Count;
			_spin_request.lTotalCoin = r_.get_return_coin();
			_spin_request.lines_arr = new ulong[ scount ];
			for( int li = 0 ; li < scount ; li ++ )
			{
				_spin_request.lines_arr[ li ] = r_.get_result_match_line()[ li ].get_line_no();
			}
			_spin_request.eSpin = _slot_manager.eSpin;
			_result = r_;
			// The bonus flag on the manager follows only the latest spin.
			_slot_manager._is_on_bonus = r_.is_hit_bonus();
			_slot_manager.AddSlotSpinRequestParam( _spin_request );
		}

		public bool run( int level_, bet_info bet_Info_, ulong l_seed_, e_play_type e_play_type_ )
		{
			bet_info bet_info = bet_Info_;
			_spin_request.nBetId = bet_Info_.get_id();
			_spin_request.lSeed = l_seed_;
			_slot_manager.set_spin_last_seed( l_seed_ );
			// spin takes the bet by ref, so the parameter is first copied into a local.
			return _machine.spin( (uint)level_, ref bet_info, e_play_type_, this.result, l_seed_ );
		}

		public void SetSlotManager( SlotManager slot_manager_ )
		{
			_slot_manager = slot_manager_;
		}

		public void SetReelList( List<bet_info> _liBetInfo, ref slot.care_rule_manager care_rule_manager_ )
		{
			_machine = new piggy_pot( ref _slot_manager.liSymbol
									, ref _slot_manager.liReelStrip
									, ref _slot_manager.liBaseDecision
									, ref _slot_manager.liDecision
									, ref care_rule_manager_ );
		}
	}
}
