/// <summary>
/// A symbol of this machine; the free spin's lock overlays are ones too.
/// </summary>
public class RtpppSymbol : Symbol
{
    private void Awake()
    {
        MustRegisterReel();
    }
}
