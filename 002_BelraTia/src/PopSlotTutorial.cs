using UnityEngine;

/// <summary>
/// The first-play tutorial.
/// </summary>
public class PopSlotTutorial : MonoBehaviour
{
	[SerializeField] GameObject _go_btn_collect;
	public void show_collect_btn() { if (_go_btn_collect != null) _go_btn_collect.SetActive(true); }
}
