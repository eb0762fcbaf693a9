/*
 * Drives the puzzle_heist machine one step per run call, in a fixed priority order: a pending
 * puzzle spin, then a pending mega bonus, then a base spin or, when the previous base spin hit a
 * scatter, the free-spin batch instead. Each kind of outcome returns through its own result
 * overload and reaches BojphSlotManager. Only the base spin queues the shared SlotSpinRequestParam
 * on SlotManager, while the batch's total travels with the request handed to BojphSlotManager.
 * _is_scatter carries the scatter state from one run to the next.
 */
using System.Collections.Generic;
using slot_machine;
using slot_machine.machine;

namespace slot_machine_net
{
	/// <summary>
	/// Bridges the puzzle_heist machine to the Bojph screen, as wild_nightmare_indicator does for
	/// its machine: each run plays what is owed (a puzzle spin, the mega bonus, the free-spin batch
	/// after a scatter hit, or a base spin) and hands the result to BojphSlotManager.
	/// </summary>
	public class puzzle_heist_indicator
	{
		public puzzle_heist _machine;
		public puzzle_heist.bonus_manager _bonus_manager;
		/// <summary>
		/// Set by a base spin's result and cleared only after a free-spin batch succeeds; it picks
		/// the branch run takes next time.
		/// </summary>
		private bool _is_scatter;
		private SlotSpinRequestParam _spin_request = new SlotSpinRequestParam();
		private SlotManager _slot_manager;
		private BojphSlotManager _bojph_slot_manager;

		private void result(ref base_spin_result_5_row<symbol> r_)
		{
			int scount = r_.get_result_match_line().Count;
			_spin_request.lTotalCoin = r_.get_return_coin();
			_spin_request.lines_arr = new ulong[scount];
			for (int li = 0; li < scount; li++)
			{
				_spin_request.lines_arr[li] = r_.get_result_match_line()[li].get_line_no();
			}
			// Zeroed so a batch total left from an earlier free-spin run is not carried into a
			// base spin's request.
			_spin_request._free_spin_total_coin = 0;
			_spin_request.eSpin = _slot_manager.eSpin;
			_slot_manager.AddSlotSpinRequestParam(_spin_request);

			_bojph_slot_manager.SetSpinResult(ref r_);

			// The same scatter flag steers both this indicator's next run and the manager's
			// free-spin state.
			_is_scatter = r_.is_hit_scatter();
			_slot_manager._is_on_free_spin = _is_scatter;
			_slot_manager._is_on_bonus = r_.is_hit_bonus();
		}

		/// <summary>
		/// The batch's total (line wins and bonus-wild prizes) is what the table is told of.
		/// </summary>
		private void result(ref List<puzzle_heist.feature_result> l_)
		{
			ulong total = 0;
			// A fresh list each batch, so line numbers from an earlier batch are never mixed in.
			_spin_request._free_spin_lines_l = new List<ulong>();
			for (int li = 0; li < l_.Count; li++)
			{
				// Example: two results paying 30 + 5 and 0 + 10 give a total of 45.
				total += l_[li].get_return_coin() + l_[li].get_all_wild_bonus();
				for (int j = 0; j < l_[li].get_result_match_line().Count; j++)
				{
					_spin_request._free_spin_lines_l.Add(l_[li].get_result_match_line()[j].get_line_no());
				}
			}
			_spin_request._free_spin_total_coin = total;
			_bojph_slot_manager.SetSpinResult(ref l_, _spin_request, 0);
		}

		private void result(ref puzzle_heist.puzzle_spin_result r_)
		{
			_bojph_slot_manager.SetSpinResult(ref r_);
		}

		private void result(ref puzzle_heist.mega_bonus_result r_)
		{
			_bojph_slot_manager.SetSpinResult(ref r_);
		}

		public bool run(int level_, bet_info bet_Info_, ulong l_seed_, e_play_type e_play_type_)
		{
			bet_info bet_info = bet_Info_;
			_spin_request.nBetId = bet_Info_.get_id();
			_spin_request.lSeed = l_seed_;
			_slot_manager.set_spin_last_seed(l_seed_);
			// A pending puzzle spin or mega bonus is played before any base or free spin, even
			// while _is_scatter is set, and leaves _is_scatter untouched.
			if (_machine.is_next_puzzle_spin())
			{
				return _machine.puzzle_spin(this.result, l_seed_);
			}
			if (_machine.is_next_mega_bonus())
			{
				return _machine.mega_bonus(this.result, l_seed_);
			}
			if (_is_scatter == false)
			{
				return _machine.spin((uint)level_, ref bet_info, e_play_type_, this.result, l_seed_);
			}
			// This overload plays a batch of the machine's default free-spin size and reports
			// through the matching result overload.
			if (false == _machine.spin((uint)level_, ref bet_info, this.result, l_seed_, (byte)puzzle_heist.e_size._default_freespin_size_))
			{
				return false;
			}
			// Cleared only on success, so a failed batch is tried again on the next run.
			_is_scatter = false;
			return true;
		}

		public void SetSlotManager(SlotManager slot_manager_)
		{
			_slot_manager = slot_manager_;
			// GetComponent looks only on the SlotManager's own GameObject, so BojphSlotManager
			// must be a component there.
			_bojph_slot_manager = _slot_manager.GetComponent<BojphSlotManager>();
		}

		public void SetReelList(List<bet_info> _liBetInfo, ref slot.care_rule_manager care_rule_manager_)
		{
			// _bonus_manager is never assigned in this class; it goes to the constructor by ref,
			// so whatever the constructor leaves in it is what the field then holds.
			_machine = new puzzle_heist(ref _slot_manager.liSymbol
									  , ref _slot_manager.liReelStrip
									  , ref _slot_manager.liBaseDecision
									  , ref _slot_manager.liDecision
									  , ref care_rule_manager_
									  , ref _bonus_manager);
		}
	}
}
