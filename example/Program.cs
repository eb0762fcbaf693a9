using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	/// <summary>
	/// The Unity player's part: starts the CDN stand-in, registers the scenes, loads the boot scene
	/// and runs the frame loop, driven by commands on stdin.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string cdnRoot = Path.Combine(AppContext.BaseDirectory, "cdn");
			Directory.CreateDirectory(cdnRoot);
			using (var cdn = new Stubs.CdnServer(cdnRoot))
			using (var server = new Stubs.GameServer())
			{
				BelraTia.Networker.server_port = server.Port;
				LobbyScenes.Serve(cdn, server);
				Scenes.Register();
				SceneManager.LoadScene(Scenes.BOOT);
				LobbyScenes.LogIn();
				Wait(1f);
				Console.WriteLine("CDN at " + cdn.Url + ", game server at 127.0.0.1:" + server.Port);
				Console.WriteLine(Host.Screen());
				Console.WriteLine("commands: click <object>, wait <seconds>, show, slot (sit at the Bojph machine), game <Harlih|Rtppp|Mumu|CashAndDiamond|Muur>, quit");

				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length == 0)
						continue;
					switch (words[0])
					{
					case "quit":
						return 0;
					case "slot":
						// The lobby load the daily bonus started would replace the machine: it sits down once the lobby is in.
						Host.RunUntil(() => BelraTia.BaseScene.SceneManager.Instance.GetScenePos == BelraTia.SCENE_POSITION.LOBBY, 30f);
						Host.RunFrames(1);
						BojphScene.Play();
						Host.RunUntil(() => UnityEngine.Object.FindObjectOfType<SlotManager>()?.GameStatus == eSLGameStatus.READY, 10f);
						Console.WriteLine(Host.Screen());
						break;
					case "game":
						SceneManager.LoadScene(words.Length > 1 ? words[1] : "");
						Host.RunFrames(3);
						Console.WriteLine(Host.Screen());
						break;
					case "show":
						Console.WriteLine(Host.Screen());
						break;
					case "wait":
						Wait(words.Length > 1 ? float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
						Console.WriteLine(Host.Screen());
						break;
					case "click":
						if (words.Length < 2 || !Host.Click(words[1]))
							Console.WriteLine("no button " + (words.Length > 1 ? words[1] : ""));
						Host.RunFrames(1);
						Console.WriteLine(Host.Screen());
						break;
					default:
						Console.WriteLine("unknown command " + words[0]);
						break;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Runs the frames of seconds_, paced to real time: the game's timestamps (Core.timestamp)
		/// follow the real clock, so the virtual clock keeps step with it.
		/// </summary>
		static void Wait(float seconds_)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int n = 1; n * Host.frameTime <= seconds_ + 1e-4f; n++)
			{
				Host.Frame();
				int ahead = (int)(n * Host.frameTime * 1000f - clock.ElapsedMilliseconds);
				if (ahead > 0) System.Threading.Thread.Sleep(ahead);
			}
		}
	}
}
