namespace BelraTia.UI.Text
{
    /// <summary>
    /// The game's text label, a UnityEngine.UI.Text.
    /// </summary>
    public class TextExt : UnityEngine.UI.Text
    {
    }
}
