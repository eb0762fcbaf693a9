using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelraTia.Common;
using BelraTia.UI.Popup;
using slot_machine;

/// <summary>
/// The bottom bar of a slot screen: the player's profile and the bet buttons.
/// </summary>
public class MachineBottomUI : MonoBehaviour
{
	[SerializeField] GameObject _go_btn_bet_up;
	[SerializeField] GameObject _go_btn_bet_down;
	[SerializeField] UserData _user_data;
	readonly SocialText _social_text = new SocialText();

	public UserData get_user_data { get { return _user_data; } }
	public SocialText get_social_text { get { return _social_text; } }

	public void InitMyProfile(bool _isShow) { if (_user_data != null) _user_data.gameObject.SetActive(_isShow); }
	public void enable_btn_bet_up(bool _isOn) { if (_go_btn_bet_up != null) _go_btn_bet_up.SetActive(_isOn); }
	public void enable_btn_bet_down(bool _isOn) { if (_go_btn_bet_down != null) _go_btn_bet_down.SetActive(_isOn); }

	/// <summary>
	/// The table's messages after a big win.
	/// </summary>
	public class SocialText
	{
		public IEnumerator show_social_around() { yield break; }
		public IEnumerator show_share_bonus(ulong _lPlayerCode) { yield break; }
	}
}

/// <summary>
/// The texts over the bottom bar.
/// </summary>
public class MachineBottomUIText : MonoBehaviour
{
	[SerializeField] GameObject _go_player_spin_guide;
	public void get_bottom_param() { }
	public void off_player_spin_guide_btn() { if (_go_player_spin_guide != null) _go_player_spin_guide.SetActive(false); }
}

namespace slot_game_object
{
	/// <summary>
	/// The top bar of a slot screen; its lobby button leaves the machine.
	/// </summary>
	public class MachineTopUI : MonoBehaviour
	{
		public void OnClickBtnLobby()
		{
			BelraTia.BaseScene.SceneManager.Instance.LoadScene("SlotsLobby", null);
		}
	}
}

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

namespace slot_machine
{
	/// <summary>
	/// The total-win box.
	/// </summary>
	public class SlotTotalWin : MonoBehaviour
	{
		[SerializeField] ImageFont _imgf_total_win;
		public void set_show_total_win(bool _isShow) { gameObject.SetActive(_isShow); }
		public void set_total_win_plus(ulong _lValue) { if (_imgf_total_win != null) _imgf_total_win.SetString(_lValue, core.system.text.StringKit.MONEY_VIEW_TYPE.STR_WITH_COMMA); }
	}

	/// <summary>
	/// The win score over the reels, with its double-up animation.
	/// </summary>
	public class SlotMiddleWinScore : MonoBehaviour
	{
		[SerializeField] Animator _ani_double_up;
		public Animator get_ani_double_up() { return _ani_double_up; }
	}
}

/// <summary>
/// The advertisement button of a slot screen (no ad is shown).
/// </summary>
public class AdvertisementTypeClick : MonoBehaviour { }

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

/// <summary>
/// The machine's pay table popup.
/// </summary>
public class PopPayTable : PopupBase
{
	public void setup() { }
}

/// <summary>
/// The first-play tutorial.
/// </summary>
public class PopSlotTutorial : MonoBehaviour
{
	[SerializeField] GameObject _go_btn_collect;
	public void show_collect_btn() { if (_go_btn_collect != null) _go_btn_collect.SetActive(true); }
}

/// <summary>
/// The sprite index of each ImageFont character that is not a digit.
/// </summary>
public enum BONUS_NUMBER_INDEX { RESERVED_SPACE = -2, COMMA = 10, NUM_KMBT_K = 11, NUM_KMBT_M = 12, NUM_KMBT_B = 13, NUM_KMBT_T = 14, FULL_STOP = 15, X = 16, PERSENT = 17, DOLLAR = 18 }
