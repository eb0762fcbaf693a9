using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// What the free-spin, re-spin and feature parts of a machine share: the managers they talk to.
/// </summary>
public abstract class SlotSpecial : MonoBehaviour
{
	protected SlotManager _slot_manager;
	protected ReelManager _reel_manager;
	protected SlotObjManager _slot_obj_manager;
	protected SlotFeature _slot_feature;
	protected SlotFreeSpin _slot_free_spin;
	protected SlotReSpin _slot_re_spin;
	protected WaitForSeconds wfs0_02 = new WaitForSeconds(0.02f);

	protected void MustRegister()
	{
		_slot_manager = FindObjectOfType<SlotManager>();
		_reel_manager = FindObjectOfType<ReelManager>();
		_slot_obj_manager = FindObjectOfType<SlotObjManager>();
		_slot_feature = FindObjectOfType<SlotFeature>();
		_slot_free_spin = FindObjectOfType<SlotFreeSpin>();
		_slot_re_spin = FindObjectOfType<SlotReSpin>();
	}

	public virtual void register_symbol_win() { }
}

/// <summary>
/// The free-spin round of a machine: its intro, the stop effects and win registration of each
/// free spin, and the result board at the end.
/// </summary>
public abstract class SlotFreeSpin : SlotSpecial
{
	protected Action _ac_event;
	[SerializeField] protected GameObject _go_result_0_board;
	[SerializeField] protected GameObject _go_result_end_skip_rect;
	[SerializeField] protected GameObject _go_result_bg_dim;
	protected WaitForSeconds _wfs_0_1f = new WaitForSeconds(0.1f);
	protected float fResultAnimationTime;
	protected bool isAbleResultSkip;
	protected bool isNeedInitFreeSpin;
	protected bool[] arrIsStopSymbolAnimation;
	/// <summary>
	/// How long the result board waits for a tap before closing by itself.
	/// </summary>
	[SerializeField] protected float _f_end_result_wait_time = 5f;
	protected float _f_end_result_current_wait_time;

	public bool GetNeedInitSpecial { get { return isNeedInitFreeSpin; } }

	void Update()
	{
		if (_f_end_result_current_wait_time > 0f) _f_end_result_current_wait_time -= Time.deltaTime;
	}

	public virtual bool[] CheckStopSymbolAnimation(int _nReelIndex) { return arrIsStopSymbolAnimation; }
	/// <summary>
	/// A free spin starts: the round is under way, and its last spin shows the result board when
	/// it ends.
	/// </summary>
	public virtual void ShowFreeSpinAnimation(Action _acEvent)
	{
		_slot_manager._is_on_free_spin = false;
		if (_slot_manager._free_spin_cnt == 0) _slot_manager.isShowFreeSpinResult = true;
		_acEvent();
	}
	public virtual IEnumerator start_result_animation() { yield break; }
	public virtual void init_free_spin(Action _acEvent) { isNeedInitFreeSpin = false; _acEvent(); }
	public virtual void RemainSkip(Action _acEvent) { _acEvent(); }
	public virtual void EndRollPrev(Action _acEvent) { _acEvent(); }
	public virtual void off_all_symbol(bool _isOn = false) { }

	public void SetResultBg(bool _isOn)
	{
		isAbleResultSkip = _isOn;
		if (_go_result_bg_dim != null) _go_result_bg_dim.SetActive(_isOn);
	}

	/// <summary>
	/// A tap on the result board: the count-up and the wait end now.
	/// </summary>
	public void ClickResultSkip()
	{
		if (!isAbleResultSkip) return;
		fResultAnimationTime = 0f;
		_f_end_result_current_wait_time = 0f;
	}
}

/// <summary>
/// The re-spin of a machine: which reels roll again, and its result display.
/// </summary>
public abstract class SlotReSpin : SlotSpecial
{
	protected bool isNeedInitReSpin;
	public bool GetNeedInitSpecial { get { return isNeedInitReSpin; } }
	/// <summary>
	/// Per reel (or cell): true while it rolls in the re-spin.
	/// </summary>
	protected bool[] arrIsSpinRoll = new bool[15];

	public bool spin_roll_on(int _nIndex) { return arrIsSpinRoll[_nIndex]; }
	public float get_respin_chasing_time(int _nIndex) { return 0f; }

	/// <summary>
	/// Keeps a reel's result for the re-spin; the end event runs once, after the last reel.
	/// </summary>
	public void save_respin_type_symbol(int _nReelIndex, uint[] _arrNSymbol, object _featureId, Action _acEnd)
	{
		respin_end_value(_arrNSymbol, null);
		if (_nReelIndex == _reel_manager.get_reel_count() - 1) respin_end_roll(_featureId, _acEnd);
	}

	public virtual void respin_end_value(object _objValue, Action _acEvent) { }
	public virtual void respin_end_roll(object _objValue, Action _acEvent) { _acEvent(); }
	public virtual IEnumerator init_respin() { isNeedInitReSpin = false; yield break; }
	public virtual IEnumerator start_result_animation() { yield break; }
	public virtual void show_respin_animation(Action _acEndEvent) { _acEndEvent(); }
	public void click_result_skip() { }
}

/// <summary>
/// The special-reel feature of a machine.
/// </summary>
public abstract class SlotFeature : SlotSpecial
{
	protected bool isNeedInitSpecial;
	public bool GetNeedInitSpecial { get { return isNeedInitSpecial; } }

	public virtual void ShowFeatureSpinAnimation(Action _acEndEvent) { _acEndEvent(); }
	public virtual IEnumerator InitFeatureSpecial() { isNeedInitSpecial = false; yield break; }
	public virtual void OffAllSymbol(bool _isShow = false) { }

	/// <summary>
	/// Waits for the feature show to finish before the win display.
	/// </summary>
	public IEnumerator CheckReelEnd()
	{
		while (_slot_manager.isFeatureAnimationDelay) yield return null;
	}
}
