using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A piece, coin or particle flying from one point to another; at the end it hides (so it can be
/// used again) and calls back.
/// </summary>
public class BojphBonusMove : MonoBehaviour
{
	[SerializeField] float _f_move_time = 0.8f;
	[SerializeField] ImageFont _imgf_prize;

	public IEnumerator start_effect(Vector3 _vStart, Vector3 _vEnd, Action _acEnd = null, ulong _lPrize = 0)
	{
		gameObject.SetActive(true);
		transform.localPosition = _vStart;
		if (_imgf_prize != null && _lPrize > 0) _imgf_prize.SetString(_lPrize, core.system.text.StringKit.MONEY_VIEW_TYPE.KMBT);
		LeanTween.moveLocal(gameObject, _vEnd, _f_move_time);
		yield return new WaitForSeconds(_f_move_time);
		gameObject.SetActive(false);
		if (_acEnd != null) _acEnd();
	}
}
