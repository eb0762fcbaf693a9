/*
 * Holds two fixed byte arrays, of 8182 and 8192 bytes, each with a use_size that the caller sets;
 * nothing here ties use_size to the array length.
 */
using System;

namespace core.net {
    public class body_buffer {
        public byte[] _buffer;
        private ushort _use_size = 0;

        public body_buffer() {
            _buffer = new byte[8182];
        }

        // 사용하는 사이즈 설정...
        public ushort use_size
            {
                get { return _use_size; }
                set { _use_size = value; }
            }
        public void init() {
            Array.Clear(_buffer, 0, 8182);
            use_size = 0;
        }
    }

    public class packet_buffer {
        public byte[] _buffer;
        private ushort _use_size = 0;

        public packet_buffer() {
            _buffer = new byte[8192];
        }

        // 사용하는 사이즈 설정...
        public ushort use_size
            {
                get { return _use_size; }
                set { _use_size = value; }
            }

        /// <summary>
        /// Zeroes the array but, unlike body_buffer.init, leaves use_size as it was.
        /// </summary>
        public void init() {
            Array.Clear(_buffer, 0, 8192);
        }
    }
}
