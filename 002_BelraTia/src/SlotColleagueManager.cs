using UnityEngine;

/// <summary>
/// The other players at the slot table, by seat.
/// </summary>
public class SlotColleagueManager : MonoBehaviour
{
	public BelraTia.protocol.frontend.buddy.profile_response[] arrSSlotColleague = new BelraTia.protocol.frontend.buddy.profile_response[4];

	public BelraTia.protocol.frontend.buddy.profile_response get_table_info(int _nSeat) { return arrSSlotColleague[_nSeat]; }

	public int GetUserCnt()
	{
		int n = 0;
		foreach (var p in arrSSlotColleague) if (p != null && p._body._player_code != 0) n++;
		return n;
	}
}
