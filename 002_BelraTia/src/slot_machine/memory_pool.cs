/*
 * Keeps a lock-guarded queue of reusable objects of any type with a parameterless constructor. The
 * constructor pre-creates size_ instances. bring_object hands out a queued object, or a new one
 * when the queue is empty. return_object queues the object again and clears the caller's
 * reference.
 */
using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;
using System;

using UnityEngine;

namespace slot_machine
{
    /*
    memory_pool -- メモリプールクラス

    ※
    オブジェクトを使い回すので、delete はほぼ不要

    [使い方] get:  bring_object (ref OBJECT1);
             release : return_object (ref OBJECT1);
*/
    public class memory_pool<type> where type : new()
    {
        private enum e_size : ushort
        {
            default_size        = 100,
            max_size            = 65535,
        };


        public memory_pool (ushort size_ = (ushort)e_size.default_size)
        {
            // A ushort cannot exceed 65535, so only a size of 0 is logged and rejected with
            // ArgumentException.
            if (size_ == 0 ||
                        (ushort)e_size.max_size < size_) {
                System.Diagnostics.StackFrame st_frame = new System.Diagnostics.StackFrame (true);

                log_tool.log (
                    "{0} ( {1}:{2} )",
                    size_,
                    st_frame.GetFileName(),
                    st_frame.GetFileLineNumber().ToString()
                );

                throw new System.ArgumentException (
                    string.Format (
                        "( {0}:{1} )",
                        st_frame.GetFileName(),
                        st_frame.GetFileLineNumber().ToString()
                    )
                );
            }


            for (ushort i = 0;
                    i < size_;
                    i++) {
                _object_q.Enqueue (new type());
            }
        }

        public void bring_object (
            ref type ref_
        )
        {
            lock (this._object_q) {
                if (this._object_q.Count == 0) {
                    ref_ = new type();
                } else {
                    ref_ = this._object_q.Dequeue();
                }
            }
        }

        public void return_object (
            ref type ref_
        )
        {
            if (ref_ == null) {
                return;
            }

            lock (this._object_q) {
                // Compares against _size, which is fixed at 100 whatever size_ was. A return is
                // queued while the queue holds at most 100, so returns can grow it to 101. Beyond
                // that, the object is dropped and only the caller's reference is cleared.
                if (this._size < this._object_q.Count) {
                    ref_ = default (type);

                    return;
                }

                this._object_q.Enqueue (ref_);

                ref_ = default (type);
            }
        }


        private Queue<type> _object_q	= new Queue<type>();
        private readonly ushort _size	= (ushort)e_size.default_size;
    };
}
