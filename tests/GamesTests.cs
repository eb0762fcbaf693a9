/*
 * Plays the slot games in their scenes and checks reels, payouts, effects and sounds as frames
 * advance. Slot from GamesFixture loads a game scene with a set of results (SEVENS or an explicit
 * symbol list). Tests then click buttons by name, or set game state fields before spinning, and
 * wait with Host.RunUntil for GameStatus to return to READY. Find and Active locate components and
 * check whether named objects are active. The Cash and Diamond and Muur tests load their scenes
 * directly after Reset and steer results through the table's nNextResult or nNextStop.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Example;
using static GamesFixture;

/// <summary>
/// The other slot games, each played in its scene: Harlih, Rtppp, Mumu, Cash and Diamond, Muur.
/// </summary>
public class GamesTests
{
	/// <summary>
	/// Returns the symbol a reel shows at the given row.
	/// </summary>
	static Symbol Shown(ReelManager reels_, int reel_, int row_) { return reels_.get_reel_line(reel_).get_show_symbol(row_); }

	[Fact]
	public void Harlih_normal_spin_rolls_five_reels_to_the_result_and_cycles_the_win_lines()
	{
		var slot = Slot(GameScenes.HARLIH, SEVENS);
		var reels = Find<HarlihReelManager>();
		Assert.True(Host.Click("BtnSpin"));
		// The bet is taken from the coins on the click itself, before the reels stop.
		Assert.Equal(99500UL, slot._my_coin);
		Assert.True(Host.RunUntil(() => Active("WinGold"), 10f));
		Assert.True(Active("BtnSkip"));
		Assert.Equal(eSLGameStatus.SPIN_WIN_SEQUENCE, slot.GameStatus);
		for (int reel = 0; reel < 5; reel++)
			for (int row = 0; row < 3; row++) Assert.Equal(7u, Shown(reels, reel, row).get_symbol_id);
		Assert.True(Active("PayLine0") && Active("PayLine49"));

		// 50 lines pay 10 x 4 each; the spin ends once, then the lines are lit one at a time.
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));
		// 50 lines times 10 times 4 gives 2000, credited once when the spin reaches READY.
		Assert.Equal(99500UL + 2000UL, slot._my_coin);
		// Just over two seconds later, a single line is lit, and it covers one cell on each of the
		// five reels.
		Host.RunSeconds(2.1f);
		int lit = 0;
		for (int reel = 0; reel < 5; reel++)
			for (int row = 0; row < 3; row++) lit += SceneKit.Get<GameObject>(Shown(reels, reel, row), "goWinEffect").activeSelf ? 1 : 0;
		Assert.Equal(5, lit);
	}

	[Fact]
	public void Harlih_free_spin_result_waits_for_the_15_cell_respin_and_is_shown_after_it()
	{
		var slot = Slot(GameScenes.HARLIH, SEVENS);
		var free = Find<HarlihFreeSpin>();
		var cells = Find<HarlihRespinReelManager>().get_reel();
		ulong coin = slot._my_coin;

		// The last free spin wins a re-spin: its result is held back until the re-spin (row 0
		// holds, the other ten cells roll to 31) has paid into the round's total.
		slot.eSpin = eSpinType.FREE_SPIN;
		slot._free_spin_cnt = 1;
		slot._is_on_re_spin = true;
		slot._re_spin_cnt = 1;
		slot.lGainReSpinMoney = 300;
		var rolls = new bool[15];
		// Cells are numbered 0 to 14. Indices 5 to 14 roll and land on 31, while 0 to 4 (row 0)
		// hold.
		for (int i = 5; i < 15; i++) { rolls[i] = true; cells[i].set_private_result_symbol(31); }
		Find<TableReSpin>().set_spin_roll(rolls);
		slot.SpinClick();
		Assert.True(Host.RunUntil(() => slot.eSpin == eSpinType.RE_SPIN, 15f));
		Assert.Equal(2000UL, slot.lGainFreeSpinTotalMoney);
		// The free spin's 2000 goes into the round total, and the coins stay untouched while the
		// re-spin runs.
		Assert.Equal(coin, slot._my_coin);
		Assert.True(free.check_is_free_spin_round());
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		for (int i = 5; i < 15; i++)
		{
			Assert.Equal(31u, cells[i].get_show_symbol(0).get_symbol_id);
			// Each rolled cell stops exactly on its slot.
			Assert.Equal(0f, cells[i].get_show_symbol(0).transform.localPosition.y, 1);
		}
		// Once the round is over, the coins go up by 2300: the 2000 from the free spins plus the
		// 300 from the re-spin. The round total then returns to 0.
		Assert.Equal(coin + 2300UL, slot._my_coin);
		Assert.Equal(0UL, slot.lGainFreeSpinTotalMoney);
		Assert.False(free.check_is_free_spin_round());
	}

	[Fact]
	public void Rtppp_free_spin_round_goes_from_intro_and_ok_to_the_result_board_with_locked_cells()
	{
		var slot = Slot(GameScenes.RTPPP, "22 21 7 22 21 7 22 21 7");
		var free = Find<RtpppFreeSpin>();
		var reels = Find<TableReelManager>();
		slot._is_on_free_spin = true;
		slot._free_spin_cnt = 2;
		free.set_base_prize(500);
		Assert.True(Host.Click("BtnSpin"));
		// OK cannot be clicked before the intro shows it.
		Assert.False(Host.Click("BtnOk"));
		Assert.True(Host.RunUntil(() => Active("BtnOk"), 15f));
		// The base prize set earlier becomes the round's starting total.
		Assert.Equal(500UL, slot.lGainFreeSpinTotalMoney);

		Assert.True(Host.Click("BtnOk"));
		var count = SceneKit.Get<ImageFont>(free, "_imgf_free_spin_cnt");
		Assert.Equal("2", SceneKit.Get<string>(count, "_str_prev_value"));
		// The counter's shown value drops from 2 to 1 about a second after OK.
		Host.RunSeconds(1.05f);
		Assert.Equal("1", SceneKit.Get<string>(count, "_str_prev_value"));
		Assert.Equal(1, slot._free_spin_cnt);

		// Every reel shows one 22: its cell locks, and locks stay on through the round.
		Assert.True(Host.RunUntil(() => Active("ResultBoard"), 30f));
		for (int reel = 0; reel < 5; reel++)
			for (int row = 0; row < 3; row++)
				if (reels.get_reel_line(reel).get_result_symbol_id()[row] == 22u) Assert.True(free.get_lock_symbol_active(row * 5 + reel));
		Assert.InRange(Enumerable.Range(0, 15).Count(free.get_lock_symbol_active), 5, 10);
		ulong coin = slot._my_coin, total = slot.lGainFreeSpinTotalMoney;
		// The locks stay on for several seconds before the result is confirmed.
		Host.RunSeconds(4f);
		Assert.True(Host.Click("BtnResultOk"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 5f));
		// Confirming pays the round total, returns to normal spins and destroys the free game UI.
		Assert.Equal(coin + total, slot._my_coin);
		Assert.Equal(eSpinType.NORMAL, slot.eSpin);
		Assert.True(GameObject.Find("FreeGameUI") == null);
	}

	/// <summary>
	/// Counts the lit coins among the gauge's 50 slots.
	/// </summary>
	static int LitCoins() { return Enumerable.Range(0, 50).Count(i => Active("Coins/Slot" + i + "/Coin")); }

	[Fact]
	public void Rtppp_gauge_lights_a_coin_per_five_bonus_symbols_and_wraps_into_the_golden_bonus()
	{
		var slot = Slot(GameScenes.RTPPP, "31 31 31 31 31 31");
		var gauge = Find<RtpppGaugeManager>();
		gauge.set_step(0, 23, 0, 0);
		// 23 in the step lights 4 coins: one per five bonus symbols, rounded down.
		Assert.Equal(4, LitCoins());

		// 15 bonus symbols: 38 in the step, coins 4 to 6 are new.
		Assert.True(Host.Click("BtnSpin"));
		// 23 plus 15 is 38, which lights 7 coins, so coins 4 to 6 are new. The newest plays the
		// move animation.
		Assert.True(Host.RunUntil(() => LitCoins() == 7, 15f));
		Assert.True(GameObject.Find("Coins/Slot6/Coin").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("CoinsMove"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 5f));

		// 240 + 15 completes the step (250): the gauge fills to 49, the golden piggy pays, and
		// the gauge starts over.
		gauge.set_step(0, 240, 0, 0);
		Host.RunFrames(1);
		// 240 divided by 5 is 48 coins.
		Assert.Equal(48, LitCoins());
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => Active("GoldenPiggy"), 15f));
		// 255 reaches the step's 250, so all 50 coins light and the golden bonus plays before
		// READY.
		Assert.Equal(50, LitCoins());
		Assert.NotEqual(eSLGameStatus.READY, slot.GameStatus);
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));
		Assert.False(Active("GoldenPiggy"));
		Assert.Equal(0, LitCoins());
		Assert.Equal(1, Find<RtpppMachine>()._Indicator._machine.get_compleate_step());
		// The step count goes to 1, and the 5 symbols beyond 250 carry into the new step.
		Assert.Equal((ushort)5, Find<RtpppMachine>()._Indicator._machine.get_progress_symbol_count());
	}

	[Fact]
	public void Rtppp_gauge_moves_symbols_without_an_end_callback()
	{
		Slot(GameScenes.RTPPP, SEVENS);
		var gauge = Find<RtpppGaugeManager>();
		Find<RtpppMachine>()._Indicator._machine.set_progress_step(0, 10, 0, 0);
		bool move = false, golden = false;
		// A step of 10 asks for a symbol move but not for the golden bonus.
		gauge.is_use_bonus_data(ref move, ref golden);
		Assert.True(move && !golden);
		var cells = new List<int> { 0, 7 };
		// Passing false gives no end callback, yet after 2.5 s two coins are lit: 10 divided by 5.
		gauge.move_symbol(ref cells, false);
		Host.RunSeconds(2.5f);
		Assert.Equal(2, LitCoins());
	}

	[Fact]
	public void Mumu_transformation_wilds_from_the_server_bits_replace_the_winning_symbols()
	{
		var slot = Slot(GameScenes.MUMU, SEVENS);
		var reels = Find<MumuReelManager>();
		Assert.True(Host.Click("BtnSpin"));
		// Bit 7 is row 1 of reel 2: overlay slot 4 of reel 2 in a normal spin.
		reels.set_transformation_wild_symbol_bit(1UL << 7);
		Assert.True(Host.RunUntil(() => Active("UnicornBg"), 10f));
		Assert.False(Active("GoldUnicorn0") || Active("GoldUnicorn1") || Active("WhiteUnicorn0") || Active("WhiteUnicorn1"));
		Assert.True(Host.RunUntil(() => Active("Wild2_4"), 4f));
		Assert.True(Active("WildLineEff2"));
		Assert.False(Active("WildLineEff1"));
		Assert.True(Host.RunUntil(() => Active("WinGold"), 5f));
		var wild = GameObject.Find("Wild2_4").GetComponent<MumuSymbol>();
		// The overlay wild replaces the shown symbol at reel 2, row 1 in the win list, while row 0
		// of the same reel still counts.
		Assert.Contains(wild, reels._win_symbol_l);
		Assert.DoesNotContain(Shown(reels, 2, 1), reels._win_symbol_l);
		Assert.Contains(Shown(reels, 2, 0), reels._win_symbol_l);
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));

		// The next spin clears the wilds.
		Assert.True(Host.Click("BtnSpin"));
		Assert.False(Active("Wild2_4"));
	}

	[Fact]
	public void Bet_up_and_down_on_a_5x3_screen_stop_at_the_ends_of_the_bet_list()
	{
		var slot = Slot(GameScenes.HARLIH, SEVENS);
		// Two clicks up leave the index at 1, so the list stops at its last bet.
		for (int i = 0; i < 2; i++) Assert.True(Host.Click("BtnBetUp"));
		Assert.Equal(1, slot._bet_select_index);
		Assert.Equal(1000UL, SlotCommonResources.Instance.get_total_bet());
		// Two clicks down stop at index 0.
		for (int i = 0; i < 2; i++) Assert.True(Host.Click("BtnBetDown"));
		Assert.Equal(0, slot._bet_select_index);
	}

	[Fact]
	public void Mumu_last_free_spin_shows_the_result_board_then_credits_the_round()
	{
		var slot = Slot(GameScenes.MUMU, SEVENS);
		slot._is_on_free_spin = true;
		slot._free_spin_cnt = 1;
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => slot.eSpin == eSpinType.FREE_SPIN, 15f));
		Assert.True(Host.RunUntil(() => Active("ResultBoard"), 30f));
		Assert.Equal(0, slot._free_spin_cnt);
		ulong coin = slot._my_coin, total = slot.lGainFreeSpinTotalMoney;
		// SEVENS with one free spin left gives a round total of 4000.
		Assert.Equal(4000UL, total);
		// Skipping the board still credits the total and goes back to normal spins.
		Assert.True(Host.Click("BtnResultSkip"));
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f));
		Assert.False(Active("ResultBoard"));
		Assert.Equal(coin + total, slot._my_coin);
		Assert.Equal(eSpinType.NORMAL, slot.eSpin);
	}

	[Fact]
	public void Slot_manager_enters_the_re_spins_owed_and_goes_back_to_normal_play_after_them()
	{
		var slot = Slot(GameScenes.MUMU, SEVENS);
		slot._is_on_re_spin = true;
		slot._re_spin_cnt = 2;
		Assert.True(Host.Click("BtnSpin"));
		// Both re-spins are played (the table counts them down) before the screen waits again.
		Assert.True(Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 20f));
		// Both owed re-spins are counted down to zero, and the flag is cleared.
		Assert.Equal(0, slot._re_spin_cnt);
		Assert.False(slot._is_on_re_spin);
		Assert.Equal(eSpinType.NORMAL, slot.eSpin);
	}

	static AudioSource Played(GameSoundManager.SND_PARM_TIME snd_)
	{
		// Returns the first AudioSource whose clip is that sound's audio, or null when none holds
		// it.
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().FirstOrDefault(a => a.clip == snd_.Audio);
	}

	[Fact]
	public void Cash_and_diamond_reel_lands_on_the_result_between_two_fakes_with_its_effects()
	{
		Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.CASH_AND_DIAMOND);
		Host.RunFrames(2);
		var table = Find<CashAndDiamondTable>();
		var snd = CashAndDiamondSound.Instance.get_snd_param();
		// Sets the symbol the next spin stops on.
		table.nNextResult = 7;
		Assert.True(Host.Click("BtnSpin"));
		Assert.NotNull(Played(snd[1]));
		Host.RunSeconds(1.5f);
		// After 1.5 s the reel is still running.
		Assert.Equal(0, table.nEndCount);
		Assert.True(Host.RunUntil(() => Active("StopEff"), 10f));
		Assert.True(Host.RunUntil(() => !Active("StopEff"), 1f));
		Assert.Equal(1, table.nWinCount);
		Assert.NotNull(Played(snd[3]));
		// The landing starts sound 3 and stops the spin's running sound 1.
		Assert.False(Played(snd[1]).isPlaying);
		Assert.True(Host.RunUntil(() => table.nEndCount == 1, 1f));
		Assert.Equal(7, table.lastSymbol.get_symbol_id());
		Assert.Equal(0f, table.lastSymbol.transform.localPosition.y, 0);
		Assert.Equal("Symbol 7", GameObject.Find("Result").GetComponent<UnityEngine.UI.Text>().text);
		// Symbols about 300 units above and below the centre are the two neighbours of the landed
		// one. They must be two different symbols, and neither may be the result 7.
		var near = table.reel.get_reel_symbol().Where(t => System.Math.Abs(System.Math.Abs(t.localPosition.y) - 300f) < 1f)
			.Select(t => t.GetComponent<CashAndDiamondSymbol>().get_symbol_id()).ToList();
		Assert.Equal(2, near.Count);
		Assert.DoesNotContain(7, near);
		Assert.NotEqual(near[0], near[1]);
		Assert.True(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_win_eff").activeSelf);

		// A 12 (a miss) stays dimmed and plays its own sound; a 3 without cash does not animate.
		table.nNextResult = 12;
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => table.nEndCount == 2, 12f));
		Assert.NotNull(Played(snd[5]));
		// The miss keeps its dimming overlay on and plays sound 5.
		Assert.True(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_disable").activeSelf);
		table.nNextResult = 3;
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => table.nEndCount == 3, 12f));
		// A 3 shows its plain image with no win effect and no sound 4.
		Assert.True(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_img").activeSelf);
		Assert.False(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_win_eff").activeSelf);
		Assert.Null(Played(snd[4]));
	}

	[Fact]
	public void Cash_and_diamond_win_effect_goes_off_two_seconds_after_the_landing()
	{
		Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.CASH_AND_DIAMOND);
		Host.RunFrames(2);
		var table = Find<CashAndDiamondTable>();
		table.nNextResult = 7;
		Assert.True(Host.Click("BtnSpin"));
		Assert.True(Host.RunUntil(() => table.nEndCount == 1, 12f));
		Assert.True(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_win_eff").activeSelf);
		// Just over two seconds after landing, the win effect is off and the plain image is back.
		Host.RunSeconds(2.1f);
		Assert.False(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_win_eff").activeSelf);
		Assert.True(SceneKit.Get<GameObject>(table.lastSymbol, "_go_symbol_img").activeSelf);
	}

	[Fact]
	public void Muur_wheel_slows_and_stops_on_the_result_in_the_frame_colour_of_the_spin_type()
	{
		Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.MUUR);
		var table = Find<MuurTable>();
		var wheel = Find<MuurWheelLine>();
		var frame = GameObject.Find("FrameLightEFF").GetComponent<Animator>();
		Host.RunFrames(5);
		string[] clicks = { "BtnWheelReSpin", "BtnWheelSpin", "BtnWheelFeature" };
		string[] colours = { "Respin", "Normal", "Feature" };
		for (int n = 0; n < 3; n++)
		{
			// Stop 10 puts stream entries 9, 10 and 11 at x = 150, 0 and -150, which the loop
			// below checks.
			table.nNextStop = 10;
			Assert.True(Host.Click(clicks[n]));
			// The frame's animator state changes to the spin type's colour on the click itself.
			Assert.True(frame.GetCurrentAnimatorStateInfo(0).IsName(colours[n]));
			// After 3 s the wheel is still slowing, so the end count has not moved.
			Host.RunSeconds(3f);
			Assert.Equal(n, table.nEndCount);
			Assert.True(Host.RunUntil(() => table.nEndCount == n + 1, 14f));
			for (int i = 0; i < 3; i++)
			{
				Symbol s = wheel.GetShowSymbol(i);
				Assert.Equal(table.arrNStream[9 + i], s.get_symbol_id);
				Assert.Equal(150f - 150f * i, s.transform.localPosition.x, 0);
			}
			// Asking to stop an idle wheel reports false.
			Assert.False(wheel.ImmediatelyStopReel());
		}

		// The stop effect replaces the symbol image for the effect's length.
		var shown = wheel.GetShowSymbol(1);
		Assert.True(SceneKit.Get<Animator>(shown, "aniStopSymbolEffect").gameObject.activeSelf);
		Assert.False(SceneKit.Get<GameObject>(shown, "goSymbolImg").activeSelf);
		// The stop effect lasts about a second before the symbol image returns.
		Host.RunSeconds(1.1f);
		Assert.False(SceneKit.Get<Animator>(shown, "aniStopSymbolEffect").gameObject.activeSelf);
		Assert.True(SceneKit.Get<GameObject>(shown, "goSymbolImg").activeSelf);
	}

	[Fact]
	public void Muur_wheel_stop_asked_before_the_result_is_in_skips_the_slow_down()
	{
		Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(GameScenes.MUUR);
		var table = Find<MuurTable>();
		var wheel = Find<MuurWheelLine>();
		var slot = Find<SlotManager>();
		Host.RunFrames(5);
		Assert.True(Host.Click("BtnWheelSpin"));
		// The result flag goes down as a spin's seed is taken, and up again once its result is in.
		slot.GetSeedKeyUse();
		// With the result not yet in, asking to stop is accepted.
		Assert.True(wheel.ImmediatelyStopReel());
		Host.RunSeconds(1f);
		// Supplying the request parameters marks the result as in, which lets the stop go ahead.
		slot.AddSlotSpinRequestParam(new SlotSpinRequestParam { eSpin = eSpinType.NORMAL });
		// The 1 to 3 s hold and the 5.2 s stop, without the 3 to 5 s slow-down.
		Assert.True(Host.RunUntil(() => table.nEndCount == 1, 8.5f));
	}
}
