using UnityEngine;

using core;
using core.foundation;

namespace BelraTia.protocol.frontend {
        public static class helper {
                /// <summary>
                /// Frames and sends pk_, then returns it to the factory and clears the reference.
                /// </summary>
                public static void send_formalization_packet<T>(ref T pk_) where T : class
                {
                        Networker.Instance.send(pk_);
                        packet_factory.return_object<T>(ref pk_);
                }

                /// <summary>
                /// Start of the current UTC day, in the seconds of Core.timestamp().
                /// </summary>
                public static ulong get_today_utc()
                {
                        ulong now = CSingleton<Core>.Instance.timestamp();
                        return now - now % 86400;
                }

                /// <summary>
                /// Start of the current local day, in the seconds of Core.timestamp().
                /// </summary>
                public static ulong get_today()
                {
                        ulong now = CSingleton<Core>.Instance.timestamp();
                        System.DateTime local = timestamp_to_local_datetime(now);
                        return now - (ulong)(local - local.Date).TotalSeconds;
                }

                public static System.DateTime timestamp_to_local_datetime(ulong timestamp_)
                {
                        return CSingleton<Core>.Instance.epoc().AddSeconds(timestamp_).ToLocalTime();
                }

                public static bool is_destroyed(GameObject o_)
                {
                        return o_ == null;
                }
        }
}
