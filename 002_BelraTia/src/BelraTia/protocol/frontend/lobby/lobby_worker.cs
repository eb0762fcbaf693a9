/*
 * Defines the fixed-layout lobby packets of segment 1 and a worker that sends lobby requests and
 * routes lobby answers. Each request method takes a packet object from packet_factory and stamps
 * the player's _user_no from GlobalInstance. The payout, rewarded video and daily bonus requests
 * also queue their callback before sending. packet_process claims every segment-1 packet and
 * decodes it by offset, then passes the result to the oldest queued callback, to a manager
 * singleton, or to on_free_bonus_info. Error offsets carry no body and just call the oldest
 * callback with null. Requests of one kind must be answered in the order sent, because callbacks
 * are matched only by their place in the queue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.lobby
{
    /// <summary>
    /// Segment of the lobby service.
    /// </summary>
    public enum lobby_worker_segment : int
    {
        /// <summary>
        /// Segment number carried by every packet in this file; packet_process accepts only packets
        /// whose segment equals it.
        /// </summary>
        seg = 1,
    }

    /// <summary>
    /// With Pack = 1 the fields are packed in declaration order with no padding, so this request is
    /// just the 8-byte user number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._cs_guest_to_facebook_transform_request_)]
    public class guest_to_facebook_transform_request
    {
        public ulong _user_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_guest_to_facebook_transform_response_)]
    public class guest_to_facebook_transform_response
    {
        public ulong _user_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._cs_login_reward_info_request_)]
    public class login_reward_info_request
    {
        public ulong _user_no;
    }

    /// <summary>
    /// Handled in packet_process without a callback: it is decoded and passed straight to
    /// ContentsManager.on_login_reward_info. As laid out it is 1 + 8 + 6 × 20 = 129 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_login_reward_info_response_)]
    public class login_reward_info_response
    {
        public byte _last_step_id;
        public ulong _last_process_time;
        /// <summary>
        /// Preallocated at the SizeConst length of 6, so the fixed array is never null and always
        /// has the count the layout expects.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public login_reward_step_info[] _steps = new login_reward_step_info[6];
    }

    /// <summary>
    /// One step of the login reward ladder.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct login_reward_step_info
    {
        /// <summary>
        /// Each step is 4 + 4 + 4 + 8 = 20 bytes with Pack = 1, which is what sets the length of
        /// the info response.
        /// </summary>
        public uint _gallery_finger_count;
        public uint _festival_ticket_count;
        public uint _bingo_ball_count;
        public ulong _cooldown;
    }

    /// <summary>
    /// Sent by login_reward_payout_request, which queues a callback for the matching response or
    /// error.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._cs_login_reward_payout_request_)]
    public class login_reward_payout_request
    {
        public ulong _user_no;
        /// <summary>
        /// Passed through unchanged from the caller; no range is checked on this side.
        /// </summary>
        public byte _step_id;
    }

    /// <summary>
    /// The player's totals after the payout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_login_reward_payout_response_)]
    public class login_reward_payout_response
    {
        public ulong _current_coin;
        public ulong _current_diamond;
        public uint _current_bingo_ball;
        public uint _current_festival_ticket;
        public uint _current_gallery_finger;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi), packet_id((int)lobby_worker_segment.seg, (int)e_offset._cs_user_rewarded_video_pay_set_request_)]
    public class user_rewarded_video_pay_set_request
    {
        public ulong _user_no;
        public int _type;
        /// <summary>
        /// A fixed 256-byte ANSI buffer: as a ByValTStr it holds at most 255 characters plus its
        /// terminator, so longer JSON does not fit whole.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string _json;
    }

    /// <summary>
    /// Decoded and handed to the oldest callback queued by user_rewarded_video_pay_set_request.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_user_rewarded_video_pay_set_response_)]
    public class user_rewarded_video_pay_set_response
    {
        public int _type;
    }

    /// <summary>
    /// The free bonus state: from when the daily bonus is due, the streak day reached and when
    /// the shop bonus comes, with the bonus options as JSON text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_free_bonus_info_notify_)]
    public class free_bonus_info_notify
    {
        public ulong _daily_diamond_bonus_modify_time;
        public byte _daily_diamond_bonus_days;
        public ulong _shop_bonus_available_time;
        /// <summary>
        /// Arrives as JSON text and is parsed with SimpleJSON in on_free_bonus_info; at most 255
        /// characters fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string _option;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._cs_daily_diamond_bonus_request_)]
    public class daily_diamond_bonus_request
    {
        public ulong _user_no;
    }

    /// <summary>
    /// The player's coins with the bonus, and the streak day and due time that follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_daily_diamond_bonus_response_)]
    public class daily_diamond_bonus_response
    {
        public ulong _current_coin;
        public byte _daily_diamond_bonus_days;
        public ulong _daily_diamond_bonus_modify_time;
    }

    /// <summary>
    /// A pack of bingo balls on sale: its store product, price and balls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct bingo_ball_pack_info
    {
        /// <summary>
        /// _product_id and _amount are fixed ANSI fields of 32 and 16 bytes, so one pack is 32 + 16
        /// + 4 = 52 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string _product_id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string _amount;
        public uint _ball_count;
    }

    /// <summary>
    /// The bingo event: its dates, the first _tier_size tiers and the first _pack_size packs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_bingo_info_notify_)]
    public class bingo_info_notify
    {
        public ulong _start_time;
        public ulong _expire_time;
        /// <summary>
        /// The counts sit before their arrays and tell how many leading entries are used; the
        /// arrays themselves always keep their full 10 and 3 slots.
        /// </summary>
        public byte _tier_size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public bingo_tier_info[] _tiers = new bingo_tier_info[10];
        public byte _pack_size;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public bingo_ball_pack_info[] _packs = new bingo_ball_pack_info[3];
    }

    /// <summary>
    /// The player's bingo tier, from 1, and balls.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)lobby_worker_segment.seg, (int)e_offset._sc_bingo_user_info_notify_)]
    public class bingo_user_info_notify
    {
        public byte _tier_no;
        public uint _bingo_ball;
    }

    /// <summary>
    /// Lobby requests. Answers come back in the order asked, so each kind keeps its callbacks in
    /// a queue; an error answer calls back with null.
    /// </summary>
    public class lobby_worker
    {
        /// <summary>
        /// One FIFO queue per request kind that expects an answer; login_reward_info_request has
        /// none because its answer goes to ContentsManager.
        /// </summary>
        Queue<Action<login_reward_payout_response>> _payout_callbacks = new Queue<Action<login_reward_payout_response>>();
        Queue<Action<user_rewarded_video_pay_set_response>> _video_callbacks = new Queue<Action<user_rewarded_video_pay_set_response>>();
        Queue<Action<daily_diamond_bonus_response>> _daily_bonus_callbacks = new Queue<Action<daily_diamond_bonus_response>>();

        /// <summary>
        /// No callback is taken: packet_process routes the response to ContentsManager, not back to
        /// the caller.
        /// </summary>
        public void login_reward_info_request()
        {
            login_reward_info_request pk = null;
            packet_factory.bring_object<login_reward_info_request>(ref pk);
            pk._user_no = GlobalInstance.Instance.data.mine._user_no;
            helper.send_formalization_packet<login_reward_info_request>(ref pk);
        }

        public void login_reward_payout_request(byte step_id_, Action<login_reward_payout_response> callback_)
        {
            login_reward_payout_request pk = null;
            packet_factory.bring_object<login_reward_payout_request>(ref pk);
            pk._user_no = GlobalInstance.Instance.data.mine._user_no;
            pk._step_id = step_id_;
            // The callback is queued before sending, so it is already waiting when the answer is
            // processed; its place in the queue is what pairs it with the answer.
            _payout_callbacks.Enqueue(callback_);
            helper.send_formalization_packet<login_reward_payout_request>(ref pk);
        }

        public void user_rewarded_video_pay_set_request(int type_, string json_, Action<user_rewarded_video_pay_set_response> callback_)
        {
            user_rewarded_video_pay_set_request pk = null;
            packet_factory.bring_object<user_rewarded_video_pay_set_request>(ref pk);
            pk._user_no = GlobalInstance.Instance.data.mine._user_no;
            pk._type = type_;
            pk._json = json_;
            _video_callbacks.Enqueue(callback_);
            helper.send_formalization_packet<user_rewarded_video_pay_set_request>(ref pk);
        }

        public void daily_diamond_bonus_request(Action<daily_diamond_bonus_response> callback_)
        {
            daily_diamond_bonus_request pk = null;
            packet_factory.bring_object<daily_diamond_bonus_request>(ref pk);
            pk._user_no = GlobalInstance.Instance.data.mine._user_no;
            _daily_bonus_callbacks.Enqueue(callback_);
            helper.send_formalization_packet<daily_diamond_bonus_request>(ref pk);
        }

        /// <summary>
        /// Returns false for any other segment so the caller can offer the packet elsewhere.
        /// Returns true for every segment-1 packet, even one whose offset matches no case; that
        /// packet is then dropped.
        /// </summary>
        public bool packet_process(ref inbound pk_)
        {
            if (pk_.segment() != (int)lobby_worker_segment.seg)
            {
                return false;
            }

            switch (pk_.offset())
            {
            case (int)e_offset._sc_login_reward_info_response_:
                {
                    login_reward_info_response pk = null;
                    packet_factory.bring_object<login_reward_info_response>(ref pk);
                    // Decoding starts at offset 0 of the inbound buffer. The object goes back to
                    // packet_factory right after the manager call, so the manager must copy
                    // whatever it keeps.
                    converter.decode<login_reward_info_response>(ref pk_.buffer()._buffer, ref pk, 0);
                    LobbyCommon.ContentsManager.Instance.on_login_reward_info(pk);
                    packet_factory.return_object<login_reward_info_response>(ref pk);
                }
                break;
            case (int)e_offset._sc_login_reward_payout_response_:
                // Example: payout requests for step 2 and then step 3 queue callbacks A and B; the
                // first payout response is decoded into A, the next into B.
                answer(ref pk_, _payout_callbacks);
                break;
            case (int)e_offset._sc_login_reward_payout_response_error_:
                // Error answers carry no body to decode, so the oldest callback is called with
                // null and callbacks must accept null. With nothing queued, Dequeue throws
                // InvalidOperationException.
                _payout_callbacks.Dequeue()(null);
                break;
            case (int)e_offset._sc_user_rewarded_video_pay_set_response_:
                answer(ref pk_, _video_callbacks);
                break;
            case (int)e_offset._sc_user_rewarded_video_pay_set_response_error_:
                _video_callbacks.Dequeue()(null);
                break;
            case (int)e_offset._sc_free_bonus_info_notify_:
                // Notifications are not requested, so they skip the queues and go to a fixed
                // handler.
                receive<free_bonus_info_notify>(ref pk_, on_free_bonus_info);
                break;
            case (int)e_offset._sc_daily_diamond_bonus_response_:
                answer(ref pk_, _daily_bonus_callbacks);
                break;
            case (int)e_offset._sc_daily_diamond_bonus_response_error_:
                _daily_bonus_callbacks.Dequeue()(null);
                break;
            case (int)e_offset._sc_bingo_info_notify_:
                receive<bingo_info_notify>(ref pk_, BaseScene.BingoManager.Instance.on_bingo_info);
                break;
            case (int)e_offset._sc_bingo_user_info_notify_:
                receive<bingo_user_info_notify>(ref pk_, BaseScene.BingoManager.Instance.on_bingo_user_info);
                break;
            }
            return true;
        }

        /// <summary>
        /// Takes the oldest callback of this kind and then decodes into it, so each answer always
        /// consumes one queued request.
        /// </summary>
        static void answer<T>(ref inbound pk_, Queue<Action<T>> callbacks_) where T : class, new()
        {
            receive<T>(ref pk_, callbacks_.Dequeue());
        }

        /// <summary>
        /// Shared decode path: borrow an object, fill it from buffer offset 0, hand it to handle_,
        /// then return it. handle_ should not keep pk past its call, since pk goes back to
        /// packet_factory as soon as handle_ returns.
        /// </summary>
        static void receive<T>(ref inbound pk_, Action<T> handle_) where T : class, new()
        {
            T pk = null;
            packet_factory.bring_object<T>(ref pk);
            converter.decode<T>(ref pk_.buffer()._buffer, ref pk, 0);
            handle_(pk);
            packet_factory.return_object<T>(ref pk);
        }

        /// <summary>
        /// The free bonus state the daily bonus and the lobby read.
        /// </summary>
        static void on_free_bonus_info(free_bonus_info_notify pk_)
        {
            // The packet is copied field by field into a new BelraTia.free_bonus_info_notify
            // because the packet object is handed back to packet_factory once this returns.
            var info = new BelraTia.free_bonus_info_notify();
            info._body._daily_diamond_bonus_modify_time = pk_._daily_diamond_bonus_modify_time;
            info._body._daily_diamond_bonus_days = pk_._daily_diamond_bonus_days;
            info._body._shop_bonus_available_time = pk_._shop_bonus_available_time;
            // The JSON text is parsed once here, so readers of the global get a parsed node rather
            // than text.
            info._option = SimpleJSON.JSON.Parse(pk_._option);
            // The global is replaced whole, not merged, so each notify fully replaces the previous
            // state.
            GlobalInstance.Instance.data._free_bonus_info_notify = info;
        }
    }
}
