using System;

using core;
using core.foundation;

namespace BelraTia {
    /// <summary>
    /// Sends analytics events through Core; an event is named by its number.
    /// </summary>
    public class TrackingManager : CSingleton<TrackingManager> {
        public static class TRACKING_TYPES {
            public const int FAN_PAGE_ENTRY = 6;
        }

        public enum TAG {
            TUTORIAL_SHOW = 3,
        }

        public static class tracking_type {
            public const int tracking_devlog = 1;
            public const int tracking_play = 2;
        }

        public void track(int type_, Func<string> values_) {
            CSingleton<Core>.Instance.TrackEvent(type_.ToString(), values_());
        }
    }
}
