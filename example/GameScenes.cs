/*
 * Builds the example scenes for the other slot games in code and supplies the table side they rely
 * on. Register makes the shared font prefab and maps each scene name to its builder. BuildSlot and
 * BuildMuur store a ReelParam from Table in SlotManager.reel_param before creating any component,
 * then add managers, reels and symbol pools. TableSlotManager plays normal and free spins on
 * RtpppMachine and passes the outcome to the reels, while CashAndDiamondTable and MuurTable drive
 * their single reel or wheel from buttons with a forced or random result. s_prefabs keeps a symbol
 * prefab from being made twice when a scene is built again.
 */
using System;
using System.Collections;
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
	/// The scenes of the other slot games (blank art): Harlih, Rtppp and Mumu on a 5x3 slot screen,
	/// the Cash and Diamond reel and the Muur wheel. The table's part (results, the re-spin and
	/// free-spin turns) is played by the Table* stand-ins below.
	/// </summary>
	public static class GameScenes
	{
		/// <summary>
		/// Paths already registered in this run; Pools and BuildCashAndDiamond skip making a prefab
		/// for any path found here, so a rebuilt scene reuses the first prefab.
		/// </summary>
		static readonly HashSet<string> s_prefabs = new HashSet<string>();
		public const string HARLIH = "Harlih", RTPPP = "Rtppp", MUMU = "Mumu", CASH_AND_DIAMOND = "CashAndDiamond", MUUR = "Muur";

		/// <summary>
		/// Read into liBetInfo by SetReelParam; TableSlotManager indexes that list with
		/// _bet_select_index, so the index must stay below the number of lines read from here.
		/// </summary>
		public const string BET = "1,10,500\n2,20,1000";
		/// <summary>
		/// Lists ids 1, 2, 7, 21, 22, 31, 41, 42 and 51, the same ids the Rtppp and Mumu pools use.
		/// </summary>
		public const string SYMBOL = "1,-,1,3:1 4:2 5:5\n2,-,1,3:1 4:2 5:5\n7,-,1,3:1 4:2 5:4\n21,s,1,\n22,w,1,3:2 4:5 5:10\n31,b,1,\n41,w,1,3:2 4:5 5:10\n42,w,1,3:2 4:5 5:10\n51,-,1,";
		public const string RATE = "base,1,reel_1:100\nbase,2,reel_1:100";
		/// <summary>
		/// Twenty-four space-separated ids, each of which appears in SYMBOL.
		/// </summary>
		public const string DEMO_STRIP = "1 7 2 21 1 31 7 2 51 1 41 2 7 42 1 22 2 7 1 31 2 1 7 2";

		/// <summary>The reel data a table sends for a scene: the same strip on all five reels.</summary>
		public static SlotManager.ReelParam Table(string strip_, ulong coin_ = 100000)
		{
			// strStrip becomes 'base,reel_1,' followed by five '|'-joined copies of strip_, for
			// example 'base,reel_1,A|A|A|A|A' for a strip A.
			return new SlotManager.ReelParam { nThemaId = 9, bGameId = 1, lSeeds = new ulong[] { 7, 13, 21, 34, 55 }, strBetInfo = BET, strSymbolSize = SYMBOL,
				strStrip = "base,reel_1," + string.Join("|", strip_, strip_, strip_, strip_, strip_), strRate = RATE, strOption = "", lCoin = coin_ };
		}

		public static void Register()
		{
			var font = Host.Prefab("ImageFont");
			for (int i = 0; i < 20; i++) Add<Image>("Char" + i, font.transform);
			Host.RegisterPrefab("Base/ImageFont", font);
			// Each lambda captures its scene name, so one BuildSlot serves three scenes.
			Host.RegisterScene(HARLIH, () => BuildSlot(HARLIH));
			Host.RegisterScene(RTPPP, () => BuildSlot(RTPPP));
			Host.RegisterScene(MUMU, () => BuildSlot(MUMU));
			Host.RegisterScene(CASH_AND_DIAMOND, BuildCashAndDiamond);
			Host.RegisterScene(MUUR, BuildMuur);
		}

		/// <summary>
		/// make receives the element index, so each element can be built for its own row.
		/// </summary>
		static Array Nested(Type owner, string type, Func<int, object> make, int n)
		{
			Type t = owner.GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public);
			Array a = Array.CreateInstance(t, n);
			for (int i = 0; i < n; i++) a.SetValue(make(i), i);
			return a;
		}

		/// <summary>
		/// true lets Activator call a non-public parameterless constructor of the nested type.
		/// </summary>
		static object New(Type owner, string type) { return Activator.CreateInstance(owner.GetNestedType(type, BindingFlags.NonPublic | BindingFlags.Public), true); }

		/// <summary>A symbol's parts: image, dimmed image, win effect and box, stop effect.</summary>
		static T Sym<T>(GameObject go) where T : Symbol
		{
			T s = go.AddComponent<T>();
			var img = Add<Image>("Img", go.transform);
			Set(s, "goSymbolImg", img.gameObject);
			Set(s, "imgSymbol", img);
			Set(s, "aniStopSymbolEffect", Ani("StopEff", go.transform, false));
			Set(s, "goWinEffect", Go("WinEff", go.transform, false));
			Set(s, "goWinBox", Go("WinBox", go.transform, false));
			Set(s, "goSymbolDisableImg", Go("Dim", go.transform, false));
			return s;
		}

		static ObjectPoolingData[] Pools(string scene, uint[] ids, Func<uint, GameObject> make)
		{
			var pools = new ObjectPoolingData[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				string path = scene + "/Symbol/" + ids[i];
				// HashSet.Add returns false for a path seen before, so make runs only the first
				// time a path appears, while a pool entry is still produced on every call.
				if (s_prefabs.Add(path)) Host.RegisterPrefab(path, make(ids[i]));
				// Pools start empty and hold at most 60 objects per id.
				pools[i] = new ObjectPoolingData { poolId = ids[i] + " Pool", pathname = path, initCount = 0, maxCount = 60 };
			}
			return pools;
		}

		static ReelControlManager.SpinControlParm Roll()
		{
			return new ReelControlManager.SpinControlParm
			{
				isTypeNormal = true, fSpinSpeed = 5f, fSpinTime = 1f, fSpinInterval = 0.2f, fStartUpDelay = 0.1f,
				fStartUpTime = 0.1f, fStartUpHeight = 1f, fStartDownDelayTime = 0.05f, fDownTime = 0.2f, fDelayDownTime = 0.3f,
				fReelStopHeight = 0.3f, nReelIntervalCount = 5, arrNSpecialType = new[] { 1, 2, 3, 4, 5 }, arrNFeatureId = new int[0],
				arrNSelectedStackedSymbold = new uint[0],
			};
		}

		static GameSoundManager Sounds(Transform root)
		{
			var snd = Add<GameSoundManager>("GameSoundManager", root);
			// AudioClip.Create with 44100 samples, one channel and 44100 Hz gives a one-second
			// silent mono clip, so no entry's Audio is null.
			Func<string, Transform, GameSoundManager.SND_PARAM> clip = (n, p) => new GameSoundManager.SND_PARAM { Audio = AudioClip.Create(n, 44100, 1, 44100, false) };
			snd.SubSound = Many("Sub", null, 17, clip);
			snd.arrSndReelStop = Many("ReelStop", null, 5, clip);
			snd.arrSndScatterStop = Many("ScatterStop", null, 5, clip);
			snd.arrSndBonusStop = Many("BonusStop", null, 5, clip);
			snd.arrSndJackpotStop = Many("JackpotStop", null, 5, clip);
			snd.sndWin = new GameSoundManager.SND_PARM_TIME { Audio = AudioClip.Create("Win", 44100, 1, 44100, false) };
			snd.sndReSpinWin = new GameSoundManager.SND_PARM_TIME { Audio = AudioClip.Create("ReSpinWin", 44100, 1, 44100, false) };
			return snd;
		}

		// ---- the 5x3 slot screen ----

		static void BuildSlot(string game)
		{
			// Stored before any component below exists.
			SlotManager.reel_param = Table(DEMO_STRIP);
			Transform root = Go(game + "Slot", null).transform;
			Sounds(root);

			var slot = Add<TableSlotManager>("SlotManager", root);
			slot.gameObject.AddComponent<SlotColleagueManager>();
			Add<RtpppMachine>("Machine", root);
			var rc = Add<ReelControlManager>("ReelControlManager", root);
			rc.Normal = Roll();
			rc.FreeSpin = Roll();
			rc.arrChasingParam = new[] { new ReelControlManager.ChasingParm { nSpinSpeed = 6f } };

			// Only Harlih gets its own ReelEffect subclass; the chasing objects are filled the
			// same way for every game.
			ReelEffect effect = game == HARLIH ? Add<HarlihReelEffect>("ReelEffect", root) : Add<ReelEffect>("ReelEffect", root);
			Set(effect, "arrGoBonusChasing", Many("BonusChasing", effect.transform, 2, (n, p) => Go(n, p, false)));
			Set(effect, "arrGoNormalChasing", Many("Chasing", effect.transform, 5, (n, p) => Go(n, p, false)));

			uint[] ids;
			ReelManager reels;
			if (game == HARLIH)
			{
				ids = new uint[] { 1, 2, 7, 21, 22, 31, 41, 51 };
				reels = Add<HarlihReelManager>("Reels", root);
				Set(reels, "_reel_lines_arr", Many<ReelLine>("Reel", reels.transform, 5, (n, p) => Add<HarlihReelLine>(n, p)));
				var respin = Add<HarlihRespinReelManager>("RespinReels", root);
				Set(respin, "_reel_arr", Many("Cell", respin.transform, 15, (n, p) => Add<HarlihRespinReel>(n, p)));
				Set(respin, "_arr_n_strip", new uint[] { 1, 31, 2, 7 });
				Add<HarlihFreeSpin>("FreeSpin", root);
			}
			else if (game == MUMU)
			{
				ids = new uint[] { 1, 2, 7, 21, 22, 31, 41, 42, 51 };
				var mumu = Add<MumuReelManager>("Reels", root);
				reels = mumu;
				var lines = Many("Reel", mumu.transform, 5, (n, p) => Add<MumuReelLine>(n, p));
				// Mumu's lines go into two fields: ConvertAll builds a new ReelLine[] holding the
				// same components for the base field, and the MumuReelLine[] from Many goes into
				// the private one.
				Set(mumu, "_reel_lines_arr", Array.ConvertAll(lines, l => (ReelLine)l));
				Set(mumu, "_arr_private_reel_line", lines);
				Transform wilds = Go("Wilds", mumu.transform).transform;
				// Five show_wild_symbol rows, each holding six MumuSymbols built with Sym plus a
				// transform effect.
				Set(mumu, "_arr_wild_symbol", Nested(typeof(MumuReelManager), "show_wild_symbol", r =>
				{
					object o = New(typeof(MumuReelManager), "show_wild_symbol");
					Set(o, "arr_symbol", Many("Wild" + r + "_", wilds, 6, (n, p) =>
					{
						var s = Sym<MumuSymbol>(Go(n, p, false));
						Set(s, "_go_transform_eff", Go("TransformEff", s.transform, false));
						return s;
					}));
					return o;
				}, 5));
				Set(mumu, "_arr_go_wild_line_win_eff", Many("WildLineEff", mumu.transform, 5, (n, p) => Go(n, p, false)));
				Set(mumu, "_arr_go_wild_white_unicorn", Many("WhiteUnicorn", mumu.transform, 2, (n, p) => Go(n, p, false)));
				Set(mumu, "_arr_go_wild_gold_unicorn", Many("GoldUnicorn", mumu.transform, 2, (n, p) => Go(n, p, false)));
				Set(mumu, "_go_unicorn_bg", Go("UnicornBg", mumu.transform, false));
				var fs = Add<TableFreeSpin>("FreeSpin", root);
				var board = Go("ResultBoard", fs.transform, false);
				Set(fs, "_go_result_0_board", board);
				// Only Mumu uses TableFreeSpin, whose start_result_animation shows this board.
				Btn("BtnResultSkip", board.transform, fs.ClickResultSkip);
			}
			else
			{
				ids = new uint[] { 1, 2, 7, 21, 22, 31, 41, 42, 51 };
				reels = Add<TableReelManager>("Reels", root);
				Set(reels, "_reel_lines_arr", Many<ReelLine>("Reel", reels.transform, 5, (n, p) => Add<TableReelLine>(n, p)));
				// Rtppp is the only game reaching this branch; BuildRtppp adds its pot, free spin,
				// golden bonus and gauge.
				BuildRtppp(root);
			}
			Set(slot, "arrPoolingData", Pools(game, ids, id =>
			{
				// ToString("00") pads the prefab name, so 7 becomes Symbol07, while the pool path
				// Pools builds stays unpadded, as in Rtppp/Symbol/7.
				var go = Host.Prefab("Symbol" + id.ToString("00"));
				// Harlih's id 41 gets HarlihWildSymbol with four multiple objects, Rtppp ids get
				// RtpppSymbol, and every other id gets MuurSymbol.
				if (game == HARLIH && id == 41)
				{
					var w = Sym<HarlihWildSymbol>(go);
					Set(w, "_go_multiple_arr", Many("Multiple", go.transform, 4, (n, p) => Go(n, p, false)));
				}
				else if (game == RTPPP) Sym<RtpppSymbol>(go);
				else Sym<MuurSymbol>(go);
				return go;
			}));
			// Done after the branch because reels is assigned inside it.
			reels._reel_effect = effect;
			reels._reel_control_manager = rc;
			Set(reels, "arrGoPayLine", Many("PayLine", reels.transform, 50, (n, p) => Go(n, p, false)));
			Set(reels, "goSpecialSymbolBg", Go("SpecialSymbolBg", reels.transform, false));
			Add<TableReSpin>("ReSpin", root);
			Add<TableFeature>("Feature", root);
			BuildUi(root);
		}

		static void BuildRtppp(Transform root)
		{
			Add<RtpppPotSystem>("PotSystem", root);
			var fs = Add<RtpppFreeSpin>("FreeSpin", root);
			var start = Go("FreeSpinStart", fs.transform, false);
			Btn("BtnOk", start.transform, fs.click_btn_ok);
			Set(fs, "_ani_reel_start", start);
			Btn("BtnResultOk", FreeSpinUi(fs).transform, fs.click_result_end_ok);
			Set(fs, "_ani_gauge_move", Ani("GaugeMove", fs.transform));
			Set(fs, "_lock_symbol_arr", Many("Lock", fs.transform, 15, (n, p) => Sym<RtpppSymbol>(Go(n, p, false))));

			var golden = Add<RtpppGoldenBonusManager>("GoldenBonus", root);
			var piggy = Go("GoldenPiggy", golden.transform, false);
			Set(golden, "_go_golden_piggy", piggy);
			Set(golden, "_imgf_pay_out", Font("PayOut", piggy.transform));
			Set(golden, "_imgf_step", Font("Step", golden.transform));

			var gauge = Add<RtpppGaugeManager>("Gauge", root);
			Transform coins = Go("Coins", gauge.transform).transform;
			// Fifty coin slots each get an animator child; the Coins parent becomes the gauge
			// transform.
			for (int i = 0; i < 50; i++) Ani("Coin", Go("Slot" + i, coins).transform);
			Set(gauge, "_trs_gauge", coins);
			// move_symbol_data is nested in RtpppGaugeManager, so it is created through
			// reflection, filled, then set on the gauge as a whole.
			object move = New(typeof(RtpppGaugeManager), "move_symbol_data");
			Set(move, "_bonus_symbol_arr", Many("Fly", gauge.transform, 15, (n, p) => Add<RtpppBonusSymbol>(n, p, false)));
			Set(move, "_trs_end_pos", Go("GaugeEnd", gauge.transform).transform);
			Set(move, "_ani_get_symbol", Ani("GetSymbol", gauge.transform));
			Set(gauge, "_move_symbol_data", move);
		}

		static void BuildUi(Transform root)
		{
			SlotUi<MuurSlotObjManager>(root);
		}

		// ---- Cash and Diamond ----

		static void BuildCashAndDiamond()
		{
			Transform root = Go("CashAndDiamond", null).transform;
			var snd = Add<CashAndDiamondSound>("Sound", root);
			// Seven one-second silent clips for the mini game's own sound component.
			Set(snd, "_snd_param_arr", Many("Snd", null, 7, (n, p) => new GameSoundManager.SND_PARM_TIME { Audio = AudioClip.Create(n, 44100, 1, 44100, false) }));
			var reel = Add<CashAndDiamondReel>("Reel", root);
			// The curve passes 0.95 at 0.7 and ends at 1: a fast rise that flattens near the end.
			Set(reel, "_ani_curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 0.95f), new Keyframe(1f, 1f)));
			var table = Add<CashAndDiamondTable>("Table", root);
			table.reel = reel;
			table.txtResult = Add<Text>("Result", root);
			table.goStopEff = Go("StopEff", root, false);
			table.goWinEff = Go("WinEff", root, false);
			var pools = new ObjectPoolingData[12];
			// Ids 1 to 12 fill pools[0] to pools[11], with id - 1 as the index.
			for (uint id = 1; id <= 12; id++)
			{
				string path = "CashAndDiamond/Symbol/" + id;
				if (s_prefabs.Add(path))
				{
					// {0:00} pads as in BuildSlot, so id 5 becomes Symbol05.
					var go = Host.Prefab(string.Format("Symbol{0:00}", id));
					var s = go.AddComponent<CashAndDiamondSymbol>();
					Set(s, "_symbol_id", (int)id);
					Set(s, "_go_symbol_img", Go("Img", go.transform));
					Set(s, "_go_symbol_disable", Go("Dim", go.transform, false));
					Set(s, "_go_symbol_win_eff", Go("WinEff", go.transform, false));
					Host.RegisterPrefab(path, go);
				}
				// A pool entry is made on every build, even when the prefab already existed.
				pools[id - 1] = new ObjectPoolingData { poolId = id + " Pool", pathname = path, initCount = 0, maxCount = 60 };
			}
			table.pools = pools;
			Btn("BtnSpin", root, table.click_spin);
		}

		// ---- Muur ----

		static void BuildMuur()
		{
			// Muur takes the same table data as the 5x3 scenes but has no reel lines: the reels
			// get an empty array and a MuurWheelLine does the spinning.
			SlotManager.reel_param = Table(DEMO_STRIP);
			Transform root = Go("MuurSlot", null).transform;
			Sounds(root);
			var slot = Add<TableSlotManager>("SlotManager", root);
			slot.gameObject.AddComponent<SlotColleagueManager>();
			var rc = Add<ReelControlManager>("ReelControlManager", root);
			rc.Normal = Roll();
			rc.FreeSpin = Roll();
			Add<ReelEffect>("ReelEffect", root);
			var reels = Add<TableReelManager>("Reels", root);
			Set(reels, "_reel_lines_arr", new ReelLine[0]);
			Add<TableReSpin>("ReSpin", root);
			Add<TableFeature>("Feature", root);
			Add<TableFreeSpin>("FreeSpin", root);
			Set(slot, "arrPoolingData", Pools(MUUR, new uint[] { 1, 2, 7, 21, 31, 43, 44 }, id =>
			{
				var go = Host.Prefab("Symbol" + id.ToString("00"));
				var s = Sym<MuurSymbol>(go);
				// Every Muur symbol, not only id 43, gets the _ani_43_disable animator.
				Set(s, "_ani_43_disable", Ani("Disable43", go.transform, false));
				return go;
			}));
			var wheel = Add<MuurWheelLine>("Wheel", root);
			Set(wheel, "_ani_curve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.6f, 0.97f), new Keyframe(1f, 1f)));
			BuildUi(root);
			// The wheel has its own spin buttons; the slot screen's are not in this scene.
			root.Find("UI/SpinButtons").gameObject.SetActive(false);
			// Both paths must exist under root after BuildUi, since Transform.Find returns null
			// for a missing path and SetActive would then throw.
			root.Find("UI/BtnAutoSpin").gameObject.SetActive(false);
			var table = Add<MuurTable>("Table", root);
			table.wheel = wheel;
			table.txtResult = Add<Text>("Result", root);
			// Each button fixes its spin type, which click_spin hands to the slot manager and the
			// machine color.
			Btn("BtnWheelSpin", root, () => table.click_spin(eSpinType.NORMAL));
			Btn("BtnWheelReSpin", root, () => table.click_spin(eSpinType.RE_SPIN));
			Btn("BtnWheelFeature", root, () => table.click_spin(eSpinType.FEATURE_SPECIAL_REEL));
		}
	}

	/// <summary>
	/// The table's part of a 5x3 slot screen: a spin is played on the piggy_pot machine
	/// (RtpppMachine, the only 5x3 engine the code has), its stop positions and lines go to the
	/// reels. Free spins and re-spins are played on the board as it stands when the table starts
	/// them (the _is_on_* flags and counts), and the Rtppp gauge takes the bonus symbols.
	/// </summary>
	public class TableSlotManager : SlotManager
	{
		void Awake() { MustRegister(); }

		protected override void SetReelParam(uint _nThemaId, byte _bGameId, ulong[] _lSeeds, string _strBetInfo, string _strSymbolSize, string _strStrip, string _strRate, string _strOption)
		{
			// With a slot machine present it takes the full reel info; otherwise only the bet
			// lines are read, which is the case in Muur, where no machine is added.
			if (sSlotMachine != null) sSlotMachine.SetReelInfo(_nThemaId, _bGameId, _lSeeds, _strBetInfo, _strSymbolSize, _strStrip, _strRate, _strOption);
			else slot_machine_net.data_loader.read_bet_info(_strBetInfo, out liBetInfo);
		}

		protected override void sendSpinPacket()
		{
			// Running reel coroutines stop and last spin's win display clears before any spin type
			// starts.
			sReelManager.StopAllCoroutines();
			sSlotObjManager.set_win_reel_bg(false);
			sReelManager.ClearWinAnimation(false);
			var mumu = sReelManager as MumuReelManager;
			if (mumu != null)
			{
				mumu.off_transformation_wild_symbol();
				// Mumu's transformed wilds are switched off and their bit value reset to 0 before
				// the next spin.
				mumu.set_transformation_wild_symbol_bit(0);
			}
			switch (eSpin)
			{
			case eSpinType.NORMAL:
				// The stake is the selected line's total bet; with too few coins ShortageSpinMoney
				// runs, and nothing is spent or spun.
				lSpinBetMoney = liBetInfo[_bet_select_index].get_total_bet();
				if (_my_coin < lSpinBetMoney)
				{
					ShortageSpinMoney();
					return;
				}
				// Coins are taken before the spin is played, and the credit display updates at
				// once.
				_my_coin -= lSpinBetMoney;
				sSlotObjManager.set_my_credit(_my_coin, false);
				sSlotObjManager.SetChangeMachineColor(1);
				GameStatus = eSLGameStatus.SPIN_READY;
				// While the free-spin component still needs its special setup, the spin waits for
				// init_free_spin to finish.
				if (sSlotFreeSpin.GetNeedInitSpecial) sSlotFreeSpin.init_free_spin(() => play(() => { }));
				else play(() => { });
				break;
			case eSpinType.FREE_SPIN:
				// The round's first spin is counted by the intro's OK.
				if (!_is_on_free_spin) _free_spin_cnt--;
				sSlotObjManager.SetChangeMachineColor(3);
				// The machine spin comes first, then the free-spin animation, and only that
				// animation's end starts the reels.
				play(() => sSlotFreeSpin.ShowFreeSpinAnimation(() => sReelManager.StartRoll(true, false)));
				return;
			case eSpinType.RE_SPIN:
				sSlotObjManager.SetChangeMachineColor(2);
				// Pre-decrement: with _re_spin_cnt at 1 this spin makes it 0, ends the re-spin and
				// marks its result to be shown.
				if (--_re_spin_cnt <= 0)
				{
					isShowRespinResut = true;
					_is_on_re_spin = false;
				}
				// A re-spin plays no machine spin; only a request with the spin type is queued and
				// the reels roll again on the current board.
				AddSlotSpinRequestParam(new SlotSpinRequestParam { eSpin = eSpin });
				sReelManager.StartRoll(true, false);
				return;
			}
		}

		void play(Action roll)
		{
			var machine = (RtpppMachine)sSlotMachine;
			// A false RunSpinMachine returns before the reels change, so roll is never called.
			if (!machine.RunSpinMachine(liBetInfo[_bet_select_index], GetSeedKeyUse())) return;
			var r = machine._Indicator._result;
			_gain_coin = r.get_return_coin();
			// Only one stop-position entry is kept, replaced on every spin.
			sReelManager.liBSymbolResultIndex.Clear();
			sReelManager.liBSymbolResultIndex.Add(r.get_stop_pos());
			foreach (var line in r.get_result_match_line())
				sReelManager.add_win_line(new SlotWinPayLineParam { win_pay_line_index = slot_machine.match_line.get_3_5_Index(line.get_line_no()), nWinPayLineCount = line.get_per_line().get_count() });
			// Symbols are registered after every result is in and before any roll starts.
			sReelManager.register_symbol();
			// A normal spin rolls at once; free spins go through the roll callback passed from
			// sendSpinPacket.
			if (eSpin == eSpinType.NORMAL) sReelManager.StartRoll(true, false);
			else roll();
		}

		/// <summary>
		/// Before the next spin, the Rtppp gauge takes this spin's bonus symbols (a completed step
		/// goes to the golden bonus).
		/// </summary>
		public override void SpecialStartNextSpin(Action _acEnd)
		{
			var gauge = FindObjectOfType<RtpppGaugeManager>();
			// Only BuildRtppp adds a gauge, so Harlih, Mumu and Muur go straight on to the next
			// spin.
			if (gauge == null)
			{
				_acEnd();
				return;
			}
			bool is_move = false, is_golden = false;
			gauge.is_use_bonus_data(ref is_move, ref is_golden);
			// Both flags come back by ref; without a move the next spin starts at once.
			if (!is_move)
			{
				_acEnd();
				return;
			}
			var cells = new List<int>();
			for (int reel = 0; reel < 5; reel++)
				for (int row = 0; row < 3; row++)
				{
					uint id = sReelManager.get_reel_line(reel).get_result_symbol_id()[row];
					// Cells are numbered row by row across five reels as row * 5 + reel, so reel 3
					// in row 2 is cell 13.
					if (liSymbol.Find(s => s.get_id() == id).is_bonus()) cells.Add(row * 5 + reel);
				}
			// _acEnd goes to the gauge, and the next spin waits on it.
			gauge.move_symbol(ref cells, is_golden, _acEnd);
		}
	}

	/// <summary>The table's re-spin turn: which of the 15 cells roll again.</summary>
	public class TableReSpin : SlotReSpin
	{
		void Awake() { MustRegister(); }
		/// <summary>
		/// Only rolls_.Length entries are copied; arrIsSpinRoll must be at least that long, and
		/// entries past it keep their old values.
		/// </summary>
		public void set_spin_roll(bool[] rolls_) { Array.Copy(rolls_, arrIsSpinRoll, rolls_.Length); }
	}

	public class TableFeature : SlotFeature
	{
		void Awake() { MustRegister(); }
	}

	/// <summary>The table's free-spin round: its result board waits for a tap or the wait time.</summary>
	public class TableFreeSpin : SlotFreeSpin
	{
		void Awake() { MustRegister(); }

		public override IEnumerator start_result_animation()
		{
			_go_result_0_board.SetActive(true);
			SetResultBg(true);
			// The wait restarts at the full time; this loop never lowers the value, so it ends
			// only once something else brings it to 0 or below.
			_f_end_result_current_wait_time = _f_end_result_wait_time;
			while (_f_end_result_current_wait_time > 0f) yield return null;
			SetResultBg(false);
			_go_result_0_board.SetActive(false);
		}
	}

	/// <summary>Reels with no game of their own (Rtppp's, and the Muur wheel's reel manager).</summary>
	public class TableReelManager : ReelManager
	{
		/// <summary>
		/// One PayLine_3_5 serves every pay-line lookup of this manager.
		/// </summary>
		readonly PayLine_3_5 _pay_line = new PayLine_3_5();

		void Awake() { MustRegisterReel(); }

		public override byte[] get_pay_line_data(int _nWinPayLineIndex, uint _nWinPayLineCount) { return _pay_line.GetPayLineData(_nWinPayLineIndex, _nWinPayLineCount); }

		protected override void RollFreeSpin()
		{
			for (int i = 0; i < _reel_lines_arr.Length; i++)
			{
				// Reels start in turn: reel i is delayed fStartUpDelay * i and spins fSpinTime +
				// fSpinInterval * i, so with Roll's values reel 2 waits 0.2 and spins 1.4.
				_reel_lines_arr[i].SetReelTurnParm(SpinParam.fStartUpDelay * i, SpinParam.fSpinTime + SpinParam.fSpinInterval * i, SpinParam);
				_reel_lines_arr[i].SpinLine(false);
			}
		}

		protected override void CheckAbleRollEnd(Action _acRollEndEvent)
		{
			// Outside free spins the base check runs; during them both end flags are reset and the
			// free-spin component decides when the roll ends.
			if (_slot_manager.eSpin != eSpinType.FREE_SPIN)
			{
				base.CheckAbleRollEnd(_acRollEndEvent);
				return;
			}
			roll_end = false;
			reel_end = false;
			_slot_free_spin.EndRollPrev(_acRollEndEvent);
		}
	}

	public class TableReelLine : ReelLine
	{
		void Awake() { MustRegisterReel(); }
	}

	/// <summary>The mini game that plays the Cash and Diamond reel: a spin lands on a random id.</summary>
	public class CashAndDiamondTable : MonoBehaviour
	{
		public CashAndDiamondReel reel;
		public Text txtResult;
		public GameObject goStopEff, goWinEff;
		public ObjectPoolingData[] pools;
		/// <summary>The next result (0: a random one) and the cash in progress.</summary>
		public byte nNextResult;
		public ulong lCash;
		public int nEndCount, nWinCount;
		public CashAndDiamondSymbol lastSymbol;
		bool _is_spinning;

		void Start()
		{
			// Runs on Start, after BuildCashAndDiamond has filled pools, and before the reel is
			// initialized.
			foreach (ObjectPoolingData d in pools) BelraTia.GlobalInstance.Instance.poolManager.CreatePool(d);
			reel.InitReelLine();
		}

		public void click_spin()
		{
			// Clicks during a spin are ignored until on_end clears the flag.
			if (_is_spinning) return;
			_is_spinning = true;
			txtResult.text = "";
			reel.spin(on_end, () => { nWinCount++; goWinEff.SetActive(true); }, on => goStopEff.SetActive(on));
			// Integer Random.Range excludes its maximum, so a random result is 1 to 12, the twelve
			// pooled ids; nNextResult is never reset, so a forced result repeats on every later
			// spin.
			reel.set_result(nNextResult != 0 ? nNextResult : (byte)UnityEngine.Random.Range(1, 13), lCash);
		}

		void on_end(CashAndDiamondSymbol symbol_)
		{
			nEndCount++;
			lastSymbol = symbol_;
			txtResult.text = "Symbol " + symbol_.get_symbol_id();
			goWinEff.SetActive(false);
			_is_spinning = false;
		}
	}

	/// <summary>The table's part of the Muur wheel: the strip, the stop index and the result.</summary>
	public class MuurTable : MonoBehaviour
	{
		public MuurWheelLine wheel;
		public Text txtResult;
		/// <summary>
		/// Eighteen ids make up the wheel, so a random stop index falls in 0 to 17.
		/// </summary>
		public uint[] arrNStream = { 1, 2, 7, 21, 1, 31, 2, 7, 43, 1, 44, 2, 7, 1, 31, 2, 21, 7 };
		/// <summary>The next stop index (-1: a random one).</summary>
		public int nNextStop = -1;
		public int nEndCount;
		SlotManager _slot_manager;
		/// <summary>
		/// Starts true so clicks are ignored until Start has finished InitReelLine.
		/// </summary>
		bool _is_spinning = true;

		IEnumerator Start()
		{
			_slot_manager = FindObjectOfType<SlotManager>();
			// Start runs as a coroutine and waits for the wheel's setup before allowing spins.
			yield return wheel.InitReelLine(arrNStream);
			_is_spinning = false;
		}

		public void click_spin(eSpinType spin_)
		{
			if (_is_spinning) return;
			_is_spinning = true;
			_slot_manager.eSpin = spin_;
			// Color 1 for normal, 2 for re-spin and 3 for anything else, the same numbers
			// sendSpinPacket uses.
			FindObjectOfType<SlotObjManager>().SetChangeMachineColor(spin_ == eSpinType.NORMAL ? 1 : spin_ == eSpinType.RE_SPIN ? 2 : 3);
			txtResult.text = "";
			wheel.SetReelTurnParm(0f, 1f, FindObjectOfType<ReelControlManager>().Normal);
			wheel.SpinLine();
			// nNextStop is never reset, so a forced index applies to every later spin until it is
			// changed.
			wheel.set_result_index(nNextStop >= 0 ? nNextStop : UnityEngine.Random.Range(0, arrNStream.Length), on_end);
			_slot_manager.AddSlotSpinRequestParam(new SlotSpinRequestParam { eSpin = spin_ });
		}

		void on_end()
		{
			nEndCount++;
			// Shown symbol 1 gives the result text; then all three shown symbols play their stop
			// effect for the current spin type.
			txtResult.text = "Symbol " + wheel.GetShowSymbol(1).get_symbol_id;
			for (int i = 0; i < 3; i++) StartCoroutine(wheel.GetShowSymbol(i).ShowSymbolStopEffect(_slot_manager.eSpin));
			_is_spinning = false;
		}
	}
}
