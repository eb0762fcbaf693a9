/*
 * Tests the login reward ladder popup: its six steps and cooldowns, paying out a step's coins or
 * lucky box, and the wait once the ladder is finished. It also covers a failed payout and the fan
 * page and shop bonus buttons. The constructor sets the shop bonus 3725 s ahead and gives the
 * player 1,000,000 cash before any test logs in. Open then waits for the login reward data to
 * load, because the popup's steps appear only after it.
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

public class LoginRewardTests : IDisposable
{
	readonly LobbyFixture f = new LobbyFixture();
	readonly global_data data = GlobalInstance.Instance.data;
	readonly Stubs.GameServer server;

	public LoginRewardTests()
	{
		server = f.Serve();
		// 3725 s is 1 h 2 min 5 s. A few seconds pass before the popup reads it, so its timer
		// shows 01:02:xx or 01:01:xx.
		server.Players[7].shop_bonus_time = Now() + 3725;
		f.Image("tex/login_reward/LoginRewardBG.jpg");
		// Both the real and the shown cash are set, so the top bar starts at 1,000,000 and reads
		// 1,010,000 after a 10000 payout.
		data.mine._cash = data.mine._show_cash = 1000000;
	}

	public void Dispose() { f.Dispose(); }

	void Open()
	{
		f.ToLobby();
		Assert.True(Until(() => ContentsManager.Instance.login_reward.is_loaded_data));
		Assert.True(Host.Click("BtnLoginReward"));
		Assert.True(Until(() => Shown("LoginReward(Clone)/Rewards/LoginRewardData(Clone)")));
	}

	static string Step(int i) { return "LoginReward(Clone)/Rewards/LoginRewardData(Clone)/" + i; }

	[Fact]
	public void LadderCountsDownAndCollectPaysOutTheStep()
	{
		Open();
		var items = Find("LoginReward(Clone)/Rewards").transform;
		Assert.Equal(6, items.childCount);
		Assert.True(items.GetChild(0).Find("Activated").gameObject.activeSelf);
		Assert.Equal("WAITING", Text("LoginReward(Clone)/Cooldown/Time"));
		Assert.Matches("^01:0[12]:[0-5][0-9]$", Text("LoginReward(Clone)/ShopBonusDeactivated/Time"));
		Assert.NotNull(Find("LoginReward(Clone)/Background").GetComponent<RawImage>().texture);

		ulong cash = data.mine._cash;
		Assert.True(Host.Click("LoginReward(Clone)/BtnCollect"));
		Assert.True(Until(() => Shown("LoginRewardResult(Clone)")));
		// The first payout is for step id 1. The server answers with 10000 coins, which the client
		// adds to its cash.
		Assert.Equal(1, server.Received<login_reward_payout_request>().Single()._step_id);
		Assert.Equal("10000", Text("LoginRewardResult(Clone)/Coin"));
		Assert.Equal(cash + 10000, data.mine._cash);
		Assert.Equal("1,010,000", Text("SlotsLobbyManager/TopCash"));

		// Closing the result marks the step received and arms the next, 60 s away.
		Assert.True(Host.Click("LoginRewardResult(Clone)/BtnCollect"));
		Assert.True(Until(() => items.GetChild(0).Find("Received").gameObject.activeSelf));
		Assert.True(items.GetChild(1).Find("Waiting").gameObject.activeSelf);
		Host.RunFrames(2);
		Assert.False(Shown("LoginReward(Clone)/BtnCollect"));
		// The next step waits 60 s: the timer reads 01:00 just after closing and 00:59 one game
		// second later.
		Assert.Equal("01:00", Text("LoginReward(Clone)/Cooldown/Time"));
		Host.RunSeconds(1f);
		Assert.Equal("00:59", Text("LoginReward(Clone)/Cooldown/Time"));
	}

	[Fact]
	public void StepWithItemsOpensTheLuckyBoxOfItsHalf()
	{
		// login_step 2 starts the ladder on its third step. Moving last_process_time 200 s back
		// and calling reset_view makes that step collectible at once.
		server.Players[7].login_step = 2;
		Open();
		var login = ContentsManager.Instance.login_reward;
		login.last_process_time = Now() - 200;
		Find("LoginReward(Clone)").GetComponent<PopLoginReward>().reset_view();
		Assert.True(Until(() => Shown("LoginReward(Clone)/BtnCollect")));
		Assert.True(Host.Click("LoginReward(Clone)/BtnCollect"));
		Assert.True(Until(() => Shown("LoginRewardResultLB(Clone)")));
		// This step pays items: the first lucky box opens, not the second, and the bingo balls
		// rise to 5.
		Assert.True(Shown("LoginRewardResultLB(Clone)/LuckyBox1") && !Shown("LoginRewardResultLB(Clone)/LuckyBox2"));
		Assert.Equal(5u, BingoManager.Instance.ball_count);
		Assert.Equal("5", Text("SlotsLobbyManager/BingoBalls"));
	}

	[Fact]
	public void FinishedLadderWaitsForAVideoThatNeverLoads()
	{
		server.Players[7].login_step = 6;
		Open();
		Assert.True(Shown("LoginReward(Clone)/Waiting") && !Shown("LoginReward(Clone)/Reset"));
		// The time left is the start of tomorrow, get_today() + 86400, minus now. For example,
		// 3661 s left would show 01:01:01.
		ulong left = BelraTia.protocol.frontend.helper.get_today() + 86400 - Now();
		Assert.Equal(string.Format("{0:00}:{1:00}:{2:00}", left / 3600, left % 3600 / 60, left % 60), Text("LoginReward(Clone)/Waiting/Time"));

		// No rewarded video ever loads, so reset neither shows one nor sends a video pay request.
		Find("LoginReward(Clone)").GetComponent<PopLoginReward>().on_click_btn_reset();
		Host.RunFrames(5);
		Assert.DoesNotContain(AndroidDevice.Calls, c => (string)c[0] == "_show_rewarded_video");
		Assert.Empty(server.Received<user_rewarded_video_pay_set_request>());
	}

	[Fact]
	public void FailedPayoutEnablesCollectAgain()
	{
		Open();
		server.FailNext<login_reward_payout_request>(1);
		Assert.True(Host.Click("LoginReward(Clone)/BtnCollect"));
		// Collect is disabled as soon as it is clicked and re-enabled when the failure arrives,
		// while last_step_id stays 0.
		Assert.False(Find("LoginReward(Clone)/BtnCollect").GetComponent<Button>().interactable);
		Assert.True(Until(() => Find("LoginReward(Clone)/BtnCollect").GetComponent<Button>().interactable));
		Assert.False(Shown("LoginRewardResult(Clone)"));
		Assert.Equal(0, ContentsManager.Instance.login_reward.last_step_id);
	}

	[Fact]
	public void FanPageConvertsAGuestOrOpensThePageAndShopBonusOpensTheShop()
	{
		Open();
		Assert.True(Host.Click("LoginReward(Clone)/BtnFanPage"));
		// As a guest, the fan page button asks for a Facebook conversion instead of opening a URL.
		// After a Facebook login, it opens the page once and tracks event 6 with the user number.
		Assert.True(data._guest_to_facebook_transform_by_visit_fanpage);
		Assert.True(Until(() => server.Received<guest_to_facebook_transform_request>().Length == 1));
		Assert.Empty(Host.openedUrls);

		BootStrap.Instance.lastLoginType = BelraTia.users.account.LOGIN_TYPE.LOGIN_TYPE_FACEBOOK;
		Assert.True(Host.Click("LoginReward(Clone)/BtnFanPage"));
		Assert.Equal("https://fanpage.example/", Host.openedUrls.Single());
		Assert.Contains(AndroidDevice.Calls, c => (string)c[0] == "_TrackEvent" && (string)c[1] == "6" && (string)c[2] == "{\"usn\":\"7\"}");

		Assert.True(Host.Click("LoginReward(Clone)/BtnShopBonus"));
		Assert.True(Until(() => Shown("Shop(Clone)") && !Shown("LoginReward(Clone)")));
	}
}
