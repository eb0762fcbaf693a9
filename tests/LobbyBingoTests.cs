/*
 * Drives the Vegas bingo popups through the running game: the lobby's tier list, its scroll to the
 * current tier, ball counts and ball shop, the help popup's open and close animation, and the
 * ball-get popup over a slot game. Every test starts in the lobby with server player 7 at tier 3
 * holding 12 balls, as the BingoTests constructor sets up. Each test waits on the UI with Until
 * before asserting, so the order of clicks and waits matters.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using core.foundation;
using BelraTia;
using static LobbyFixture;

public partial class BingoTests
{
	/// <summary>
	/// Converts a server time in Unix seconds to local time, so the expected date labels are
	/// formatted the same way the popups format BingoStart and BingoExpire.
	/// </summary>
	static DateTime Local(ulong time) { return DateTimeOffset.FromUnixTimeSeconds((long)time).LocalDateTime; }

	[Fact]
	public void BingoLobbyListsTheTiersScrollsToTheCurrentOneAndSellsBalls()
	{
		Assert.True(Host.Click("BtnBingo"));
		Assert.True(Until(() => Shown("BingoLobby(Clone)")));
		var content = Find("BingoLobby(Clone)/Scroll/Content").transform;
		Assert.Equal(5, content.childCount);
		// Cell index 2 is tier 3, the player's current tier, and its label starts with the 12
		// balls the constructor gave.
		Assert.Equal("12/30", content.GetChild(2).Find("Balls").GetComponent<Text>().text);
		Assert.Equal(string.Format("{0:MMM.dd} ~ {1:MMM.dd}", Local(f.server.BingoStart), Local(f.server.BingoExpire)), Text("BingoLobby(Clone)/Duration"));
		// While the bingo lobby is open, the lobby manager's AudioSource plays BingoBGM, and
		// closing it puts LobbyBGM back, as the end of the test checks.
		Assert.Equal("BingoBGM", Find("SlotsLobbyManager").GetComponent<AudioSource>().clip.name);

		// Tier 3 is cell 2, two 200-wide cells from the start.
		Assert.True(Until(() => content.localPosition.x == -400f, 5f));

		// Setting ball_count alone changes no label, so update_ball_count is called to make the
		// cells read the new count, checked here on cell 0.
		bingo.ball_count = 40;
		Find("BingoLobby(Clone)").GetComponent<BelraTia.VegasBingo.PopBingoLobby>().update_ball_count();
		Assert.Equal("40/10", content.GetChild(0).Find("Balls").GetComponent<Text>().text);

		Assert.True(Host.Click("BingoLobby(Clone)/BtnShop"));
		Assert.True(Until(() => Shown("PlayMore(Clone)")));
		Assert.Equal("10", Text("PlayMore(Clone)/Count"));
		Assert.Equal("$0.99", Text("PlayMore(Clone)/Price"));
		Assert.True(Host.Click("PlayMore(Clone)/BtnBuy"));
		// AndroidDevice.Calls records each bridge call as an object array: the method name first,
		// then its arguments, which here is the pack's product id.
		Assert.Contains(AndroidDevice.Calls, c => (string)c[0] == "_Purchase" && (string)c[1] == "ball_10");

		Assert.True(Host.Click("BingoLobby(Clone)/BtnClose"));
		Assert.True(Until(() => !Shown("BingoLobby(Clone)")));
		Assert.Equal("LobbyBGM", Find("SlotsLobbyManager").GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void BingoHelpOpensWithItsEndDateAndTheLobbyScrollsOnceItCloses()
	{
		var lobby = (BelraTia.VegasBingo.PopBingoLobby)GlobalInstance.Instance.popupManager.CreatePopup(Example.LobbyScenes.BINGO_LOBBY);
		lobby.setup_and_show(true);
		Assert.True(Until(() => Shown("BingoHelp(Clone)")));
		var popup = Find("BingoHelp(Clone)").transform;
		// Just after showing, the help popup is scaled to 0.05 vertically, and it reaches full
		// height within 0.5 s of game time.
		Assert.Equal(0.05f, popup.localScale.y, 2);
		Host.RunSeconds(0.5f);
		Assert.Equal(1f, popup.localScale.y, 2);
		string end = string.Format("{0:MMM.dd HH:mm}", Local(f.server.BingoExpire));
		Assert.EndsWith(" " + end, Text("BingoHelp(Clone)/LeftTime"));

		Host.RunSeconds(1f);
		var content = Find("BingoLobby(Clone)/Scroll/Content").transform;
		// This value is taken while help is still up, and it must differ from -400. That shows the
		// lobby does not scroll to tier 3 until help has closed.
		float x = content.localPosition.x;
		Assert.True(Host.Click("BingoHelp(Clone)/BtnClose"));
		Host.RunSeconds(0.4f);
		Assert.True(Shown("BingoHelp(Clone)"));
		Assert.Equal(0f, popup.localScale.y, 2);
		Assert.True(Until(() => !Shown("BingoHelp(Clone)"), 2f));
		Assert.True(Until(() => content.localPosition.x == -400f, 5f));
		Assert.NotEqual(-400f, x);
	}


	[Fact]
	public void BallGetShowsTheGainAndClosesItselfInASlotGame()
	{
		// A stub scene holding only a MachineTopUI, so that the scene manager reports SLOT_GAME
		// once it loads.
		Host.RegisterScene("TestSlot", () => new GameObject("TopUI").AddComponent<slot_game_object.MachineTopUI>());
		BelraTia.BaseScene.SceneManager.Instance.LoadScene("TestSlot", null);
		Assert.Equal(SCENE_POSITION.SLOT_GAME, BelraTia.BaseScene.SceneManager.Instance.GetScenePos);
		bingo.gain_ball_count = 7;
		var pop = (BelraTia.VegasBingo.PopBingoBallGet)GlobalInstance.Instance.popupManager.CreatePopup(Example.LobbyScenes.BINGO_BALL_GET);
		pop.setup();
		pop.Show();
		// setup takes the pending gain of 7 and resets gain_ball_count to 0.
		Assert.Equal(0, bingo.gain_ball_count);
		Host.RunSeconds(1.5f);
		Assert.True(Shown("BingoBallGet(Clone)"));

		// The popup still shows after 1.5 s of game time. Pushing the core's server clock 5 s
		// ahead lets it close itself within 3 s.
		CSingleton<core.Core>.Instance.SetServerTimeStamp(Now() + 5);
		Assert.True(Until(() => !Shown("BingoBallGet(Clone)"), 3f));
	}

	[Fact]
	public void BallGetPlayTakesTheSlotGameToTheLobbyAndKeepsTheToggle()
	{
		Host.RegisterScene("TestSlot", () => new GameObject("TopUI").AddComponent<slot_game_object.MachineTopUI>());
		BelraTia.BaseScene.SceneManager.Instance.LoadScene("TestSlot", null);
		var pop = (BelraTia.VegasBingo.PopBingoBallGet)GlobalInstance.Instance.popupManager.CreatePopup(Example.LobbyScenes.BINGO_BALL_GET);
		pop.setup();
		pop.Show();
		Host.RunFrames(2);
		// With DontShow on, Play stores 0 under show_bingo_get_pop, sets
		// is_move_to_lobby_for_play_bingo and leaves the slot game for the lobby.
		Find("BingoBallGet(Clone)/DontShow").GetComponent<Toggle>().isOn = true;
		Assert.True(Host.Click("BingoBallGet(Clone)/BtnPlay"));
		Assert.True(bingo.is_move_to_lobby_for_play_bingo);
		Assert.Equal(0, PlayerPrefs.GetInt("show_bingo_get_pop", 1));
		Assert.True(Until(() => Shown("SlotsLobbyManager") && !Shown("BingoBallGet(Clone)")));
	}
}
