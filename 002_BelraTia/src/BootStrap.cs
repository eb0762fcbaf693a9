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

	/// <summary>
	/// The manager of the scene being played.
	/// </summary>
	public MonoBehaviour currentManager;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		// Creating Core builds the Android bridge at once.
		m_core = CSingleton<Core>.Instance;
		CSingleton<BelraTia.Networker>.Instance.Connect();
	}
}
