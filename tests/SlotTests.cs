/*
 * Exercises the shared slot scripts at scene level: each test resets shared state with the
 * fixture's Reset or Start, builds the fewest objects it needs in code, and then advances time
 * through Host so coroutines and tweens can run. The ImageFont tests check which sprites are
 * chosen, how they are laid out, and how counting behaves, including counts broken by a disable or
 * a hidden parent. The SoundPlayer test checks how sources are pooled, reused after a clip ends,
 * and silenced by mute. The remaining tests drive the wild_nightmare indicator into a
 * CdwnSlotManager, then check SlotObjManager's start path and its camera zoom.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using slot_machine;
using slot_machine.machine;
using slot_machine_net;
using static SlotFixture;

// The shared slot scripts: ImageFont, SoundPlayer, the wild_nightmare bridge and SlotObjManager.
public class SlotTests
{
	[Fact]
	public void ImageFont_draws_a_number_as_sprites_and_counts_up_to_a_value()
	{
		Reset();
		// The object starts inactive so the sprite array is set before the component's enable
		// logic runs.
		var go = new GameObject("Font");
		go.SetActive(false);
		var font = go.AddComponent<ImageFont>();
		// Nineteen sprites of 64 by 84 each; the assertions identify each drawn character by its
		// index in this array.
		var sprites = Enumerable.Range(0, 19).Select(i => Sprite.Create(null, new Rect(0, 0, 64, 84), Vector2.zero)).ToArray();
		Example.SceneKit.Set(font, "arrSprImageNum", sprites);
		go.SetActive(true);

		font.SetString("1,234");
		Transform chars = go.transform.Find("ImageFont");
		// Only active children count, sorted left to right, because character images may stay in
		// the hierarchy hidden.
		var shown = Enumerable.Range(0, chars.childCount).Select(i => chars.GetChild(i).GetComponent<Image>()).Where(i => i.gameObject.activeSelf).OrderBy(i => i.transform.localPosition.x).ToArray();
		// Digits map to their own index and the comma maps to index 10.
		Assert.Equal(new[] { 1, 10, 2, 3, 4 }, shown.Select(i => System.Array.IndexOf(sprites, i.sprite)));
		// Digits are 64 wide, the comma is 32, and the row is centred on zero: total width
		// 4*64+32=288, so the first centre is -144+32=-112, the comma sits 48 further on, the 2
		// another 48, and each later digit 64 further.
		Assert.Equal(new[] { -112f, -64f, -16f, 48f, 112f }, shown.Select(i => i.transform.localPosition.x));
		// A space takes a slot of its own and shows nothing there.
		font.SetString("12 3");
		Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, chars.childCount).Select(i => chars.GetChild(i).GetComponent<Image>()).Where(i => i.gameObject.activeSelf).OrderBy(i => i.transform.localPosition.x).Select(i => System.Array.IndexOf(sprites, i.sprite)));

		// The count starts from the current value; 1.2 seconds is enough for it to finish and show
		// the grouped result.
		font.set_text_tween_gold(1000);
		Host.RunSeconds(1.2f);
		Assert.Equal(1000UL, font.GetValue());
		Assert.Equal("1,000", Shown("Font"));
	}

	[Fact]
	public void ImageFont_count_left_by_a_disable_or_asked_for_while_hidden_ends_on_its_own_value()
	{
		Reset();
		var panel = new GameObject("Panel");
		var go = new GameObject("Font");
		go.transform.SetParent(panel.transform, false);
		go.SetActive(false);
		var font = go.AddComponent<ImageFont>();
		Example.SceneKit.Set(font, "arrSprImageNum", Enumerable.Range(0, 19).Select(i => Sprite.Create(null, new Rect(0, 0, 64, 84), Vector2.zero)).ToArray());
		go.SetActive(true);
		font.set_text_tween_gold(1000);
		Host.RunSeconds(1.2f);

		// Disabled during the start delay: the count resumes to the new value.
		font.set_text_tween_gold(500, 0.5f);
		go.SetActive(false);
		go.SetActive(true);
		Host.RunSeconds(2f);
		Assert.Equal("500", Shown("Font"));

		// Asked for while the panel is hidden: the count runs once it shows.
		panel.SetActive(false);
		font.set_text_tween_gold(700);
		panel.SetActive(true);
		Host.RunSeconds(1.2f);
		Assert.Equal("700", Shown("Font"));

		// Cleared mid-count: the count is over and stays over.
		font.set_text_tween_gold(900);
		Host.RunSeconds(0.5f);
		// Init lands 0.5 seconds into the count to 900; the enable that follows must not bring
		// that count back, so the text stays empty.
		font.Init();
		go.SetActive(false);
		go.SetActive(true);
		Host.RunSeconds(1.2f);
		Assert.False(font.is_event_tweening());
		Assert.Equal("", Shown("Font"));
	}

	[Fact]
	public void SoundPlayer_plays_on_free_sources_and_plays_nothing_when_muted()
	{
		Reset();
		// 44100 samples at 44100 Hz make a one-second clip, and the waits below are set against
		// that length.
		var clip = AudioClip.Create("a", 44100, 1, 44100, false);
		AudioSource a = SoundPlayer.Instance.play_sound(clip), b = SoundPlayer.Instance.play_sound(clip);
		Host.RunFrames(1);
		// The first source is still busy, so the second request gets a different one.
		Assert.NotSame(a, b);
		Assert.True(a.isPlaying && b.isPlaying);
		Host.RunSeconds(1.2f);
		// At 1.2 seconds the clip has ended and the source's clip is cleared, which makes it the
		// first free source again.
		Assert.Null(a.clip);
		Assert.Same(a, SoundPlayer.Instance.play_sound(clip));
		Assert.Null(SoundPlayer.Instance.play_sound((AudioClip)null));
		// Stopped early and played again on the same source: the first play's wait leaves the second alone.
		Host.RunSeconds(0.5f);
		SoundPlayer.Instance.stop_all_sound();
		Assert.Same(a, SoundPlayer.Instance.play_sound(clip));
		// This is 1.3 seconds after the first play, past its one-second end, while the second play
		// is only 0.8 seconds in and must still sound.
		Host.RunSeconds(0.8f);
		Assert.True(a.isPlaying);

		// When muted, play_sound still returns a source, but that source gets no clip and does not
		// play.
		SoundPlayer.Instance.mute = true;
		AudioSource c = SoundPlayer.Instance.play_sound(clip);
		Host.RunFrames(1);
		Assert.False(c.isPlaying);
		Assert.Null(c.clip);
	}

	[Fact]
	public void Wild_nightmare_indicator_hands_a_spin_and_its_free_spin_batch_to_the_slot_manager()
	{
		Reset();
		var slot = new GameObject("Cdwn").AddComponent<CdwnSlotManager>();
		data_loader.read_bet_info(BET, out slot.liBetInfo);
		data_loader.read_symbol(SYMBOL, out slot.liSymbol);
		// Each of the two strip sets repeats one three-symbol reel five times.
		data_loader.read_strip(Strip(string.Join("|", Enumerable.Repeat("31 7 7", 5)), string.Join("|", Enumerable.Repeat("7 7 7", 5))), ref slot.liSymbol, out slot.liReelStrip, 3);
		data_loader.read_reel_rate(RATE, ref slot.liBetInfo, out slot.liBaseDecision, out slot.liDecision);
		data_loader.get_care_rule_manager_option(OPTION, out slot.care_rule_manager care);
		var indicator = new wild_nightmare_indicator();
		indicator._li_count_per_rate.Add(new wild_nightmare.count_per_rate(1, 100));
		indicator.SetSlotManager(slot);
		indicator.SetReelList(slot.liBetInfo, ref care);

		// Seed 7 gives a winning spin that sets the bonus flag, and the win is copied into the
		// outgoing packet; free spin stays off.
		Assert.True(indicator.run(1, slot.liBetInfo[0], 7, e_play_type._offline_));
		Assert.True(slot._gain_coin > 0);
		Assert.Equal(slot._gain_coin, slot.get_send_packet._win_coin);
		Assert.True(slot._is_on_bonus);
		Assert.False(slot._is_on_free_spin);

		// Asks for the free spin batch, so the next run fills ten feature results instead of a
		// single spin.
		indicator.is_hit_free_spin();
		Assert.True(indicator.run(1, slot.liBetInfo[0], 8, e_play_type._offline_));
		Assert.Equal(10, slot._feature_spin_result.Count);
		Assert.Equal(10, slot._free_spin_cnt);
		// The packet's win equals the sum of every feature result's return coin.
		Assert.Equal(slot._feature_spin_result.Aggregate(0UL, (t, r) => t + r.get_return_coin()), slot.get_send_packet._win_coin);

		// The queued batch stays as it was while later batches reuse the machine's pooled results.
		string Batch() { return string.Join(";", slot._feature_spin_result.Take(10).Select(r => r.get_return_coin() + ":" + string.Join(",", r.get_stop_pos()) + ":" + string.Join(",", r.get_result_match_line().Select(m => m.get_line_no())))); }
		// The batch is captured as text: return coin, stop positions and line numbers of the first
		// ten results.
		string batch = Batch();
		// Twelve more batches, seeds 9 to 20, cycle the machine's pooled result objects.
		for (ulong seed = 9; seed < 21; seed++)
		{
			indicator.is_hit_free_spin();
			Assert.True(indicator.run(1, slot.liBetInfo[0], seed, e_play_type._offline_));
		}
		Assert.Equal(batch, Batch());
	}

	[Fact]
	public void Slot_screen_without_an_xp_booster_takes_its_start_positions()
	{
		Start(Strip(string.Join("|", Enumerable.Repeat("7 7 7 1 1 1", 5))));
		var obj = Object.FindObjectOfType<SlotObjManager>();
		// An unset serialized array is an empty one, not null.
		Example.SceneKit.Set(obj, "goGameInfo", new GameObject[0]);
		obj.InsGameOk();
		Assert.Null(GameObject.Find("XPBooster"));
	}

	[Fact]
	public void Slot_screen_zooms_the_three_animated_cameras_and_then_stops_them()
	{
		Start(Strip(string.Join("|", Enumerable.Repeat("7 7 7 1 1 1", 5))));
		var obj = Object.FindObjectOfType<SlotObjManager>();
		Transform cameras = new GameObject("Cameras").transform;
		// The cameras are placed under ImmutableObject/Cameras, the hierarchy this test gives the
		// slot screen.
		cameras.SetParent(new GameObject("ImmutableObject").transform);
		var anis = new[] { "MachineCamera01", "MachineCamera02", "EffectCamera01", "MachineCamera03" }.Select(n =>
		{
			var go = new GameObject(n);
			go.transform.SetParent(cameras);
			return go.AddComponent<Animator>();
		}).ToArray();
		obj.InitCameraShow(true);
		obj.SetEnlargeCamera(1);
		// Only the first three animators are checked; MachineCamera03 is in neither assertion.
		Assert.All(anis.Take(3), a => Assert.True(a.enabled && a.GetCurrentAnimatorStateInfo(0).IsName("FeatureCameraMoveDefault")));
		Host.RunSeconds(1.2f);
		// After 1.2 seconds the zoom is over and the three animators are disabled.
		Assert.All(anis.Take(3), a => Assert.False(a.enabled));
	}
}
