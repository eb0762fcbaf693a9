using UnityEngine;

using core.foundation;
using core.net.web;

namespace BelraTia.BaseScene {
    /// <summary>
    /// Scene changes and the slot loading screen.
    /// </summary>
    public class SceneManager : CSingleton<SceneManager> {
        /// <summary>
        /// The loading screen shown while a slot scene is made ready.
        /// </summary>
        GameObject _slot_loading;

        /// <summary>
        /// A scene the build does not have is reported to failed_ with its name.
        /// </summary>
        public void LoadScene(string scene_, BundleManager.bundleDownloadFailed failed_) {
            if (Application.CanStreamedLevelBeLoaded(scene_)) {
                UnityEngine.SceneManagement.SceneManager.LoadScene(scene_);
            } else if (failed_ != null) {
                failed_(new string[] { scene_ });
            }
        }

        public void HideSlotLoading() {
            if (_slot_loading != null) {
                _slot_loading.SetActive(false);
            }
        }
    }
}
