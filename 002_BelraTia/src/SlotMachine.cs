using System.Collections.Generic;
using UnityEngine;
using slot_machine;

namespace core.slot
{
	/// <summary>
	/// The machine behind a slot screen: reads the reel data and runs each spin's math.
	/// </summary>
	public abstract class SlotMachine : MonoBehaviour
	{
		protected SlotManager _slot_manager;
		protected ReelManager _reel_manager;
		protected SlotColleagueManager _colleague_manager;

		public virtual void SetReelInfo(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption) { }
		public virtual bool RunSpinMachine(bet_info _BetInfo, ulong _lSeed) { return false; }

		protected void find_colleague_manager()
		{
			_colleague_manager = _slot_manager.get_slot_colleague_manager;
		}

		/// <summary>
		/// Care bets (the rule's values) are played in place of others and are not offered.
		/// </summary>
		protected void set_delete_care_show_bet(ref List<bet_info> _liBetInfo, Dictionary<uint, uint> _dCareRule)
		{
			if (_dCareRule == null) return;
			_liBetInfo.RemoveAll(b => _dCareRule.ContainsValue(b.get_id()));
		}

		/// <summary>
		/// The screen starts on the smallest bet.
		/// </summary>
		protected void SetMinBetId()
		{
			int min = 0;
			for (int i = 1; i < _slot_manager.liBetInfo.Count; i++)
				if (_slot_manager.liBetInfo[i].get_total_bet() < _slot_manager.liBetInfo[min].get_total_bet()) min = i;
			_slot_manager._bet_select_index = min;
		}
	}
}
