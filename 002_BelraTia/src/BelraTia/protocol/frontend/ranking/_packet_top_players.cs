using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.ranking
{
    /// <summary>
    /// Segment of the ranking service.
    /// </summary>
    public enum ranking_segment : int
    {
        seg = 3,
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ranking_segment.seg, (int)e_offset._cs_top_players_lookup_request_)]
    public class top_players_lookup_request
    {
        public ulong _user_no;
    }

    /// <summary>
    /// The top players' codes, best first; 0 marks an empty place.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)ranking_segment.seg, (int)e_offset._sc_top_players_lookup_response_)]
    public class top_players_lookup_response
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ulong[] _top_player_codes = new ulong[10];
    }

    /// <summary>
    /// Ranking answers; an error answer leaves the ranking as it was.
    /// </summary>
    public class ranking_worker
    {
        public bool packet_process(ref inbound pk_)
        {
            if (pk_.segment() != (int)ranking_segment.seg)
            {
                return false;
            }

            if (pk_.offset() == (int)e_offset._sc_top_players_lookup_response_)
            {
                top_players_lookup_response pk = null;
                packet_factory.bring_object<top_players_lookup_response>(ref pk);
                converter.decode<top_players_lookup_response>(ref pk_.buffer()._buffer, ref pk, 0);
                BaseScene.TopPlayersManager.Instance.on_top_players_lookup(pk);
                packet_factory.return_object<top_players_lookup_response>(ref pk);
            }
            return true;
        }
    }
}
