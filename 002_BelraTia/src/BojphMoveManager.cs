/*
 * Launches bonus fly-to effects from a fixed pool of movers, using each mover's scene position as
 * a start point and one shared end point. Awake records the positions, and set_move takes the
 * first inactive mover, activates it and runs its effect on it.
 */
using UnityEngine;

public class BojphMoveManager : MonoBehaviour
{
	Vector3[] _v_bonus_start_pos_arr = null;

	[SerializeField]
	Transform _trs_bonus_end_pos = null;

	Vector3 _v_bonus_end_pos = Vector3.zero;

	[SerializeField]
	BojphBonusMove[] _bonus_move_arr = null;

	void Awake()
	{
		_v_bonus_start_pos_arr = new Vector3[_bonus_move_arr.Length];
		for(int i = 0; i < _v_bonus_start_pos_arr.Length; i++)
		{
			_v_bonus_start_pos_arr[i] = _bonus_move_arr[i].transform.localPosition;
		}


		_v_bonus_end_pos = _trs_bonus_end_pos.localPosition;
	}
		
	public void set_move(int reel_index_, int symbol_index_, System.Action ac_end_event_)
	{
		int n_move_item_index = get_move_bonus_item();
		// With every mover active, the request is dropped without calling ac_end_event_.
		if(-1 == n_move_item_index)
		{
			return;
		}

		_bonus_move_arr[n_move_item_index].gameObject.SetActive(true);
		// Start positions are laid out three per reel: reel 2, symbol 1 uses entry 7, which must
		// be below the mover count.
		_bonus_move_arr[n_move_item_index].StartCoroutine(
			_bonus_move_arr[n_move_item_index].start_effect(
				_v_bonus_start_pos_arr[reel_index_ * 3 + symbol_index_], 
				_v_bonus_end_pos, ac_end_event_,
				0));
	}

	private int get_move_bonus_item()
	{
		for(int i = 0; i < _bonus_move_arr.Length; i++)
		{
			if(_bonus_move_arr[i].gameObject.activeSelf)
			{
				continue;
			}

			return i;
		}

		return -1;
	}
}
