using System;
using UnityEngine;

namespace BelraTia.UI.Popup {
    /// <summary>
    /// Opens popups from their prefabs and keeps the system loading overlay and input block.
    /// </summary>
    public class PopupManager {
        GameObject _system_loading;
        GameObject _input_block;

        /// <summary>
        /// A hidden instance of the popup prefab at path_, or null when there is none.
        /// </summary>
        public PopupBase CreatePopup(string path_) {
            GameObject prefab = Resources.Load<GameObject>(path_);
            if (prefab == null) {
                return null;
            }
            GameObject popup = (GameObject)UnityEngine.Object.Instantiate(prefab);
            popup.SetActive(false);
            return popup.GetComponent<PopupBase>();
        }

        /// <summary>
        /// A message with OK; on_close_ gets the closing option.
        /// </summary>
        public void Alert(string message_, string title_, Action<int> on_close_) {
            PopAlert popup = (PopAlert)CreatePopup("CommonPopup/Alert");
            if (popup == null) {
                Debug.LogWarning("alert : " + message_);
                return;
            }
            popup.setup(message_);
            popup.SetOnClose(on_close_);
            popup.Show();
        }

        /// <summary>
        /// Opens the shop; tab_, item_ and sub_ pick its page, source_ tells what opened it.
        /// </summary>
        public void Shop(int tab_, int item_, int sub_, string source_) {
            PopupBase popup = CreatePopup("CommonPopup/Shop");
            if (popup != null) {
                popup.Show();
            }
        }

        /// <summary>
        /// The loading overlay; blocking_ also blocks input under it.
        /// </summary>
        public void ShowSystemLoading(bool blocking_) {
            if (_system_loading == null) {
                _system_loading = new GameObject("SystemLoading");
                UnityEngine.Object.DontDestroyOnLoad(_system_loading);
            }
            _system_loading.SetActive(true);
            if (blocking_) {
                DisableInput();
            }
        }

        public void ShowSystemLoadingWithNonBlocking() {
            ShowSystemLoading(false);
        }

        public void HideSystemLoading() {
            if (_system_loading != null) {
                _system_loading.SetActive(false);
            }
        }

        void DisableInput() {
            if (_input_block == null) {
                _input_block = new GameObject("InputBlock");
                UnityEngine.Object.DontDestroyOnLoad(_input_block);
            }
            _input_block.SetActive(true);
        }

        public void EnableInput() {
            if (_input_block != null) {
                _input_block.SetActive(false);
            }
        }
    }
}
