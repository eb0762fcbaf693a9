/*
 * Shows or hides the total-win box and writes the win amount into it with thousands commas.
 */
using UnityEngine;

namespace slot_machine
{
	/// <summary>
	/// The total-win box.
	/// </summary>
	public class SlotTotalWin : MonoBehaviour
	{
		[SerializeField] ImageFont _imgf_total_win;
		public void set_show_total_win(bool _isShow) { gameObject.SetActive(_isShow); }
		/// <summary>
		/// Without a font the value is dropped.
		/// </summary>
		public void set_total_win_plus(ulong _lValue) { if (_imgf_total_win != null) _imgf_total_win.SetString(_lValue, core.system.text.StringKit.MONEY_VIEW_TYPE.STR_WITH_COMMA); }
	}
}
