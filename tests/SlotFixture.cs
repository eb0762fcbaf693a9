using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using core.foundation;
using System.Linq;
using Example;
using BelraTia.protocol.frontend.ringgame;

/// <summary>
/// A fresh engine, data folder and singletons, and the Bojph scene started on the given reel data.
/// </summary>
static class SlotFixture
{
	static bool s_registered;
	static int s_spin_base, s_big_base;

	/// <summary>The game server stand-in every slot test's requests go to.</summary>
	public static readonly Stubs.GameServer Server = new Stubs.GameServer();

	/// <summary>The spin requests of this test as "spin bet win", once at least n_ arrived (or 2 s passed).</summary>
	public static string[] Sent(int n_ = 0)
	{
		var watch = System.Diagnostics.Stopwatch.StartNew();
		while (Server.Received<spin_request>().Length - s_spin_base < n_ && watch.ElapsedMilliseconds < 2000) System.Threading.Thread.Sleep(1);
		System.Threading.Thread.Sleep(20);
		return Server.Received<spin_request>().Skip(s_spin_base).Select(r => "spin " + r._bet_coin + " " + r._win_coin).ToArray();
	}

	public static int SpinCount() { return Server.Received<spin_request>().Length - s_spin_base; }

	public static byte[] BigWins(int n_)
	{
		var watch = System.Diagnostics.Stopwatch.StartNew();
		while (Server.Received<win_message_type_notify>().Length - s_big_base < n_ && watch.ElapsedMilliseconds < 2000) System.Threading.Thread.Sleep(1);
		return Server.Received<win_message_type_notify>().Skip(s_big_base).Select(r => r._win_type).ToArray();
	}
	public const string BET = "1,10,500\n2,20,1000";
	public const string SYMBOL = "1,-,1,3:1 4:1 5:1\n7,-,1,3:5 4:20 5:100\n21,s,1,\n31,b,1,\n41,w,1,3:5 4:20 5:100\n42,wb,1,3:5 4:20 5:100\n51,-,1,";
	public const string RATE = "base,1,reel_1:100\nbase,2,reel_1:100\nfeature,1,reel_1:100\nfeature,2,reel_1:100";
	public const string OPTION = "step,3:10 3:10\npuzzle,1 2 3 4 5 6 7 8 9\nmega,2:100\nwild_bonus,2:100";

	public static string Strip(string base_, string feature_ = null)
	{
		string s = "base,reel_1," + base_;
		return feature_ == null ? s : s + "\nfeature,reel_1," + feature_;
	}

	static readonly string s_game_data = Server.DataFile;

	/// <summary>Returns the test's data folder.</summary>
	public static string Reset()
	{
		string dir = CoreFixture.Fresh();
		SlotManager.reel_param = null;
		Server.DataFile = s_game_data;
		Server.Seeds = null;
		if (!s_registered) { s_registered = true; BojphScene.Register(); }
		BelraTia.Networker.server_port = Server.Port;
		BelraTia.Networker.Instance.Connect();
		s_spin_base = Server.Received<spin_request>().Length;
		s_big_base = Server.Received<win_message_type_notify>().Length;
		return dir;
	}

	/// <summary>The scene on the server's machine data, whose strips are given; it runs until the spin button waits.</summary>
	public static BojphSlotManager Start(string strip_, ulong coin_ = 10000, string rate_ = RATE, string option_ = OPTION)
	{
		Server.DataFile = Path.Combine(Reset(), "machine.txt");
		File.WriteAllText(Server.DataFile, string.Join("\n", "[bet_info]", BET, "[symbol]", SYMBOL, "[strip]", strip_, "[rate]", rate_, "[option]", option_));
		Server.Seeds = new ulong[] { 11, 22, 33, 44, 55 };
		Server.PlayerOf(0).coin = coin_;
		UnityEngine.SceneManagement.SceneManager.LoadScene(BojphScene.NAME);
		var slot = UnityEngine.Object.FindObjectOfType<BojphSlotManager>();
		Host.RunUntil(() => slot.GameStatus == eSLGameStatus.READY, 10f);
		return slot;
	}

	public static T Field<T>(object o, string name) { return SceneKit.Get<T>(o, name); }
	public static bool Active(string name) { return GameObject.Find(name) != null; }
	public static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }
	/// <summary>The string an ImageFont shows.</summary>
	public static string Shown(string name) { return Field<string>(GameObject.Find(name).GetComponent<ImageFont>(), "_str_prev_value"); }
}
