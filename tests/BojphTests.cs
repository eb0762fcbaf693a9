/*
 * Plays the Bojph slot scene frame by frame and checks the coins, buttons, reel symbols and spin
 * reports it produces, using the SlotFixture and Host helpers. Each test builds a machine from
 * reel strip text with Start and Strip. Some tests also pass a starting coin count, a rate table
 * and an option string. A test then clicks named buttons and advances time with Host.RunUntil,
 * RunSeconds or RunFrames. Sent lists the reports as strings of the form 'spin <bet> <gain>', so a
 * test can compare the charged bet and the credited gain with the result the machine drew.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static SlotFixture;
using BelraTia.protocol.frontend.ringgame;

// The Bojph slot game through its running scene (002_BelraTia/src/Bojph*.cs on the slot framework).
public class BojphTests
{
	/// <summary>
	/// Builds one strip text with the same column on all five reels, joined by '|'; Same("1 1 1")
	/// gives "1 1 1|1 1 1|1 1 1|1 1 1|1 1 1".
	/// </summary>
	static string Same(string ids) { return string.Join("|", Enumerable.Repeat(ids, 5)); }
	/// <summary>
	/// Counts every report sent so far, whichever spin made it.
	/// </summary>
	static int Spins() { return Sent().Length; }
	/// <summary>The pay lines shown, and the lines this spin won.</summary>
	static int[] PayLines() { return Enumerable.Range(0, 50).Where(i => Active("PayLine" + i)).ToArray(); }
	/// <summary>
	/// Made distinct and ascending like PayLines, so the two arrays compare equal whatever order
	/// the win line params come in.
	/// </summary>
	static int[] WinLines() { return UnityEngine.Object.FindObjectOfType<ReelManager>().get_win_line_param.Select(p => p.win_pay_line_index).Distinct().OrderBy(i => i).ToArray(); }

	/// <summary>
	/// Starts with 10,000 coins and a 500 bet, with symbol 7 lined up across all reels so the spin
	/// wins. The report goes out at the click with the gain already known, so the result is drawn
	/// before the reels roll.
	/// </summary>
	[Fact]
	public void Normal_spin_charges_the_bet_rolls_to_the_result_shows_the_lines_and_credits_the_win()
	{
		var slot = Start(Strip(Same("7 7 7 1 1 1")));
		var reels = UnityEngine.Object.FindObjectOfType<BojphReelManager>();
		Assert.Equal(eSLGameStatus.READY, slot.GameStatus);
		Assert.Equal("10,000", Text("MyCoin"));

		Assert.True(Host.Click("BtnSpin"));
		Assert.Equal(9500UL, slot._my_coin);
		Assert.Equal("9,500", Text("MyCoin"));
		Assert.Equal(new[] { "spin 500 " + slot._base_spin_result.get_return_coin() }, Sent(1));
		Assert.Equal(eSLGameStatus.SPIN, slot.GameStatus);
		Assert.True(Active("BtnStop"));
		// A second click while the reels spin is refused.
		Assert.False(Host.Click("BtnSpin"));

		ulong gain = slot._base_spin_result.get_return_coin();
		int lines = slot._base_spin_result.get_result_match_line().Count;
		// Staying below 5,000, ten times the bet, keeps the win under the BIG_WIN tier, so no
		// big-win board holds up the sequence.
		Assert.True(gain > 0 && gain < 5000);
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE, 10f));
		// Every cell of the 5 reels by 3 rows must show exactly the symbol the result named.
		for (int i = 0; i < 5; i++)
			for (int r = 0; r < 3; r++)
				Assert.Equal(reels.get_reel_line(i).get_result_symbol_id()[r], reels.get_reel_line(i).get_show_symbol(r).get_symbol_id);
		Assert.Equal(lines, reels._pay_line_data_l.Count);
		Assert.All(reels._win_symbol_l, s => Assert.True(s.transform.Find("WinEff").gameObject.activeSelf));
		Assert.True(Active("BtnSkip"));

		// The win is credited only once the machine is READY again, and Single confirms that
		// crediting sent no second report.
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));
		Assert.Equal(9500UL + gain, slot._my_coin);
		Assert.Equal((9500UL + gain).ToString("#,0"), Text("MyCoin"));
		Assert.True(Active("BtnSpin"));
		Assert.Single(Sent());
	}

	/// <summary>
	/// Runs the real scene instead of Start. The scene asks for the machine data of the table set
	/// here and begins from the server's answer: 1,000,000 coins and six bet steps.
	/// </summary>
	[Fact]
	public void Scene_asks_the_table_for_its_machine_data_starts_on_the_answer_and_settles_a_spin_with_it()
	{
		Reset();
		BelraTia.GlobalInstance.Instance.data.mine._user_no = 5;
		BelraTia.GlobalInstance.Instance.data._ring_game_table_no = 100;
		// Counts the requests left by earlier tests, so that Skip(asked) isolates the one this
		// scene sends.
		int asked = Server.Received<machine_data_request>().Length;
		Server.Seeds = new ulong[] { 3, 4 };
		Example.BojphScene.Play();
		var slot = UnityEngine.Object.FindObjectOfType<BojphSlotManager>();
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));
		Assert.Equal(100UL, Server.Received<machine_data_request>().Skip(asked).Single()._table_no);
		Assert.Null(SlotManager.reel_param);
		Assert.Equal(1000000UL, slot._my_coin);
		Assert.Equal(6, slot.liBetInfo.Count);
		Assert.Equal("500", Text("TotalBet"));
		Assert.Equal("30", Shown("LimitSpin"));

		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 30f));
		Assert.Single(Sent(1));
		// Client and server must agree after settlement: the server's coins for user 5 equal the
		// shown coins, which are the start less the 500 bet plus the drawn gain.
		Assert.Equal(Server.Players[5].coin, slot._my_coin);
		Assert.Equal(1000000UL - 500 + slot._base_spin_result.get_return_coin(), slot._my_coin);
	}

	/// <summary>
	/// 400 coins cannot cover the 500 bet. The click is accepted, yet nothing is charged or
	/// reported, and a second click still works.
	/// </summary>
	[Fact]
	public void Too_few_coins_charge_nothing_and_leave_the_spin_button_ready()
	{
		var slot = Start(Strip(Same("7 7 7 1 1 1")), 400);
		Assert.True(Host.Click("BtnSpin"));
		Host.RunFrames(2);
		Assert.Equal(400UL, slot._my_coin);
		Assert.Equal(0, Spins());
		Assert.Equal(eSLGameStatus.READY, slot.GameStatus);
		Assert.True(Host.Click("BtnSpin"));
	}

	/// <summary>
	/// Start's third argument replaces the rate table; with the spin refused, both the coins and
	/// their shown text stay at 10,000.
	/// </summary>
	[Fact]
	public void A_spin_the_machine_refuses_charges_nothing_sends_nothing_and_leaves_the_spin_button_ready()
	{
		// The base rate picks a reel the strips do not hold.
		var slot = Start(Strip(Same("7 7 7 1 1 1")), 10000, "base,1,reel_2:100\nfeature,1,reel_1:100");
		Assert.True(Host.Click("BtnSpin"));
		Host.RunFrames(2);
		Assert.Equal(10000UL, slot._my_coin);
		Assert.Equal("10,000", Text("MyCoin"));
		Assert.Equal(0, Spins());
		Assert.Equal(eSLGameStatus.READY, slot.GameStatus);
	}

	/// <summary>
	/// The base strip of 21s opens a free-spin round, and the second strip feeds the free spins
	/// with 1s.
	/// </summary>
	[Fact]
	public void Free_spin_round_plays_the_queued_results_counting_down_and_credits_the_total()
	{
		var slot = Start(Strip(Same("21 21 21"), Same("1 1 1")));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => Host.Click("BtnOk"), 20f));
		Assert.Equal(eSpinType.FREE_SPIN, slot.eSpin);
		Assert.Equal(10, slot._max_free_spin_cnt);
		ulong total = 5000;
		// The whole round goes out as one report with bet 0 and its total, sent right after OK and
		// before any free spin plays, because its results are queued up front.
		Assert.Equal("spin 0 5000", Sent(2)[1]);

		// The counter shows 10 at 1.6 s and ticks down to 9 one second later, as each free spin
		// starts.
		Host.RunSeconds(1.6f);
		Assert.Equal("10", Shown("FreeSpinCnt"));
		Host.RunSeconds(1f);
		Assert.Equal("9", Shown("FreeSpinCnt"));
		Assert.True(Host.RunUntil(() => slot._free_spin_cnt == 5, 60f));
		Assert.Equal("5", Shown("FreeSpinCnt"));
		Assert.True(Host.RunUntil(() => Active("ResultBoard"), 60f));
		Host.RunSeconds(3.5f);
		Assert.Equal(total.ToString("#,0"), Shown("ResultGold"));
		// While the result board counts up, the coins still hold the 9,500 left after the base
		// bet; the total is added only when the machine returns to READY.
		Assert.Equal(9500UL, slot._my_coin);

		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 60f));
		Assert.Equal(eSpinType.NORMAL, slot.eSpin);
		Assert.Equal(9500UL + total, slot._my_coin);
		// Two reports in all: the base spin and the single report for the whole free round.
		Assert.Equal(2, Spins());
	}

	/// <summary>The scene after a scatter spin, at the first free spin's roll.</summary>
	static BojphSlotManager FreeSpins(string feature_)
	{
		var slot = Start(Strip(Same("21 21 21"), feature_));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => Host.Click("BtnOk"), 20f));
		return slot;
	}

	[Fact]
	public void Free_spin_win_shows_its_own_pay_lines()
	{
		var slot = FreeSpins(Same("1 1 1"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE, 20f));
		Assert.NotEmpty(WinLines());
		Assert.Equal(WinLines(), PayLines());
	}

	[Fact]
	public void After_a_free_spin_round_the_panel_counts_the_spins_the_machine_counts()
	{
		// Replacing "3:10 3:10" with "3:30" raises the spin limit to 30, where the default option
		// shows 10.
		var slot = Start(Strip(Same("21 21 21"), Same("1 1 1")), 10000, RATE, OPTION.Replace("3:10 3:10", "3:30"));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => Host.Click("BtnOk"), 20f));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 200f));
		ushort step = 0, progress = 0, pieces = 0;
		slot.get_machine().get_progress_info(ref step, ref progress, ref pieces);
		// Progress 11 is the base spin plus the ten free spins, each counting toward the limit, so
		// RemainSpin shows 30 − 11 = 19.
		Assert.Equal(11, progress);
		Assert.Equal("19", Shown("RemainSpin"));
	}

	[Fact]
	public void Puzzle_won_on_the_last_free_spin_plays_its_wheel_once_and_the_next_spin_stops()
	{
		// Reel_1's 21s open the free round, and the rate table names reel_2 of plain 1s for a
		// second base rate. Every free spin lands a 31, so under the option's "10:30" the pieces
		// fill on the tenth and last free spin.
		var slot = Start(Strip(Same("21 21 21") + "\nbase,reel_2," + Same("1 1 1"), "31 1 1|1 1 1|1 1 1|1 1 1|1 1 1"), 10000,
			"base,1,reel_1:100\nbase,2,reel_2:100\nfeature,1,reel_1:100", OPTION.Replace("3:10 3:10", "10:30"));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => Host.Click("BtnOk"), 20f));
		Assert.True(Host.RunUntil(() => Active("BtnWheelSpin"), 200f));
		Host.RunSeconds(4f);
		Assert.True(Host.Click("BtnWheelSpin"));
		Assert.True(Host.RunUntil(() => Host.Click("BtnWheelCollect"), 30f));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 60f));
		// Three reports by now: the base spin, the free round and the puzzle wheel's prize.
		Assert.Equal(3, Sent(3).Length);
		Assert.True(Host.Click("BtnBetUp"));
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		// The next spin, at the raised 1,000 bet, is the fourth report and settles normally
		// instead of replaying the wheel.
		Assert.Equal("spin 1000 " + slot._base_spin_result.get_return_coin(), Sent(4)[3]);
	}

	[Fact]
	public void Bonus_wilds_show_the_server_prizes_and_add_them_to_the_free_spin_total()
	{
		// Every free spin shows symbol 42 at reel 0, row 0, a bonus wild that carries a server
		// prize.
		var slot = FreeSpins("42 1 1|1 1 1|1 1 1|1 1 1|1 1 1");
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE, 20f));
		var line = UnityEngine.Object.FindObjectOfType<BojphReelManager>().get_reel_line(0);
		var wild = Enumerable.Range(0, 3).Select(r => line.get_show_symbol(r)).OfType<BojphBonusWildSymbol>().Single();
		Assert.Equal(1000UL, wild.get_bonus_coin());
		// The prize label's private _str_prev_value holds "1K" for 1,000 coins.
		Assert.Equal("1K", Field<string>(wild.transform.Find("Prize").GetComponent<ImageFont>(), "_str_prev_value"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 200f));
		// The round's report carries the whole coin rise over 9,500. It exceeds 10 × 1,000 because
		// each of the ten free spins adds a 1,000 prize on top of any line wins.
		Assert.Equal("spin 0 " + (slot._my_coin - 9500), Sent(2)[1]);
		Assert.True(slot._my_coin - 9500 > 10 * 1000);
	}

	[Fact]
	public void Special_reel_holds_the_reels_while_overlay_wilds_show_up_and_they_win_in_place_of_the_cells()
	{
		// The rate sends the base spin to the special strip, where reel 0 holds 41s and reels 1
		// and 2 hold 7s. The click sets eSpin and the feature delay at once.
		var slot = Start("base,reel_1," + Same("1 1 1") + "\nspecial,reel_1,41 41 41|7 7 7|7 7 7|1 1 1|1 1 1", 10000, "base,1,special:100\nspecial,1,reel_1:100");
		var reels = UnityEngine.Object.FindObjectOfType<BojphReelManager>();
		Host.Click("BtnSpin");
		Assert.Equal(eSpinType.FEATURE_SPECIAL_REEL, slot.eSpin);
		Assert.True(slot.isFeatureAnimationDelay);
		Host.RunFrames(2);
		// Two frames later, the machine frame's animator is in its Feature state.
		Assert.True(UnityEngine.Object.FindObjectOfType<BojphSlotObjManager>().aniSlotMachineFrameColor.GetCurrentAnimatorStateInfo(0).IsName("Feature"));
		Host.RunSeconds(6f);
		Assert.Equal(eSLGameStatus.SPIN, slot.GameStatus);
		// Overlay wilds appear on all three rows of reel 0 and nowhere else, while the status
		// stays SPIN.
		Assert.True(Host.RunUntil(() => Active("Wild0_0") && Active("Wild0_1") && Active("Wild0_2"), 20f));
		Assert.False(Active("Wild1_0"));
		Assert.Equal(eSLGameStatus.SPIN, slot.GameStatus);
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.SPIN_WIN_SEQUENCE, 20f));
		Assert.False(slot.isFeatureAnimationDelay);
		// The win counts the overlay CjpwSymbol wilds in place of the cells beneath them.
		Assert.Contains(reels._win_symbol_l, s => s is CjpwSymbol);
		Assert.Equal(WinLines(), PayLines());
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		Assert.Equal(eSpinType.NORMAL, slot.eSpin);
		// On the next, normal spin the overlays are gone within three seconds.
		Host.Click("BtnSpin");
		Host.RunSeconds(3f);
		Assert.False(Active("Wild0_0"));
	}

	[Fact]
	public void Re_spin_takes_the_saved_win_and_reports_it_but_its_roll_never_starts()
	{
		// A first spin settles with one report; the re-spin state is then forced by setting the
		// slot's fields directly.
		var slot = Start(Strip(Same("1 1 1")));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		Assert.Single(Sent(1));
		slot._is_on_re_spin = true;
		slot._re_spin_cnt = 1;
		slot.lGainReSpinMoney = 700;
		// NextSpin takes the saved 700 as its gain and sends a second report, yet the status stays
		// SPIN_READY because the reels never roll.
		slot.NextSpin();
		Host.RunSeconds(5f);
		Assert.Equal(700UL, slot._gain_coin);
		Assert.True(slot.isShowRespinResut);
		Assert.Equal(2, Sent(2).Length);
		Assert.Equal(eSLGameStatus.SPIN_READY, slot.GameStatus);
	}

	[Fact]
	public void Puzzle_pieces_fly_to_the_panel_and_count_against_the_spin_limit()
	{
		// A 31 at reel 0, row 0 gives one puzzle piece per spin; the default option asks for 3
		// pieces within 10 spins.
		var slot = Start(Strip("31 1 1|1 1 1|1 1 1|1 1 1|1 1 1"));
		Assert.Equal("3", Shown("Required"));
		Assert.Equal("10", Shown("LimitSpin"));
		Host.Click("BtnSpin");
		// The remaining count drops at the click, before the reels stop.
		Assert.Equal("9", Shown("RemainSpin"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		Assert.Equal("1", Shown("Pieces"));
		// The piece's fly-in plays on the panel's private _ani_puzzle_get animator.
		Assert.True(Field<Animator>(UnityEngine.Object.FindObjectOfType<BojphBonusPanel>(), "_ani_puzzle_get").GetCurrentAnimatorStateInfo(0).IsName("PuzzleGetting"));
	}

	/// <summary>The puzzle wheel's spin button, once its pieces have dropped in.</summary>
	static void SpinWheel()
	{
		Assert.True(Host.RunUntil(() => Active("BtnWheelSpin"), 30f));
		Host.RunSeconds(4f);
		Assert.True(Host.Click("BtnWheelSpin"));
	}

	[Fact]
	public void Full_puzzle_step_plays_the_puzzle_wheel_and_credits_its_prize_on_collect()
	{
		var slot = Start(Strip("31 1 1|1 1 1|1 1 1|1 1 1|1 1 1"));
		// Three spins of the 31 strip collect the three required pieces; each one waits until the
		// spin button takes a click again.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Host.RunUntil(() => Host.Click("BtnSpin"), 30f));
			Host.RunFrames(1);
		}
		SpinWheel();
		ulong coin = slot._my_coin;
		Assert.True(Host.RunUntil(() => Host.Click("BtnWheelCollect"), 30f));
		var wheel = UnityEngine.Object.FindObjectOfType<BojphWheel>();
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 30f));
		// The last report carries the wheel's prize as its third field. The prize is a whole
		// multiple of the 500 bet, and the pieces reset to 0.
		string puzzle = Sent(4).Last();
		ulong prize = ulong.Parse(puzzle.Split(' ')[2]);
		Assert.Equal(coin + prize, slot._my_coin);
		Assert.Equal(0UL, prize % 500);
		Assert.Equal("0", Shown("Pieces"));
	}

	[Fact]
	public void Ninth_puzzle_leads_to_the_mega_wheel_paying_the_puzzles_times_its_multiple()
	{
		var slot = Start(Strip(Same("1 1 1")));
		// Eight earlier puzzle prizes, from 500 to 4,000, sum to 18,000; the ninth entry is 0,
		// still empty.
		var data = new ulong[] { 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 0 };
		UnityEngine.Object.FindObjectOfType<BojphBonusPanel>().set_puzzle_heist_bonus_accumulate_notify(1, 2, 3, 1000, data);
		SpinWheel();
		Assert.True(Host.RunUntil(() => Host.Click("BtnWheelCollect"), 30f));
		Assert.True(Host.RunUntil(() => Host.Click("BtnMegaCollect"), 60f));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 30f));
		// The puzzle wheel pays 4,500. Added to the eight earlier prizes, the nine puzzles make
		// 18,000 + 4,500 = 22,500. The mega wheel doubles that to 45,000, so the coins end at
		// 10,000 + 4,500 + 45,000.
		Assert.Equal(new[] { "spin 0 4500", "spin 0 " + (22500 * 2) }, Sent(2));
		Assert.Equal(10000UL + 4500 + 45000, slot._my_coin);
		// After the mega wheel, the requirement returns to 3 for the next set.
		Assert.Equal("3", Shown("Required"));
	}

	[Fact]
	public void Landed_puzzle_and_mega_wheels_refuse_a_stop_and_dim_their_result_cell()
	{
		Start(Strip(Same("1 1 1")));
		UnityEngine.Object.FindObjectOfType<BojphBonusPanel>().set_puzzle_heist_bonus_accumulate_notify(1, 2, 3, 1000, new ulong[] { 500, 1000, 1500, 2000, 2500, 3000, 3500, 4000, 0 });
		SpinWheel();
		Assert.True(Host.RunUntil(() => Active("BtnWheelCollect"), 30f));
		var wheel = UnityEngine.Object.FindObjectOfType<BojphWheel>();
		// A landed wheel refuses an immediate stop, and SetAllSymbolDisable switches the result
		// cell's Dim object off or on as asked.
		Assert.False(wheel.ImmediatelyStopReel());
		wheel.SetAllSymbolDisable(false);
		Assert.False(wheel.GetShowSymbol(0).transform.Find("Dim").gameObject.activeSelf);
		Assert.True(Host.Click("BtnWheelCollect"));
		Assert.True(Host.RunUntil(() => Active("BtnMegaCollect"), 60f));
		var mega = UnityEngine.Object.FindObjectOfType<BojphMegaWheel>();
		Assert.False(mega.ImmediatelyStopReel());
		mega.SetAllSymbolDisable(true);
		Assert.True(mega.GetShowSymbol(0).transform.Find("Dim").gameObject.activeSelf);
	}

	[Fact]
	public void Big_win_plays_its_tier_until_collected_then_credits()
	{
		// Symbol 7 on every cell pays 50,000 at the 500 bet, 100 times the bet, well past the
		// 25,000 EPIC_WIN threshold.
		var slot = Start(Strip(Same("7 7 7")));
		Host.Click("BtnSpin");
		Assert.True(Host.RunUntil(() => Active("BigWin"), 20f));
		Assert.True(GameObject.Find("BigWin").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("EpicWin"));
		Assert.Equal(new[] { (byte)SLOT_BIG_WIN_TYPE.EPIC_WIN }, BigWins(1));
		Host.RunSeconds(5f);
		// Collect works once the tier animation has run for five seconds, and the coins are
		// credited only after it.
		Assert.True(Host.Click("BtnBigWinCollect"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		Assert.False(Active("BigWin"));
		Assert.Equal(9500UL + 50000, slot._my_coin);
	}

	/// <summary>
	/// At the default 500 bet, the tiers start at 10, 20, 30, 40 and 50 times the bet; 4,999 stays
	/// just under the first.
	/// </summary>
	[Theory]
	[InlineData(4999UL, SLOT_BIG_WIN_TYPE.NONE)]
	[InlineData(5000UL, SLOT_BIG_WIN_TYPE.BIG_WIN)]
	[InlineData(10000UL, SLOT_BIG_WIN_TYPE.MEGA_WIN)]
	[InlineData(15000UL, SLOT_BIG_WIN_TYPE.ULTRA_WIN)]
	[InlineData(20000UL, SLOT_BIG_WIN_TYPE.GRAND_WIN)]
	[InlineData(25000UL, SLOT_BIG_WIN_TYPE.EPIC_WIN)]
	public void Big_win_tiers_go_by_multiples_of_the_bet(ulong gain_, SLOT_BIG_WIN_TYPE tier_)
	{
		Assert.Equal(tier_, Start(Strip(Same("1 1 1"))).CheckBigWinType(gain_));
	}

	[Fact]
	public void Bet_up_then_auto_spin_keeps_spinning_until_stopped_and_the_credit_box_shows_the_full_coins()
	{
		// 1,234,567 coins exercise the thousands separators. BtnBetUp raises the bet from 500 to
		// 1,000 both on the panel and in SlotCommonResources.
		var slot = Start(Strip(Same("1 1 1")), 1234567);
		Assert.Equal("1,234,567", Text("MyCoin"));
		Assert.True(Host.Click("BtnBetUp"));
		Assert.Equal("1,000", Text("TotalBet"));
		Assert.Equal(1000UL, SlotCommonResources.Instance.get_total_bet());
		Host.Click("BtnAutoSpin");
		Assert.True(Active("BtnStopAuto"));
		// Auto spin runs on its own until three spins have started; stopping it lets the current
		// spin finish to READY.
		Assert.True(Host.RunUntil(() => SpinCount() == 3, 40f));
		Assert.True(Host.Click("BtnStopAuto"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		Host.RunSeconds(3f);
		// Exactly three reports at the 1,000 bet: the extra three seconds show that no spin starts
		// after the stop.
		Assert.Equal(3, Sent(3).Count(r => r.StartsWith("spin 1000 ")));
		Assert.True(Active("BtnSpin"));
		// Clicking the credit area fills TotalCreditText with the full, unabbreviated coin count.
		UnityEngine.Object.FindObjectOfType<BojphSlotObjManager>().ClickCredit();
		Assert.Equal(slot._my_coin.ToString("#,0"), Text("TotalCreditText"));
	}
}
