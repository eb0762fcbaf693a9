/*
 * Plays a custom open and close animation for the bingo help popup, scaling its panel vertically.
 * It also fills in the event end date. Screens wider than a 0.65 width-to-height ratio get a 0.8
 * scale, matching the lobby items.
 */
using System.Collections;
using BelraTia.UI.Text;
using UnityEngine;

namespace BelraTia.VegasBingo
{
	public class PopBingoHelp : UI.Popup.PopupBase
	{
		[SerializeField] TextExt _txt_help = null;
		[SerializeField] TextExt[] _txt_help_info = null;
		[SerializeField] Transform _trs_popup = null;
		[SerializeField] TextExt _txt_left_time = null;

		protected override IEnumerator ShowAnimation()
		{
			if( (float)Screen.width/(float)Screen.height > 0.65f )
			{
				_trs_popup.localScale = new Vector3(0.8f, 0.05f , 0.8f);
				LeanTween.scaleY( _trs_popup.gameObject , 0.8f , 0.25f ).setEaseInSine();
			}
			else
			{
				_trs_popup.localScale = new Vector3(1, 0.05f , 1);
				LeanTween.scaleY( _trs_popup.gameObject , 1f , 0.25f ) ;
			}

			var end_time = protocol.frontend.helper.timestamp_to_local_datetime(BaseScene.BingoManager.Instance.expire_time);
			// The help text is repeated in fully transparent colour so it takes up space, placing
			// the visible date after it.
			_txt_left_time.text = string.Format("<color=#00000000>{0}</color> {1:MMM.dd HH:mm}", _txt_help.text, end_time );

			// Waits 0.25*2+0.1667, about 0.667 seconds, which is longer than the 0.25-second
			// tween, before reporting the popup as shown.
			yield return new WaitForSeconds(0.25f*2+0.1667f);

			onShow();
		}

		protected override IEnumerator CloseAnimation()
		{
			LeanTween.scaleY( _trs_popup.gameObject , 0 , 0.1667f*2 ).setEaseInSine();
			// The same 0.667-second wait outlasts the 0.333-second shrink, so onClose runs after
			// the panel has collapsed.
			yield return new WaitForSeconds(0.25f*2+0.1667f);

			onClose();
		}
	}
}
