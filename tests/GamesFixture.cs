using UnityEngine;
using Example;

/// <summary>
/// A fresh engine and data folder, then one of the other slot games' scenes, run until it waits
/// for a spin.
/// </summary>
static class GamesFixture
{
	static bool s_registered;

	public const string SEVENS = "7 7 7 7 7 7 7 7";

	public static void Reset()
	{
		CoreFixture.Fresh();
		SlotManager.reel_param = null;
		if (!s_registered) { s_registered = true; GameScenes.Register(); }
	}

	/// <summary>A 5x3 slot scene on a table whose five reels all carry strip_.</summary>
	public static TableSlotManager Slot(string scene_, string strip_)
	{
		Reset();
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene_);
		SlotManager.reel_param = GameScenes.Table(strip_);
		Host.RunUntil(() => Object.FindObjectOfType<TableSlotManager>().GameStatus == eSLGameStatus.READY, 2f);
		return Object.FindObjectOfType<TableSlotManager>();
	}

	public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
	public static bool Active(string path_) { GameObject go = GameObject.Find(path_); return go != null && go.activeInHierarchy; }
}
