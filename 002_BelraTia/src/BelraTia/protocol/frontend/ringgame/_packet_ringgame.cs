/*
 * Numbers the ring-game table messages and defines one packed notify record. The enum groups its
 * codes into ranges: table, social, inbox, bonus and shutdown codes from 1 to 64; missions from
 * 9000; per-game spin and bonus-game codes from 10000; and purchase and take-or-dare payout from
 * 20000. bank_of_wheel_bonus_accumulate_notify_data is sequential with Pack = 1, so its byte count
 * sits at offset 0 and its ulong total bet at offset 1, 9 bytes in all.
 */
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.ringgame
{
    #region .enum 정의.
    /// <summary>
    /// This enum is public, unlike the lobby and ranking enums. Names it shares with the lobby enum
    /// carry their own numbers here: _cs_inbox_benefit_request_ is 43 here but 30 there, and
    /// _sc_overlap_login_notify_ is 26 rather than 23. A code is only meaningful together with the
    /// enum it belongs to.
    /// </summary>
    public enum e_offset : int
    {
        /// <summary>
        /// Table join and rejoin use full triples, 1–3 and 4–6; machine data at 7–8 has no error
        /// code.
        /// </summary>
        _cs_table_join_request_                         = 1,
        _sc_table_join_response_                        = 2,
        _sc_table_join_response_error_                  = 3,
        _cs_table_rejoin_request_                       = 4,
        _sc_table_rejoin_response_                      = 5,
        _sc_table_rejoin_response_error_                = 6,
        _cs_machine_data_request_                       = 7,
        _sc_machine_data_response_                      = 8,
        /// <summary>
        /// Gift and give each have an incoming notify (9 and 10), a send triple, and an _sc_ notify
        /// after the send; for example, gift sends are 11–13, then 14.
        /// </summary>
        _sc_gift_item_notify_                           = 9,
        _sc_give_item_notify_                           = 10,
        _cs_send_gift_item_request_                     = 11,
        _sc_send_gift_item_response_                    = 12,
        _sc_send_gift_item_response_error_              = 13,
        _sc_send_gift_item_notify_                      = 14,
        _cs_send_give_item_request_                     = 15,
        _sc_send_give_item_response_                    = 16,
        _sc_send_give_item_response_error_              = 17,
        _sc_send_give_item_notify_                      = 18,
        _cs_like_request_                               = 19,
        _sc_like_response_                              = 20,
        _sc_like_response_error_                        = 21,
        _sc_like_notify_                                = 22,
        _sc_table_all_user_info_notify_                 = 23,
        _cs_table_unjoin_request_                       = 24,
        _sc_table_unjoin_response_                      = 25,
        _sc_overlap_login_notify_                       = 26,
        /// <summary>
        /// The _bc_ table notices 27–31 cover user info, enter, leave, offline and online; none of
        /// them has a request.
        /// </summary>
        _bc_table_user_info_notify_                     = 27,
        _bc_table_user_enter_notify_                    = 28,
        _bc_table_user_leave_notify_                    = 29,
        _bc_table_user_offline_notify_                  = 30,
        _bc_table_user_online_notify_                   = 31,
        /// <summary>
        /// Spin is a full triple, 32–34; entries 35–39 around it are one-way play, win and feature
        /// reports.
        /// </summary>
        _cs_spin_request_                               = 32,
        _sc_spin_response_                              = 33,
        _sc_spin_response_error_                        = 34,
        _cs_win_message_type_notify_                    = 35,
        _bc_user_win_message_notify_                    = 36,
        _cs_play_type_notify_                           = 37,
        _bc_user_play_notify_                           = 38,
        _cs_feature_end_notify_                         = 39,
        _sc_level_up_info_notify_                       = 40,
        _sc_kick_notify_                                = 41,

        _sc_apply_item_info_list_notify_                = 42,
        _cs_inbox_benefit_request_                      = 43,
        _sc_inbox_benefit_response_                     = 44,
        _sc_inbox_benefit_response_error_               = 45,
        _cs_inbox_del_notify_                           = 46,
        _cs_profile_img_list_request_                   = 47,
        _sc_profile_img_list_response_                  = 48,
        _cs_allin_bonus_request_                        = 49,
        _sc_allin_bonus_response_                       = 50,
        _sc_allin_bonus_response_error_                 = 51,
        _cs_shop_bonus_request_                         = 52,
        _sc_shop_bonus_response_                        = 53,
        _sc_shop_bonus_response_error_                  = 54,
        _bc_shutdown_notify_                            = 55,
        _bc_immediately_shutdown_notify_                = 56,
        _cs_notify_turn_off_notify_                     = 57,
        _cs_notify_turn_on_notify_                      = 58,
        _sc_exorcise_notify_                            = 59,
        _cs_user_rewarded_video_pay_set_request_        = 60,
        _sc_user_rewarded_video_pay_set_response_       = 61,
        _sc_user_rewarded_video_pay_set_response_error_ = 62,
        _cs_post_emoticon_notify_                       = 63,
        _bc_receive_emoticon_notify_                    = 64,

        /// <summary>
        /// Missions occupy 9000–9009, with progress and complete notifies placed between the quest
        /// and init triples. 9005 is the _cs_ counterpart to the complete-info notify at 9004.
        /// </summary>
        _cs_missions_quest_request_                     = 9000,
        _sc_missions_quest_response_                    = 9001,
        _sc_missions_quest_response_error_              = 9002,
        _sc_missions_progress_info_notify_              = 9003,
        _sc_missions_complete_info_notify_              = 9004,
        _cs_missions_complete_info_end_notify_          = 9005,
        _sc_missions_complete_social_bonus_notify_      = 9006,
        _cs_missions_init_request_                      = 9007,
        _sc_missions_init_response_                     = 9008,
        _sc_missions_init_response_error_               = 9009,

        /// <summary>
        /// In this group the _sc_ entry is named request and the _cs_ entry is named response, the
        /// reverse of the other triples. A timeout notify sits between them, and a result notify
        /// follows at 10003.
        /// </summary>
        _sc_play_big_wheel_request_                     = 10000,
        _sc_play_big_wheel_timeout_notify_              = 10001,
        _cs_play_big_wheel_response_                    = 10002,
        _sc_big_wheel_result_notify_                    = 10003,

        /// <summary>
        /// Per-game codes mostly start on multiples of ten (fever_7 10010, mafia_world 10020,
        /// goddess_of_greece 10030), leaving unassigned gaps between them. Several games have only
        /// a spin response code.
        /// </summary>
        _sc_fever_7_spin_response_                      = 10010,
        _sc_mafia_world_spin_response_                  = 10020,
        _sc_goddess_of_greece_response_                 = 10030,
        _cs_kitty_fluffy_bonus_game_request_            = 10040,
        _sc_kitty_fluffy_bonus_game_response_           = 10041,
        _sc_kitty_fluffy_bonus_game_response_error_     = 10042,
        _sc_halloween_party_spin_response_              = 10050,
        _sc_caribbean_jackpot_spin_response_            = 10060,
        /// <summary>
        /// christmas_dream repeats the big-wheel shape of 10000–10003 at 10070–10073, then adds a
        /// _cs_ spin notify and an _sc_ spin-end notify.
        /// </summary>
        _sc_play_christmas_dream_big_wheel_request_     = 10070,
        _sc_play_christmas_dream_big_wheel_timeout_notify_ = 10071,
        _cs_play_christmas_dream_big_wheel_response_    = 10072,
        _sc_christmas_dream_big_wheel_result_notify_    = 10073,
        _cs_christmas_dream_big_wheel_spin_notify_      = 10074,
        _sc_christmas_dream_big_wheel_spin_end_notify_  = 10075,

        _sc_lucky_diamond_spin_response_                = 10080,
        _sc_dazzling_7_spin_response_                   = 10090,

        _cs_hit_the_5_safari_progressive_bonus_request_ = 10100,
        _sc_hit_the_5_safari_progressive_bonus_response_ = 10101,
        _sc_hit_the_5_safari_progressive_bonus_response_error_ = 10102,
        _sc_hit_the_5_safari_spin_response_             = 10103,

        _sc_pixie_wings_bonus_accumulate_notify_        = 10110,
        _cs_pixie_wings_bonus_game_request_             = 10111,
        _sc_pixie_wings_bonus_game_response_            = 10112,
        _sc_pixie_wings_bonus_game_response_error_      = 10113,

        /// <summary>
        /// Some games have only a _cs_ spin request and no matching response code in this enum:
        /// wild_carpet 10120, mermaids_pearl 10130 and eagles_mission 10150.
        /// </summary>
        _cs_wild_carpet_spin_request_                   = 10120,

        /// <summary>
        /// genie_wishes runs 10121–10127, straight after wild_carpet with no gap: an info pair, a
        /// bonus triple, then a spin request/response pair.
        /// </summary>
        _cs_genie_wishes_progressive_bonus_info_request_ = 10121,
        _sc_genie_wishes_progressive_bonus_info_response_ = 10122,
        _cs_genie_wishes_progressive_bonus_request_     = 10123,
        _sc_genie_wishes_progressive_bonus_response_    = 10124,
        _sc_genie_wishes_progressive_bonus_response_error_ = 10125,
        _cs_genie_wishes_spin_resquest_                 = 10126,
        _sc_genie_wishes_spin_response_                 = 10127,
        _cs_mermaids_pearl_spin_request_                = 10130,

        _sc_jackpot_star_spin_response_                 = 10140,
        _cs_eagles_mission_spin_request_                = 10150,

        _sc_wild_gunman_spin_response_                  = 10160,

        _cs_cash_train_spin_request_                    = 10161,
        _cs_cash_train_bonus_game_request_              = 10162,
        _sc_cash_train_bonus_game_response_             = 10163,
        _sc_cash_train_bonus_game_response_error_       = 10164,

        /// <summary>
        /// Several games share one shape, an accumulate notify, a spin code, then a bonus-game
        /// triple, as in steampunk_rewind at 10170–10174. magnet_respin takes the next value,
        /// 10175, inside that same decade.
        /// </summary>
        _sc_steampunk_rewind_bonus_accumulate_notify_   = 10170,
        _sc_steampunk_rewind_spin_response_             = 10171,
        _cs_steampunk_rewind_bonus_game_request_        = 10172,
        _sc_steampunk_rewind_bonus_game_response_       = 10173,
        _sc_steampunk_rewind_bonus_game_response_error_ = 10174,

        _sc_magnet_respin_spin_response_                = 10175,

        _sc_princess_snow_white_bonus_accumulate_notify_    = 10180,
        _cs_princess_snow_white_spin_request_               = 10181,
        _cs_princess_snow_white_bonus_game_request_         = 10182,
        _sc_princess_snow_white_bonus_game_response_        = 10183,
        _sc_princess_snow_white_bonus_game_response_error_  = 10184,

        /// <summary>
        /// beauty_and_the_beast likewise takes 10185, in the second half of princess_snow_white's
        /// decade.
        /// </summary>
        _sc_beauty_and_the_beast_spin_response_             = 10185,

        /// <summary>
        /// bank_of_wheel uses the accumulate-notify, spin and bonus-game shape at 10190–10194; the
        /// struct below carries the matching accumulate-notify name.
        /// </summary>
        _sc_bank_of_wheel_bonus_accumulate_notify_          = 10190,
        _sc_bank_of_wheel_spin_response_                    = 10191,
        _cs_bank_of_wheel_bonus_game_request_               = 10192,
        _sc_bank_of_wheel_bonus_game_response_              = 10193,
        _sc_bank_of_wheel_bonus_game_response_error_        = 10194,


        /// <summary>
        /// puzzle_heist follows at 10195–10198 with no spin code. shining_excalibur at 10200 has
        /// only a bonus-game triple.
        /// </summary>
        _sc_puzzle_heist_bonus_accumulate_notify_           = 10195,
        _cs_puzzle_heist_bonus_game_request_                = 10196,
        _sc_puzzle_heist_bonus_game_response_               = 10197,
        _sc_puzzle_heist_bonus_game_response_error_         = 10198,

        _cs_shining_excalibur_bonus_game_request_           = 10200,
        _sc_shining_excalibur_bonus_game_response_          = 10201,
        _sc_shining_excalibur_bonus_game_response_error_    = 10202,
        
        /// <summary>
        /// piggy_pot is the largest group, 10210–10217: a progressive-bonus triple, an accumulate
        /// notify, a spin response and a bonus-game triple.
        /// </summary>
        _cs_piggy_pot_progressive_bonus_request_            = 10210,
        _sc_piggy_pot_progressive_bonus_response_           = 10211,
        _sc_piggy_pot_progressive_bonus_response_error_     = 10212,
        _sc_piggy_pot_bonus_accumulate_notify_              = 10213,
        _sc_piggy_pot_spin_response_                        = 10214,
        _cs_piggy_pot_bonus_game_request_                   = 10215,
        _sc_piggy_pot_bonus_game_response_                  = 10216,
        _sc_piggy_pot_bonus_game_response_error_            = 10217,

        /// <summary>
        /// Purchase keeps 20000–20002, as in the lobby enum, but take_or_dare payout is 20003–20005
        /// here versus 20008–20010 there.
        /// </summary>
        _cs_user_purchase_request_                          = 20000,
        _sc_user_purchase_response_                         = 20001,
        _sc_user_purchase_response_error_                   = 20002,
        
        _cs_take_or_dare_payout_request_                    = 20003,
        _sc_take_or_dare_payout_response_                   = 20004,
        _sc_take_or_dare_payout_response_error_             = 20005,
    }
    #endregion
    #region .Diagram 구조체 정의.
    /// <summary>
    /// 빅휠 뽀너스 누적 노티.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct bank_of_wheel_bonus_accumulate_notify_data
    {
        /// <summary>
        /// 누적된 카운트.
        /// </summary>
        public byte _acc_count;
        /// <summary>
        /// 누적된 배팅값.
        /// </summary>
        public ulong _acc_total_bet;
    }
    #endregion
}
