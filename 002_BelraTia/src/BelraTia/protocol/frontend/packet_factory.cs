using System;
using System.Collections.Generic;

namespace BelraTia.protocol.frontend {
        /// <summary>
        /// Pools of packet objects, one per installed type. A type with no pool is created on
        /// every bring and dropped on return.
        /// </summary>
        public static class packet_factory {
                static Dictionary<Type, Stack<object>> _pools = new Dictionary<Type, Stack<object>>();

                public static void install_protocol<T>() where T : class, new()
                {
                        if (!_pools.ContainsKey(typeof(T))) {
                                _pools.Add(typeof(T), new Stack<object>());
                        }
                }

                public static void uninstall_protocol<T>() where T : class, new()
                {
                        _pools.Remove(typeof(T));
                }

                public static void bring_object<T>(ref T pk_) where T : class, new()
                {
                        Stack<object> pool;
                        pk_ = (_pools.TryGetValue(typeof(T), out pool) && 0 < pool.Count) ? (T)pool.Pop() : new T();
                }

                /// <summary>
                /// Takes the packet back and clears the caller's reference, so a second return of
                /// the same reference does nothing.
                /// </summary>
                public static void return_object<T>(ref T pk_) where T : class
                {
                        Stack<object> pool;
                        if (pk_ != null && _pools.TryGetValue(typeof(T), out pool)) {
                                pool.Push(pk_);
                        }
                        pk_ = null;
                }
        }
}
