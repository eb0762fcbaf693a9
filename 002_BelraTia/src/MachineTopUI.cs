using UnityEngine;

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
