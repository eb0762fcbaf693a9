using UnityEngine;

namespace Example
{
	/// <summary>
	/// The scenes of the player build, as the host registers them (blank art). Tests reuse them.
	/// </summary>
	public static class Scenes
	{
		public const string BOOT = "Boot";

		public static void Register()
		{
			Host.RegisterScene(BOOT, () => new GameObject("BootStrap").AddComponent<BootStrap>());
			LobbyScenes.Register();
			BojphScene.Register();
			GameScenes.Register();
		}
	}
}
