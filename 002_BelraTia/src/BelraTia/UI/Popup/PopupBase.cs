using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using core;
using core.foundation;
using core.net.web;

namespace BelraTia.UI.Popup {
    /// <summary>
    /// A popup: Show runs the open animation ending in onShow, Close the close animation ending
    /// in onClose, which calls the close callback with closingOption and destroys the popup.
    /// Images queued with cache_image load through the Downloader; start_cache_image reports
    /// when all have finished, loaded or not.
    /// </summary>
    public class PopupBase : MonoBehaviour {
        public enum EClossingOption {
            NONE,
            CLOSE_BUTTON,
        }

        protected int closingOption = (int)EClossingOption.NONE;

        Action _on_show = null;
        Action<int> _on_close = null;
        List<KeyValuePair<string, RawImage>> _cache_images = new List<KeyValuePair<string, RawImage>>();
        int _cache_pending = 0;

        public virtual void setup() {
        }

        public void Show() {
            gameObject.SetActive(true);
            StartCoroutine(ShowAnimation());
        }

        public void ShowWithoutAnimation() {
            gameObject.SetActive(true);
            onShow();
        }

        public void Close() {
            StartCoroutine(CloseAnimation());
        }

        public void SetOnShow(Action on_show_) {
            _on_show = on_show_;
        }

        public void SetOnClose(Action<int> on_close_) {
            _on_close = on_close_;
        }

        public virtual void OnClickBtnClose() {
            closingOption = (int)EClossingOption.CLOSE_BUTTON;
            Close();
        }

        protected virtual IEnumerator ShowAnimation() {
            yield return null;
            onShow();
        }

        protected virtual IEnumerator CloseAnimation() {
            yield return null;
            onClose();
        }

        protected virtual void onShow() {
            if (_on_show != null) {
                _on_show();
            }
        }

        /// <summary>
        /// The close callback runs once, even when onClose is reached twice.
        /// </summary>
        protected virtual void onClose() {
            Action<int> on_close = _on_close;
            _on_close = null;

            Destroy(gameObject);

            if (on_close != null) {
                on_close(closingOption);
            }
        }

        protected void cache_image(string url_, RawImage target_) {
            _cache_images.Add(new KeyValuePair<string, RawImage>(url_, target_));
        }

        /// <summary>
        /// Loads the queued images, cached for a week under their URL.
        /// </summary>
        protected void start_cache_image() {
            List<KeyValuePair<string, RawImage>> images = _cache_images;
            _cache_images = new List<KeyValuePair<string, RawImage>>();
            _cache_pending += images.Count;

            if (_cache_pending == 0) {
                finish_cache_image();
                return;
            }

            foreach (KeyValuePair<string, RawImage> image in images) {
                RawImage target = image.Value;

                CSingleton<GlobalInstance>.Instance.downloader.Enq(
                    Downloader.Element.Create()
                        .SetURL(image.Key)
                        .CachingKey(image.Key)
                        .SetType(Downloader.TYPE.TEXTURE)
                        .SetExpiresInSeconds(7 * 86400)
                        .SetCallback(delegate(Core.ERROR result_, Downloader.Response response_) {
                            if (this == null) {
                                return;
                            }
                            if (result_ == Core.ERROR.SUCCESS && target != null) {
                                target.texture = response_.m_resTexture;
                            }
                            if (--_cache_pending == 0) {
                                finish_cache_image();
                            }
                        })
                );
            }
        }

        void finish_cache_image() {
            on_applied_cache_image();
            on_finish_cache_image();
        }

        protected virtual void on_applied_cache_image() {
        }

        protected virtual void on_finish_cache_image() {
        }
    }
}
