using System.Collections.Generic;
using UnityEngine;
using slot_machine;

/// <summary>
/// The bet list; a pick goes to SlotObjManager.ClickBetOkBtn.
/// </summary>
public class SlotBetTable : MonoBehaviour
{
	int _n_index, _n_count;
	public void SetOnBetTable(List<bet_info> _liBetInfo, int _nIndex) { _n_count = _liBetInfo.Count; _n_index = System.Math.Max(0, System.Math.Min(_nIndex, _n_count - 1)); }
	public void ClickMaxBetBtn(List<bet_info> _liBetInfo) { _n_count = _liBetInfo.Count; select_item(_n_count - 1); }
	/// <summary>
	/// A pick past the end of the list stays on its last bet.
	/// </summary>
	public void select_item(int _nIndex)
	{
		_n_index = System.Math.Min(_nIndex, _n_count - 1);
		FindObjectOfType<SlotObjManager>().ClickBetOkBtn(_n_index);
		gameObject.SetActive(false);
	}
}
