/*
 * Lays out the data center service's packets, all under segment 4: ring game match making and
 * joining, a theme's biggest jackpot, and each slot theme's progressive jackpot by bet. Every
 * class is marshalled field by field in declaration order with no padding. Its packet_id pairs
 * segment 4 with an e_offset code, a _cs_ code for what is sent and an _sc_ code for what is
 * received. The offset enum gives the receiving side its own names for the _sc_ response and error
 * codes, with values equal to the header's offset.
 */
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.data_center
{
    /// <summary>
    /// Segment of the data center service.
    /// </summary>
    public enum data_center_worker_segment : int
    {
        /// <summary>
        /// packet_id casts this to ushort, matching the 2-byte _segment of the frame header.
        /// </summary>
        seg = 4,
    }

    /// <summary>
    /// The worker's names for the e_offset codes it receives.
    /// </summary>
    public enum data_center_worker_offset : int
    {
        /// <summary>
        /// Each value is copied from e_offset, so a received header offset compares against these
        /// names with no mapping. Only _sc_ codes appear here; requests are tagged with e_offset
        /// directly.
        /// </summary>
        ring_game_match_making_response = (int)e_offset._sc_ring_game_match_making_response_,
        ring_game_match_making_response_error = (int)e_offset._sc_ring_game_match_making_response_error_,
        ring_game_join_response = (int)e_offset._sc_ring_game_join_response_,
        ring_game_join_response_error = (int)e_offset._sc_ring_game_join_response_error_,
        /// <summary>
        /// biggest_jackpot, dazzling, wild_western, steampunk_rewind, magnet_respin,
        /// beauty_and_the_beast and bank_of_wheel have a response name here but no error name.
        /// </summary>
        biggest_jackpot_response = (int)e_offset._sc_biggest_jackpot_response_,
        /// <summary>
        /// The egypt names map to the gold_of_egypt jackpot_data codes, not to a progressive_bonus
        /// code.
        /// </summary>
        egypt_jackpot_data_response = (int)e_offset._sc_gold_of_egypt_jackpot_data_response_,
        egypt_jackpot_data_response_error = (int)e_offset._sc_gold_of_egypt_jackpot_data_response_error_,
        fever_7_progressive_bonus_response = (int)e_offset._sc_fever_7_progressive_bonus_response_,
        fever_7_progressive_bonus_response_error = (int)e_offset._sc_fever_7_progressive_bonus_response_error_,
        mafia_world_progressive_bonus_response = (int)e_offset._sc_mafia_world_progressive_bonus_response_,
        mafia_world_progressive_bonus_response_error = (int)e_offset._sc_mafia_world_progressive_bonus_response_error_,
        goddess_of_greece_progressive_bonus_response = (int)e_offset._sc_goddess_of_greece_progressive_bonus_response_,
        goddess_of_greece_progressive_bonus_response_error = (int)e_offset._sc_goddess_of_greece_progressive_bonus_response_error_,
        halloween_party_progressive_bonus_response = (int)e_offset._sc_halloween_party_progressive_bonus_response_,
        halloween_party_progressive_bonus_response_error = (int)e_offset._sc_halloween_party_progressive_bonus_response_error_,
        caribbean_progressive_bonus_response = (int)e_offset._sc_caribbean_progressive_bonus_response_,
        caribbean_progressive_bonus_response_error = (int)e_offset._sc_caribbean_progressive_bonus_response_error_,
        lucky_diamond_progressive_bonus_response = (int)e_offset._sc_lucky_diamond_progressive_bonus_response_,
        lucky_diamond_progressive_bonus_response_error = (int)e_offset._sc_lucky_diamond_progressive_bonus_response_error_,
        dazzling_progressive_bonus_response = (int)e_offset._sc_dazzling_progressive_bonus_response_,
        jackpot_star_progressive_bonus_response = (int)e_offset._sc_jackpot_star_progressive_bonus_response_,
        jackpot_star_progressive_bonus_response_error = (int)e_offset._sc_jackpot_star_progressive_bonus_response_error_,
        /// <summary>
        /// wild_western stands for the _western_wildness_ codes of e_offset; the packet classes
        /// below use the same pairing.
        /// </summary>
        wild_western_progressive_bonus_response = (int)e_offset._sc_western_wildness_progressive_bonus_response_,
        steampunk_rewind_progressive_bonus_response = (int)e_offset._sc_steampunk_rewind_progressive_bonus_response_,
        magnet_respin_progressive_bonus_response = (int)e_offset._sc_magnet_respin_progressive_bonus_response_,
        beauty_and_the_beast_progressive_bonus_response = (int)e_offset._sc_beauty_and_the_beast_progressive_bonus_response_,
        bank_of_wheel_progressive_bonus_response = (int)e_offset._sc_bank_of_wheel_progressive_bonus_response_,
    }

    /// <summary>
    /// Pack = 1 puts fields back to back: the 4-byte theme id at 0, the game id byte at 4 and the
    /// user number at 5, 13 bytes in all. Reordering or retyping a field changes the wire format.
    /// packet_id keeps both numbers as ushort, so a code above 65535 would be cut to its low 16
    /// bits.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_ring_game_match_making_request_)]
    public class ring_game_match_making_request
    {
        public uint _theme_id;
        public byte _game_id;
        public ulong _user_no;
    }

    /// <summary>
    /// 16 bytes: the session key at 0, the table number at 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_ring_game_match_making_response_)]
    public class ring_game_match_making_response
    {
        public ulong _server_session_key;
        public ulong _table_no;
    }

    /// <summary>
    /// 21 bytes: the theme id at 0, the game id at 4, the table number at 5 and the user number at
    /// 13.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_ring_game_join_request_)]
    public class ring_game_join_request
    {
        public uint _theme_id;
        public byte _game_id;
        public ulong _table_no;
        /// <summary>
        /// The user number comes last here but right after the game id in the match making request,
        /// so the two requests share only their first 5 bytes.
        /// </summary>
        public ulong _user_no;
    }

    /// <summary>
    /// Same 16-byte layout as the match making response, under its own _sc_ code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_ring_game_join_response_)]
    public class ring_game_join_response
    {
        public ulong _server_session_key;
        public ulong _table_no;
    }

    /// <summary>
    /// 5 bytes: the theme id, then the game id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_biggest_jackpot_request_)]
    public class biggest_jackpot_request
    {
        /// <summary>
        /// Same first 5 bytes as the theme and game id fields of the ring game requests.
        /// </summary>
        public uint _theme_id;
        public byte _game_id;
    }

    /// <summary>
    /// 13 bytes: the first 5 repeat the request's theme and game id layout, then the 8-byte jackpot
    /// sits at offset 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_biggest_jackpot_response_)]
    public class biggest_jackpot_response
    {
        /// <summary>
        /// Theme and game id come back with the value, so the response itself names which jackpot
        /// it reports.
        /// </summary>
        public uint _theme_id;
        public byte _game_id;
        public ulong _biggest_jackpot;
    }

    /// <summary>
    /// Every theme asks for its jackpot by bet and gets the current value back.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class progressive_bonus_request
    {
        /// <summary>
        /// This field is the whole request body, 2 bytes. Unlike the other classes here, this base
        /// has no packet_id; only its theme subclasses carry one.
        /// </summary>
        public ushort _bet_id;
    }

    /// <summary>
    /// Also without packet_id; decoding goes through a theme subclass such as
    /// fever_7_progressive_bonus_response.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class progressive_bonus_response
    {
        /// <summary>
        /// The response repeats the bet id, so it tells which bet the jackpot value belongs to.
        /// </summary>
        public ushort _bet_id;
        /// <summary>
        /// The 8-byte jackpot follows the bet id with no padding, at offset 2, for a 10-byte body.
        /// </summary>
        public ulong _jackpot;
    }

    /// <summary>
    /// Each theme pair subclasses the shared bodies and adds no field. With sequential layout on
    /// both base and subclass, the marshaller writes the base fields first, so every theme request
    /// is 2 bytes and every response 10, and only the packet_id tells the themes apart. For
    /// example, a fever_7 request and a mafia_world request for bet 3 both encode to the bytes 03
    /// 00 and differ only in the header offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_gold_of_egypt_jackpot_data_request_)] public class egypt_jackpot_data_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_gold_of_egypt_jackpot_data_response_)] public class egypt_jackpot_data_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_fever_7_progressive_bonus_request_)] public class fever_7_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_fever_7_progressive_bonus_response_)] public class fever_7_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_mafia_world_progressive_bonus_request_)] public class mafia_world_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_mafia_world_progressive_bonus_response_)] public class mafia_world_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_goddess_of_greece_progressive_bonus_request_)] public class goddess_of_greece_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_goddess_of_greece_progressive_bonus_response_)] public class goddess_of_greece_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_halloween_party_progressive_bonus_request_)] public class halloween_party_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_halloween_party_progressive_bonus_response_)] public class halloween_party_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_caribbean_progressive_bonus_request_)] public class caribbean_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_caribbean_progressive_bonus_response_)] public class caribbean_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_lucky_diamond_progressive_bonus_request_)] public class lucky_diamond_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_lucky_diamond_progressive_bonus_response_)] public class lucky_diamond_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_dazzling_progressive_bonus_request_)] public class dazzling_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_dazzling_progressive_bonus_response_)] public class dazzling_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_jackpot_star_progressive_bonus_request_)] public class jackpot_star_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_jackpot_star_progressive_bonus_response_)] public class jackpot_star_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_western_wildness_progressive_bonus_request_)] public class wild_western_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_western_wildness_progressive_bonus_response_)] public class wild_western_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_steampunk_rewind_progressive_bonus_request_)] public class steampunk_rewind_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_steampunk_rewind_progressive_bonus_response_)] public class steampunk_rewind_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_magnet_respin_progressive_bonus_request_)] public class magnet_respin_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_magnet_respin_progressive_bonus_response_)] public class magnet_respin_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_beauty_and_the_beast_progressive_bonus_request_)] public class beauty_and_the_beast_progressive_bonus_request : progressive_bonus_request { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_beauty_and_the_beast_progressive_bonus_response_)] public class beauty_and_the_beast_progressive_bonus_response : progressive_bonus_response { }
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._cs_bank_of_wheel_progressive_bonus_request_)] public class bank_of_wheel_progressive_bonus_request : progressive_bonus_request { }
    /// <summary>
    /// A new theme needs a pair like these with its own _cs_ and _sc_ codes and, to be named on
    /// receipt, an entry in the offset enum above.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)data_center_worker_segment.seg, (int)e_offset._sc_bank_of_wheel_progressive_bonus_response_)] public class bank_of_wheel_progressive_bonus_response : progressive_bonus_response { }
}
