using System;
using System.Collections;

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
