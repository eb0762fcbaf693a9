using UnityEngine;

using BelraTia.UI.Popup;
using BelraTia.UI.Text;
using BelraTia.protocol.frontend.buddy;

namespace BelraTia.Common
{
    /// <summary>
    /// Another player's profile, opened from a user list.
    /// </summary>
    public class PopOtherUserProfile : PopupBase
    {
        [SerializeField] private UserData _user_data;
        [SerializeField] private TextExt _txt_player_code;
        [SerializeField] private GameObject[] _arr_go_tab;

        /// <summary>
        /// tab_ is the page the profile opens on.
        /// </summary>
        public void Setup(string nick_name_, string image_link_, ref profile_response pk_, int tab_)
        {
            _user_data.SetName(nick_name_);
            _user_data.LoadProfileImage(image_link_);
            _txt_player_code.text = pk_._body._player_code.ToString();

            for (int i = 0; i < _arr_go_tab.Length; i++)
            {
                _arr_go_tab[i].SetActive(i == tab_);
            }
        }
    }
}
