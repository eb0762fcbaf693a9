// Stands in for the game's server: speaks the client's frames (packet_header + packed body) over TCP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using BelraTia.protocol.frontend;
using BelraTia.protocol.frontend.buddy;
using BelraTia.protocol.frontend.data_center;
using BelraTia.protocol.frontend.lobby;
using BelraTia.protocol.frontend.ranking;
using BelraTia.protocol.frontend.ringgame;
using system = core.net.protocol.system;

namespace Stubs
{
	/// <summary>
	/// Answers each request with the response its packet class names (x_request -> x_response), computed from the
	/// request and a per-player state; FailNext makes the next request of a kind get its error packet instead.
	/// Every request received is kept in Received. While it runs, Host.ioPending counts it, so Host.RunUntil gives
	/// its threads time to answer.
	/// </summary>
	public class GameServer : IDisposable
	{
		public class Player { public ulong coin = 1000000, table_no, session_key, login_time; public byte login_step; public uint bingo_ball;
			/// <summary>The daily bonus: the streak day reached and from when it is due; when the shop bonus comes.</summary>
			public byte bonus_day; public ulong bonus_time, shop_bonus_time = Now() + 3600;
			public byte bingo_tier = 1;
			/// <summary>How other players see this one; players with a code are ranked.</summary>
			public ulong player_code; public string nick; public uint level = 1;
		}

		/// <summary>The player each new connection is logged in as (the login is not in the code); the notifies come from its state.</summary>
		public ulong LoginUser;

		/// <summary>The daily bonus: the coins of day 0, and the percent each streak day adds.</summary>
		public ulong DailyBonusCoin = 10000;
		public int[] DailyBonusPercents = { 0, 10, 20, 30, 40, 50, 100 };

		/// <summary>The Vegas bingo event: its week, tiers and ball packs.</summary>
		public ulong BingoStart = Now() - 86400, BingoExpire = Now() + 6 * 86400;
		public bingo_tier_info[] BingoTiers = Enumerable.Range(1, 5).Select(i => new bingo_tier_info { _tier_no = (byte)i, _use_bingo_ball_size = (byte)(i * 10), _prize_coin = (ulong)i * 1000 }).ToArray();
		public bingo_ball_pack_info[] BingoPacks = {
			new bingo_ball_pack_info { _product_id = "ball_10", _amount = "$0.99", _ball_count = 10 },
			new bingo_ball_pack_info { _product_id = "ball_30", _amount = "$1.99", _ball_count = 30 },
			new bingo_ball_pack_info { _product_id = "ball_100", _amount = "$4.99", _ball_count = 100 },
		};
		const int TOP_PLAYERS = 3;

		/// <summary>The login reward ladder: the items and the cooldown after the previous collection of each step.</summary>
		public login_reward_step_info[] LoginRewardSteps = {
			new login_reward_step_info { _cooldown = 0 }, new login_reward_step_info { _cooldown = 60 },
			new login_reward_step_info { _cooldown = 120, _bingo_ball_count = 5 }, new login_reward_step_info { _cooldown = 600 },
			new login_reward_step_info { _cooldown = 1800 }, new login_reward_step_info { _cooldown = 3600, _bingo_ball_count = 10 },
		};

		readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
		readonly Dictionary<(ushort, ushort), Type> _types = new Dictionary<(ushort, ushort), Type>();
		readonly Dictionary<Type, Queue<ushort>> _fail = new Dictionary<Type, Queue<ushort>>();
		readonly Dictionary<string, ulong> _jackpots = new Dictionary<string, ulong>();
		readonly List<object> _received = new List<object>();
		readonly List<TcpClient> _clients = new List<TcpClient>();
		ulong _next_table = 100, _next_key = 0x5EED;

		public readonly Dictionary<ulong, Player> Players = new Dictionary<ulong, Player>();
		/// <summary>The slot machine's data file (its [bet_info], [symbol], [strip], [rate] and [option]) and the seeds it hands out; null seeds are drawn.</summary>
		public string DataFile = GameDataFile();
		public ulong[] Seeds;
		public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

		public GameServer()
		{
			foreach (Type t in typeof(packet_id).Assembly.GetTypes())
			{
				var id = t.GetCustomAttribute<packet_id>();
				if (id != null) _types[(id._segment, id._offset)] = t;
			}
			string[] nicks = { "Ann", "Bob", "Cleo", "Dan", "Eve", "Finn" };
			for (int i = 0; i < nicks.Length; i++)
				Players[1001 + (ulong)i] = new Player { player_code = 501 + (ulong)i, nick = nicks[i], level = 5 + 3 * (uint)i, coin = 400000 * (ulong)(i + 1) };
			_listener.Start();
			Interlocked.Increment(ref Host.ioPending);
			new Thread(Accept) { IsBackground = true }.Start();
		}

		/// <summary>The next request of type T is answered with its error packet carrying error_.</summary>
		public void FailNext<T>(ushort error_)
		{
			lock (_fail) { if (!_fail.ContainsKey(typeof(T))) _fail[typeof(T)] = new Queue<ushort>(); _fail[typeof(T)].Enqueue(error_); }
		}

