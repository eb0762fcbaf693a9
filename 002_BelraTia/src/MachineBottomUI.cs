using System.Collections;
using UnityEngine;
using BelraTia.Common;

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
