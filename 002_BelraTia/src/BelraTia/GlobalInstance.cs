using core.foundation;
using core.net.web;
using core.system.objectpool;
using SimpleJSON;
using BelraTia.UI.Popup;

namespace BelraTia {
    /// <summary>
    /// App-wide state shared by the scenes.
    /// </summary>
    public class GlobalInstance : CSingleton<GlobalInstance> {
        public global_data data = new global_data();
        public PopupManager popupManager = new PopupManager();
        public ObjectPoolManager poolManager = new ObjectPoolManager();
        public MGAS mgas = new MGAS();
        /// <summary>
        /// Downloads and caches the images of the popups.
        /// </summary>
        public Downloader downloader = new Downloader();
    }

    public class global_data {
        public user_info mine = new user_info();
        public option_info option = new option_info();
        /// <summary>
        /// Expiry times of the player's timed items (2: the XP booster), 0 when not owned.
        /// </summary>
        public ulong[] _item_expire = new ulong[3];
        public lobby_content_list _lobby_content_list = new lobby_content_list();

        /// <summary>
        /// The free bonus state from notify 10000; null until it arrives.
        /// </summary>
        public free_bonus_info_notify _free_bonus_info_notify = null;
        public bool _guest_to_facebook_transform_by_visit_fanpage = false;
        /// <summary>
        /// The VIP grades, from the lowest.
        /// </summary>
        public vip_grade_data[] get_vip_grade_data = new vip_grade_data[0];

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
        /// <summary>
        /// The coins the top menu shows.
        /// </summary>
        public ulong _show_cash;
        public ulong _diamond;
        public int _level;
        /// <summary>
        /// VIP grade, from 1 to 7.
        /// </summary>
        public int _vip;
        public ulong _vip_exp;
        /// <summary>
        /// The VIP exp before the last gain.
        /// </summary>
        public ulong _prev_vip_exp;
        public bool _is_show_daily_bonus_;

        bool _exp_up_item_use;
        public bool set_exp_up_item_use { set { _exp_up_item_use = value; } }
        public bool get_exp_up_item_use { get { return _exp_up_item_use; } }

        public ulong get_vip_exp { get { return _vip_exp; } }
        public ulong get_prev_vip_exp { get { return _prev_vip_exp; } }
    }

    /// <summary>
    /// The lobby's content: the player levels each bet opens and closes at.
    /// </summary>
    public class lobby_content_list {
        public bet_level[] _bet_info = new bet_level[0];

        public class bet_level {
            public int _open_level;
            public int _close_level;
        }
    }

    public class option_info {
        public bool _sound = true;
    }

    public class free_bonus_info_body {
        /// <summary>
        /// From this time the daily bonus is due.
        /// </summary>
        public ulong _daily_diamond_bonus_modify_time;
        /// <summary>
        /// The streak day reached, from 0.
        /// </summary>
        public byte _daily_diamond_bonus_days;
        public ulong _shop_bonus_available_time;
    }

    public class free_bonus_info_notify {
        public free_bonus_info_body _body = new free_bonus_info_body();
        /// <summary>
        /// The bonus options, e.g. {"daily_diamond_bonus":{"days_add_percent":[0,10,20]}}.
        /// </summary>
        public JSONNode _option;
    }

    public class vip_grade_data {
        public ulong _n_start_point;
        public ulong _n_end_point;
    }
}