		public T[] Received<T>() { lock (_received) return _received.OfType<T>().ToArray(); }

		public void Dispose()
		{
			_listener.Stop();
			Interlocked.Decrement(ref Host.ioPending);
			lock (_clients) foreach (TcpClient c in _clients) c.Close();
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient c = _listener.AcceptTcpClient();
					lock (_clients) _clients.Add(c);
					new Thread(() => Serve(c)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException) { }
			catch (InvalidOperationException) { }
		}

		void Serve(TcpClient c)
		{
			Player player = PlayerOf(LoginUser);
			try
			{
				Stream s = c.GetStream();
				Send(s, (ushort)system.e_segment._system, (ushort)system.e_offset._connect_success, null);
				foreach (object notify in Notifies(player)) Send(s, notify);
				var header = new packet_header();
				byte[] head = new byte[6];
				while (Read(s, head))
				{
					converter.decode(ref head, ref header, 0);
					byte[] body = new byte[header._size];
					if (!Read(s, body)) break;
					Type type;
					if (!_types.TryGetValue((header._segment, header._offset), out type))
					{
						Send(s, (ushort)system.e_segment._system, (ushort)system.e_offset._error, new error_response { error = 1 });
						continue;
					}
					object request = Activator.CreateInstance(type);
					converter.decode(ref body, ref request, 0);
					FieldInfo user = type.GetField("_user_no");
					if (user != null) player = PlayerOf((ulong)user.GetValue(request));
					lock (_received) _received.Add(request);

					ushort error = 0;
					lock (_fail) { Queue<ushort> q; if (_fail.TryGetValue(type, out q) && q.Count > 0) error = q.Dequeue(); }
					Type response_type = type.Assembly.GetType(type.FullName.Replace("_request", "_response"));
					if (error != 0)
						Send(s, header._segment, (ushort)(header._offset + 2), new error_response { error = error });
					else if (response_type != null && type.Name.EndsWith("_request"))
					{
						object response = Activator.CreateInstance(response_type);
						lock (Players) Answer(player, request, response);
						var id = response_type.GetCustomAttribute<packet_id>();
						Send(s, id._segment, id._offset, response);
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			finally { c.Close(); }
		}

		/// <summary>
		/// The slot machine's data, which is the server's: the [sections] of DataFile as SlotManager.SetReelParam takes
		/// them, the seeds for the player's spins (Seeds in turn when set, else drawn) and the player's coins.
		/// </summary>
		void MachineData(Player p_, machine_data_response md_)
		{
			var sections = new Dictionary<string, string>();
			string name = null;
			foreach (string line in File.ReadAllLines(DataFile))
			{
				if (line.StartsWith("[")) sections[name = line.Trim('[', ']')] = "";
				else if (name != null) sections[name] += line + "\n";
			}
			var rng = new System.Random();
			for (int i = 0; i < md_._seeds.Length; i++) md_._seeds[i] = Seeds != null ? Seeds[i % Seeds.Length] : (ulong)rng.NextInt64(1, long.MaxValue);
			md_._bet_info = sections["bet_info"]; md_._symbol_size = sections["symbol"]; md_._strip = sections["strip"];
			md_._rate = sections["rate"]; md_._option = sections["option"]; md_._coin = p_.coin;
		}

		/// <summary>The machine data file shipped with the game's code, 002_BelraTia/data/puzzle_heist.txt above the program.</summary>
		static string GameDataFile()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "002_BelraTia", "data", "puzzle_heist.txt");
				if (File.Exists(path)) return path;
			}
			return null;
		}

		public Player PlayerOf(ulong user_no_)
		{
			lock (Players) { Player p; if (!Players.TryGetValue(user_no_, out p)) Players[user_no_] = p = new Player(); return p; }
		}

		ulong Jackpot(string key_)
		{
			ulong v;
			_jackpots[key_] = v = (_jackpots.TryGetValue(key_, out v) ? v : 1000000) + 1000;
			return v;
		}

