/*
 * Numbers session messages from 6, so logout response is implicitly 7 and announcements notify is
 * 8.
 */
namespace BelraTia.protocol.frontend.session
{
    #region .enum 정의.
    enum e_offset : int
    {
        _cs_logout_request_ = 6,
        _sc_logout_response_,
        _sc_announcements_notify_,
    }
    #endregion
}
