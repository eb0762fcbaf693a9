using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using core.slot;
using slot_machine;
using slot_machine.machine;

public enum eSpinType { NORMAL, RE_SPIN, FREE_SPIN, FEATURE_SPECIAL_REEL, Null }

public enum eSLGameStatus { READY, SPIN_READY, SPIN, SPIN_ROLL_END, SPIN_WIN_SEQUENCE }

public enum SLOT_BIG_WIN_TYPE { NONE, FIVE_OK_KIND, BIG_WIN, MEGA_WIN, ULTRA_WIN, GRAND_WIN, EPIC_WIN, JACK_POT }

public enum SHOUT_TYPE { NONE, SHARE, JACK_POT }

/// <summary>
/// Spin button indexes of SlotObjManager.ChangeSpinBtn: 0 spin, 1 spinning, 2 skip, 3 stop auto.
/// </summary>
public enum eSpinBtnType { STOP = 2 }

public static class SpinState
{
	public const int SPIN_GAIN_COIN = 2;
}

/// <summary>
/// What a spin reports to the table: the coin won, the winning lines and the spin type.
/// </summary>
public class SlotSpinRequestParam
{
	public uint nBetId;
	public ulong lSeed;
	public ulong lTotalCoin;
	public ulong[] lines_arr;
	public eSpinType eSpin;
	public List<ulong> _free_spin_lines_l;
	public ulong _free_spin_total_coin;
}

public struct SlotWinPayLineParam
{
	public int win_pay_line_index;
	public uint nWinPayLineCount;
}

/// <summary>
/// Runs one slot machine screen: the bet, the spin sequence and the credit. The subclass turns a
/// spin click into results (sendSpinPacket); the reel manager rolls, shows the wins and ends the
/// spin with OnSpinEnd.
/// </summary>
public abstract class SlotManager : MonoBehaviour
{
	public List<bet_info> liBetInfo;
	public List<symbol> liSymbol;
	public List<reel<symbol>> liReelStrip;
	public List<base_reel_decision> liBaseDecision;
	public List<reel_decision> liDecision;

	public eSpinType eSpin { get; set; }
	public eSLGameStatus GameStatus { get; set; }
	public bool GetAutoSpin { get; set; }

	public ulong _my_coin;
	public int _bet_select_index;
	public int _free_spin_cnt;
	public int _max_free_spin_cnt;
	public int _re_spin_cnt;

	public bool _is_on_free_spin;
	public bool _is_on_re_spin;
	public bool _is_on_bonus;
	public bool isShowRespinResut;
	public bool isShowFreeSpinResult;
	public bool isFeatureAnimationDelay;
	public bool isFreeSpinAnimationDelay;
	public bool isObjectPoolOn;

	public ulong _gain_coin;
	public ulong _bonus_gold;
	public ulong lGainReSpinMoney;
	public ulong lGainFreeSpinTotalMoney;
	protected ulong lSpinBetMoney;

	public byte spin_player_count;

	public GameSoundManager sSoundMnager;
	public SpecialSound sSpecialSnd = new SpecialSound();

	protected SlotObjManager sSlotObjManager;
	protected ReelManager sReelManager;
	protected SlotReSpin sSlotReSpin;
	protected SlotFeature sSlotFeature;
	protected SlotFreeSpin sSlotFreeSpin;
	protected SlotMachine sSlotMachine;

	/// <summary>
	/// The reel data the machine is built from (SetReelParam's arguments), as the table's machine
	/// data answer brings it; a scene that holds its own sets it before Start.
	/// </summary>
	[Serializable]
	public class ReelParam
	{
		public uint nThemaId;
		public byte bGameId;
		public ulong[] lSeeds;
		public string strBetInfo = "", strSymbolSize = "", strStrip = "", strRate = "", strOption = "";
		/// <summary>
		/// The player's coins at the table.
		/// </summary>
		public ulong lCoin;
	}
	public static ReelParam reel_param;

	/// <summary>
	/// The symbol pools ("{id} Pool") the reels draw from.
	/// </summary>
	[SerializeField] protected core.system.objectpool.ObjectPoolingData[] arrPoolingData;

