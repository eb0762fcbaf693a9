using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reels of one machine: places the results, rolls the reels, and once every reel reported
/// its end registers the wins and runs the win display (check_reel_end, then SpinEndInterval,
/// which ends the spin).
/// </summary>
public abstract class ReelManager : MonoBehaviour
{
	[SerializeField] protected ReelLine[] _reel_lines_arr;
	public ReelEffect _reel_effect;
	public ReelControlManager _reel_control_manager;
	public byte bShowOneReelSymbolCnt = 3;
	[SerializeField] protected GameObject goWinScatterMiddle;
	[SerializeField] protected GameObject goWinBonusMiddle;
	[SerializeField] protected GameObject goSpecialSymbolBg;
	/// <summary>
	/// One object per pay line, shown while the line pays.
	/// </summary>
	[SerializeField] protected GameObject[] arrGoPayLine;

	protected SlotManager _slot_manager;
	protected SlotObjManager _slot_obj_manager;
	protected SlotFeature _slot_feature;
	protected SlotFreeSpin _slot_free_spin;
	protected SlotReSpin _slot_re_spin;

	protected ReelControlManager.SpinControlParm SpinParam;
	protected bool roll_end;
	protected bool reel_end;
	protected Action acEndEvent;
	protected SLOT_BIG_WIN_TYPE _e_slot_big_win_type;
	public SLOT_BIG_WIN_TYPE get_slot_big_win_type { get { return _e_slot_big_win_type; } }
	protected float _five_of_kind_time;
	public float SetFiveOfKindTime { set { _five_of_kind_time = value; } }

	public List<byte[]> _pay_line_data_l = new List<byte[]>();
	public List<Symbol> _win_symbol_l = new List<Symbol>();
	protected List<int> _index_win_line_l = new List<int>();
	protected List<Symbol> _scatter_symbol_l = new List<Symbol>();
	protected List<Symbol> bonus_symbol_l = new List<Symbol>();
	protected WaitForSeconds _wfs_1_0f = new WaitForSeconds(1f);
	protected WaitForSeconds _wfs_1_5f = new WaitForSeconds(1.5f);
	protected WaitForSeconds _wfs_2_0f = new WaitForSeconds(2f);

	public List<byte[]> liBSymbolResultIndex = new List<byte[]>();
	protected byte[] arrBSymbolResultIndex;
	readonly List<SlotWinPayLineParam> _win_line_param_l = new List<SlotWinPayLineParam>();
	public List<SlotWinPayLineParam> get_win_line_param { get { return _win_line_param_l; } }
	public bool get_use_double_win_up { get { return false; } }

	int _n_end_reel_count;

	protected void MustRegisterReel()
	{
		_slot_manager = FindObjectOfType<SlotManager>();
		_slot_obj_manager = FindObjectOfType<SlotObjManager>();
		_slot_feature = FindObjectOfType<SlotFeature>();
		_slot_free_spin = FindObjectOfType<SlotFreeSpin>();
		_slot_re_spin = FindObjectOfType<SlotReSpin>();
		if (_reel_effect == null) _reel_effect = FindObjectOfType<ReelEffect>();
		if (_reel_control_manager == null) _reel_control_manager = FindObjectOfType<ReelControlManager>();
		for (int i = 0; i < _reel_lines_arr.Length; i++) _reel_lines_arr[i].set_reel_index(i);
	}

	public virtual byte[,] get_first_reel() { return null; }
	public virtual byte[] get_pay_line_data(int _nWinPayLineIndex, uint _nWinPayLineCount) { return null; }

	public int get_reel_count() { return _reel_lines_arr.Length; }
	public ReelLine get_reel_line(int _nIndex) { return _reel_lines_arr[_nIndex]; }

	public Symbol GetSymbol(GameObject _goPooled, long _nID)
	{
		Symbol s = _goPooled.GetComponent<Symbol>();
		s.n_symbol_id = (uint)_nID;
		return s;
	}

	/// <summary>
	/// Builds the reels from strip set 0 and shows the first board.
	/// </summary>
	public void initReelLine(List<uint[]> _liStrip)
	{
		byte[,] first = get_first_reel();
		for (int i = 0; i < _reel_lines_arr.Length && i < _liStrip.Count; i++)
		{
			uint[] rows = new uint[bShowOneReelSymbolCnt];
			for (int r = 0; r < rows.Length; r++) rows[r] = first != null ? first[i, r] : _liStrip[i][r % _liStrip[i].Length];
			_reel_lines_arr[i].init_reel(_liStrip[i], rows);
		}
	}

	public void SetRenewalReel(List<List<uint>> _liStream)
	{
		for (int i = 0; i < _reel_lines_arr.Length && i < _liStream.Count; i++)
			_reel_lines_arr[i].set_stream(_liStream[i]);
	}

