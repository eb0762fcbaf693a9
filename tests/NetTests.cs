/*
 * Exercises the client's Networker and its workers against a Stubs.GameServer on a local port. It
 * covers ring game match making and joins, server failures and their retries, and the biggest
 * jackpot and progressive bonus answers. It also covers data center packets routed by offset, and
 * lobby and buddy requests through the framing. Each test starts from a fresh core, points
 * Networker at the server's port, sets user 7 with player code 77 and connects, and Dispose resets
 * the host and stops the server. Answers arrive asynchronously, so tests wait with Until or Sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BelraTia;
using BelraTia.Common;
using BelraTia.SlotsLobbyScene;
using BelraTia.protocol.frontend;
using BelraTia.protocol.frontend.buddy;
using BelraTia.protocol.frontend.data_center;
using BelraTia.protocol.frontend.lobby;
using BelraTia.protocol.frontend.ranking;
using BelraTia.protocol.frontend.ringgame;
using dc_offset = BelraTia.protocol.frontend.data_center.e_offset;

/// <summary>
/// Records every coin passed to update_jackpot_coin, in arrival order. A test can then tell how
/// often, and with what value, a jackpot answer reached this object.
/// </summary>
public class JackpotListener : MonoBehaviour
{
	public List<ulong> coins = new List<ulong>();
	void update_jackpot_coin(ulong coin) { coins.Add(coin); }
}

/// <summary>The client's packet layer and workers against the game server stand-in.</summary>
public class NetTests : IDisposable
{
	/// <summary>
	/// Built as a field initializer, which runs before the constructor body, so its Port is known
	/// when Networker.server_port is set.
	/// </summary>
	readonly Stubs.GameServer server = new Stubs.GameServer();
	readonly data_center_worker dc;
	readonly global_data data;

	public NetTests()
	{
		CoreFixture.Fresh();
		Networker.server_port = server.Port;
		data = GlobalInstance.Instance.data;
		data.mine._user_no = 7;
		data.mine._playercode = 77;
		Assert.True(Networker.Instance.Connect());
		dc = Networker.Instance._data_center_worker;
	}

	public void Dispose()
	{
		Host.Reset();
		server.Dispose();
	}

	bool Until(Func<bool> done) { return Host.RunUntil(done, 30f); }

	/// <summary>
	/// Per-user PlayerPrefs keys are the prefix followed by player code 77, as the lp77 key read
	/// below also shows.
	/// </summary>
	static string Key(string prefix) { return prefix + "77"; }

	/// <summary>Waits for one more round trip, so every answer to what was sent before is handled.</summary>
	void Sync()
	{
		bool done = false;
		Networker.Instance._buddy_worker.profile_request(1, (ref profile_response pk) => done = true);
		Assert.True(Until(() => done));
	}

	[Fact]
	public void MatchMakingIsSentRecordedJoinedAndCountedThreeTimesADay()
	{
		// Of the five calls, the one for theme 9 never reaches the server. The four for theme 1,
		// game 2 are sent with user 7, and each is followed by a table join.
		dc.ring_game_match_making_request(9, 1, "test");
		for (int i = 0; i < 4; i++)
			dc.ring_game_match_making_request(1, 2, "test");
		Assert.True(Until(() => server.Received<table_join_request>().Length == 4));

		var sent = server.Received<ring_game_match_making_request>();
		Assert.Equal(4, sent.Length);
		Assert.All(sent, r => Assert.True(r._theme_id == 1 && r._game_id == 2 && r._user_no == 7));
		Assert.Equal(1u, data._ring_game_theme_id);
		Assert.Equal(2, data._ring_game_id);
		Assert.Equal(3, PlayerPrefs.GetInt(Key(StringPack.Instance.PREFS_KEY_TODAY_MATCH_MAKING_REQUEST_COUNT), 0));

		var player = server.Players[7];
		var join = server.Received<table_join_request>().Last();
		// The join uses the table number and session key the server gave player 7, and the client
		// also stores both in global data.
		Assert.Equal(player.table_no, data._ring_game_table_no);
		Assert.Equal(player.session_key, data._ring_game_server_session_key);
		Assert.True(join._table_no == player.table_no && join._server_session_key == player.session_key && join._user_no == 7);
		Assert.True(Until(() => Networker.Instance._ringgame_worker._joined_table_no == player.table_no));
		Assert.True(Until(() => server.Received<top_players_lookup_request>().Length == 4));
	}

	[Fact]
	public void JoiningATableLooksUpTheTopPlayersTheServerRanksByCoins()
	{
		// Player 1001 gets 5,000,000 coins, yet the codes returned are 501, 506 and 505, so player
		// 1001 is not among the players the lookup returns.
		server.Players[1001].coin = 5000000;
		dc.ring_game_join_request(2, 2, 555);
		Assert.True(Until(() => BelraTia.BaseScene.TopPlayersManager.Instance.top_player_codes.Count > 0));
		Assert.Equal(new ulong[] { 501, 506, 505 }, BelraTia.BaseScene.TopPlayersManager.Instance.top_player_codes);
	}

	[Fact]
	public void PleaseTryAgainLaterReconnectsOnceThenUnjoins()
	{
		string flag = Key(StringPack.Instance.PREFS_KEY_TRY_AGAIN_LATER_COUNT);
		// One failure with 6 sets the try-again counter to 1, reconnects and resends the request.
		// So two requests arrive and the table is joined, after which the counter key is removed.
		server.FailNext<ring_game_match_making_request>(6);
		dc.ring_game_match_making_request(1, 1);
		Assert.True(Until(() => PlayerPrefs.GetInt(flag, 0) == 1));
		Assert.True(Until(() => Networker.Instance._ringgame_worker._joined_table_no != 0));
		Assert.False(PlayerPrefs.HasKey(flag));
		Assert.Equal(2, server.Received<ring_game_match_making_request>().Length);

		// Two failures in a row make four requests in total and end in one table unjoin, again
		// leaving no counter key.
		server.FailNext<ring_game_match_making_request>(6);
		server.FailNext<ring_game_match_making_request>(6);
		dc.ring_game_match_making_request(1, 1);
		Assert.True(Until(() => server.Received<table_unjoin_request>().Length == 1));
		Assert.Equal(4, server.Received<ring_game_match_making_request>().Length);
		Assert.False(PlayerPrefs.HasKey(flag));
	}

	[Fact]
	public void NoRemainCapacityGoesBackToTitle()
	{
		if (!Host.HasScene("Title"))
			Host.RegisterScene("Title", () => { });
		var lobby = new GameObject("Lobby");
		server.FailNext<ring_game_match_making_request>(5);
		dc.ring_game_match_making_request(2, 1);
		// Failure 5 destroys the Lobby object, which Unity's overloaded == then reports as null.
		// After that, a biggest jackpot request is not sent at all.
		Assert.True(Until(() => lobby == null));
		dc.biggest_jackpot_request(1, 1, null);
		Host.RunFrames(30);
		Assert.Empty(server.Received<biggest_jackpot_request>());
	}

	[Fact]
	public void TableJoinIsSentAndInviteFullShowsItsPopup()
	{
		GameObject prefab = Host.Prefab("InviteFull");
		prefab.SetActive(false);
		// The prefab stays inactive and holds a PopInviteFull whose game text is a Text on the
		// same object. It is registered under the path the client loads.
		prefab.AddComponent<PopInviteFull>()._txt_game = prefab.AddComponent<Text>();
		Host.RegisterPrefab("CommonPopup/InviteFull", prefab);

		dc.ring_game_join_request(2, 2, 555);
		Assert.True(Until(() => Networker.Instance._ringgame_worker._joined_table_no == 555));
		var sent = server.Received<ring_game_join_request>().Single();
		Assert.True(sent._theme_id == 2 && sent._game_id == 2 && sent._table_no == 555 && sent._user_no == 7);
		Assert.True(data._ring_game_theme_id == 2 && data._ring_game_id == 2 && data._ring_game_table_no == 555);
		Assert.Equal(server.Players[7].session_key, server.Received<table_join_request>().Single()._server_session_key);
		Assert.NotEqual("0", PlayerPrefs.GetString("lp77", "0"));

		// Failure 28 on a join shows the InviteFull popup, active, with the game named Cleopatra.
		server.FailNext<ring_game_join_request>(28);
		dc.ring_game_join_request(1, 1, 556);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<PopInviteFull>() != null));
		PopInviteFull popup = UnityEngine.Object.FindObjectOfType<PopInviteFull>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Cleopatra", popup._txt_game.text);
	}

	[Fact]
	public void BiggestJackpotServesItsListenersOnceWhileTheLobbyScrollsShow()
	{
		var lobby = new GameObject("Lobby").AddComponent<SlotsLobbyManager>();
		lobby._scrolls = new GameObject("Scrolls");
		lobby._scrolls.SetActive(false);
		BootStrap.Instance.currentManager = lobby;
		BootStrap.Instance.enabled = false; // a bare scene: no start of the scene flow
		var x = new GameObject("X").AddComponent<JackpotListener>();
		var y = new GameObject("Y").AddComponent<JackpotListener>();

		dc.biggest_jackpot_request(3, 1, x.gameObject);
		// The scrolls are inactive, so the first answer, which Sync waits for, reaches no
		// listener.
		Sync();
		Assert.Empty(x.coins);

		lobby._scrolls.SetActive(true);
		dc.biggest_jackpot_request(3, 1, y.gameObject);
		// y's request for (3, 1) is cancelled before the answer. So y's only coin is the 1001000
		// of (3, 2), while x gets 1002000 twice for (3, 1).
		dc.cancel_biggest_jackpot_request(3, 1, y.gameObject);
		dc.biggest_jackpot_request(3, 1, x.gameObject);
		dc.biggest_jackpot_request(3, 2, y.gameObject);
		Assert.True(Until(() => y.coins.Count == 1));
		Assert.Equal(new ulong[] { 1002000, 1002000 }, x.coins);
		Assert.Equal(new ulong[] { 1001000 }, y.coins);
	}

	[Fact]
	public void ProgressiveBonusAnswersReachTheRingGameWorker()
	{
		var requests = new Action<ushort>[] {
			dc.egypt_jackpot_data_request, dc.fever_7_progressive_bonus_request, dc.mafia_world_progressive_bonus_request,
			dc.goddess_of_greece_progressive_bonus_request, dc.halloween_party_progressive_bonus_request, dc.caribbean_progressive_bonus_request,
			dc.lucky_diamond_progressive_bonus_request, dc.dazzling_progressive_bonus_request, dc.jackpot_star_progressive_bonus_request,
			dc.wild_western_progressive_bonus_request, dc.steampunk_rewind_progressive_bonus_request, dc.magnet_respin_progressive_bonus_request,
			dc.beauty_and_the_beast_progressive_bonus_request, dc.bank_of_wheel_progressive_bonus_request };
		// Each request method is called with bet id i + 1, so the server sees bet ids 1 to 14 in
		// order. The worker ends with 14 entries, all 1001000.
		for (int i = 0; i < requests.Length; i++)
			requests[i]((ushort)(i + 1));
		var bonus = Networker.Instance._ringgame_worker._progressive_bonus;
		Assert.True(Until(() => bonus.Count == requests.Length));
		Assert.All(bonus.Values, v => Assert.Equal(1001000ul, v));
		Assert.Equal(Enumerable.Range(1, 14).Select(i => (ushort)i), server.Received<progressive_bonus_request>().Select(r => r._bet_id));

		// A second fever_7 request for bet id 2 replaces that entry with the server's new answer,
		// 1002000.
		dc.fever_7_progressive_bonus_request(2);
		Assert.True(Until(() => bonus[2] == 1002000));
	}

	[Fact]
	public void DataCenterSegmentIsRoutedToTheRingGameWorkerByOffset()
	{
		var pk = new inbound();
		Func<int, int, bool> process = (seg, off) => { pk._header._segment = (ushort)seg; pk._header._offset = (ushort)off; return dc.packet_process(ref pk); };
		// process returns packet_process's result for a given segment and offset. passed sets only
		// the offset, so it runs with the segment that process left in pk.
		Func<int, bool> passed = off => { pk._header._offset = (ushort)off; return dc.pass_to_ring_game(ref pk); };

		Assert.False(process(2, (int)data_center_worker_offset.ring_game_join_response));
		Assert.False(passed((int)data_center_worker_offset.egypt_jackpot_data_response));
		// In segment 4, these offsets are handed to the ring game worker and packet_process
		// returns false. The next list, including the unknown offset 999, is kept by the data
		// center and returns true.
		foreach (var off in new[] { dc_offset._sc_gold_of_egypt_jackpot_data_response_error_, dc_offset._sc_fever_7_progressive_bonus_response_,
			dc_offset._sc_lucky_diamond_progressive_bonus_response_error_, dc_offset._sc_jackpot_star_progressive_bonus_response_error_ })
		{
			Assert.False(process(4, (int)off));
			Assert.True(passed((int)off));
		}
		foreach (var off in new[] { dc_offset._sc_jackpot_star_progressive_bonus_response_, dc_offset._sc_dazzling_progressive_bonus_response_error_,
			dc_offset._sc_biggest_jackpot_response_error_, (dc_offset)999 })
		{
			Assert.False(passed((int)off));
			Assert.True(process(4, (int)off));
		}
	}

	[Fact]
	public void LobbyAndBuddyRequestsRoundTripThroughTheFraming()
	{
		var got = new List<object>();
		string json = "[{\"userLevel\":3,\"balance\":1000000}]";
		// The type 10 comes back in the answer, and the JSON reaches the server unchanged.
		Networker.Instance._lobby_worker.user_rewarded_video_pay_set_request(10, json, pk => got.Add(pk._type));
		Networker.Instance._lobby_worker.login_reward_payout_request(1, pk => got.Add(pk._current_coin));
		Assert.True(Until(() => got.Count == 2));
		server.FailNext<login_reward_payout_request>(1);
		// With this payout failed, the callback receives null instead of a packet.
		Networker.Instance._lobby_worker.login_reward_payout_request(2, pk => got.Add(pk == null));
		// A code that uses all 8 bytes checks that the player code survives the framing unchanged.
		Networker.Instance._buddy_worker.profile_request(0x1122334455667788, (ref profile_response pk) => got.Add(pk._body._player_code));
		Assert.True(Until(() => got.Count == 4));

		Assert.Equal(new object[] { 10, 1010000ul, true, 0x1122334455667788ul }, got);
		Assert.Equal(json, server.Received<user_rewarded_video_pay_set_request>().Single()._json);
		// Only the successful payout moved the server's login step, and it moved it to 1.
		Assert.Equal(1, server.Players[7].login_step);
	}
}
