using UnityEngine;

namespace BelraTia.UI.Popup {
    public class PopupBase : MonoBehaviour {
        public void Show() {
            gameObject.SetActive(true);
        }
    }
}
