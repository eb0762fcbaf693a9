using UnityEngine.UI;

using BelraTia.UI.Popup;

namespace BelraTia.Common {
    /// <summary>
    /// Tells the player the table of the game they were invited to is full.
    /// </summary>
    public class PopInviteFull : PopupBase {
        public Text _txt_game;

        public void Setup(uint theme_id_, byte game_id_) {
            _txt_game.text = StringPack.Instance.GameName(theme_id_, game_id_);
        }
    }
}
