namespace BelraTia.UI.Scroll
{
    /// <summary>
    /// A label of a scroll list row.
    /// </summary>
    public class TextUpdater : UnityEngine.UI.Text
    {
        public void SetText(string text_)
        {
            text = text_;
        }
    }
}