		void Answer(Player p, object request_, object response_)
		{
			switch (request_)
			{
			case ring_game_match_making_request _:
				p.table_no = _next_table++;
				p.session_key = _next_key++;
				var mm = (ring_game_match_making_response)response_;
				mm._table_no = p.table_no; mm._server_session_key = p.session_key;
				break;
			case ring_game_join_request rq:
				p.table_no = rq._table_no;
				p.session_key = _next_key++;
				var join = (ring_game_join_response)response_;
				join._table_no = p.table_no; join._server_session_key = p.session_key;
				break;
			case table_join_request rq:
				((table_join_response)response_)._table_no = rq._table_no == p.table_no && rq._server_session_key == p.session_key ? rq._table_no : 0;
				break;
			case table_unjoin_request rq:
				((table_unjoin_response)response_)._table_no = rq._table_no;
				p.table_no = 0;
				break;
			case machine_data_request _:
				MachineData(p, (machine_data_response)response_);
				break;
			case spin_request rq:
				p.coin = p.coin - rq._bet_coin + rq._win_coin;
				((spin_response)response_)._coin = p.coin;
				break;
			case biggest_jackpot_request rq:
				var big = (biggest_jackpot_response)response_;
				big._theme_id = rq._theme_id; big._game_id = rq._game_id;
				big._biggest_jackpot = Jackpot("biggest " + rq._theme_id + " " + rq._game_id);
				break;
			case progressive_bonus_request rq:
				var pb = (progressive_bonus_response)response_;
				pb._bet_id = rq._bet_id;
				pb._jackpot = Jackpot(request_.GetType().Name + " " + rq._bet_id);
				break;
			case login_reward_info_request _:
				((login_reward_info_response)response_)._last_step_id = p.login_step;
				((login_reward_info_response)response_)._last_process_time = p.login_time;
				((login_reward_info_response)response_)._steps = LoginRewardSteps;
				break;
			case login_reward_payout_request rq:
				if (rq._step_id == p.login_step + 1) {
					p.login_step = rq._step_id; p.coin += 10000UL * rq._step_id;
					p.bingo_ball += LoginRewardSteps[rq._step_id - 1]._bingo_ball_count;
					p.login_time = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				}
				((login_reward_payout_response)response_)._current_coin = p.coin;
				((login_reward_payout_response)response_)._current_bingo_ball = p.bingo_ball;
				break;
			case user_rewarded_video_pay_set_request rq:
				if (rq._type == 10) p.login_step = 0;
				((user_rewarded_video_pay_set_response)response_)._type = rq._type;
				break;
			case guest_to_facebook_transform_request rq:
				((guest_to_facebook_transform_response)response_)._user_no = rq._user_no;
				break;
			case daily_diamond_bonus_request _:
				// Due: the bonus of the streak day is paid, the streak goes on and the next is due tomorrow (UTC).
				if (p.bonus_time <= Now()) {
					p.coin += DailyBonusCoin * (ulong)(100 + DailyBonusPercents[p.bonus_day]) / 100;
					p.bonus_day = (byte)((p.bonus_day + 1) % DailyBonusPercents.Length);
					p.bonus_time = Now() - Now() % 86400 + 86400;
				}
				var daily = (daily_diamond_bonus_response)response_;
				daily._current_coin = p.coin; daily._daily_diamond_bonus_days = p.bonus_day; daily._daily_diamond_bonus_modify_time = p.bonus_time;
				break;
			case top_players_lookup_request _:
				ulong[] top = Players.Values.Where(q => q.player_code != 0).OrderByDescending(q => q.coin).Take(TOP_PLAYERS).Select(q => q.player_code).ToArray();
				Array.Copy(top, ((top_players_lookup_response)response_)._top_player_codes, top.Length);
				break;
			case profile_request rq:
				((profile_response)response_)._body._player_code = rq._player_code;
				break;
			}
		}

		/// <summary>What the server tells a player once connected: the free bonus state and the bingo event.</summary>
		object[] Notifies(Player p)
		{
			lock (Players)
			{
				var bingo = new bingo_info_notify { _start_time = BingoStart, _expire_time = BingoExpire, _tier_size = (byte)BingoTiers.Length, _pack_size = (byte)BingoPacks.Length };
				Array.Copy(BingoTiers, bingo._tiers, BingoTiers.Length);
				Array.Copy(BingoPacks, bingo._packs, BingoPacks.Length);
				return new object[] {
					new free_bonus_info_notify { _daily_diamond_bonus_modify_time = p.bonus_time, _daily_diamond_bonus_days = p.bonus_day, _shop_bonus_available_time = p.shop_bonus_time,
						_option = "{\"daily_diamond_bonus\":{\"days_add_percent\":[" + string.Join(",", DailyBonusPercents) + "]}}" },
					bingo, new bingo_user_info_notify { _tier_no = p.bingo_tier, _bingo_ball = p.bingo_ball },
				};
			}
		}

		static ulong Now() { return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

		static void Send(Stream s_, object body_)
		{
			var id = body_.GetType().GetCustomAttribute<packet_id>();
			Send(s_, id._segment, id._offset, body_);
		}

		static bool Read(Stream s_, byte[] buffer_)
		{
			for (int got = 0, n; got < buffer_.Length; got += n)
				if ((n = s_.Read(buffer_, got, buffer_.Length - got)) <= 0) return false;
			return true;
		}

		static void Send(Stream s_, ushort segment_, ushort offset_, object body_)
		{
			byte[] frame = new byte[6 + (body_ == null ? 0 : System.Runtime.InteropServices.Marshal.SizeOf(body_))];
			int size = body_ == null ? 0 : converter.encode(body_, frame, 6);
			converter.encode(new packet_header { _segment = segment_, _offset = offset_, _size = (ushort)size }, frame, 0);
			s_.Write(frame, 0, frame.Length);
		}
	}
}
