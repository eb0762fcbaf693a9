using UnityEngine;

/// <summary>
/// The texts over the bottom bar.
/// </summary>
public class MachineBottomUIText : MonoBehaviour
{
	[SerializeField] GameObject _go_player_spin_guide;
	public void get_bottom_param() { }
	public void off_player_spin_guide_btn() { if (_go_player_spin_guide != null) _go_player_spin_guide.SetActive(false); }
}
