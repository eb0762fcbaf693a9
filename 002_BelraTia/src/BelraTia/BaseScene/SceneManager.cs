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

        SCENE_POSITION _scene_pos = SCENE_POSITION.NONE;

        public SCENE_POSITION GetScenePos {
            get { return _scene_pos; }
        }

        /// <summary>
        /// A scene's manager calls this once the scene is ready: the loading screen goes and
        /// on_complete_ runs.
        /// </summary>
        public void LoadComplete(System.Action on_complete_) {
            HideSlotLoading();
            on_complete_();
        }

        /// <summary>
        /// A scene the build does not have is reported to failed_ with its name.
        /// </summary>
        public void LoadScene(string scene_, BundleManager.bundleDownloadFailed failed_) {
            if (Application.CanStreamedLevelBeLoaded(scene_)) {
                // Every scene but the title, the daily bonus and the lobby is a slot game.
                _scene_pos = scene_ == "SlotsLobby" ? SCENE_POSITION.LOBBY : scene_ == "Title" || scene_ == "DailyBonus" ? SCENE_POSITION.NONE : SCENE_POSITION.SLOT_GAME;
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
