/*
 * Declares the fixed-layout segment-2 packets for a slot table: join and leave, fetching machine
 * data, reporting a spin, and one-way notifies about play type, feature end and win message. Pack
 * = 1 lays each one out with no padding, and CharSet.Ansi makes the ByValTStr strings fixed
 * single-byte buffers.
 */
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.ringgame
{
    /// <summary>
    /// Segment of the ring game (table) service.
    /// </summary>
    public enum ring_game_worker_segment : int
    {
        /// <summary>
        /// Packets whose segment is 2 are handled by ring_game_worker.packet_process.
        /// </summary>
        seg = 2,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_table_join_request_)]
    public class table_join_request
    {
        public ulong _table_no;
        public ulong _user_no;
        /// <summary>
        /// Sent exactly as the caller of table_join_request gives it.
        /// </summary>
        public ulong _server_session_key;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._sc_table_join_response_)]
    public class table_join_response
    {
        /// <summary>
        /// ring_game_worker stores this value as the joined table, so the server's number wins over
        /// the one that was asked for.
        /// </summary>
        public ulong _table_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_table_unjoin_request_)]
    public class table_unjoin_request
    {
        public ulong _table_no;
        public byte _option;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._sc_table_unjoin_response_)]
    public class table_unjoin_response
    {
        public ulong _table_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_machine_data_request_)]
    public class machine_data_request
    {
        public ulong _table_no;
    }

    /// <summary>
    /// The table's machine: the player's coins, the seeds of the player's spins and the reel data
    /// strings SlotManager.SetReelParam takes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._sc_machine_data_response_)]
    public class machine_data_response
    {
        /// <summary>
        /// As laid out the response is 8 + 64 × 8 + 256 + 512 + 2048 + 2048 + 512 = 5896 bytes, by
        /// far the largest of these packets.
        /// </summary>
        public ulong _coin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ulong[] _seeds = new ulong[64];
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string _bet_info;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string _symbol_size;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string _strip;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2048)]
        public string _rate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 512)]
        public string _option;
    }

    /// <summary>
    /// The client plays the spin; the server books its bet and win.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_spin_request_)]
    public class spin_request
    {
        /// <summary>
        /// Both amounts come from the client; the answer's _coin is the balance that
        /// ring_game_worker then writes to mine._cash.
        /// </summary>
        public ulong _table_no;
        public ulong _bet_coin;
        public ulong _win_coin;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._sc_spin_response_)]
    public class spin_response
    {
        public ulong _coin;
    }

    /// <summary>
    /// ring_game_worker handles no answer for the _cs_ notifies that follow.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_play_type_notify_)]
    public class play_type_notify
    {
        public ulong _table_no;
        public ushort _play_type;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_feature_end_notify_)]
    public class feature_end_notify
    {
        public ulong _table_no;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ring_game_worker_segment.seg, (int)e_offset._cs_win_message_type_notify_)]
    public class win_message_type_notify
    {
        public ulong _table_no;
        public byte _win_type;
    }
}
