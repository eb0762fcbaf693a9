/*
 * Number symbol used on the wheel. It leaves the stop, colour, bottom-up and return hooks empty,
 * switches its win animation between two states, and shows a multiplier as text through an image
 * font.
 */
using UnityEngine;
using System.Collections;

public class BojphNumberSymbol : BojphSymbol {

	[SerializeField]
	private ImageFont _imgf_multiple_info = null;

	[SerializeField]
	private Animator _ani_win = null;

	void Awake()
	{
		MustRegisterReel();
	}

	public override void CheckBottomUp()
	{
		
	}

	public override IEnumerator ShowSymbolStopEffect(eSpinType e_spin_type_)
	{
		yield return null;
	}

	public override void SetSymbolColor(bool _isDark, int _nUseType = 0)
	{
		
	}

	public override void set_win_eff(bool is_on_show_, bool is_use_win_box_ = true)
	{
		if(is_on_show_)
		{
			_ani_win.Play("NumberWin");
		}
		else
		{
			_ani_win.Play("NumberDefault");
		}
	}

	public override void ReturnAnimation()
	{

	}

	/// <summary>
	/// Writes the multiplier in decimal digits, for example 25 shows as "25".
	/// </summary>
	public void show_multiple_to_wheel(uint multiple_)
	{
		_imgf_multiple_info.SetString(multiple_.ToString());
	}
}
