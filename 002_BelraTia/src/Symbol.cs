/*
 * A symbol cell taken from a per-id pool. The reel line places it with InsertReel, sets its draw
 * order with SetDepthIndex and hands it back with ReturnSymbolPool, which first clears its win
 * effects and disable image so the next use starts plain. Darkening goes through a disable image
 * when one is set, or through SetSymbolColor otherwise. The stop effect is meant only for spin
 * types listed in arrStopAnimationSpinType.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using core.system.objectpool;

/// <summary>
/// One cell of a reel or wheel, taken from the "{id} Pool" pool. The reel line places and moves it;
/// the subclass draws its stop effect.
/// </summary>
public abstract class Symbol : MonoBehaviour
{
	[HideInInspector] public Transform trsMy;
	/// <summary>
	/// The ring slot this symbol occupies, set by ReelLine.insert_symbol.
	/// </summary>
	[HideInInspector] public int nSymbolIndexToReelLine;

	[SerializeField] protected Animator aniStopSymbolEffect;
	[SerializeField] protected GameObject goSymbolImg;
	[SerializeField] protected GameObject goSymbolDisableImg;
	[SerializeField] protected GameObject goWinEffect;
	[SerializeField] protected GameObject goWinBox;
	[SerializeField] protected Image imgSymbol;
	[SerializeField] protected Color clNormal = new Color(1f, 1f, 1f);
	/// <summary>
	/// The grey used when a symbol is dark.
	/// </summary>
	[SerializeField] protected Color clDisable = new Color(0.43f, 0.43f, 0.43f);
	/// <summary>
	/// Spin types whose stop plays the stop effect.
	/// </summary>
	[SerializeField] protected eSpinType[] arrStopAnimationSpinType = { eSpinType.NORMAL, eSpinType.FREE_SPIN, eSpinType.RE_SPIN, eSpinType.FEATURE_SPECIAL_REEL, eSpinType.Null };

	/// <summary>
	/// The reel line compares this id with the strip's to decide whether a wrapped slot needs a new
	/// symbol.
	/// </summary>
	internal uint n_symbol_id;
	public uint get_symbol_id { get { return n_symbol_id; } }

	protected void MustRegisterReel()
	{
		trsMy = transform;
	}

	public virtual void CheckBottomUp() { }
	public void CheckCommonBottomUp() { CheckBottomUp(); }
	public virtual GameObject GetGoObj() { return gameObject; }
	public GameObject GetWinBox() { return goWinBox; }

	public virtual IEnumerator ShowSymbolStopEffect(eSpinType _eSpinType) { yield break; }

	public bool check_use_stop_animation(eSpinType _eSpinType)
	{
		// A type that isn't in the list, or an empty list, gives false.
		return System.Array.IndexOf(arrStopAnimationSpinType, _eSpinType) >= 0;
	}

	public virtual void SetSymbolColor(bool _isDark, int _nUseType = 0)
	{
		// Without an image the call does nothing.
		if (imgSymbol != null) imgSymbol.color = _isDark ? clDisable : clNormal;
	}

	public virtual void set_win_eff(bool _isOn, bool _isUseWinBox = true)
	{
		if (goWinEffect != null) goWinEffect.SetActive(_isOn);
		// The win box shows only when the effect is on and _isUseWinBox is set.
		if (goWinBox != null) goWinBox.SetActive(_isOn && _isUseWinBox);
	}

	public virtual void set_show_disable_img(bool _isOn)
	{
		// Without a disable image the symbol is darkened instead.
		if (goSymbolDisableImg != null) goSymbolDisableImg.SetActive(_isOn);
		else SetSymbolColor(_isOn);
	}

	public virtual void ReturnAnimation()
	{
		set_win_eff(false);
	}

	/// <summary>
	/// Puts the symbol on a reel at a local position.
	/// </summary>
	public virtual void InsertReel(Vector3 _vPos, Transform _trsParent)
	{
		if (trsMy == null) trsMy = transform;
		// SetParent keeps the world transform, so the local position and scale are set after it.
		trsMy.SetParent(_trsParent);
		trsMy.localPosition = _vPos;
		trsMy.localScale = Vector3.one;
		gameObject.SetActive(true);
	}

	public void ReturnSymbolPool()
	{
		ReturnAnimation();
		set_show_disable_img(false);
		PooledObject pooled = GetComponent<PooledObject>();
		if (pooled != null) pooled.Return();
		else gameObject.SetActive(false);
	}

	public void SetDepthIndex(int _nIndex)
	{
		// Lower sibling indexes draw first, beneath their siblings.
		trsMy.SetSiblingIndex(_nIndex);
	}

	int _n_stacked;
	bool _is_blur;
	/// <summary>
	/// Turning it off always resets the count to 0.
	/// </summary>
	public void SetStacked(int _nCount, bool _isOn = true) { _n_stacked = _isOn ? _nCount : 0; }
	public void SetBlur(bool _isOn) { _is_blur = _isOn; }
	public void SpinTurnInterval() { }
}
