namespace core.net
{
    /// <summary>
    /// Error code carried by the protocol, of the same width as its segments and offsets.
    /// </summary>
    public enum error_code: ushort
    {
        _success = 0,
    }
}
