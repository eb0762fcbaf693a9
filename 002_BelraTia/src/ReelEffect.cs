/*
 * Turns per-reel effect objects on and off and plays a reel's stop animation. The arrays are
 * filled in the Inspector and indexed by reel, and subclasses may override the respin and special
 * chasing methods.
 */
using UnityEngine;

/// <summary>
/// The reel frame's effects: chasing boxes per reel and the stop flash.
/// </summary>
public class ReelEffect : MonoBehaviour
{
	[SerializeField] protected GameObject[] arrGoNormalChasing = new GameObject[0];
	[SerializeField] protected GameObject[] arrGoFreeSpinChasing = new GameObject[0];
	[SerializeField] protected GameObject[] arrGoReSpinChasing = new GameObject[0];
	[SerializeField] protected GameObject[] arrGoSlowChasing = new GameObject[0];
	[SerializeField] protected Animator[] arrAniReelStop = new Animator[0];
	[SerializeField] protected GameObject[] arrGoBonusChasing = new GameObject[0];
	[SerializeField] protected GameObject[] arrGoScatterWin = new GameObject[0];
	[SerializeField] protected Animator[] arrAniScatterBg = new Animator[0];

	/// <summary>
	/// Out-of-range indexes and null entries are ignored, so callers may pass any reel index
	/// without checking it first.
	/// </summary>
	static void set_active(GameObject[] _arr, int _nIndex, bool _isOn)
	{
		if (_nIndex >= 0 && _nIndex < _arr.Length && _arr[_nIndex] != null) _arr[_nIndex].SetActive(_isOn);
	}

	public void ShowNormalChasing(int _nReelIndex, bool _isOn) { set_active(arrGoNormalChasing, _nReelIndex, _isOn); }
	public void ShowFreeSpinChasing(int _nReelIndex, bool _isOn) { set_active(arrGoFreeSpinChasing, _nReelIndex, _isOn); }
	public virtual void ShowReSpinChasing(int _nReelIndex, bool _isOn) { set_active(arrGoReSpinChasing, _nReelIndex, _isOn); }
	public void SetSlowChasing(int _nReelIndex, bool _isOn) { set_active(arrGoSlowChasing, _nReelIndex, _isOn); }
	/// <summary>
	/// Empty here, so the call does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void ShowSpecialChasing(int _nReelIndex, bool _isOn) { }

	public void ShowReelStopAnimation(int _nReelIndex)
	{
		// Only the upper bound is checked, so _nReelIndex must not be negative. Play with
		// normalized time 0 on layer 0 restarts the ReelStop state from its beginning.
		if (_nReelIndex < arrAniReelStop.Length && arrAniReelStop[_nReelIndex] != null) arrAniReelStop[_nReelIndex].Play("ReelStop", 0, 0f);
	}
}
