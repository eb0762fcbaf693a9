using UnityEngine;

/// <summary>
/// A wild overlay over one reel cell: shown when the server turns the cell into a wild, with its
/// transformation effect while it appears.
/// </summary>
public class MumuSymbol : Symbol
{
    [SerializeField]
    private GameObject _go_transform_eff;

    private void Awake()
    {
        MustRegisterReel();
    }

    public void set_show_to_transform(bool is_show_ = true)
    {
        _go_transform_eff.SetActive(is_show_);
    }
}
