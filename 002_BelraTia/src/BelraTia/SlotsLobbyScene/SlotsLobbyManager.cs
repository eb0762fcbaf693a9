using UnityEngine;

using core.foundation;
using BelraTia.BaseScene;
using BelraTia.LobbyCommon;
using BelraTia.UI.Text;

namespace BelraTia.SlotsLobbyScene {
    /// <summary>
    /// The slots lobby scene.
    /// </summary>
    public class SlotsLobbyManager : ManagerBase {
        public enum CHANGE_LOBBY_BGM {
            NORMAL,
            VEGAS_BINGO,
        }

        [SerializeField] TextExt _txt_top_cash;
        [SerializeField] TextExt _txt_bingo_ball_count;
        [SerializeField] TextExt _txt_festival_ticket_count;
        [SerializeField] TextExt _txt_gallery_finger_count;
        [SerializeField] AudioSource _bgm;
        /// <summary>
        /// The lobby music, by CHANGE_LOBBY_BGM.
        /// </summary>
        [SerializeField] AudioClip[] _bgm_clips;

        /// <summary>
        /// The user lists (e.g. the recommended friends) take their entries from this pool.
        /// </summary>
        protected override void init_pooling_data_by_hardcode() {
            _pooling_data_by_hardcode = new core.system.objectpool.ObjectPoolingData[] {
                new core.system.objectpool.ObjectPoolingData { poolId = "UserData Pool", pathname = "common/UserData", initCount = 5, maxCount = 20 },
            };
        }

        /// <summary>
        /// The lobby shows the balance and the seasonal counts, plays its music and asks for the
        /// login reward ladder.
        /// </summary>
        protected override void OnStart() {
            UpdateTopMenu(CSingleton<GlobalInstance>.Instance.data.mine._show_cash);
            reset_seasonal_buttons();
            change_lobby_bgm(CHANGE_LOBBY_BGM.NORMAL);
            Networker.Instance._lobby_worker.login_reward_info_request();
        }

        public void UpdateTopMenu(ulong cash_) {
            _txt_top_cash.text = string.Format("{0:#,0}", cash_);
        }

        /// <summary>
        /// Each seasonal button shows its count, only while its content is unlocked.
        /// </summary>
        public void reset_seasonal_buttons() {
            seasonal(_txt_bingo_ball_count, ContentsManager.contents_index._vegas_bingo_, BingoManager.Instance.ball_count);
            seasonal(_txt_festival_ticket_count, ContentsManager.contents_index._vegas_festival_, FestivalManager.Instance.ticket_count);
            seasonal(_txt_gallery_finger_count, ContentsManager.contents_index._vegas_gallery_, ContentsManager.Instance.gallery.finger_count);
        }

        void seasonal(TextExt txt_, ContentsManager.contents_index index_, uint count_) {
            txt_.text = count_.ToString();
            txt_.gameObject.SetActive(ContentsManager.Instance.is_contents_unlock(index_));
        }

        public void change_lobby_bgm(CHANGE_LOBBY_BGM bgm_) {
            if ((int)bgm_ < _bgm_clips.Length) {
                _bgm.clip = _bgm_clips[(int)bgm_];
                _bgm.loop = true;
                _bgm.Play();
            }
        }

        /// <summary>
        /// Parent of the lobby's scroll lists.
        /// </summary>
        public GameObject _scrolls;

        public bool is_activated_scrolls() {
            return _scrolls != null && _scrolls.activeInHierarchy;
        }
    }
}
