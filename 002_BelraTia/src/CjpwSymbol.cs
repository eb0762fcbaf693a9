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
