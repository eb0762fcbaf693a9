/*
 * Callback shapes: one takes a segment, an offset and a by-ref error code; one takes a string
 * result.
 */
namespace core.net
{
    public delegate void no_body_receive_call_back( ushort segment_, ushort offset_, ref error_code error_ );

    public delegate void void_call_back( string result_ );
}
