/*
 * Bingo popup showing no match, with only the base popup behaviour.
 */
using BelraTia.UI.Popup;

namespace BelraTia.VegasBingo
{
	public class PopBingoNoMatch : PopupBase
	{
	}
}
