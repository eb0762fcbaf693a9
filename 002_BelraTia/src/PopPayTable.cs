using BelraTia.UI.Popup;

/// <summary>
/// The machine's pay table popup.
/// </summary>
public class PopPayTable : PopupBase
{
	public void setup() { }
}