	/// <summary>
	/// The result rows of each reel, read from the strips at the stop positions; a reel showing a
	/// scatter (21) or jackpot (51) symbol gets its order among such reels for the stop sound.
	/// </summary>
	public void register_symbol()
	{
		arrBSymbolResultIndex = liBSymbolResultIndex[0];
		int scatter = 0, jackpot = 0;
		for (int i = 0; i < _reel_lines_arr.Length; i++)
		{
			ReelLine line = _reel_lines_arr[i];
			List<uint> stream = line._stream_l;
			uint[] ids = line.arrNResultSymbol;
			for (int r = 0; r < ids.Length; r++) ids[r] = stream[(arrBSymbolResultIndex[i] + r) % stream.Count];
			line.nScatterOn = Array.IndexOf(ids, 21u) >= 0 ? scatter++ : -1;
			line.nJackpotOn = Array.IndexOf(ids, 51u) >= 0 ? jackpot++ : -1;
			line.nBonusOn = -1;
		}
	}

	public void add_win_line(SlotWinPayLineParam _param) { _win_line_param_l.Add(_param); }

	public void ClearWinAnimation(bool _isAll)
	{
		StopCoroutine("WinAniSequence");
		SetShowAllMark(false);
		set_show_all_mark_disable(false, true);
		SetAllPayLine(false);
		_slot_obj_manager.SetAniWinGold(false);
		_win_line_param_l.Clear();
	}

	/// <summary>
	/// Rolls the reels for the spin type: normal and feature spins with the Normal parameters, free
	/// spins and re-spins through the machine's own rolls.
	/// </summary>
	public void StartRoll(bool _isStart, bool _isSkip)
	{
		_slot_manager.GameStatus = eSLGameStatus.SPIN;
		_n_end_reel_count = 0;
		_e_slot_big_win_type = SLOT_BIG_WIN_TYPE.NONE;
		if (_slot_manager.eSpin == eSpinType.FREE_SPIN)
		{
			SpinParam = _reel_control_manager.FreeSpin;
			RollFreeSpin();
		}
		else if (_slot_manager.eSpin == eSpinType.RE_SPIN)
		{
			SpinParam = _reel_control_manager.Normal;
			RollReSpin();
		}
		else
		{
			SpinParam = _reel_control_manager.Normal;
			float acc = 0f;
			for (int i = 0; i < _reel_lines_arr.Length; i++)
			{
				float thrill = GetThrillTime(i);
				_reel_lines_arr[i].SetReelTurnParm(SpinParam.fStartUpDelay * i, SpinParam.fSpinTime + SpinParam.fSpinInterval * i + acc, SpinParam, thrill);
				_reel_lines_arr[i].SpinLine(false);
				acc += thrill;
			}
		}
	}

	protected virtual void RollFreeSpin() { }
	protected virtual void RollReSpin() { }

	public float GetThrillTime(int _nReelIndex) { return CheckSpecialThrillTime(_nReelIndex); }
	protected virtual float CheckSpecialThrillTime(int _nReelIndex, int _nChasingType = -1) { return 0f; }

	/// <summary>
	/// A reel (tag 0) or a re-spin cell (tag 15) stopped; after the last one the roll ends.
	/// </summary>
	public void EndReelLine(int _nTag)
	{
		_n_end_reel_count++;
		if (_n_end_reel_count < (_nTag == 15 ? 15 : _reel_lines_arr.Length)) return;
		_n_end_reel_count = 0;
		_slot_manager.GameStatus = eSLGameStatus.SPIN_ROLL_END;
		CheckAbleRollEnd(() => StartCoroutine(roll_end_sequence()));
	}

	/// <summary>
	/// The scatters that start free spins show before the win display.
	/// </summary>
	IEnumerator roll_end_sequence()
	{
		_scatter_symbol_l.Clear();
		if (_slot_manager.eSpin == eSpinType.NORMAL && _slot_manager._is_on_free_spin)
			for (int i = 0; i < _reel_lines_arr.Length; i++)
				for (int r = 0; r < bShowOneReelSymbolCnt; r++)
					if (_reel_lines_arr[i].get_show_symbol(r).get_symbol_id == 21u) _scatter_symbol_l.Add(_reel_lines_arr[i].get_show_symbol(r));
		if (_scatter_symbol_l.Count > 0) yield return ShowAllScatter();
		if (bonus_symbol_l.Count > 0) yield return ShowAllBonus();
		yield return check_reel_end();
	}

	protected virtual void CheckAbleRollEnd(Action _acRollEndEvent)
	{
		roll_end = false;
		reel_end = false;
		register_symbol_win();
		_acRollEndEvent();
	}

	protected virtual IEnumerator check_reel_end()
	{
		StartCoroutine("SpinEndInterval");
		yield break;
	}

	protected virtual IEnumerator SpinEndInterval()
	{
		if (roll_end) yield break;
		roll_end = true;
		set_win_text_to_free_spin();
		if (_slot_manager._gain_coin > 0) SetWinGold();
		if (_slot_manager.isShowFreeSpinResult) yield return _slot_free_spin.start_result_animation();
		_slot_manager.OnSpinEnd();
	}

