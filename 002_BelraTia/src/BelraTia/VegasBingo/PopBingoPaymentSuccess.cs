/*
 * Confirms a ball pack purchase by showing the pack name and picture for the purchased ball count.
 */
using core.foundation;
using BelraTia.UI.Popup;
using BelraTia.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace BelraTia.VegasBingo
{
	//Ball Charge success Pop
	public class PopBingoPaymentSuccess : PopupBase
	{
		[SerializeField]	private TextExt			_txt_package_name = null;
		[SerializeField] private Image		_img_bingo_pack = null;
		[SerializeField] private Sprite[]	_spr_bingo_pack = null;

		public void setup( uint ball_count )
		{
			// i becomes the position of the first product with this ball count, or Count if none
			// matches. The same index picks the name string and sprite, so those arrays must
			// follow the product list order.
			int i = 0;
			for( i = 0; i < BaseScene.BingoManager.Instance.bingo_ball_pack_products.Count; i++ )
			{
				if( BaseScene.BingoManager.Instance.bingo_ball_pack_products[i]._ball_count == ball_count )
				{
					break;
				}
			}
			_txt_package_name.text = CSingleton<StringPack>.Instance.STRING_BINGO_BALL_PACK_NAME[i];
			_img_bingo_pack.sprite = _spr_bingo_pack[i];
		}

		public void on_click_btn_collect()
		{
			OnClickBtnClose();
		}
	}
}
