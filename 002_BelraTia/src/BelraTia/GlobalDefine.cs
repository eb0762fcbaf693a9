using UnityEngine;

namespace BelraTia
{
    public class GlobalDefine
    {
        /// <summary>
        /// Base URL of the CDN, without a trailing '/'; the host sets it.
        /// </summary>
        public static string cdnURL = string.Empty;
    }

    /// <summary>
    /// Where the player is: the lobby, a slot game, or elsewhere (title, daily bonus).
    /// </summary>
    public enum SCENE_POSITION
    {
        NONE,
        LOBBY,
        SLOT_GAME,
    }

    public class PackedPrefabManager
    {
        /// <summary>
        /// A new instance of the prefab at path_, active or not as asked, or null when there is
        /// no such prefab.
        /// </summary>
        public static GameObject LoadGameObject(string path_, bool active_)
        {
            GameObject prefab = Resources.Load<GameObject>(path_);

            if (prefab == null)
            {
                return null;
            }

            GameObject obj = (GameObject)Object.Instantiate(prefab);
            obj.SetActive(active_);

            return obj;
        }
    }
}
