using System.Runtime.InteropServices;

using core.net;

namespace BelraTia.protocol.frontend {
        /// <summary>
        /// Frame header: the body of _size bytes follows it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class packet_header {
                public ushort _segment;
                public ushort _offset;
                public ushort _size;
        }

        /// <summary>
        /// Body of every *_response_error_ packet.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class error_response {
                public ushort error;
        }

        /// <summary>
        /// One received packet: its header and its body.
        /// </summary>
        public class inbound {
                public packet_header _header = new packet_header();
                body_buffer _body = new body_buffer();
                error_response _error = new error_response();

                public int segment() { return _header._segment; }
                public int offset() { return _header._offset; }
                public body_buffer buffer() { return _body; }

                public error_response error()
                {
                        converter.decode<error_response>(ref _body._buffer, ref _error, 0);
                        return _error;
                }
        }
}
