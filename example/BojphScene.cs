/*
 * Builds the Bojph slot scene in code for the example host. Register first creates the shared
 * image-font prefab and one prefab per symbol id, then maps NAME to Build. Build creates the root
 * with sound, slot manager, machine, reel control, reel effect and reels, then the UI and the
 * feature objects, filling named fields with Set. s_symbol_ids feeds both the prefab paths and the
 * slot manager's pools, so the two always name the same paths. Play joins the table before loading
 * the scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using core.system.objectpool;
using BelraTia.UI.Text;
using static Example.SceneKit;

namespace Example
{
	/// <summary>
	/// The Bojph slot scene (blank art): the slot, reel and UI objects with their components and the
	/// Inspector fields wired, and the symbol pools' prefabs.
	/// </summary>
	public static class BojphScene
	{
		public const string NAME = "Bojph";
		/// <summary>
		/// Every id gets a prefab at Bojph/Symbol/&lt;id&gt; and a pool with that same path, so
		/// adding an id here covers both.
		/// </summary>
		static readonly uint[] s_symbol_ids = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 21, 31, 41, 42, 51, 61, 62, 63, 64, 65, 66, 67, 68, 69, 70 };

		public static void Register()
		{
			// Prefabs are registered before the scene, so they exist by the time Build's pools
			// name their paths.
			RegisterPrefabs();
			Host.RegisterScene(NAME, Build);
		}

		/// <summary>
		/// Sits the player at the machine: the scene loads and asks the table for its machine's data.
		/// </summary>
		public static void Play()
		{
			var data = BelraTia.GlobalInstance.Instance.data;
			// The lobby would have matched the player to a table; joining it tells the server whose spins follow.
			BelraTia.Networker.Instance._ringgame_worker.table_join_request(data._ring_game_table_no, data.mine._user_no, data._ring_game_server_session_key);
			// Unity finishes LoadScene on a later frame, so the join request goes out before any
			// of the scene's objects exist.
			UnityEngine.SceneManagement.SceneManager.LoadScene(NAME);
		}

		static TextExt Text(string name, Transform parent)
		{
			return Add<TextExt>(name, parent);
		}

		static BojphBonusMove Move(string name, Transform parent)
		{
			var m = Add<BojphBonusMove>(name, parent, false);
			// Each move object starts at its parent's origin.
			m.transform.localPosition = new Vector3(0, 0, 0);
			return m;
		}

		/// <summary>An instance of a [Serializable] class nested private in a component.</summary>
		static object Nested(Type owner, string type, string field, object value)
		{
			// Activator's true argument allows a non-public constructor, needed because the nested
			// type may be private; a misspelled type name makes GetNestedType return null and
			// CreateInstance then throws.
			object o = Activator.CreateInstance(owner.GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public), true);
			Field(o.GetType(), field).SetValue(o, value);
			return o;
		}

		static Array ArrayOf(Type owner, string type, object[] items)
		{
			// The array's element type is the nested type itself rather than object, so the array
			// can be assigned to a field typed as an array of that type.
			Array a = Array.CreateInstance(owner.GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public), items.Length);
			for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
			return a;
		}

		// ---- prefabs ----

		static void RegisterPrefabs()
		{
			var font = Host.Prefab("ImageFont");
			// Children are parented with worldPositionStays false, so they keep their local
			// coordinates under the prefab.
			for (int i = 0; i < 20; i++) { var c = new GameObject("Char" + i); c.AddComponent<Image>(); c.transform.SetParent(font.transform, false); }
			Host.RegisterPrefab("Base/ImageFont", font);

			foreach (uint id in s_symbol_ids)
			{
				var go = Host.Prefab("Symbol" + id);
				Symbol s;
				// Id 42 gets the bonus-wild component with a prize font, ids 61 to 69 puzzle
				// symbols, id 70 the number symbol, and every other id the plain BojphSymbol.
				if (id == 42) { s = go.AddComponent<BojphBonusWildSymbol>(); Set(s, "_imgf_normal_prize", Font("Prize", go.transform)); }
				else if (id >= 61 && id <= 69)
				{
					s = go.AddComponent<BojphPuzzleSymbol>();
					Set(s, "_imgf_prize_info", Font("Prize", go.transform));
					Set(s, "_ani_prize_info", Ani("PrizeInfo", go.transform));
					Set(s, "_img_puzzle", Add<Image>("Puzzle", go.transform));
				}
				else if (id == 70)
				{
					s = go.AddComponent<BojphNumberSymbol>();
					Set(s, "_imgf_multiple_info", Font("Multiple", go.transform));
					Set(s, "_ani_win", Ani("Win", go.transform));
				}
				else s = go.AddComponent<BojphSymbol>();
				// These common parts are added after the type-specific ones, to whichever Symbol
				// subclass was chosen above.
				var img = Add<Image>("Img", go.transform);
				Set(s, "goSymbolImg", img.gameObject);
				Set(s, "imgSymbol", img);
				Set(s, "aniStopSymbolEffect", Ani("StopEff", go.transform, false));
				Set(s, "goWinEffect", Go("WinEff", go.transform, false));
				Set(s, "goSymbolDisableImg", Go("Dim", go.transform, false));
				Host.RegisterPrefab("Bojph/Symbol/" + id, go);
			}
		}

		/// <summary>
		/// Serves both Normal and FreeSpin; only the speed comes from the caller, and Build passes
		/// 5 for both.
		/// </summary>
		static ReelControlManager.SpinControlParm Roll(float speed)
		{
			return new ReelControlManager.SpinControlParm
			{
				isTypeNormal = true, fSpinSpeed = speed, fSpinTime = 1f, fSpinInterval = 0.2f, fStartUpDelay = 0.1f,
				fStartUpTime = 0.1f, fStartUpHeight = 1f, fStartDownDelayTime = 0.05f, fDownTime = 0.2f, fDelayDownTime = 0.3f,
				fReelStopHeight = 0.3f, nReelIntervalCount = 5, arrNSpecialType = new[] { 1, 2, 3, 4, 5 }, arrNFeatureId = new int[0],
				arrNSelectedStackedSymbold = new uint[0],
			};
		}

		// ---- the scene ----

		static void Build()
		{
			Transform root = Go("BojphSlot", null).transform;

			var snd = Add<GameSoundManager>("GameSoundManager", root);
			// The counts, 17 sub sounds and 5 per reel for each stop kind, fix the array lengths
			// the sound manager gets; these entries are created without a clip.
			snd.SubSound = Many("", null, 17, (n, p) => new GameSoundManager.SND_PARAM());
			snd.arrSndReelStop = Many("", null, 5, (n, p) => new GameSoundManager.SND_PARAM());
			snd.arrSndScatterStop = Many("", null, 5, (n, p) => new GameSoundManager.SND_PARAM());
			snd.arrSndBonusStop = Many("", null, 5, (n, p) => new GameSoundManager.SND_PARAM());
			snd.arrSndJackpotStop = Many("", null, 5, (n, p) => new GameSoundManager.SND_PARAM());

			// Slot manager and machine.
			var slot = Add<BojphSlotManager>("SlotManager", root);
			slot.gameObject.AddComponent<SlotColleagueManager>();
			var pools = new List<ObjectPoolingData>();
			// Pools start empty (initCount 0) and hold at most 40 objects per id; pathname must
			// match the path RegisterPrefabs used.
			foreach (uint id in s_symbol_ids) pools.Add(new ObjectPoolingData { poolId = id + " Pool", pathname = "Bojph/Symbol/" + id, initCount = 0, maxCount = 40 });
			Set(slot, "arrPoolingData", pools.ToArray());
			Add<BojphMachine>("BojphMachine", root);

			var rc = Add<ReelControlManager>("ReelControlManager", root);
			rc.Normal = Roll(5f);
			rc.FreeSpin = Roll(5f);
			rc.arrChasingParam = new[] { new ReelControlManager.ChasingParm { nSpinSpeed = 6f } };

			var effect = Add<BojphReelEffect>("ReelEffect", root);
			Set(effect, "arrGoBonusChasing", Many("BonusChasing", effect.transform, 2, (n, p) => Go(n, p, false)));
			Set(effect, "arrGoNormalChasing", Many("Chasing", effect.transform, 5, (n, p) => Go(n, p, false)));

			var reels = Add<BojphReelManager>("Reels", root);
			reels.gameObject.AddComponent<CjpwReelManager>();
			// Many<ReelLine> types the array as the base ReelLine so it fits the field, although
			// each element is a BojphReelLine.
			Set(reels, "_reel_lines_arr", Many<ReelLine>("Reel", reels.transform, 5, (n, p) => Add<BojphReelLine>(n, p)));
			reels._reel_effect = effect;
			reels._reel_control_manager = rc;
			Set(reels, "arrGoPayLine", Many("PayLine", reels.transform, 50, (n, p) => Go(n, p, false)));
			Set(reels, "goSpecialSymbolBg", Go("SpecialSymbolBg", reels.transform, false));

			BuildUi(root);
			BuildSpecials(root);
		}

		static void BuildUi(Transform root)
		{
			SlotUi<BojphSlotObjManager>(root);
		}

		static void BuildSpecials(Transform root)
		{
			// Free spins.
			var fs = Add<BojphFreeSpin>("FreeSpin", root);
			var start = Ani("FreeSpinStart", fs.transform, false);
			Btn("BtnOk", start.transform, fs.click_btn_ok);
			Set(fs, "_ani_reel_start", start);
			FreeSpinUi(fs);
			// The field holds the button's GameObject, while the button's click runs
			// ClickResultSkip.
			Set(fs, "_go_result_end_skip_rect", Btn("ResultSkip", fs.transform, fs.ClickResultSkip, false).gameObject);
			Transform moves = Go("BonusMoves", fs.transform).transform;
			var rows = new object[5];
			// Five rows of three BojphBonusMove objects, each row wrapped in the nested
			// ph_bonus_symbol type through reflection, since that type cannot be named from this
			// code.
			for (int r = 0; r < 5; r++) rows[r] = Nested(typeof(BojphFreeSpin), "ph_bonus_symbol", "symbol_arr", Many("Coin" + r + "_", moves, 3, Move));
			Set(fs, "_bonus_symbol_arr", ArrayOf(typeof(BojphFreeSpin), "ph_bonus_symbol", rows));
			Set(fs, "_trs_end_pos", Go("EndPos", fs.transform).transform);

			// Special-reel feature.
			var feature = Add<BojphFeature>("Feature", root);
			Set(feature, "_ani_controller_bg", Ani("FeatureBg", feature.transform));
			var wild_rows = new object[5];
			// Same five-by-three layout as the free-spin coins, with CjpwSymbol wilds held in
			// cjpw_wild_symbol rows.
			for (int r = 0; r < 5; r++) wild_rows[r] = Nested(typeof(BojphFeature), "cjpw_wild_symbol", "arr_symbol", Many("Wild" + r + "_", feature.transform, 3, (n, p) => Add<CjpwSymbol>(n, p, false)));
			Set(feature, "_arr_wild_symbol", ArrayOf(typeof(BojphFeature), "cjpw_wild_symbol", wild_rows));
			Add<BojphReSpin>("ReSpin", root);

			// Puzzle panel and its flying pieces.
			var panel = Add<BojphBonusPanel>("BonusPanel", root);
			Transform pt = panel.transform;
			Set(panel, "_ani_this", Ani("PanelAni", pt));
			Set(panel, "_imgf_total_limit_spin_cnt", Font("LimitSpin", pt));
			Set(panel, "_imgf_remain_current_spin_cnt", Font("RemainSpin", pt));
			Set(panel, "_imgf_current_bonus_cnt", Font("Pieces", pt));
			Set(panel, "_imgf_complete_bonus_cnt", Font("Required", pt));
			// Nine puzzle pieces, each with its own prize font, prize animator, win effect and dim
			// object; the other nine-long arrays below match this count.
			Set(panel, "_puzzle_arr", Many("Puzzle", pt, 9, (n, p) =>
			{
				var s = Add<BojphPuzzleSymbol>(n, p);
				Set(s, "_imgf_prize_info", Font("Prize", s.transform));
				Set(s, "_ani_prize_info", Ani("PrizeInfo", s.transform));
				Set(s, "goWinEffect", Go("WinEff", s.transform, false));
				Set(s, "goSymbolDisableImg", Go("Dim", s.transform, false));
				return s;
			}));
			Set(panel, "_go_puzzle_eff_arr", Many("PuzzleEff", pt, 9, (n, p) => Go(n, p, false)));
			Set(panel, "_trs_start_pos", Go("StartPos", pt).transform);
			Set(panel, "_trs_end_pos_arr", Many("EndPos", pt, 9, (n, p) => Go(n, p).transform));
			Set(panel, "_move_particle_arr", Many("Particle", pt, 9, Move));
			Set(panel, "_ani_puzzle_get", Ani("PuzzleGet", pt));
			Set(panel, "_ani_puzzle_get_change", Ani("PuzzleGetChange", pt));
			Set(panel, "_imgf_get_puzzle_cnt", Font("GetPuzzleCnt", pt));
			var all_prize = Go("AllPrize", pt, false);
			Set(panel, "_go_bonus_all_prize", all_prize);
			Set(panel, "_imgf_bonus_all_prize", Font("AllPrizeFont", all_prize.transform));
			Set(panel, "_trs_complete_particle_start_pos_arr", Many("CompleteStart", pt, 9, (n, p) => Go(n, p).transform));
			Set(panel, "_trs_complete_particle_end_pos", Go("CompleteEnd", pt).transform);
			Set(panel, "_complete_particle_move_arr", Many("CompleteParticle", pt, 9, Move));
			Set(panel, "_go_result_bg", Go("PanelResultBg", pt, false));
			Set(panel, "_ani_success", Ani("Success", pt, false));
			Set(panel, "_ani_fail", Ani("Fail", pt, false));
			Set(panel, "_ani_spin_cnt", Ani("SpinCnt", pt));
			Set(panel, "_go_puzzle_tip", Go("PuzzleTip", pt, false));
			var mm = Add<BojphMoveManager>("MoveManager", root);
			Set(mm, "_bonus_move_arr", Many("Piece", mm.transform, 15, Move));
			Set(mm, "_trs_bonus_end_pos", Go("PieceEnd", mm.transform).transform);

			// The bonus wheels.
			var bonus = Add<BojphBonus>("Bonus", root);
			var ps_go = Go("PuzzleSpin", bonus.transform, false);
			var ps = ps_go.AddComponent<BojphPuzzleSpin>();
			// The Animator is added straight onto the puzzle-spin object rather than on a child.
			Set(ps, "_ani_this", ps_go.AddComponent<Animator>());
			var wheel = Add<BojphWheel>("Wheel", ps_go.transform);
			Set(ps, "_wheel_line", wheel);
			Set(ps, "_go_btn_spin", Btn("BtnWheelSpin", ps_go.transform, ps.click_start_wheel).gameObject);
			// Collect tells the wheel first, so wheel.click_set_collect always runs before
			// bonus.click_collect.
			Set(ps, "_go_btn_collect", Btn("BtnWheelCollect", ps_go.transform, () => { wheel.click_set_collect(); bonus.click_collect(); }, false).gameObject);
			Set(bonus, "_puzzle_spin", ps);
			var mega_go = Go("MegaWheel", bonus.transform, false);
			var mega = mega_go.AddComponent<BojphMegaWheel>();
			Set(bonus, "_mega_wheel", mega);
			Set(bonus, "_ani_mega", Ani("MegaAni", bonus.transform));
			// The mega wheel's collect button calls bonus.click_collect directly, with no wheel
			// step before it.
			Set(bonus, "_go_btn_mega_collect", Btn("BtnMegaCollect", bonus.transform, bonus.click_collect, false).gameObject);
		}
	}
}
