/*
 * Message ids for system traffic under segment 65535, which is ushort.MaxValue.
 */
namespace core.net.protocol.system
{
    public enum e_segment: ushort
    {
        _system = 65535,
    }

    public enum e_offset: ushort
    {
        _connect_success = 0x1,
        _client_info_request = 0xffd, // 4093
        _client_info_response = 0xffe,
        _client_info_response_error = 0xfff,
        _alive_ping = 0xfffd, // 65533
        _error = 0xfffe,
        /// <summary>
        /// The top offset has the same value as the segment, so both ushort fields of a warning are
        /// 0xffff.
        /// </summary>
        _warning = 0xffff, // 65535
    }
}
