/*
 * Numbers the ranking messages and defines before_user_info, a packed record of a rank and a
 * player code. With sequential layout and Pack = 1, the uint rank takes bytes 0–3 and the ulong
 * player code takes bytes 4–11, 12 bytes with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.ranking
{
    #region .enum 정의.
    /// <summary>
    /// Internal enum with no gaps: top-players codes run 1–10 and tournament codes run 11–23. Eight
    /// of the entries are one-way _notify_ codes with no request.
    /// </summary>
    enum e_offset : int
    {
        _sc_top_players_info_notify_                    = 1,
        _cs_top_players_lookup_request_                 = 2,
        _sc_top_players_lookup_response_                = 3,
        _sc_top_players_lookup_response_error_          = 4,
        _cs_top_players_ranking_list_request_           = 5,
        _sc_top_players_ranking_list_response_          = 6,
        _sc_top_players_ranking_list_response_error_    = 7,
        _sc_top_players_result_notify_                  = 8,
        _sc_top_players_before_ranker_info_notify_      = 9,
        _sc_top_players_begin_info_notify_              = 10,

        /// <summary>
        /// Tournament codes follow straight on at 11, rather than opening a new 10000-based range
        /// as the lobby and data-center enums do.
        /// </summary>
        _sc_tournament_list_notify_                     = 11,
        _cs_tournament_info_detail_request_             = 12,
        _sc_tournament_info_detail_response_            = 13,
        _sc_tournament_info_detail_response_error       = 14,
        _cs_tournament_prize_pool_request_              = 15,
        _sc_tournament_prize_pool_response_             = 16,
        _sc_tournament_prize_pool_response_error_       = 17,
        _sc_tournament_info_crash_notify_               = 18,
        _sc_tournament_join_info_notify_                = 19,
        _cs_tournament_lookup_request_                  = 20,
        _sc_tournament_lookup_response_                 = 21,
        _sc_tournament_lookup_response_error_           = 22,
        _sc_tournament_end_notify_                      = 23,
    }
    #endregion
    #region .Diagram 구조체 정의.
    /// <summary>
    /// 랭킹 내 이전, 이후 랭킹 정보.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct before_user_info
    {
        /// <summary>
        /// 랭킹
        /// </summary>
        public UInt32 _rank;
        /// <summary>
        /// 이전, 이후 랭킹 정보와 랭킹 동점일 경우에 사용.
        /// </summary>
        public UInt64 _player_code;
    }
    #endregion
}
