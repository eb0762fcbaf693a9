/*
 * Defines the lobby's message codes and two packet layouts. The e_offset enum numbers lobby
 * messages in ranges: login, user-info, inbox, calendar and event codes from 1; bonus, mission and
 * mini-game codes from 10000; purchase and take-or-dare codes from 20000; contact-us codes from
 * 30000; and one pair at the top of the 16-bit range. bingo_tier_info is sequential with Pack = 1,
 * so its fields sit back to back with no padding: tier number at byte 0, ball size at 1, coin
 * prize at 2 and diamond prize at 10, 18 bytes in all. take_or_dare only groups the deal-type and
 * pay-type enums.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace BelraTia.protocol.frontend.lobby
{
    #region .enum 정의.
    /// <summary>
    /// This enum has no access modifier, so it is internal to the assembly. Most features use a
    /// _cs_ request, _sc_ response and _sc_ error triple. Several stop at request and response
    /// (slot_option_list 9–10, inbox_benefit 30–31, profile_img_list 33–34), and many entries are
    /// one-way _notify_ codes with no reply.
    /// </summary>
    enum e_offset : int
    {
        /// <summary>
        /// Three login requests (guest 1, facebook 2, token 3) share one response pair, 4 and its
        /// error 5. The response code alone therefore does not say which login kind it answers.
        /// </summary>
        _cs_guest_login_request_                        = 1,
        _cs_facebook_login_request_                     = 2,
        _cs_token_login_request_                        = 3,
        _sc_login_response_                             = 4,
        _sc_login_response_error_                       = 5,
        _cs_user_info_modify_request_                   = 6,
        _sc_user_info_modify_response_                  = 7,
        _sc_user_info_modify_response_error_            = 8,
        _cs_slot_option_list_request_                   = 9,
        _sc_slot_option_list_response_                  = 10,
        _cs_lobby_content_list_request_                 = 11,
        _sc_lobby_content_list_response_                = 12,
        _sc_lobby_content_list_response_error_          = 13,
        _cs_unlock_theme_request_                       = 14,
        _sc_unlock_theme_response_                      = 15,
        _sc_unlock_theme_response_error_                = 16,
        _sc_unpaid_cash_notify_                         = 17,
        _sc_user_info_renewal_notify_                   = 18,
        _cs_guest_to_facebook_transform_request_        = 19,
        _sc_guest_to_facebook_transform_response_       = 20,
        _cs_push_token_notify_                          = 21,
        _cs_push_restrict_notify_                       = 22,
        _sc_overlap_login_notify_                       = 23,
        _sc_kick_notify_                                = 24,
        _sc_item_info_list_notify_                      = 25,
        _sc_apply_item_info_list_notify_                = 26,
        _cs_inbox_list_request_                         = 27,
        _sc_inbox_list_response_                        = 28,
        _sc_inbox_list_response_error_                  = 29,
        _cs_inbox_benefit_request_                      = 30,
        _sc_inbox_benefit_response_                     = 31,
        _cs_inbox_del_notify_                           = 32,
        _cs_profile_img_list_request_                   = 33,
        _sc_profile_img_list_response_                  = 34,
        /// <summary>
        /// _bc_ entries sit among the others with no separate range: 35 and 36 are the two shutdown
        /// notices and 55 is the win announcement.
        /// </summary>
        _bc_shutdown_notify_                            = 35,
        _bc_immediately_shutdown_notify_                = 36,
        _cs_vip_point_request_                          = 37,
        _sc_vip_point_response_                         = 38,
        _sc_vip_point_response_error_                   = 39,
        _cs_calendar_info_request_                      = 40,
        _sc_calendar_info_response_                     = 41,
        _sc_calendar_info_response_error_               = 42,
        _cs_calendar_reward_request_                    = 43,
        _sc_calendar_reward_response_                   = 44,
        _sc_calendar_reward_response_error_             = 45,
        _cs_common_bonus_rate_request_                  = 46,
        _sc_common_bonus_rate_response_                 = 47,
        _sc_common_bonus_rate_response_error_           = 48,
        _cs_happy_seven_days_info_request_              = 49,
        _sc_happy_seven_days_info_response_             = 50,
        _sc_happy_seven_days_info_response_error_       = 51,
        _cs_happy_seven_days_reward_request_            = 52,
        _sc_happy_seven_days_reward_response_           = 53,
        _sc_happy_seven_days_reward_response_error_     = 54,
        _bc_win_announce_notify_                        = 55,

        /// <summary>
        /// The second range opens at 10000 with a notify, not a request, so the triples here are
        /// shifted. daily_diamond_bonus runs 10002–10004, after its renewal notify at 10001.
        /// </summary>
        _sc_free_bonus_info_notify_                     = 10000,
        _sc_daily_diamond_bonus_renewal_notify_         = 10001,
        _cs_daily_diamond_bonus_request_                = 10002,
        _sc_daily_diamond_bonus_response_               = 10003,
        _sc_daily_diamond_bonus_response_error_         = 10004,
        _cs_shop_bonus_request_                         = 10005,
        _sc_shop_bonus_response_                        = 10006,
        _sc_shop_bonus_response_error_                  = 10007,
        _cs_time_bonus_request_                         = 10008,
        _sc_time_bonus_response_                        = 10009,
        _sc_time_bonus_response_error_                  = 10010,
        _cs_transform_facebook_bonus_request_           = 10011,
        _sc_transform_facebook_bonus_response_          = 10012,
        _sc_transform_facebook_bonus_response_error_    = 10013,
        /// <summary>
        /// Missions place notifies (10014, and 10021 for unpaid cash) around two triples: quest
        /// 10015–10017 and init 10018–10020.
        /// </summary>
        _sc_missions_info_notify_                       = 10014,
        _cs_missions_quest_request_                     = 10015,
        _sc_missions_quest_response_                    = 10016,
        _sc_missions_quest_response_error_              = 10017,
        _cs_missions_init_request_                      = 10018,
        _sc_missions_init_response_                     = 10019,
        _sc_missions_init_response_error_               = 10020,
        _sc_missions_unpaid_cash_notify_                = 10021,
        _cs_piggy_bank_product_list_request_            = 10022,
        _sc_piggy_bank_product_list_response_           = 10023,
        _sc_piggy_bank_product_list_response_error_     = 10024,
        _cs_daily_cash_back_info_request_               = 10025,
        _sc_daily_cash_back_info_response_              = 10026,
        _sc_daily_cash_back_info_response_error_        = 10027,
        /// <summary>
        /// Bingo has two notifies, 10028 and 10029, ahead of its play triple 10030–10032.
        /// </summary>
        _sc_bingo_info_notify_                          = 10028,
        _sc_bingo_user_info_notify_                     = 10029,
        _cs_bingo_play_request_                         = 10030,
        _sc_bingo_play_response_                        = 10031,
        _sc_bingo_play_response_error_                  = 10032,
        _cs_user_action_info_set_request_               = 10033,
        _sc_user_action_info_set_response_              = 10034,
        _sc_user_action_info_set_response_error_        = 10035,
        _sc_festival_info_notify_                       = 10036,
        _sc_festival_user_info_notify_                  = 10037,
        /// <summary>
        /// One festival play request (10038) is answered by a shared error code 10039, then by one
        /// of five game-specific responses, 10040–10044, instead of a single response code.
        /// </summary>
        _cs_festival_play_request_                      = 10038,
        _sc_festival_play_response_error_               = 10039,
        _sc_festival_wheel_of_jackpot_response_         = 10040,
        _sc_festival_lucky_puzzle_response_             = 10041,
        _sc_festival_high_low_response_                 = 10042,
        _sc_festival_flying_balloon_response_           = 10043,
        _sc_festival_fortune_card_response_             = 10044,

        /// <summary>
        /// The high_take_win triple returns to the usual pattern; 10048 after it is a lone _cs_
        /// notify with no reply.
        /// </summary>
        _cs_festival_high_take_win_request_             = 10045,
        _sc_festival_high_take_win_response_            = 10046,
        _sc_festival_high_take_win_response_error_      = 10047,

        _cs_festival_flying_balloon_end_notify_         = 10048,

        _cs_user_rewarded_video_info_get_request_       = 10049,
        _sc_user_rewarded_video_info_get_response_      = 10050,
        _sc_user_rewarded_video_info_get_response_error_ = 10051,

        _cs_user_rewarded_video_pay_set_request_        = 10052,
        _sc_user_rewarded_video_pay_set_response_       = 10053,
        _sc_user_rewarded_video_pay_set_response_error_ = 10054,
        _sc_gallery_info_notify_                        = 10055,
        _sc_gallery_user_info_notify_                   = 10056,
        _cs_gallery_difficulty_select_request_          = 10057,
        _sc_gallery_difficulty_select_response_         = 10058,
        _sc_gallery_difficulty_select_response_error_   = 10059,
        _cs_gallery_play_request_                       = 10060,
        _sc_gallery_play_response_                      = 10061,
        _sc_gallery_play_response_error_                = 10062,

        /// <summary>
        /// Cash-and-diamond has a user-info notify and a service-modify notify, then spin
        /// 10065–10067 and cashout 10068–10070.
        /// </summary>
        _sc_cash_and_diamond_user_info_notify_          = 10063,
        _sc_cash_and_diamond_service_modify_notify_     = 10064,
        _cs_cash_and_diamond_spin_request_              = 10065,
        _sc_cash_and_diamond_spin_response_             = 10066,
        _sc_cash_and_diamond_spin_response_error_       = 10067,
        _cs_cash_and_diamond_cashout_request_           = 10068,
        _sc_cash_and_diamond_cashout_response_          = 10069,
        _sc_cash_and_diamond_cashout_response_error_    = 10070,

        /// <summary>
        /// Lottery opens with a user-info triple 10071–10073, then a service notify at 10074 before
        /// its spin triple 10075–10077.
        /// </summary>
        _cs_lottery_user_info_request_                  = 10071,
        _sc_lottery_user_info_response_                 = 10072,
        _sc_lottery_user_info_response_error            = 10073,
        _sc_lottery_service_modify_notify_              = 10074,
        _cs_lottery_spin_request_                       = 10075,
        _sc_lottery_spin_response_                      = 10076,
        _sc_lottery_spin_response_error_                = 10077,

        /// <summary>
        /// Login reward closes the 10000 range at 10083, with info at 10078–10080 and payout at
        /// 10081–10083.
        /// </summary>
        _cs_login_reward_info_request_                  = 10078,
        _sc_login_reward_info_response_                 = 10079,
        _sc_login_reward_info_response_error_           = 10080,
        _cs_login_reward_payout_request_                = 10081,
        _sc_login_reward_payout_response_               = 10082,
        _sc_login_reward_payout_response_error_         = 10083,

        /// <summary>
        /// The purchase range starts at 20000. take_or_dare at 20006 has only a request/response
        /// pair for info and a full triple for payout.
        /// </summary>
        _cs_user_purchase_request_                      = 20000,
        _sc_user_purchase_response_                     = 20001,
        _sc_user_purchase_response_error_               = 20002,
        _cs_user_free_bonus_purchase_request_           = 20003,
        _sc_user_free_bonus_purchase_response_          = 20004,
        _sc_user_free_bonus_purchase_response_error_    = 20005,

        _cs_take_or_dare_info_request_                  = 20006,
        _sc_take_or_dare_info_response_                 = 20007,
        _cs_take_or_dare_payout_request_                = 20008,
        _sc_take_or_dare_payout_response_               = 20009,
        _sc_take_or_dare_payout_response_error_         = 20010,

        /// <summary>
        /// The contact-us range starts at 30000: list is 30000–30002 and enrollment is 30003–30005.
        /// </summary>
        _cs_contact_us_list_request_                    = 30000,
        _sc_contact_us_list_response_                   = 30001,
        _sc_contact_us_list_response_error_             = 30002,
        _cs_contact_us_enrollment_request_              = 30003,
        _sc_contact_us_enrollment_response_             = 30004,
        _sc_contact_us_enrollment_response_error_       = 30005,

        /// <summary>
        /// These two are pinned to the top of the 16-bit range: ushort.MaxValue − 1 is 65534 and
        /// ushort.MaxValue is 65535. Every value in this enum therefore fits in an unsigned 16-bit
        /// number, even though the base type is int.
        /// </summary>
        _cs_daily_diamond_bonus_increase_request_       = ushort.MaxValue - 1,
        _sc_daily_diamond_bonus_increase_response_      = ushort.MaxValue,
    }
    #endregion
    #region .Diagram 구조체 정의.
    /// <summary>
    /// 빙고 tier 정보.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct bingo_tier_info
    {
        /// <summary>
        /// 티어 번호.
        /// </summary>
        public byte _tier_no;
        /// <summary>
        /// 빙고볼 크기.
        /// </summary>
        public byte _use_bingo_ball_size;
        /// <summary>
        /// 상금(코인)
        /// </summary>
        public ulong _prize_coin;
        /// <summary>
        /// 상금(다이아)
        /// </summary>
        public ulong _prize_diamond;
    }

    /// <summary>
    /// Holds no fields, only the nested enums, so it acts as a name scope; they are reached as
    /// take_or_dare.e_deal_type and take_or_dare.e_pay_type.
    /// </summary>
    public struct take_or_dare
    {
        /// <summary>
        /// 배팅타입
        /// </summary>
        public enum e_deal_type : int
        {
            /// <summary>
            /// Zero is _invalid_, so a field of this enum left at its default value reads as
            /// _invalid_ rather than as a real deal grade.
            /// </summary>
            _invalid_   = 0,
            _big_       = 1,
            _huge_      = 2,
            /// <summary>
            /// Values above 3 have no name. Casting such an int to this enum still succeeds, giving
            /// an unnamed value for which Enum.IsDefined returns false.
            /// </summary>
            _mega_      = 3,
        }
        /// <summary>
        /// 룰렛결과 타입(Payment)
        /// </summary>
        public enum e_pay_type : int
        {
            /// <summary>
            /// Same rule as e_deal_type, where zero means _invalid_; take is 1 and dare is 2.
            /// </summary>
            _invalid_   = 0,
            _take_      = 1,
            _dare_      = 2,
        }
    }
    #endregion
}
