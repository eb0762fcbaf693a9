using UnityEngine;

using core.foundation;

namespace BelraTia.Common
{
    /// <summary>
    /// Sounds of the app shared by every scene; silent while the sound option is off.
    /// </summary>
    public class GlobalSound : CSingleton<GlobalSound>
    {
        public AudioClip _snd_button_click;

        public void PlayButtonClickSound()
        {
            if (_snd_button_click == null || !CSingleton<GlobalInstance>.Instance.data.option._sound)
            {
                return;
            }

            AudioSource source = GetComponent<AudioSource>();

            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }

            source.clip = _snd_button_click;
            source.Play();
        }
    }
}
