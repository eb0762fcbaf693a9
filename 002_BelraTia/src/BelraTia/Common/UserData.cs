/*
 * Drives one reusable user-list entry: the setters toggle its marks and texts, LoadProfileImage
 * fills the picture through the shared downloader, and set_top_ranker checks a code against
 * TopPlayersManager's list, so that list must be loaded before the mark can show. reset empties
 * the texts, the picture, the top-ranker mark and the invite, me, select and status marks. It
 * leaves the level mark and the booster gauge as they were, so a reused entry keeps their last
 * state until they are set again.
 */
using UnityEngine;
using UnityEngine.UI;

using core;
using core.net.web;
using core.foundation;
using BelraTia.BaseScene;
using BelraTia.UI.Text;

namespace BelraTia.Common
{
    /// <summary>
    /// One player's entry in a user list: picture, name, level and the marks around them.
    /// </summary>
    public class UserData : MonoBehaviour
    {
        [SerializeField] private RawImage _img_profile;
        [SerializeField] private Button _btn_user;
        [SerializeField] private TextExt _txt_name;
        [SerializeField] private TextExt _txt_level;
        [SerializeField] private GameObject _go_level;
        [SerializeField] private GameObject _go_top_ranker;
        [SerializeField] private GameObject _go_invite;
        [SerializeField] private GameObject _go_me;
        [SerializeField] private GameObject _go_select;
        [SerializeField] private GameObject _go_status;
        [SerializeField] private GameObject _go_exp_up_item_gage;

        /// <summary>
        /// The picture is downloaded round-cropped and cached under its link.
        /// </summary>
        public void LoadProfileImage(string link_)
        {
            // A null or empty link leaves the current texture in place, so a reused entry shows no
            // picture only if reset cleared it first.
            if (string.IsNullOrEmpty(link_))
            {
                return;
            }

            // The image is captured in a local for the callback, which may run after the entry is
            // destroyed. Unity's null check on a destroyed RawImage then stops the texture write.
            RawImage target = _img_profile;

            // The request's expiry is 86400 seconds, one day.
            CSingleton<GlobalInstance>.Instance.downloader.Enq(
                Downloader.Element.Create()
                    .SetURL(link_)
                    .CachingKey(link_)
                    .SetType(Downloader.TYPE.TEXTURE_CIRCLE_CROPPED)
                    .SetExpiresInSeconds(86400)
                    .SetCallback(delegate(Core.ERROR result_, Downloader.Response response_) {
                        // Only a successful result sets the texture; on any other result the
                        // picture stays as it was.
                        if (result_ == Core.ERROR.SUCCESS && target != null)
                        {
                            target.texture = response_.m_resTexture;
                        }
                    })
            );
        }

        /// <summary>
        /// The top-ranker mark shows for a player of the top players ranking.
        /// </summary>
        public void set_top_ranker(ulong player_code_)
        {
            // Contains is a linear search over the ranking list. While the list is still empty, no
            // entry shows the mark.
            _go_top_ranker.SetActive(TopPlayersManager.Instance.top_player_codes.Contains(player_code_));
        }

        public Button GetBtnUser()
        {
            return _btn_user;
        }

        public void DisableAllUserEffect()
        {
            _go_invite.SetActive(false);
            _go_me.SetActive(false);
            _go_select.SetActive(false);
            _go_status.SetActive(false);
        }

        public void EnableInvite(bool enable_)
        {
            _go_invite.SetActive(enable_);
        }

        public void EnableMe(bool enable_)
        {
            _go_me.SetActive(enable_);
        }

        public void EnableLevel(bool enable_)
        {
            _go_level.SetActive(enable_);
        }

        public void EnableSelect(bool enable_)
        {
            _go_select.SetActive(enable_);
        }

        public void EnableStatus(bool enable_)
        {
            _go_status.SetActive(enable_);
        }

        public void SetLevel(string level_)
        {
            _txt_level.text = level_;
        }

        /// <summary>
        /// The XP booster's gauge on the player's card.
        /// </summary>
        public void set_exp_up_item_gage(bool on_)
        {
            _go_exp_up_item_gage.SetActive(on_);
        }

        public void SetName(string name_)
        {
            _txt_name.text = name_;
        }

        /// <summary>
        /// Clears the entry for its next player, button listeners included.
        /// </summary>
        public void reset()
        {
            // Removing the listeners keeps a reused entry's button from also firing the handlers
            // added for its previous player.
            _btn_user.onClick.RemoveAllListeners();
            _img_profile.texture = null;
            _txt_name.text = string.Empty;
            _txt_level.text = string.Empty;
            _go_top_ranker.SetActive(false);
            DisableAllUserEffect();
        }
    }
}
