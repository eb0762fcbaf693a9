/*
 * Runs the daily bonus flow against the stubbed game server: the free bonus notify reaching global
 * data, the DailyBonus2 popup when the bonus is due, and collecting it after one server failure.
 * It also covers skipping the popup when the bonus isn't due, and the alert shown when the lobby
 * scene can't load. Each test sets server player 7 through Player before the boot scene or ToLobby
 * starts the login, because the login reads that player.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using core.foundation;
using SimpleJSON;
using BelraTia;
using BelraTia.BaseScene;
using BelraTia.Common;
using BelraTia.LobbyCommon;
using BelraTia.SlotsLobbyScene;
using BelraTia.protocol.frontend.lobby;
using static LobbyFixture;


/// <summary>The daily bonus and lobby scenes and the lobby popups, through the running game.</summary>
public class LobbyTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new LobbyTests for every test, so each test gets its own fixture, which
	/// Dispose releases.
	/// </summary>
	readonly LobbyFixture f = new LobbyFixture();
	readonly global_data data = GlobalInstance.Instance.data;

	public void Dispose() { f.Dispose(); }

	/// <summary>The player on the server, with the daily bonus due at modifyTime on streakDay.</summary>
	Stubs.GameServer.Player Player(ulong modifyTime, byte streakDay)
	{
		// Replaces player 7, the user the client logs in as, with a fresh player, so every other
		// field keeps that type's default. The assignment expression returns the new player.
		return f.Serve().Players[7] = new Stubs.GameServer.Player { bonus_time = modifyTime, bonus_day = streakDay };
	}

	[Fact]
	public void FreeBonusNotifyBringsTheServersStateAndTheLobbyBadgeCountsIt()
	{
		var p = Player(Now() + 3600, 4);
		// One second in the past, so the shop bonus is ready when the lobby opens and counts
		// toward the badge.
		p.shop_bonus_time = Now() - 1;
		f.ToLobby();
		var body = data._free_bonus_info_notify._body;
		Assert.Equal((p.bonus_time, p.bonus_day, p.shop_bonus_time), (body._daily_diamond_bonus_modify_time, body._daily_diamond_bonus_days, body._shop_bonus_available_time));
		var percents = data._free_bonus_info_notify._option["daily_diamond_bonus"]["days_add_percent"];
		Assert.Equal(f.server.DailyBonusPercents, Enumerable.Range(0, percents.Count).Select(i => percents[i].AsInt));
		// The shop bonus is ready, then the first login reward step once the ladder is in.
		Assert.True(Until(() => Text("BottomUI/FreeBonus/Count") == "2"));
	}

	[Fact]
	public void DailyBonusDueOpensTheDayCellsThenGoesToTheLobby()
	{
		// The bonus is due now with a streak of 2, so the popup marks day 3 as today and days 1
		// and 2 as past.
		Player(Now(), 2);
		UnityEngine.SceneManagement.SceneManager.LoadScene(Example.Scenes.BOOT);
		Assert.True(Until(() => Shown("DailyBonus2(Clone)")));
		Assert.True(data.mine._is_show_daily_bonus_);

		// Day 3 is today, days 1 and 2 are past, the rest wait; a 0 percent hides the labels.
		Assert.True(Shown("Day3/Today") && !Shown("Day3/Default"));
		Assert.True(Shown("Day2/Active") && !Shown("Day2/Default") && Shown("Day5/Default"));
		Assert.Equal("+10%", Text("Day2/Active/Percent"));
		Assert.Equal("+40%", Text("Day5/Default/Percent"));
		Assert.False(Shown("Day1/Active/Percent"));

		Assert.True(Host.Click("DailyBonus2(Clone)/BtnClose"));
		Assert.True(Until(() => Shown("SlotsLobbyManager")));
		Assert.Equal(SCENE_POSITION.LOBBY, BelraTia.BaseScene.SceneManager.Instance.GetScenePos);
	}

	[Fact]
	public void DailyBonusCollectPaysTheServersBonusPlaysTodayAndGoesToTheLobby()
	{
		var p = Player(Now(), 2);
		// Starts the client's cash at the server player's coin, which the later cash assertion
		// shows to be 1,000,000.
		data.mine._cash = p.coin;
		UnityEngine.SceneManagement.SceneManager.LoadScene(Example.Scenes.BOOT);
		Assert.True(Until(() => Shown("DailyBonus2(Clone)")));

		// A failed collect leaves the popup to collect again.
		f.server.FailNext<daily_diamond_bonus_request>(1);
		Assert.True(Host.Click("DailyBonus2(Clone)/BtnCollect"));
		Assert.True(Until(() => f.server.Received<daily_diamond_bonus_request>().Length == 1 && Find("DailyBonus2(Clone)/BtnCollect").GetComponent<Button>().interactable));
		Assert.True(Shown("Day3/Today"));

		// Day 3 adds 20% to the 10000 of day 0.
		Assert.True(Host.Click("DailyBonus2(Clone)/BtnCollect"));
		Assert.True(Until(() => Shown("Day3/Active")));
		Assert.True(Find("Day3").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ActiveWin"));
		Assert.Equal(1000000UL + 12000, data.mine._cash);
		// The client takes the new streak day 3 and the server's moved bonus time, which now lies
		// in the future.
		Assert.Equal((3, p.bonus_time), (data._free_bonus_info_notify._body._daily_diamond_bonus_days, data._free_bonus_info_notify._body._daily_diamond_bonus_modify_time));
		Assert.True(p.bonus_time > Now());
		Assert.True(Until(() => Shown("SlotsLobbyManager")));
		Assert.Equal("1,012,000", Text("SlotsLobbyManager/TopCash"));
	}

	[Fact]
	public void DailyBonusNotDueDeliversASpinOfFortuneAndEntersTheLobby()
	{
		// The bonus is not due for an hour. A spin of fortune purchase is approved on the device
		// and started before login, and entering the lobby consumes it.
		Player(Now() + 3600, 0);
		AndroidDevice.ApprovePurchase("spin_of_fortune_1");
		CSingleton<core.Core>.Instance.Purchase("spin_of_fortune_1");
		f.ToLobby();

		Assert.False(data.mine._is_show_daily_bonus_);
		Assert.False(Shown("DailyBonus2(Clone)"));
		Assert.Contains(AndroidDevice.Calls, c => (string)c[0] == "_ConsumePurchased" && (string)c[1] == "spin_of_fortune_1");
		Assert.IsType<SlotsLobbyManager>(BootStrap.Instance.currentManager);
	}

	[Fact]
	public void LobbyThatFailsToLoadAlertsThenReturnsToTitle()
	{
		// Reads Host's private static scene registry by reflection. Removing the lobby's loader
		// makes its load fail, and the finally block puts the loader back so later tests can still
		// load the lobby.
		var scenes = (System.Collections.Generic.Dictionary<string, Action>)typeof(Host).GetField("s_scenes", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Action lobby = scenes[Example.LobbyScenes.SLOTS_LOBBY];
		scenes.Remove(Example.LobbyScenes.SLOTS_LOBBY);
		try
		{
			f.Serve();
			UnityEngine.SceneManagement.SceneManager.LoadScene(Example.Scenes.BOOT);
			Assert.True(Until(() => Shown("Alert(Clone)")));
			Assert.Equal(string.Format(StringPack.Instance.STRING_SCENE_LOAD_FAIL, "SlotsLobby"), Text("Alert(Clone)/Message"));
			// Track event 5 carries the user number and the list of scenes that failed to load, as
			// JSON.
			Assert.Contains(AndroidDevice.Calls, c => (string)c[0] == "_TrackEvent" && (string)c[1] == "5" && (string)c[2] == "{\"usn\":\"7\",\"list\":[\"SlotsLobby\"]}");

			Assert.True(Host.Click("Alert(Clone)/BtnOk"));
			Assert.True(Until(() => Shown("Title")));
			Assert.False(Shown("Alert(Clone)"));
		}
		finally { scenes[Example.LobbyScenes.SLOTS_LOBBY] = lobby; }
	}
}

