/*
 * Shows how many bingo balls were just gained, stores the "don't show again" choice, and either
 * sends the player to the lobby or closes. The gained count is read and then cleared in setup. On
 * entry it plays the take-ball sound and, only while the slot game scene is active, starts a
 * coroutine that closes the popup on its own after a few timestamp ticks. Every exit path stores
 * the toggle and stops that coroutine.
 */
using core.foundation;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BelraTia.VegasBingo
{
	public class PopBingoBallGet : UI.Popup.PopupBase
	{
		[SerializeField]	private ImageFont 	_txt_get_ball_count 	= null;
		[SerializeField]	private GameSoundManager.SND_PARAM_VOLUME _snd_ball_take;

		[SerializeField]	private Toggle		_dont_show_toggle = null;

		Coroutine _auto_close = null;
		WaitForSeconds _a_sec = new WaitForSeconds(1f);

		public override void setup()
		{
			// Clearing the count right after showing it means a later popup shows only balls
			// gained after this one.
			_txt_get_ball_count.SetString(BaseScene.BingoManager.Instance.gain_ball_count.ToString());
			BaseScene.BingoManager.Instance.gain_ball_count = 0;
		}
		public void on_click_btn_play_to_lobby()
		{
			closingOption = (int)EClossingOption.CLOSE_BUTTON;

			BaseScene.BingoManager.Instance.is_move_to_lobby_for_play_bingo = true;

			GameObject.FindObjectOfType<slot_game_object.MachineTopUI>().OnClickBtnLobby();

			if ( null != _dont_show_toggle )
				BaseScene.BingoManager.Instance.set_show_bingo_get_pop( ! _dont_show_toggle.isOn );

			// Outside the slot game, the lobby call alone does not dismiss this popup, so it is
			// closed here.
			if ( BaseScene.SceneManager.Instance.GetScenePos != SCENE_POSITION.SLOT_GAME )
			{
				OnClickBtnClose();
			}
		}

		public void on_click_btn_collect_gain_ball  ()
		{
			closingOption = (int)EClossingOption.CLOSE_BUTTON;

			if ( null != _dont_show_toggle )
				BaseScene.BingoManager.Instance.set_show_bingo_get_pop( ! _dont_show_toggle.isOn );


			OnClickBtnClose();

		}

		protected override IEnumerator ShowAnimation()
		{
			CSingleton<SoundPlayer>.Instance.play_sound( _snd_ball_take, null );
			yield return base.ShowAnimation();

			if ( BaseScene.SceneManager.Instance.GetScenePos == SCENE_POSITION.SLOT_GAME )
				_auto_close = StartCoroutine("auto_close");
		}

		IEnumerator auto_close()
		{
			ulong now = CSingleton<core.Core>.Instance.timestamp();
			// The loop exits once the timestamp is strictly past close_time, checked after each
			// one-second wait. With now 100, close_time is 103 and Close runs when a read returns
			// 104 or more.
			ulong close_time = now + 3;
			do
			{
				yield return _a_sec;
				now = CSingleton<core.Core>.Instance.timestamp();
			}while( close_time >= now );

			_auto_close = null;
			Close();
		}


		/// <summary>
		/// The preference is stored again so closing by any route keeps the toggle state. The
		/// pending auto-close is stopped so it cannot call Close on an already closed popup.
		/// </summary>
		protected override void onClose()
		{
			if ( null != _dont_show_toggle )
				BaseScene.BingoManager.Instance.set_show_bingo_get_pop( ! _dont_show_toggle.isOn );

			if ( null != _auto_close )
			{
				StopCoroutine( _auto_close);
				_auto_close = null;
			}

			base.onClose();
		}

	}
}
