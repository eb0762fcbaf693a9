using UnityEngine;

namespace BelraTia.UI.Popup {
    /// <summary>
    /// Opens popups from their prefabs and keeps the system loading overlay and input block.
    /// </summary>
    public class PopupManager {
        GameObject _system_loading;
        GameObject _input_block;

        /// <summary>
        /// An instance of the popup prefab at path_, or null when there is none.
        /// </summary>
        public PopupBase CreatePopup(string path_) {
            GameObject prefab = Resources.Load<GameObject>(path_);
            if (prefab == null) {
                return null;
            }
            return Object.Instantiate(prefab).GetComponent<PopupBase>();
        }

        public void HideSystemLoading() {
            if (_system_loading != null) {
                _system_loading.SetActive(false);
            }
        }

        public void EnableInput() {
            if (_input_block != null) {
                _input_block.SetActive(false);
            }
        }
    }
}