	[Serializable]
	public class SpecialSound
	{
		public GameSoundManager.SND_PARM_TIME[] liEgyptBigWheelsndParm = { new GameSoundManager.SND_PARM_TIME() };
	}

	packet_handler _send_packet = new packet_handler();
	public packet_handler get_send_packet { get { return _send_packet; } }
	SlotColleagueManager _colleague_manager;
	public SlotColleagueManager get_slot_colleague_manager
	{
		get
		{
			if (_colleague_manager == null) _colleague_manager = FindObjectOfType<SlotColleagueManager>();
			return _colleague_manager;
		}
	}

	internal bool _is_end_result;
	public bool get_end_result_check { get { return _is_end_result; } }

	ulong[] _seeds;
	int _seed_index;
	ulong _last_seed;

	protected void MustRegister()
	{
		sSlotObjManager = FindObjectOfType<SlotObjManager>();
		sReelManager = FindObjectOfType<ReelManager>();
		sSlotReSpin = FindObjectOfType<SlotReSpin>();
		sSlotFeature = FindObjectOfType<SlotFeature>();
		sSlotFreeSpin = FindObjectOfType<SlotFreeSpin>();
		sSlotMachine = FindObjectOfType<SlotMachine>();
		sSoundMnager = FindObjectOfType<GameSoundManager>();
		eSpin = eSpinType.NORMAL;
		GameStatus = eSLGameStatus.SPIN_READY;
	}

	/// <summary>
	/// The scene asks the table for its machine's data and starts when it is in: the machine is
	/// built, the credit shown and the spin button waits. The data is used once; the next scene asks
	/// again.
	/// </summary>
	IEnumerator Start()
	{
		if (reel_param == null) BelraTia.Networker.Instance._ringgame_worker.machine_data_request(BelraTia.GlobalInstance.Instance.data._ring_game_table_no);
		while (reel_param == null) yield return null;
		ReelParam p = reel_param;
		reel_param = null;
		foreach (core.system.objectpool.ObjectPoolingData d in arrPoolingData) BelraTia.GlobalInstance.Instance.poolManager.CreatePool(d);
		_seeds = p.lSeeds;
		_my_coin = p.lCoin;
		SetReelParam(p.nThemaId, p.bGameId, p.lSeeds, p.strBetInfo, p.strSymbolSize, p.strStrip, p.strRate, p.strOption);
		sSlotObjManager.set_my_credit(_my_coin);
		sSlotObjManager.ClickBetOkBtn(_bet_select_index);
		sSlotObjManager.ChangeSpinBtn(0);
		isObjectPoolOn = true;
		GameStatus = eSLGameStatus.READY;
	}

	protected virtual void SetReelParam(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption) { }
	protected virtual void sendSpinPacket() { }
	public virtual void get_free_spin_info() { }
	public virtual void check_win_pay_line_param(eSpinType _eSpinType) { }
	public virtual void SpecialStartNextSpin(Action _acEnd) { _acEnd(); }

	/// <summary>
	/// The seeds the table handed out, used in turn; 0 lets the machine keep its own state.
	/// </summary>
	public ulong GetSeedKeyUse()
	{
		_is_end_result = false;
		if (_seeds == null || _seeds.Length == 0) return 0;
		ulong seed = _seeds[_seed_index % _seeds.Length];
		_seed_index++;
		return seed;
	}

	public void set_spin_last_seed(ulong _lSeed) { _last_seed = _lSeed; }

	/// <summary>
	/// A spin's result is in: the table hears of its bet and win (for free spins, the whole batch's)
	/// with the next cs_spin_request.
	/// </summary>
	public void AddSlotSpinRequestParam(SlotSpinRequestParam _param)
	{
		_send_packet._bet_coin = _param.eSpin == eSpinType.NORMAL || _param.eSpin == eSpinType.FEATURE_SPECIAL_REEL ? lSpinBetMoney : 0;
		_send_packet._win_coin = _param.eSpin == eSpinType.FREE_SPIN ? _param._free_spin_total_coin : _param.lTotalCoin;
		_is_end_result = true;
	}

