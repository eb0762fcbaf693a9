using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using slot_machine.machine;

/// <summary>
/// Runs the Bojph bonus owed after a spin: the puzzle wheel for a full puzzle step, the mega wheel
/// once all nine puzzles are won. The prize is credited when the wheel is collected.
/// </summary>
public class BojphBonus : MonoBehaviour
{
	/// <summary>
	/// The nine puzzle prize multiples, by puzzle id - 61.
	/// </summary>
	public byte[] _bonus_puzzle_multiple_data_arr = new byte[(int)puzzle_heist.e_size._puzzle_size_];

	[SerializeField] BojphPuzzleSpin _puzzle_spin;
	[SerializeField] BojphMegaWheel _mega_wheel;
	[SerializeField] Animator _ani_mega;
	[SerializeField] GameObject _go_btn_mega_collect;

	ulong _total_bet;
	/// <summary>
	/// The prizes of the puzzles won so far, by puzzle number - 1.
	/// </summary>
	ulong[] _puzzle_data_arr = new ulong[(int)puzzle_heist.e_size._puzzle_size_];
	ulong _puzzle_payout, _mega_payout;
	byte _puzzle_no;
	uint _mega_multiple;
	bool _is_collect;
	bool _is_mega_init;
	puzzle_heist.puzzle_spin_result _free_puzzle;
	puzzle_heist.mega_bonus_result _free_mega;
	puzzle_heist.user_progress_info _free_progress;

	/// <summary>
	/// Once the machine is built, the bonus wilds get their prize multiples from its bonus data.
	/// </summary>
	IEnumerator Start()
	{
		BojphMachine machine = FindObjectOfType<BojphMachine>();
		while (machine._Indicator._machine == null) yield return null;
		puzzle_heist.bonus_manager data = null;
		machine._Indicator._machine.get_bonus_data(ref data);
		BojphGlobalData.Instance.set_free_bonus_multiple_data(data._wild_multiple_l.ConvertAll(m => (ushort)m).ToArray());
	}

	public void set_total_bet(ulong _lTotalBet) { _total_bet = _lTotalBet; }
	public ulong get_total_bet() { return _total_bet; }

	public void set_puzzle_result(ulong _lPayout, byte _bPuzzleNo)
	{
		_puzzle_payout = _lPayout;
		_puzzle_no = _bPuzzleNo;
	}

	public void set_mega_result(ulong _lPayout, uint _nMultiple)
	{
		_mega_payout = _lPayout;
		_mega_multiple = _nMultiple;
	}

	/// <summary>
	/// A bonus won inside a free spin comes with the batch; it plays after that spin.
	/// </summary>
	public void set_free_spin_bonus_data(ref puzzle_heist.puzzle_spin_result _puzzle, ref puzzle_heist.mega_bonus_result _mega, ref puzzle_heist.user_progress_info _progress)
	{
		_free_puzzle = _puzzle;
		_free_mega = _mega;
		_free_progress = _progress;
	}

	/// <summary>
	/// The collect button of either wheel.
	/// </summary>
	public void click_collect() { _is_collect = true; }

	public void StartBonusEvent(Action _acEnd)
	{
		StartCoroutine(event_bonus(_acEnd));
	}

	IEnumerator event_bonus(Action _acEnd)
	{
		SlotManager slot = FindObjectOfType<SlotManager>();
		BojphMachine machine = FindObjectOfType<BojphMachine>();
		BojphBonusPanel panel = FindObjectOfType<BojphBonusPanel>();
		puzzle_heist ph = machine._Indicator._machine;
		_puzzle_payout = _mega_payout = 0;
		_puzzle_no = 0;
		bool is_free = _free_puzzle != null || _free_mega != null;
		if (is_free)
		{
			if (_free_puzzle != null) set_puzzle_result(_free_puzzle.get_payout(), _free_puzzle.get_puzzle_no());
			if (_free_mega != null) set_mega_result(_free_mega.get_payout(), _free_mega.get_multiple());
			_free_puzzle = null;
			_free_mega = null;
		}
		else
		{
			// The owed bonus is played by the machine now: a puzzle spin, then the mega bonus if
			// that filled the ninth puzzle.
			machine.RunSpinMachine(slot.liBetInfo[slot._bet_select_index], slot.GetSeedKeyUse());
			if (ph.is_next_mega_bonus()) machine.RunSpinMachine(slot.liBetInfo[slot._bet_select_index], slot.GetSeedKeyUse());
		}
		slot._is_end_result = true;
		puzzle_heist.bonus_manager data = null;
		ph.get_bonus_data(ref data);
		for (int i = 0; i < (int)puzzle_heist.e_size._puzzle_size_; i++) _bonus_puzzle_multiple_data_arr[i] = (byte)data._puzzle_multiple_arr[i];

		if (_puzzle_no != 0)
		{
			_puzzle_data_arr[_puzzle_no - 1] = _puzzle_payout;
			_puzzle_spin.gameObject.SetActive(true);
			_puzzle_spin.set_result_index(_puzzle_no);
			yield return _puzzle_spin.event_start();
			_is_collect = false;
			while (!_is_collect) yield return null;
			_puzzle_spin.gameObject.SetActive(false);
			yield return panel.event_collect_move_particle(_puzzle_no, _puzzle_data_arr);
			panel.complete_puzzle_play(is_free ? eSpinType.FREE_SPIN : eSpinType.NORMAL);
			credit(slot, _puzzle_payout);
		}
		if (_mega_multiple != 0 && _mega_payout != 0)
		{
			yield return panel.set_win_puzzle_ani();
			panel.init_complete_mega_bonus();
			_mega_wheel.gameObject.SetActive(true);
			if (!_is_mega_init)
			{
				_is_mega_init = true;
				List<uint> stream = new List<uint>();
				while (stream.Count < 30) stream.AddRange(data._mega_multiple_l.Count > 0 ? data._mega_multiple_l : new List<uint> { 1 });
				_mega_wheel.InitReelLine(stream);
			}
			bool is_end = false;
			ReelControlManager rc = FindObjectOfType<ReelControlManager>();
			_mega_wheel.SetReelTurnParm(0f, 3f, rc.FreeSpin, 0f);
			_mega_wheel.set_result_index(_mega_multiple, () => is_end = true);
			_mega_wheel.SpinLine(_ani_mega);
			while (!is_end) yield return null;
			if (_go_btn_mega_collect != null) _go_btn_mega_collect.SetActive(true);
			_is_collect = false;
			while (!_is_collect) yield return null;
			if (_go_btn_mega_collect != null) _go_btn_mega_collect.SetActive(false);
			_mega_wheel.gameObject.SetActive(false);
			panel.complete_mega_bonus();
			_puzzle_data_arr = new ulong[(int)puzzle_heist.e_size._puzzle_size_];
			credit(slot, _mega_payout);
			_mega_multiple = 0;
		}
		_acEnd();
	}

	void credit(SlotManager _slot, ulong _lPayout)
	{
		_slot._my_coin += _lPayout;
		FindObjectOfType<SlotObjManager>().set_my_credit(_slot._my_coin);
		_slot.get_send_packet._bet_coin = 0;
		_slot.get_send_packet._win_coin = _lPayout;
		_slot.get_send_packet.cs_spin_request();
	}
}
