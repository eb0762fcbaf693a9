using core.foundation;

namespace BelraTia {
    /// <summary>
    /// Texts and PlayerPrefs keys of the app.
    /// </summary>
    public class StringPack : CSingleton<StringPack> {
        public string PREFS_KEY_MATCH_MAKING_REQUEST_LAST_CALL_TIME = "match_making_request_last_call_time_";
        public string PREFS_KEY_TODAY_MATCH_MAKING_REQUEST_COUNT = "today_match_making_request_count_";
        public string PREFS_KEY_TRY_AGAIN_LATER_COUNT = "try_again_later_count_";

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
