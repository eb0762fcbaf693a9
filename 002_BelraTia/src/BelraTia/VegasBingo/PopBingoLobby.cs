/*
 * Runs the bingo lobby popup and the data source for its looping horizontal list of tiers.
 * setup_and_show starts downloading the background and title images. When caching finishes,
 * on_finish_cache_image switches the lobby music and calls Show. ShowAnimation then fills the list
 * and either opens help or scrolls to the player's current tier. Help opened automatically defers
 * that scroll until the help popup closes. Closing resets the seasonal buttons and returns the
 * lobby music to normal.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BelraTia.UI.Text;
using BelraTia.UI.Scroll;

namespace BelraTia.VegasBingo
{
	public class PopBingoLobby : UI.Popup.PopupBase 
	{
		[SerializeField]	TextExt			_txt_event_duration		= null;
		[SerializeField]	LoopHorizontalScrollRect			_scroll;
		[SerializeField]	RawImage		_img_background = null;
		[SerializeField]	RawImage		_img_title = null;

		[SerializeField] Sprite[] _spr_tier;

		[SerializeField] Sprite[] _spr_tier_ball_range;

		public Sprite[] spr_tier
		{
			get{ return _spr_tier;}
		}
		public Sprite[] spr_tier_ball_range
		{
			get{ return _spr_tier_ball_range;}
		}

		/// <summary>
		/// Set by setup_and_show. It is cleared only by the help close callback, so the automatic
		/// scroll runs once.
		/// </summary>
		bool _is_show_bingo_help = false;
		public void setup_and_show( bool show_bingo_help = false)
		{
			_is_show_bingo_help = show_bingo_help;
			string url_format = "{0}/tex/bingo/{1}";
			cache_image( string.Format(url_format, GlobalDefine.cdnURL, "lobby_bg.jpg" ), _img_background );
			cache_image( string.Format(url_format, GlobalDefine.cdnURL, "lobby_title.png" ), _img_title );

			// Wide screens pull the cells closer together with negative spacing and lower the
			// title by 80 units. This is paired with the 0.8 cell scale in the data source.
			if( (float)Screen.width/(float)Screen.height > 0.65f )
			{
				_scroll.content.GetComponent<HorizontalLayoutGroup>().spacing = -30;

				_img_title.transform.localPosition = new Vector3( _img_title.transform.localPosition.x, _img_title.transform.localPosition.y - 80 , _img_title.transform.localPosition.z );
			}

			// Show is not called here. It comes from on_finish_cache_image once the images are
			// cached.
			start_cache_image();

			var start_time = protocol.frontend.helper.timestamp_to_local_datetime(BaseScene.BingoManager.Instance.start_time);
			var end_time = protocol.frontend.helper.timestamp_to_local_datetime(BaseScene.BingoManager.Instance.expire_time);
			_txt_event_duration.text = string.Format("{0:MMM.dd} ~ {1:MMM.dd}", start_time, end_time );
		}

		protected override void on_applied_cache_image()
		{
			if( _img_background.texture != null )
			{
				// Repeat wrap and bilinear filtering are set after the texture arrives, because
				// the texture is null before then.
				_img_background.texture.wrapMode = TextureWrapMode.Repeat;
				_img_background.texture.filterMode = FilterMode.Bilinear;
			}
			if( _img_title.texture != null )
			{
				_img_title.texture.wrapMode = TextureWrapMode.Repeat;
				_img_title.texture.filterMode = FilterMode.Bilinear;
			}
		}

		protected override void on_finish_cache_image()
		{
			((SlotsLobbyScene.SlotsLobbyManager)BootStrap.Instance.currentManager).change_lobby_bgm( SlotsLobbyScene.SlotsLobbyManager.CHANGE_LOBBY_BGM.VEGAS_BINGO );
			Show();
		}

		protected override IEnumerator ShowAnimation()
		{
			// The scroll is switched off while its data source is replaced, then switched back on
			// before being refilled.
			_scroll.gameObject.SetActive(false);
			_scroll.set_data_source(new BingoLobbyDataSource());
			_scroll.gameObject.SetActive(true);

			_scroll.RefillCellsFromEnd(0);

			yield return base.ShowAnimation();

			if( _is_show_bingo_help )
			{
				on_click_btn_help();
			}
			else
			{
				// The scroll runs only when current_tier is below the tier count.
				if(  BaseScene.BingoManager.Instance.current_tier < _scroll.dataSource.total_count() )
				{
					yield return new WaitForSeconds(0.5f);

					scroll_animation();
				}
			}
		}

		public void on_click_btn_help()
		{
			Common.GlobalSound.Instance.PlayButtonClickSound();
			var pop = (PopBingoHelp)core.foundation.CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("dl_lobby_bingo/BingoHelp");
			if (pop != null)
			{
				// The callback fires on any close. Only the help popup opened automatically from
				// setup_and_show triggers the deferred scroll.
				pop.SetOnClose((int closing_option)=> {
					if( _is_show_bingo_help )
					{
						_is_show_bingo_help = false;

						if(  BaseScene.BingoManager.Instance.current_tier < _scroll.dataSource.total_count() )
							Invoke("scroll_animation", 0.5f);
					}
				});
				pop.Show();
			}
		}

		void scroll_animation()
		{
			// current_tier is treated as one-based, so tier 3 scrolls to cell index 2. The 1500 is
			// passed through unchanged.
			_scroll.ScrollToCell(BaseScene.BingoManager.Instance.current_tier - 1, (1500));
		}
		public void on_click_btn_shop()
		{
			// The button does nothing without products. The first pack supplies the product id,
			// amount and ball count.
			if( null != BaseScene.BingoManager.Instance.bingo_ball_pack_products && 0 < BaseScene.BingoManager.Instance.bingo_ball_pack_products.Count )
			{
				Common.GlobalSound.Instance.PlayButtonClickSound();

				var pop = (Common.PopPlayMore)core.foundation.CSingleton<GlobalInstance>.Instance.popupManager.CreatePopup("dl_common_02/PlayMore");
				if (pop != null)
				{
					pop.setup_and_show( BaseScene.BingoManager.Instance.bingo_ball_pack_products[0]._product_id, 13, BaseScene.BingoManager.Instance.bingo_ball_pack_products[0]._amount, BaseScene.BingoManager.Instance.bingo_ball_pack_products[0]._ball_count );
				}
			}
		}

		public override void OnClickBtnClose()
		{
			Common.GlobalSound.Instance.PlayButtonClickSound();

			((SlotsLobbyScene.SlotsLobbyManager)BootStrap.Instance.currentManager).reset_seasonal_buttons();
			 
			Close();

			((SlotsLobbyScene.SlotsLobbyManager)BootStrap.Instance.currentManager).change_lobby_bgm( SlotsLobbyScene.SlotsLobbyManager.CHANGE_LOBBY_BGM.NORMAL );
		}
		public void update_ball_count()
		{
			BingoLobbyItem item;
			// Only cells currently instantiated under the content are updated. Each child must
			// carry a BingoLobbyItem.
			for( int i = 0; i < _scroll.content.childCount; i++ )
			{
				item = _scroll.content.GetChild(i).GetComponent<BingoLobbyItem>();
				item.update_ball_count();
			}
		}
	}


	//////////////////////////////////////////////
	// Lobby Data Source
	//////////////////////////////////////////////
	public class BingoLobbyDataSource : LoopScrollDataSource
	{
		/// <summary>
		/// There is one cell per tier in BingoManager.tiers.
		/// </summary>
		public override int total_count()
		{
			return BaseScene.BingoManager.Instance.tiers.Length;
		}
		/// <summary>
		/// Loads a fresh item prefab and fills it through provide_data with its index. A prefab
		/// lacking a RectTransform or BingoLobbyItem is destroyed at once and null is returned.
		/// </summary>
		public override RectTransform instantiate_object( int item_idx, RectTransform parent)
		{
			GameObject obj = null;
			BingoLobbyItem item = null;
			RectTransform rectTransform = null;

			obj = PackedPrefabManager.LoadGameObject( "dl_lobby_bingo/BingoListItem", false );
			if( obj != null )
			{
				rectTransform = obj.GetComponent<RectTransform>();
				if( rectTransform != null )
				{
					item = obj.GetComponent<BingoLobbyItem>();
					if( item != null )
					{
						item.provide_data(item_idx);

						item.transform.SetParent(parent, false);
						if( (float)Screen.width/(float)Screen.height > 0.65f )
						{
							item.transform.localScale = Vector3.one * 0.8f;
						}
						else
						{
							item.transform.localScale = Vector3.one;
						}
						item.transform.localPosition = Vector3.zero;

						obj.SetActive(true);
					}
					else
					{
						UnityEngine.Object.DestroyImmediate(obj);
						rectTransform = null;
					}
				}
				else
				{
					UnityEngine.Object.DestroyImmediate(obj);
					rectTransform = null;
				}

			}

			return rectTransform;
		}
		public override void return_object( Transform item)
		{
			// Cells are destroyed, not pooled, so each scroll back in loads the prefab again.
			UnityEngine.Object.DestroyImmediate( item.gameObject );
		}
		/// <summary>
		/// This is empty because data is already supplied in instantiate_object.
		/// </summary>
		public override void ProvideData(Transform transform, int item_idx) {}
	}
}
