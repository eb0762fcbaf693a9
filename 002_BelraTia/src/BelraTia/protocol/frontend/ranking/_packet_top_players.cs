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
}
