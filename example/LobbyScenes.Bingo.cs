using UnityEngine;
using UnityEngine.UI;

using BelraTia.VegasBingo;

namespace Example
{
	public static partial class LobbyScenes
	{
		static partial void RegisterBingoLobby()
		{
			Popup<PopBingoLobby>(BINGO_LOBBY, BingoLobby);
			Register("dl_lobby_bingo/BingoListItem", BingoListItem);
			Popup<PopBingoBallGet>(BINGO_BALL_GET, (p, t) => {
				p.Set("_txt_get_ball_count", ImageFont(t)).Set("_dont_show_toggle", Node(t, "DontShow").AddComponent<Toggle>());
				Click(t, "BtnPlay", p, "on_click_btn_play_to_lobby");
				Click(t, "BtnCollect", p, "on_click_btn_collect_gain_ball");
			});
			Popup<PopBingoHelp>("dl_lobby_bingo/BingoHelp", (p, t) => p.Set("_txt_help", Label(t, "Help")).Set("_txt_help_info", new BelraTia.UI.Text.TextExt[0]).Set("_trs_popup", t).Set("_txt_left_time", Label(t, "LeftTime")));
		}

		public const string BINGO_BALL_GET = "dl_lobby_bingo/BingoBallGet";

		static partial void AddBingoLobbyButton(Transform menu)
		{
			Button(menu, "BtnBingo", () => Open<PopBingoLobby>(BINGO_LOBBY)?.setup_and_show());
			Button(menu, "BtnBingoBallGet", () => {
				var pop = Open<PopBingoBallGet>(BINGO_BALL_GET);
				pop.setup();
				pop.Show();
			});
		}

		static void BingoLobby(PopBingoLobby pop, Transform t)
		{
			var scroll = Node(t, "Scroll").AddComponent<LoopHorizontalScrollRect>();
			scroll.content = Node(scroll.transform, "Content").GetComponent<RectTransform>();
			scroll.content.gameObject.AddComponent<HorizontalLayoutGroup>();
			pop.Set("_txt_event_duration", Label(t, "Duration")).Set("_scroll", scroll)
				.Set("_img_background", Node(t, "Background").AddComponent<RawImage>()).Set("_img_title", Node(t, "Title").AddComponent<RawImage>());
			Click(t, "BtnHelp", pop, "on_click_btn_help");
			Click(t, "BtnShop", pop, "on_click_btn_shop");
		}

		static GameObject BingoListItem()
		{
			GameObject go = Host.Prefab("BingoListItem");
			go.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 300f);
			go.AddComponent<BingoLobbyItem>().Set("_txt_tier", Label(go.transform, "Tier")).Set("_txt_prize", Label(go.transform, "Prize")).Set("_txt_ball_count", Label(go.transform, "Balls"));
			return go;
		}

	}
}
