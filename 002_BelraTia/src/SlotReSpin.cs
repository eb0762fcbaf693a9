using System;
using System.Collections;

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