	protected virtual IEnumerator WinAniSequence() { yield break; }
	protected virtual IEnumerator ShowAllScatter() { yield break; }
	protected virtual IEnumerator ShowAllBonus() { yield break; }

	/// <summary>
	/// The win symbols of this spin, by spin type.
	/// </summary>
	public void register_symbol_win()
	{
		_pay_line_data_l.Clear();
		_win_symbol_l.Clear();
		_index_win_line_l.Clear();
		if (_slot_manager.eSpin == eSpinType.FEATURE_SPECIAL_REEL) _slot_feature.register_symbol_win();
		else if (_slot_manager.eSpin == eSpinType.RE_SPIN) _slot_re_spin.register_symbol_win();
		else normal_register_symbol_win();
	}

	public virtual void normal_register_symbol_win()
	{
		for (int i = 0; i < _win_line_param_l.Count; i++)
		{
			byte[] data = get_pay_line_data(_win_line_param_l[i].win_pay_line_index, _win_line_param_l[i].nWinPayLineCount);
			_pay_line_data_l.Add(data);
			for (int j = 0; j < _reel_lines_arr.Length; j++)
			{
				if (data[j] == byte.MaxValue) continue;
				Symbol s = _reel_lines_arr[j].get_show_symbol(data[j]);
				if (!_win_symbol_l.Contains(s)) _win_symbol_l.Add(s);
			}
		}
	}

	public void SetShowAllMark(bool _isOn)
	{
		for (int i = 0; i < _win_symbol_l.Count; i++) _win_symbol_l[i].set_win_eff(_isOn);
	}

	/// <summary>
	/// Dims the shown symbols that did not win (or, with _isAll, every shown symbol).
	/// </summary>
	public void set_show_all_mark_disable(bool _isOn, bool _isAll = false)
	{
		for (int i = 0; i < _reel_lines_arr.Length; i++)
			for (int r = 0; r < bShowOneReelSymbolCnt; r++)
			{
				Symbol s = _reel_lines_arr[i].get_show_symbol(r);
				s.set_show_disable_img(_isOn && !_isAll && !_win_symbol_l.Contains(s));
			}
	}

	/// <summary>
	/// Shows the lines this spin won (_win_line_param_l, whichever spin type filled it).
	/// </summary>
	public void SetAllPayLine(bool _isOn)
	{
		if (arrGoPayLine == null) return;
		for (int i = 0; i < arrGoPayLine.Length; i++)
			if (arrGoPayLine[i] != null) arrGoPayLine[i].SetActive(_isOn && _win_line_param_l.Exists(p => p.win_pay_line_index == i));
	}

	public void SetSpecialSymbolBackGround(bool _isOn)
	{
		if (goSpecialSymbolBg != null) goSpecialSymbolBg.SetActive(_isOn);
	}

	public void SetWinAniGold(bool _isOn, bool _isSkip = false, bool _isDouble = false, uint _nMultiple = 2)
	{
		if (_isOn && _isDouble) StartCoroutine(_slot_obj_manager.event_set_ani_win_gold_double(_slot_manager._gain_coin, _nMultiple));
		else _slot_obj_manager.SetAniWinGold(_isOn, _slot_manager._gain_coin, _isSkip);
	}

	/// <summary>
	/// Shows this spin's win (or the free-spin total) in the total-win box.
	/// </summary>
	public void SetWinGold()
	{
		_slot_obj_manager.set_win_text(1);
		_slot_obj_manager.set_total_win(_slot_manager.eSpin == eSpinType.FREE_SPIN ? _slot_manager.lGainFreeSpinTotalMoney : _slot_manager._gain_coin);
	}

	public void set_win_text_to_free_spin()
	{
		if (_slot_manager.eSpin != eSpinType.FREE_SPIN) return;
		_slot_manager.lGainFreeSpinTotalMoney += _slot_manager._gain_coin;
		_slot_obj_manager.set_total_win(_slot_manager.lGainFreeSpinTotalMoney);
	}

	public void ins_five_of_kind(int _nReelIndex = -1)
	{
		_five_of_kind_time = 2f;
		_slot_obj_manager.show_five_of_kind(true);
	}

	public IEnumerator show_big_win_ani(ulong _lMoney = 0, ulong _lSocialCode = 0)
	{
		yield return _slot_obj_manager.SetAniBigWinGold(_lMoney == 0 ? _slot_manager._gain_coin : _lMoney, _lSocialCode);
	}

	public IEnumerator ImmediatelyStopReel()
	{
		for (int i = 0; i < _reel_lines_arr.Length; i++) _reel_lines_arr[i].immediately_stop();
		yield break;
	}

	/// <summary>
	/// The skip button: the win count jumps to its end.
	/// </summary>
	public void SkipFunctionOn()
	{
		if (_slot_manager.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE && _slot_manager._gain_coin > 0)
			_slot_obj_manager.SetAniWinGold(true, _slot_manager._gain_coin, true);
	}
}
