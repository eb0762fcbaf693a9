using System;

using core;
using core.foundation;

namespace BelraTia.BaseScene
{
    /// <summary>
    /// Rewarded videos through Core's ad bridge. The callback of show_rewarded_video gets whether
    /// the reward was granted before the video closed.
    /// </summary>
    public class AdvertisementManager : CSingleton<AdvertisementManager>, Core.IAdvertisementHandler
    {
        Action<bool> _on_closed = null;
        bool _is_rewarded = false;

        public void create_rewarded_video()
        {
            CSingleton<Core>.Instance.SetAdvertisementHandler(this);
            CSingleton<Core>.Instance.CreateRewardedVideo();
        }

        public bool is_loaded_rewarded_video()
        {
            return CSingleton<Core>.Instance.IsLoadedRewardedVideo();
        }

        /// <summary>
        /// placement_ names what the reward is for, as logged with the video.
        /// </summary>
        public void show_rewarded_video(string placement_, Action<bool> on_closed_)
        {
            Debug.Log("rewarded video : " + placement_);

            _on_closed = on_closed_;
            _is_rewarded = false;

            CSingleton<Core>.Instance.SetAdvertisementHandler(this);
            CSingleton<Core>.Instance.ShowRewardedVideo();
        }

        public void rewarded_video_on_rewarded(string reward_)
        {
            _is_rewarded = true;
        }

        public void rewarded_video_on_closed()
        {
            Action<bool> on_closed = _on_closed;
            _on_closed = null;

            if (on_closed != null)
            {
                on_closed(_is_rewarded);
            }
        }

        public void rewarded_video_on_loaded()
        {
        }

        public void rewarded_video_failed_to_load(int error_)
        {
        }

        public void rewarded_video_on_completed()
        {
        }
    }
}
