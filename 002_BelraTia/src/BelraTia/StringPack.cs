using core.foundation;

namespace BelraTia {
    /// <summary>
    /// Texts and PlayerPrefs keys of the app.
    /// </summary>
    public class StringPack : CSingleton<StringPack> {
        public string PREFS_KEY_MATCH_MAKING_REQUEST_LAST_CALL_TIME = "match_making_request_last_call_time_";
        public string PREFS_KEY_TODAY_MATCH_MAKING_REQUEST_COUNT = "today_match_making_request_count_";
        public string PREFS_KEY_TRY_AGAIN_LATER_COUNT = "try_again_later_count_";

        public string STRING_PLUS_PERCENT = "+{0}%";
        public string STRING_SCENE_LOAD_FAIL = "{0} could not be loaded. Please try again.";
        public string STRING_WAITING = "WAITING";
        public string STRING_DAYS_LEFT = " DAYS LEFT";
        public string STRING_1DAY_LEFT = "1 DAY LEFT";
        public string STRING_REWARDED_LOGIN_REWARD_VIDEO = "login_reward_reset";
        public string STRING_VIP_GRADE_UP_MESSAGE = "Congratulations! You are now VIP {0}.";
        /// <summary>
        /// The VIP grade names, from grade 1; the grade cards are named after them.
        /// </summary>
        public string[] STRING_VIP_GRADE = { "White", "Yellow", "Green", "Pink", "Blue", "Red", "Black" };
        public string[] STRING_BINGO_BALL_PACK_NAME = { "Small Ball Pack", "Medium Ball Pack", "Large Ball Pack" };

        /// <summary>
        /// Game names by theme id, then game id (slot_machine.machine.e_thema_id / e_game_id).
        /// </summary>
        static readonly string[][] _game_names = {
            null,
            new string[] { null, "Cleopatra", "Ra" },
            new string[] { null, "Massive Gorilla", "Golden Banana" },
        };

        public bool IsSupportedGame(uint theme_id_, byte game_id_) {
            return GameName(theme_id_, game_id_) != null;
        }

        /// <summary>
        /// Name of the game, or null for one this build does not have.
        /// </summary>
        public string GameName(uint theme_id_, byte game_id_) {
            if (theme_id_ >= _game_names.Length || _game_names[theme_id_] == null || game_id_ >= _game_names[theme_id_].Length) {
                return null;
            }
            return _game_names[theme_id_][game_id_];
        }
    }
}
