using System;
using System.Collections;
using UnityEngine;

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
