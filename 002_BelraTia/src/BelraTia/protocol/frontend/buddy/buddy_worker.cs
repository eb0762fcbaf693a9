/*
 * Looks up other players' profiles by player code. profile_request queues the caller's callback
 * and sends a pooled packet; packet_process claims every segment-5 packet and hands each response
 * or error answer to the oldest queued callback, so answers must arrive in the order the requests
 * were sent.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend.buddy
{
    /// <summary>
    /// Segment of the buddy (other players) service, with its codes in the request, response,
    /// error order the other services use.
    /// </summary>
    public enum buddy_worker_segment : int
    {
        seg = 5,
    }

    public enum buddy_worker_offset : int
    {
        profile_request = 1,
        profile_response = 2,
        profile_response_error = 3,
    }

    /// <summary>
    /// The request body is just the 8-byte player code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)buddy_worker_segment.seg, (int)buddy_worker_offset.profile_request)]
    public class profile_request
    {
        public ulong _player_code;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct profile_body
    {
        public ulong _player_code;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1), packet_id((int)buddy_worker_segment.seg, (int)buddy_worker_offset.profile_response)]
    public class profile_response
    {
        public profile_body _body;
    }

    public delegate void profile_callback(ref profile_response pk_);

    /// <summary>
    /// Profile lookups; answers arrive in the order asked, and an error answer calls back with
    /// null.
    /// </summary>
    public class buddy_worker
    {
        /// <summary>
        /// Holds one callback per request sent; each answer removes the oldest one.
        /// </summary>
        Queue<profile_callback> _callbacks = new Queue<profile_callback>();

        public void profile_request(ulong player_code_, profile_callback callback_)
        {
            profile_request pk = null;
            packet_factory.bring_object<profile_request>(ref pk);
            pk._player_code = player_code_;
            _callbacks.Enqueue(callback_);
            // Sending returns pk to the pool and sets it to null, so it must not be used
            // afterwards.
            helper.send_formalization_packet<profile_request>(ref pk);
        }

        public bool packet_process(ref inbound pk_)
        {
            if (pk_.segment() != (int)buddy_worker_segment.seg)
            {
                return false;
            }

            profile_response pk = null;
            switch (pk_.offset())
            {
            case (int)buddy_worker_offset.profile_response:
                packet_factory.bring_object<profile_response>(ref pk);
                converter.decode<profile_response>(ref pk_.buffer()._buffer, ref pk, 0);
                _callbacks.Dequeue()(ref pk);
                // The pooled packet is taken back as soon as the callback returns, so the callback
                // must not keep it.
                packet_factory.return_object<profile_response>(ref pk);
                break;
            case (int)buddy_worker_offset.profile_response_error:
                // On error the callback gets null; pk_.error() still holds the error code.
                _callbacks.Dequeue()(ref pk);
                break;
            }
            // Segment-5 packets with any other offset are claimed too, without taking a callback.
            return true;
        }
    }
}
