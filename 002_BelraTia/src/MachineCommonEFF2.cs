/*
 * Shows the share banner object for any shout type except NONE and hides it otherwise or on
 * request; a missing object is skipped.
 */
using UnityEngine;

/// <summary>
/// The share banner after a big win.
/// </summary>
public class MachineCommonEFF2 : MonoBehaviour
{
	[SerializeField] GameObject _go_share_posting;
	public bool get_share_posting_wait { get { return false; } }
	public void hide_share_posting() { if (_go_share_posting != null) _go_share_posting.SetActive(false); }
	public void set_share_posting(int _nShoutType, ulong _lMoney)
	{
		if (_go_share_posting != null) _go_share_posting.SetActive(_nShoutType != (int)SHOUT_TYPE.NONE);
	}
}
