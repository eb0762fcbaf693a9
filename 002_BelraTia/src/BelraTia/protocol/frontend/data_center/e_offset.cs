/*
 * Assigns int codes to data-center messages: ring-game matchmaking, joining and user-count
 * queries, and per-game jackpot or progressive-bonus lookups. Entries come in threes on
 * consecutive values: a _cs_ request, an _sc_ response and an _sc_ error response. Each feature
 * therefore occupies one run of three codes. The enum holds only constants, and nothing in this
 * file reads or sends them.
 */
namespace BelraTia.protocol.frontend.data_center
{
    /// <summary>
    /// Public with an int base, so members convert to int only by explicit cast. Every value in
    /// this enum is unique, so a code maps back to exactly one name.
    /// </summary>
    public enum e_offset : int
    {
        /// <summary>
        /// The ring-game block starts at 1: matchmaking is 1–3, join 4–6, total user size 7–9 and
        /// per-user size 10–12, each as request, response and error.
        /// </summary>
        _cs_ring_game_match_making_request_                 = 1,
        _sc_ring_game_match_making_response_                = 2,
        _sc_ring_game_match_making_response_error_          = 3,
        _cs_ring_game_join_request_                         = 4,
        _sc_ring_game_join_response_                        = 5,
        _sc_ring_game_join_response_error_                  = 6,
        _cs_total_ring_game_user_size_request_              = 7,
        _sc_total_ring_game_user_size_response_             = 8,
        _sc_total_ring_game_user_size_response_error_       = 9,
        _cs_ring_game_per_user_size_request_                = 10,
        _sc_ring_game_per_user_size_response_               = 11,
        _sc_ring_game_per_user_size_response_error_         = 12,

        /// <summary>
        /// The jackpot and progressive-bonus block restarts at 10000, leaving 13–9999 unassigned;
        /// the biggest-jackpot triple takes 10000–10002.
        /// </summary>
        _cs_biggest_jackpot_request_                        = 10000,
        _sc_biggest_jackpot_response_                       = 10001,
        _sc_biggest_jackpot_response_error_                 = 10002,

        /// <summary>
        /// Each later game follows with the next three values, e.g. gold_of_egypt takes 10003–10005
        /// and fever_7 takes 10006–10008.
        /// </summary>
        _cs_gold_of_egypt_jackpot_data_request_             = 10003,
        _sc_gold_of_egypt_jackpot_data_response_            = 10004,
        _sc_gold_of_egypt_jackpot_data_response_error_      = 10005,

        _cs_fever_7_progressive_bonus_request_              = 10006,
        _sc_fever_7_progressive_bonus_response_             = 10007,
        _sc_fever_7_progressive_bonus_response_error_       = 10008,

        _cs_mafia_world_progressive_bonus_request_          = 10009,
        _sc_mafia_world_progressive_bonus_response_         = 10010,
        _sc_mafia_world_progressive_bonus_response_error_   = 10011,

        _cs_goddess_of_greece_progressive_bonus_request_    = 10012,
        _sc_goddess_of_greece_progressive_bonus_response_   = 10013,
        _sc_goddess_of_greece_progressive_bonus_response_error_ = 10014,
        /// <summary>
        /// No blank line separates these triples, but the numbering still runs on without a gap:
        /// halloween_party is 10015–10017 and caribbean is 10018–10020.
        /// </summary>
        _cs_halloween_party_progressive_bonus_request_      = 10015,
        _sc_halloween_party_progressive_bonus_response_     = 10016,
        _sc_halloween_party_progressive_bonus_response_error_ = 10017,
        _cs_caribbean_progressive_bonus_request_            = 10018,
        _sc_caribbean_progressive_bonus_response_           = 10019,
        _sc_caribbean_progressive_bonus_response_error_     = 10020,

        _cs_lucky_diamond_progressive_bonus_request_        = 10021,
        _sc_lucky_diamond_progressive_bonus_response_       = 10022,
        _sc_lucky_diamond_progressive_bonus_response_error_ = 10023,

        _cs_dazzling_progressive_bonus_request_             = 10024,
        _sc_dazzling_progressive_bonus_response_            = 10025,
        _sc_dazzling_progressive_bonus_response_error_      = 10026,

        _cs_jackpot_star_progressive_bonus_request_         = 10027,
        _sc_jackpot_star_progressive_bonus_response_        = 10028,
        _sc_jackpot_star_progressive_bonus_response_error_  = 10029,

        _cs_western_wildness_progressive_bonus_request_     = 10030,
        _sc_western_wildness_progressive_bonus_response_    = 10031,
        _sc_western_wildness_progressive_bonus_response_error_ = 10032,

        _cs_steampunk_rewind_progressive_bonus_request_     = 10033,
        _sc_steampunk_rewind_progressive_bonus_response_    = 10034,
        _sc_steampunk_rewind_progressive_bonus_response_error_ = 10035,

        _cs_magnet_respin_progressive_bonus_request_        = 10036,
        _sc_magnet_respin_progressive_bonus_response_       = 10037,
        _sc_magnet_respin_progressive_bonus_response_error_ = 10038,

        _cs_beauty_and_the_beast_progressive_bonus_request_ = 10039,
        _sc_beauty_and_the_beast_progressive_bonus_response_    = 10040,
        _sc_beauty_and_the_beast_progressive_bonus_response_error_ = 10041,

        /// <summary>
        /// The last triple ends at 10044, the highest value in this enum.
        /// </summary>
        _cs_bank_of_wheel_progressive_bonus_request_        = 10042,
        _sc_bank_of_wheel_progressive_bonus_response_       = 10043,
        _sc_bank_of_wheel_progressive_bonus_response_error_ = 10044,
    }
}
