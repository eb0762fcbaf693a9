using UnityEngine;

namespace BelraTia.SlotsLobbyScene {
    /// <summary>
    /// The slots lobby scene.
    /// </summary>
    public class SlotsLobbyManager : MonoBehaviour {
        /// <summary>
        /// Parent of the lobby's scroll lists.
        /// </summary>
        public GameObject _scrolls;

        public bool is_activated_scrolls() {
            return _scrolls != null && _scrolls.activeInHierarchy;
        }
    }
}
