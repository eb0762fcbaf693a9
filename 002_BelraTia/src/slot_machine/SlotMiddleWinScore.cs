using UnityEngine;

namespace slot_machine
{
	/// <summary>
	/// The win score over the reels, with its double-up animation.
	/// </summary>
	public class SlotMiddleWinScore : MonoBehaviour
	{
		[SerializeField] Animator _ani_double_up;
		public Animator get_ani_double_up() { return _ani_double_up; }
	}
}
