/*
 * Message ids for session keys, all under segment 32; each request offset is followed directly by
 * its response, and the restore step has an extra error reply.
 */
namespace core.net.protocol.session
{
    public enum e_segment: ushort
    {
        _session = 32,
    }

    public enum e_offset: ushort
    {
        _cs_session_key_request_ = 0x1,
        _sc_session_key_response = 0x2,
        _cs_session_key_restore_request_ = 0x3,
        _sc_session_key_restore_response_ = 0x4,
        _sc_session_key_restore_response_error_ = 0x5,
    }
}
