using System;
using System.Runtime.InteropServices;

namespace BelraTia.protocol.frontend {
        /// <summary>
        /// The segment and offset a packet class travels under.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class)]
        public class packet_id : Attribute {
                public readonly ushort _segment;
                public readonly ushort _offset;

                public packet_id(int segment_, int offset_)
                {
                        _segment = (ushort)segment_;
                        _offset = (ushort)offset_;
                }
        }

        /// <summary>
        /// Packets are [StructLayout(Sequential, Pack = 1)] classes: on the wire they are their
        /// fields in declaration order, packed and little-endian, as the marshaller lays them out.
        /// </summary>
        public static class converter {
                public static void decode<T>(ref byte[] buffer_, ref T pk_, int offset_) where T : class
                {
                        GCHandle handle = GCHandle.Alloc(buffer_, GCHandleType.Pinned);
                        try {
                                Marshal.PtrToStructure(handle.AddrOfPinnedObject() + offset_, pk_);
                        } finally {
                                handle.Free();
                        }
                }

                /// <summary>
                /// Writes pk_ into buffer_ at offset_ and returns its size.
                /// </summary>
                public static int encode(object pk_, byte[] buffer_, int offset_)
                {
                        GCHandle handle = GCHandle.Alloc(buffer_, GCHandleType.Pinned);
                        try {
                                Marshal.StructureToPtr(pk_, handle.AddrOfPinnedObject() + offset_, false);
                        } finally {
                                handle.Free();
                        }
                        return Marshal.SizeOf(pk_);
                }
        }
}
