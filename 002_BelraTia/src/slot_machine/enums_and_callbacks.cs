/*
 * Declares byte-backed enums for reel, bet, play and size settings, plus game and theme id enums.
 * It also declares delegates that pass spin results, singly or as lists, to a callback by ref. The
 * enums are constants only and hold no state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace slot_machine
{
    public enum e_reel_type : byte
    {
        _invalid_   = 0,
        _base_,
        _special_,
        _feature_,
        _social_,
    }

    /// <summary>
    /// After _invalid_ at 0, each _reel_n_ implicitly equals n (1–15). _special_ is then 16, and
    /// _social_bonus_0_ to _social_bonus_5_ are 17–22.
    /// </summary>
    public enum e_reel_strength : byte
    {
        _invalid_   = 0,
        _reel_1_,
        _reel_2_,
        _reel_3_,
        _reel_4_,
        _reel_5_,
        _reel_6_,
        _reel_7_,
        _reel_8_,
        _reel_9_,
        _reel_10_,
        _reel_11_,
        _reel_12_,
        _reel_13_,
        _reel_14_,
        _reel_15_,
        _special_,
        _social_bonus_0_,
        _social_bonus_1_,
        _social_bonus_2_,
        _social_bonus_3_,
        _social_bonus_4_,
        _social_bonus_5_,
    }

    public enum e_bet_grade : byte
    {
        _invalid_   = 0,
        _beginner_,
        _high_limit_,
        _high_roller_,
    }

    /// <summary>
    /// Each _n_player_ member has the value n, from 1 to 5, with 0 for offline.
    /// </summary>
    public enum e_play_type : byte
    {
        _offline_   = 0,
        _1_player_,
        _2_player_,
        _3_player_,
        _4_player_,
        _5_player_,
    }

    /// <summary>
    /// Several names share a value; for example, 3 is _3_row_, _1_3_size_, _2_match_ and
    /// _defalut_hit_size_. ToString on 3 may return any of these names, and a switch cannot list
    /// two such members as separate cases.
    /// </summary>
    public enum e_size : byte
    {
        _1_row_             = 1,
        _3_row_             = 3,
        _5_row_             = 5,

        /// <summary>
        /// _1_3_size_, _3_3_size_ and _3_5_size_ through _8_5_size_ equal the product of their two
        /// numbers, e.g. _4_5_size_ is 4 × 5 = 20.
        /// </summary>
        _1_3_size_          = 3,
        _3_3_size_          = 9,

        _25_3_size_         = 9,
        _25_5_size_         = 15,

        _3_5_size_          = 15,

        _4_5_size_          = 20,

        _5_5_size_          = 25,

        _6_5_size_          = 30,

        _7_5_size_          = 35,
        
        _8_5_size_          = 40,

        /// <summary>
        /// Each _n_match_ equals 2 to the n minus 1: 3, 7, 15 and 31, which are binary 11 through
        /// 11111.
        /// </summary>
        _2_match_           = 3,
        _3_match_           = 7,
        _4_match_           = 15,
        _5_match_           = 31,

        _defalut_hit_size_  = 3,

        _overflow_          = byte.MaxValue,
        _rate_size_         = 6,
    }
}
namespace slot_machine.machine
{
    #region .리엘 번호.
    /// <summary>
    /// Implicit numbering continues from the previous member, so _ra_ is 2, the same as
    /// _golden_banana_, while _cleopatra_ and _massive_gorilla_ share 1.
    /// </summary>
    enum e_game_id : byte
    {
        _cleopatra_         = 1,
        _massive_gorilla_   = 1,
        _ra_,
        _golden_banana_     = 2,
    }

    enum e_thema_id : uint
    {
        _gold_of_egypt_     = 1,
        _jungle_cash_
    }
    #endregion
    #region .callback.
    #region .3_3.
    /// <summary>
    /// Passing by ref lets the callback replace the caller's result variable, not just modify it.
    /// </summary>
    public delegate void base_spin_result_3_rows_callback( ref base_spin_result_3_row<symbol> r_ );
    /// <summary>
    /// In the list forms, ref lets the callee assign a whole new list, which the caller then sees
    /// in place of the old one.
    /// </summary>
    public delegate void base_spin_result_3_rows_list_callback( ref List<base_spin_result_3_row<symbol>> l_ );

    public delegate void mixed_base_spin_result_3_rows_callback( ref base_spin_result_3_row<mixed_symbol> r_ );
    public delegate void mixed_base_spin_result_3_rows_list_callback( ref List<base_spin_result_3_row<mixed_symbol>> l_ );
    #endregion
    #region .5_5.
    public delegate void base_spin_result_5_rows_callback( ref base_spin_result_5_row<symbol> r_ );
    public delegate void base_spin_result_5_rows_list_callback( ref List<base_spin_result_5_row<symbol>> l_ );

    public delegate void mixed_base_spin_result_5_rows_callback( ref base_spin_result_5_row<mixed_symbol> r_ );
    public delegate void mixed_base_spin_result_5_rows_list_callback( ref List<base_spin_result_5_row<mixed_symbol>> l_ );
    #endregion
    #endregion
}
