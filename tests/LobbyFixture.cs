using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

using core.foundation;
using BelraTia;
using BelraTia.UI.Text;

/// <summary>
/// A fresh engine, data folder and singletons, the scenes registered, a CDN folder served on
/// 127.0.0.1 with its web API, and the game server stand-in when a test needs the network.
/// </summary>
public class LobbyFixture : IDisposable
{
	public readonly string cdnRoot;
	public readonly Stubs.CdnServer cdn;
	public readonly Stubs.WebApi api;
	public Stubs.GameServer server;

	public LobbyFixture()
	{
		cdnRoot = Path.Combine(CoreFixture.Fresh(), "cdn");
		Example.Scenes.Register();
		Directory.CreateDirectory(cdnRoot);
		cdn = new Stubs.CdnServer(cdnRoot);
		api = new Stubs.WebApi(cdn);
		GlobalDefine.cdnURL = cdn.Url.TrimEnd('/');
		GlobalInstance.Instance.mgas.SetApiURL(cdn.Url.TrimEnd('/'));
		var mine = GlobalInstance.Instance.data.mine;
		mine._user_no = 7;
		mine._playercode = 77;
	}

	/// <summary>
	/// Starts the game server stand-in, logged in as the player who has had today's daily bonus, and
	/// connects to it; the lobby lists its players.
	/// </summary>
	public Stubs.GameServer Serve()
	{
		server = new Stubs.GameServer { LoginUser = 7 };
		server.Players[7] = new Stubs.GameServer.Player { bonus_time = Now() + 3600 };
		Example.LobbyScenes.Server = server;
		Networker.server_port = server.Port;
		Assert.True(Networker.Instance.Connect());
		return server;
	}

	/// <summary>Boots the game on the server and runs until the daily bonus scene has moved on to the lobby.</summary>
	public void ToLobby()
	{
		if (server == null) Serve();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Example.Scenes.BOOT);
		Assert.True(Until(() => GameObject.Find("SlotsLobbyManager") != null));
		Host.RunFrames(2);
	}

	/// <summary>A PNG of the given size in the CDN folder.</summary>
	public void Image(string path, int width = 4, int height = 2)
	{
		string file = Path.Combine(cdnRoot, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllBytes(file, new Texture2D(width, height, TextureFormat.RGBA32, false).EncodeToPNG());
	}

	public static bool Until(Func<bool> done, float seconds = 30f) { return Host.RunUntil(done, seconds); }
	public static GameObject Find(string path) { return GameObject.Find(path); }
	public static bool Shown(string path) { return GameObject.Find(path) != null; }
	public static string Text(string path) { return GameObject.Find(path).GetComponent<Text>().text; }
	public static ulong Now() { return CSingleton<core.Core>.Instance.timestamp(); }

	public void Dispose()
	{
		Host.Reset();
		cdn.Dispose();
		if (server != null) server.Dispose();
	}
}
