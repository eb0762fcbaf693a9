using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// State shared by the slot screens: the bet chosen and number formats.
/// </summary>
public class SlotCommonResources : core.foundation.CSingleton<SlotCommonResources>
{
	ulong _total_bet;
	uint _bet_id;
	readonly List<GameObject> _change_bet_l = new List<GameObject>();

	/// <summary>
	/// A new bet; the objects registered for it hear change_total_bet_use_by_send_message.
	/// </summary>
	public void SetTotalBet(ulong _lTotalBet, uint _nBetId)
	{
		_total_bet = _lTotalBet;
		_bet_id = _nBetId;
		foreach (GameObject go in _change_bet_l.ToArray()) if (go != null) go.SendMessage("change_total_bet_use_by_send_message");
	}
	public ulong get_total_bet() { return _total_bet; }
	public int get_current_bet_id() { return (int)_bet_id; }
	public int get_my_slot_join_min_bet_id() { return 0; }
	public void register_change_bet_use(GameObject _go) { if (!_change_bet_l.Contains(_go)) _change_bet_l.Add(_go); }
	public void remove_change_bet_use(GameObject _go) { _change_bet_l.Remove(_go); }

	/// <summary>
	/// K/M/B/T with up to two decimals cut, e.g. 12345 gives "12.34K" and 500 gives "500".
	/// </summary>
	public string get_kmbt_0_xx_ver(ulong _lValue)
	{
		string[] units = { "", "K", "M", "B", "T" };
		int u = 0;
		ulong div = 1;
		while (u < units.Length - 1 && _lValue >= div * 1000) { div *= 1000; u++; }
		if (u == 0) return _lValue.ToString();
		ulong whole = _lValue / div, cents = _lValue % div * 100 / div;
		return whole + (cents == 0 ? "" : "." + cents.ToString("00").TrimEnd('0')) + units[u];
	}
}
