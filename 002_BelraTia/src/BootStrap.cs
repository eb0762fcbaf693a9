using System.Collections;
using UnityEngine;

using core;
using core.foundation;

/// <summary>
/// Lives in the boot scene and is kept across scene loads. It starts the core services that the
/// rest of the game reaches through their singletons.
/// </summary>
public class BootStrap : CSingleton<BootStrap>
{
	Core m_core = null;
	BelraTia.GlobalInstance m_global = null;

	/// <summary>
	/// The manager of the scene being played.
	/// </summary>
	public MonoBehaviour currentManager;

	public BelraTia.users.account.LOGIN_TYPE lastLoginType = BelraTia.users.account.LOGIN_TYPE.LOGIN_TYPE_GUEST;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		// Creating Core builds the Android bridge at once.
		m_core = CSingleton<Core>.Instance;
		m_global = CSingleton<BelraTia.GlobalInstance>.Instance;
		CSingleton<BelraTia.Networker>.Instance.Connect();
	}

	/// <summary>
	/// The game starts at the daily bonus, which goes on to the lobby; failing that, at the title.
	/// The daily bonus waits for the free bonus state the server sends once connected.
	/// </summary>
	IEnumerator Start()
	{
		while (m_global.data._free_bonus_info_notify == null)
		{
			yield return null;
		}

		BelraTia.BaseScene.SceneManager.Instance.LoadScene("DailyBonus", delegate (string[] failed) {
			BelraTia.BaseScene.SceneManager.Instance.LoadScene("Title", null);
		});
	}
}
