/*
 * Opens the popups behind the lobby's buttons: VIP info and VIP grade-up, and recommended friends
 * with the profile they lead to. It also covers a stats row and the Vegas bingo popups, and checks
 * all of them against the stubbed server and API. LobbyPopupTests gives each test seven VIP
 * grades, each 1000 exp wide, and puts the player at grade 3 before ToLobby logs in. BingoTests
 * makes server player 7 a tier 3 player with 12 balls and enters the lobby in its constructor, so
 * its tests begin in the lobby.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using BelraTia;
using BelraTia.BaseScene;
using BelraTia.Common;
using BelraTia.protocol.frontend.buddy;
using BelraTia.protocol.frontend.lobby;
using static LobbyFixture;

/// <summary>The popups the lobby's buttons open, in the running lobby.</summary>
public class LobbyPopupTests : IDisposable
{
	readonly LobbyFixture f = new LobbyFixture();
	readonly global_data data = GlobalInstance.Instance.data;

	public LobbyPopupTests()
	{
		// Grade data i spans i*1000 to (i+1)*1000 exp, which gives 0 to 1000, 1000 to 2000 and so
		// on up to 6000 to 7000. The gauges show progress inside the span that holds the player's
		// exp.
		data.get_vip_grade_data = Enumerable.Range(0, 7).Select(i => new vip_grade_data { _n_start_point = (ulong)i * 1000, _n_end_point = (ulong)(i + 1) * 1000 }).ToArray();
		data.mine._vip = 3;
	}

	public void Dispose() { f.Dispose(); }

	[Fact]
	public void VipInfoShowsTheGradeCardTableAndTheServersGrades()
	{
		f.Image("tex/shop2/VIPCardGreen.png");
		// f.Image makes the texture served for that path, here 40 by 20. The benefit table later
		// takes that size as its sizeDelta.
		f.Image("tex/shop2/vip_info_table.png", 40, 20);
		f.api.GradeStatus[77] = 40;
		// A | in the FAQ text marks a line break, and the popup shows it as \n.
		f.api.Faq = "How do I level up my VIP grade?|Tap \"Shop\" and buy any item.";
		// 2500 lies in the 2000 to 3000 span, so the gauge text reads 500 / 1000. The fill of 0.4
		// matches the 40 set in GradeStatus instead of that text.
		data.mine._vip_exp = 2500;
		f.ToLobby();
		Assert.True(Host.Click("BtnVip"));
		// The gauge is filled only after the API answers, so the wait also requires a non-empty
		// gauge.
		Assert.True(Until(() => Shown("VIP(Clone)") && Text("VIP(Clone)/Gauge") != ""));

		Assert.Equal("500 / 1000", Text("VIP(Clone)/Gauge"));
		Assert.Equal(0.4f, Find("VIP(Clone)/GaugeFill").GetComponent<Image>().fillAmount, 3);
		Assert.Equal("Black", Text("VIP(Clone)/Grade7/Name"));
		Assert.False(Shown("VIP(Clone)/Grade2/Selected"));
		Assert.True(Shown("VIP(Clone)/NowVip3") && Shown("VIP(Clone)/NextColor3") && !Shown("VIP(Clone)/NowVip2") && Shown("VIP(Clone)/GradeUp"));
		Assert.NotNull(Find("VIP(Clone)/Card").GetComponent<RawImage>().texture);
		Assert.Equal(new Vector2(40, 20), Find("VIP(Clone)/Benefit/Table").GetComponent<RectTransform>().sizeDelta);
		Assert.False(Shown("SystemLoading"));

		Assert.True(Host.Click("VIP(Clone)/BtnFaq"));
		Assert.True(Shown("VIP(Clone)/Faq") && !Shown("VIP(Clone)/Benefit"));
		Assert.Equal(f.api.Faq.Replace("|", "\n"), Text("VIP(Clone)/Faq/Text"));
	}

	[Fact]
	public void VipInfoWhoseRequestFailsDropsTheLoaderAndSaysSo()
	{
		// No API data is set here, so the VIP request fails. The popup opens with an empty gauge,
		// an alert and no loader, and it still closes normally.
		f.ToLobby();
		Assert.True(Host.Click("BtnVip"));
		Assert.True(Until(() => Shown("VIP(Clone)") && Shown("Alert(Clone)")));
		Assert.Equal(string.Format(StringPack.Instance.STRING_SCENE_LOAD_FAIL, "VIP"), Text("Alert(Clone)/Message"));
		Assert.False(Shown("SystemLoading"));
		Assert.Equal("", Text("VIP(Clone)/Gauge"));
		Assert.True(Host.Click("Alert(Clone)/BtnOk"));

		Assert.True(Host.Click("VIP(Clone)/BtnClose"));
		Assert.True(Until(() => !Shown("VIP(Clone)")));
		Assert.False(Shown("SystemLoading"));
	}

	[Fact]
	public void VipGradeUpStepsTheGaugeUpToTheNewGrade()
	{
		f.Image("tex/shop2/CongratulationsCardYellow.png");
		f.Image("tex/shop2/CongratulationsCardGreen.png");
		// From 1500 to 2300 exp, the gauge starts in the 1000 to 2000 span (badge 2, Yellow). It
		// steps past 2000 into the 2000 to 3000 span (badge 3, Green) and stops at 300 / 1000. OK
		// appears only once the steps end.
		data.mine._prev_vip_exp = 1500;
		data.mine._vip_exp = 2300;
		f.ToLobby();
		Assert.True(Host.Click("BtnVipGradeUp"));
		Assert.True(Until(() => Shown("VIPGradeUp(Clone)")));
		Assert.Equal(string.Format(StringPack.Instance.STRING_VIP_GRADE_UP_MESSAGE, "Yellow"), Text("VIPGradeUp(Clone)/Info"));
		Assert.True(Shown("VIPGradeUp(Clone)/NowBadge2") && !Shown("VIPGradeUp(Clone)/BtnOk"));
		Assert.NotNull(Find("VIPGradeUp(Clone)/NextCardShader").GetComponent<RawImage>().texture);

		Assert.True(Until(() => Shown("VIPGradeUp(Clone)/BtnOk")));
		Assert.Equal(string.Format(StringPack.Instance.STRING_VIP_GRADE_UP_MESSAGE, "Green"), Text("VIPGradeUp(Clone)/Info"));
		Assert.True(Shown("VIPGradeUp(Clone)/NowBadge3") && !Shown("VIPGradeUp(Clone)/NowBadge2"));
		Assert.Equal("300 / 1000", Text("VIPGradeUp(Clone)/Gauge"));
		Assert.Equal(0.3f, Find("VIPGradeUp(Clone)/GaugeFill").GetComponent<Image>().fillAmount, 3);

		Assert.True(Host.Click("VIPGradeUp(Clone)/BtnInfo"));
		Assert.True(Until(() => Shown("VIP(Clone)")));
	}

	[Fact]
	public void VipGradeUpEndingJustBelowATierEndStaysInThatTier()
	{
		data.mine._prev_vip_exp = 1500;
		// 2990 stays inside the 2000 to 3000 span, so the popup ends at Green with 990 / 1000 and
		// does not step on.
		data.mine._vip_exp = 2990;
		f.ToLobby();
		Assert.True(Host.Click("BtnVipGradeUp"));
		Assert.True(Until(() => Shown("VIPGradeUp(Clone)/BtnOk")));
		Assert.Equal(string.Format(StringPack.Instance.STRING_VIP_GRADE_UP_MESSAGE, "Green"), Text("VIPGradeUp(Clone)/Info"));
		Assert.Equal("990 / 1000", Text("VIPGradeUp(Clone)/Gauge"));
	}

	[Fact]
	public void RecommendedFriendsAreTheServersPlayersWithTheTopRankersMarkedAndATapOpensTheProfile()
	{
		f.ToLobby();
		var scroll = Find("RecommendFriends").GetComponent<LoopHorizontalScrollRect>();
		// The cells appear only after the server's answer arrives, so the test waits for all four.
		Assert.True(Until(() => scroll.content.childCount == 4));
		Transform first = scroll.content.GetChild(0);
		Assert.Equal("Ann", first.Find("Name").GetComponent<Text>().text);
		Assert.Equal("5", first.Find("Level").GetComponent<Text>().text);
		// Each cell is shown at half scale, has a preferred height of 160 and comes from the
		// object pool.
		Assert.Equal(Vector3.one * 0.5f, first.localScale);
		Assert.Equal(160f, first.GetComponent<LayoutElement>().preferredHeight);
		Assert.NotNull(first.GetComponent<core.system.objectpool.PooledObject>());
		// Dan (504) is third by coins on the server.
		Assert.True(scroll.content.GetChild(3).Find("TopRanker").gameObject.activeSelf && !first.Find("TopRanker").gameObject.activeSelf);

		// A player added again keeps its place; refilling binds the entries again: one tap, one request.
		((RecommendFriendDataSource)scroll.dataSource).add(501, "Anna", "", 13);
		// 501 is the first entry's code, as the profile shows below. So the count stays 4, and the
		// tapped first cell now carries the name Anna.
		scroll.RefillCellsFromEnd();
		Assert.Equal(4, scroll.content.childCount);
		Assert.True(Host.Click("RecommendFriends/Content/UserData(Clone)/BtnUser"));
		Assert.True(Until(() => Shown("OtherUserProfile(Clone)")));
		Assert.Single(f.server.Received<profile_request>());
		Assert.Equal("Anna", Text("OtherUserProfile(Clone)/UserData/Name"));
		Assert.Equal("501", Text("OtherUserProfile(Clone)/PlayerCode"));
	}

	[Fact]
	public void StatsRowShowsTheCountsWithCommas()
	{
		var stats = new GameObject("Stats").AddComponent<StatsObject>();
		// SceneKit.Set fills each private TextUpdater field by name. Each updater's object is
		// named after its field without the underscores, so Text can find it.
		foreach (string field in new[] { "_stats_name_data", "_total_spins_data", "_spins_won_data", "_total_winnings_data", "_biggest_win_data" })
			Example.SceneKit.Set(stats, field, new GameObject(field.Trim('_')).AddComponent<BelraTia.UI.Scroll.TextUpdater>());
		// ResetData writes the counts with thousands separators: 1234 becomes 1,234 and 7890000
		// becomes 7,890,000.
		stats.ResetData(new StatsData { _title = "Cleopatra", _total_spins = 1234, _spins_won = 56, _total_winnings = 7890000, _biggest_win = 1000000 });
		Assert.Equal("Cleopatra", Text("stats_name_data"));
		Assert.Equal("1,234", Text("total_spins_data"));
		Assert.Equal("56", Text("spins_won_data"));
		Assert.Equal("7,890,000", Text("total_winnings_data"));
	}
}

/// <summary>The Vegas bingo popups.</summary>
public partial class BingoTests : IDisposable
{
	readonly LobbyFixture f = new LobbyFixture();
	readonly BingoManager bingo = BingoManager.Instance;

	public BingoTests()
	{
		// Runs before each bingo test. Player 7 gets tier 3 and 12 balls on the server, then the
		// client logs in to the lobby, where the bingo notifies arrive.
		var player = f.Serve().Players[7];
		player.bingo_tier = 3;
		player.bingo_ball = 12;
		f.ToLobby();
	}

	[Fact]
	public void BingoNotifiesBringTheServersEventAndThePlayersTierAndBalls()
	{
		// The 12u is needed because ball_count is unsigned. The tuple compares all four notified
		// values at once.
		Assert.Equal((f.server.BingoStart, f.server.BingoExpire, 3, 12u), (bingo.start_time, bingo.expire_time, bingo.current_tier, bingo.ball_count));
		Assert.Equal(f.server.BingoTiers, bingo.tiers);
		Assert.Equal(f.server.BingoPacks.Select(p => (p._product_id, p._amount, p._ball_count)), bingo.bingo_ball_pack_products.Select(p => (p._product_id, p._amount, p._ball_count)));
		Assert.Equal("12", Text("SlotsLobbyManager/BingoBalls"));
	}

	public void Dispose() { f.Dispose(); }

	[Fact]
	public void NoMatchAndPaymentSuccessOpenAndClose()
	{
		Assert.True(Host.Click("BtnBingoNoMatch"));
		Assert.True(Until(() => Shown("BingoNoMatch(Clone)")));
		Assert.True(Host.Click("BingoNoMatch(Clone)/BtnClose"));
		Assert.True(Until(() => !Shown("BingoNoMatch(Clone)")));

		Assert.True(Host.Click("BtnBingoPaymentSuccess"));
		Assert.True(Until(() => Shown("BingoPaymentSuccess(Clone)")));
		Assert.Equal(StringPack.Instance.STRING_BINGO_BALL_PACK_NAME[0], Text("BingoPaymentSuccess(Clone)/PackageName"));
		// Reads the popup's private pack sprites by reflection. This checks that the shown pack is
		// the first one, matching pack name 0.
		var sprites = (Sprite[])typeof(BelraTia.VegasBingo.PopBingoPaymentSuccess).GetField("_spr_bingo_pack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Find("BingoPaymentSuccess(Clone)").GetComponent<BelraTia.VegasBingo.PopBingoPaymentSuccess>());
		Assert.Same(sprites[0], Find("BingoPaymentSuccess(Clone)/Pack").GetComponent<Image>().sprite);
		Assert.True(Host.Click("BingoPaymentSuccess(Clone)/BtnCollect"));
		Assert.True(Until(() => !Shown("BingoPaymentSuccess(Clone)")));
	}
}
