using UnityEngine;

using BelraTia.UI.Text;

namespace BelraTia.UI.Popup
{
    /// <summary>
    /// A message with an OK button, opened by PopupManager.Alert.
    /// </summary>
    public class PopAlert : PopupBase
    {
        [SerializeField] private TextExt _txt_message;

        public void setup(string message_)
        {
            _txt_message.text = message_;
        }
    }
}
