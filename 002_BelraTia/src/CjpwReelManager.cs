using UnityEngine;

/// <summary>
/// On the reel manager: hides the reel's wild cells while the feature's overlay wilds show up.
/// </summary>
public class CjpwReelManager : MonoBehaviour
{
	public void set_hide_symbol(bool _isHide)
	{
		ReelManager reel_manager = GetComponent<ReelManager>();
		for (int i = 0; i < reel_manager.get_reel_count(); i++)
			for (int r = 0; r < reel_manager.bShowOneReelSymbolCnt; r++)
				if (reel_manager.get_reel_line(i).get_result_symbol_id()[r] == 41u)
					reel_manager.get_reel_line(i).get_show_symbol(r).gameObject.SetActive(!_isHide);
	}
}