	public void SpinClick()
	{
		sSlotObjManager.InitNextReelGameParam();
		sendSpinPacket();
	}

	/// <summary>
	/// Not enough coins for the bet: the screen goes back to waiting for a spin.
	/// </summary>
	public void ShortageSpinMoney()
	{
		GetAutoSpin = false;
		GameStatus = eSLGameStatus.READY;
		sSlotObjManager.ChangeSpinBtn(0);
		sSlotObjManager.SetBetBtnNoTouch(false);
	}

	/// <summary>
	/// Tiers by the win's multiple of the total bet: 10x big, 20x mega, 30x ultra, 40x grand, 50x
	/// epic; a free-spin round's total (_isTotal) is tiered the same way.
	/// </summary>
	public SLOT_BIG_WIN_TYPE CheckBigWinType(ulong _lGain, bool _isTotal = false)
	{
		ulong bet = liBetInfo[_bet_select_index].get_total_bet();
		if (bet == 0 || _lGain == 0) return SLOT_BIG_WIN_TYPE.NONE;
		ulong multiple = _lGain / bet;
		if (multiple >= 50) return SLOT_BIG_WIN_TYPE.EPIC_WIN;
		if (multiple >= 40) return SLOT_BIG_WIN_TYPE.GRAND_WIN;
		if (multiple >= 30) return SLOT_BIG_WIN_TYPE.ULTRA_WIN;
		if (multiple >= 20) return SLOT_BIG_WIN_TYPE.MEGA_WIN;
		if (multiple >= 10) return SLOT_BIG_WIN_TYPE.BIG_WIN;
		return SLOT_BIG_WIN_TYPE.NONE;
	}

	/// <summary>
	/// The end of every spin: the gain is credited, a pending bonus runs, then free spins go on,
	/// the auto spin goes on, or the screen waits for a click.
	/// </summary>
	public void OnSpinEnd()
	{
		if (eSpin != eSpinType.FREE_SPIN || isShowFreeSpinResult)
		{
			ulong gain = eSpin == eSpinType.FREE_SPIN ? lGainFreeSpinTotalMoney : _gain_coin;
			_my_coin += gain;
			sSlotObjManager.set_my_credit(_my_coin, false);
		}
		if (isShowFreeSpinResult)
		{
			isShowFreeSpinResult = false;
			lGainFreeSpinTotalMoney = 0;
			eSpin = eSpinType.NORMAL;
		}
		isShowRespinResut = false;
		_gain_coin = 0;
		_bonus_gold = 0;
		if (eSpin == eSpinType.FEATURE_SPECIAL_REEL) eSpin = eSpinType.NORMAL;
		NextSpin();
	}

	/// <summary>
	/// Goes on after a spin: a pending bonus runs first; then free spins and the auto spin go on
	/// without a click, else the screen waits for one.
	/// </summary>
	public void NextSpin()
	{
		GameStatus = eSLGameStatus.SPIN_READY;
		SpecialStartNextSpin(() =>
		{
			if (_is_on_re_spin) eSpin = eSpinType.RE_SPIN;
			else if (eSpin == eSpinType.RE_SPIN) eSpin = _free_spin_cnt > 0 ? eSpinType.FREE_SPIN : eSpinType.NORMAL;
			if (_is_on_free_spin && eSpin == eSpinType.NORMAL)
			{
				eSpin = eSpinType.FREE_SPIN;
				lGainFreeSpinTotalMoney = 0;
			}
			if (eSpin != eSpinType.NORMAL || GetAutoSpin)
			{
				SpinClick();
				return;
			}
			GameStatus = eSLGameStatus.READY;
			sSlotObjManager.SetBetBtnNoTouch(false);
			sSlotObjManager.ChangeSpinBtn(0);
		});
	}

	/// <summary>
	/// The auto spin's first spin.
	/// </summary>
	public void move_next_spin()
	{
		if (GameStatus != eSLGameStatus.READY) return;
		GameStatus = eSLGameStatus.SPIN_READY;
		SpinClick();
	}
}
