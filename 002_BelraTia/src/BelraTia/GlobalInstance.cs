using core.foundation;
using BelraTia.UI.Popup;

namespace BelraTia {
    /// <summary>
    /// App-wide state shared by the scenes.
    /// </summary>
    public class GlobalInstance : CSingleton<GlobalInstance> {
        public global_data data = new global_data();
        public PopupManager popupManager = new PopupManager();
    }

    public class global_data {
        public user_info mine = new user_info();

        /// <summary>
        /// The ring game table the player was matched to or joined, and its session key.
        /// </summary>
        public uint _ring_game_theme_id;
        public byte _ring_game_id;
        public ulong _ring_game_table_no;
        public ulong _ring_game_server_session_key;
    }

    /// <summary>
    /// The logged-in player.
    /// </summary>
    public class user_info {
        public ulong _user_no;
        public ulong _playercode;
        public ulong _cash;
    }
}
