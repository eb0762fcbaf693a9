using UnityEngine;

/// <summary>
/// An overlay symbol drawn over a reel cell: the feature's wild (41) that shows up on the board.
/// </summary>
public class CjpwSymbol : Symbol
{
	[SerializeField] GameObject _go_show_up_eff;

	void Awake()
	{
		MustRegisterReel();
	}

	/// <summary>
	/// The wild's show-up effect.
	/// </summary>
	public void set_41_wild_show_up(bool _isShow)
	{
		if (_go_show_up_eff != null) _go_show_up_eff.SetActive(_isShow);
	}

	public void set_hide_symbol(bool _isHide)
	{
		if (goSymbolImg != null) goSymbolImg.SetActive(!_isHide);
	}
}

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
