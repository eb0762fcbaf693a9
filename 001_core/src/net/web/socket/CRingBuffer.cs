/*
 * Byte FIFO over a fixed array that wraps around: writers append with PutData from a managed array
 * or an unmanaged pointer, and readers either peek with ReadData, skip with ProceedData, or copy
 * and consume with GetData. Two indices mark the unread span, m_startIndex for the next byte to
 * read and m_endIndex for the next free slot, and Count is derived from them rather than stored.
 * Because equal indices mean empty, a write is accepted only if it leaves at least one slot free,
 * so a buffer of Length bytes holds at most Length - 1. None of the members take a lock.
 */
namespace core.net.web.socket
{
    using System;
    using System.Runtime.InteropServices;

    public class CRingBuffer
    {
        private byte[] m_buffer;
        /// <summary>
        /// Index of the oldest unread byte; GetData and ProceedData move it forward and wrap it
        /// back to the front.
        /// </summary>
        private int m_startIndex;
        /// <summary>
        /// Index one past the newest written byte; equals m_startIndex only when empty, and a write
        /// may never bring it back onto m_startIndex since that would read as empty.
        /// </summary>
        private int m_endIndex;

        /// <summary>
        /// The default capacity of 0x400 bytes gives 1023 usable bytes; a size of 0 makes an empty
        /// array on which every write is rejected.
        /// </summary>
        public CRingBuffer(uint size = 0x400)
        {
            this.m_buffer = new byte[size];
        }

        /// <summary>
        /// Unread byte count. Example with Length 1024: start 1000 and end 24 give (1024 - 1000) +
        /// 24 = 48; equal indices give 0.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.m_endIndex > this.m_startIndex)
                {
                    return (this.m_endIndex - this.m_startIndex);
                }
                if (this.m_endIndex < this.m_startIndex)
                {
                    return ((this.m_buffer.Length - this.m_startIndex) + this.m_endIndex);
                }
                return 0;
            }
        }

        /// <summary>
        /// Copies size unread bytes into data from index 0 and consumes them. Returns false and
        /// leaves the start index unchanged when size is not positive, exceeds Count, or the copy
        /// throws, for example when data is shorter than size.
        /// </summary>
        public bool GetData(byte[] data, int size)
        {
            if ((size <= 0) || (size > this.Count))
            {
                return false;
            }
            // Strict less-than sends the exact-end case to the wrap branch: with start 1000, size
            // 24 and Length 1024 it copies 24 bytes and then 0 from the front, leaving start at 0
            // and never at Length.
            if ((this.m_startIndex + size) < this.m_buffer.Length)
            {
                try
                {
                    Array.Copy(this.m_buffer, this.m_startIndex, data, 0, size);
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                catch (RankException)
                {
                    return false;
                }
                catch (ArrayTypeMismatchException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
                this.m_startIndex += size;
                return true;
            }
            // The read spans the end of the array: length bytes come from the tail and the
            // remaining count bytes from the front, so the new start becomes count.
            int length = this.m_buffer.Length - this.m_startIndex;
            int count = size - length;
            try
            {
                Array.Copy(this.m_buffer, this.m_startIndex, data, 0, length);
                Array.Copy(this.m_buffer, 0, data, length, count);
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            catch (RankException)
            {
                return false;
            }
            catch (ArrayTypeMismatchException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            this.m_startIndex = count;
            return true;
        }

        /// <summary>
        /// Appends size bytes. The write is dropped without any signal when size is not positive or
        /// the bytes would not fit in the Length - 1 bytes the buffer holds, so callers cannot tell
        /// a rejected write from a stored one.
        /// </summary>
        public void PutData(byte[] data, int size)
        {
            if ((size > 0) && ((this.Count + size) < this.m_buffer.Length))
            {
                // Strict less-than keeps m_endIndex below Length; a write that lands exactly on
                // the end takes the else branch and sets m_endIndex to 0.
                if ((this.m_endIndex + size) < this.m_buffer.Length)
                {
                    Array.Copy(data, 0, this.m_buffer, this.m_endIndex, size);
                    this.m_endIndex += size;
                }
                else
                {
                    // Split write: with Length 1024, end 1000 and size 50, 24 bytes fill the tail
                    // and 26 go to the front, leaving end at 26.
                    int length = this.m_buffer.Length - this.m_endIndex;
                    int count = size - length;
                    Array.Copy(data, 0, this.m_buffer, this.m_endIndex, length);
                    Array.Copy(data, length, this.m_buffer, 0, count);
                    this.m_endIndex = count;
                }
            }
        }

        /// <summary>
        /// Follows the same capacity and wrap rules as the array overload, but the bytes come from
        /// unmanaged memory at data, which must hold at least size readable bytes.
        /// </summary>
        public void PutData(IntPtr data, int size)
        {
            if ((size > 0) && ((this.Count + size) < this.m_buffer.Length))
            {
                if ((this.m_endIndex + size) < this.m_buffer.Length)
                {
                    Marshal.Copy(data, this.m_buffer, this.m_endIndex, size);
                    this.m_endIndex += size;
                }
                else
                {
                    int length = this.m_buffer.Length - this.m_endIndex;
                    int count = size - length;
                    Marshal.Copy(data, this.m_buffer, this.m_endIndex, length);
                    // The second part starts length bytes past the source pointer, continuing
                    // where the tail copy stopped.
                    Marshal.Copy(new IntPtr(data.ToInt64() + length), this.m_buffer, 0, count);
                    this.m_endIndex = count;
                }
            }
        }

        /// <summary>
        /// Consumes size bytes without copying them, for use after ReadData has already peeked
        /// them; the same bounds return false and leave the index unchanged.
        /// </summary>
        public bool ProceedData(int size)
        {
            if ((size <= 0) || (size > this.Count))
            {
                return false;
            }
            if ((this.m_startIndex + size) < this.m_buffer.Length)
            {
                this.m_startIndex += size;
                return true;
            }
            // Wrap arithmetic: start 1000, size 30 and Length 1024 give 30 - 24 = 6.
            this.m_startIndex = size - (this.m_buffer.Length - this.m_startIndex);
            return true;
        }

        /// <summary>
        /// Peek: copies exactly as GetData does but never moves m_startIndex, so a following
        /// ProceedData or GetData sees the same bytes.
        /// </summary>
        public bool ReadData(byte[] data, int size)
        {
            if ((size <= 0) || (size > this.Count))
            {
                return false;
            }
            if ((this.m_startIndex + size) < this.m_buffer.Length)
            {
                try
                {
                    Array.Copy(this.m_buffer, this.m_startIndex, data, 0, size);
                    return true;
                }
                catch (ArgumentNullException)
                {
                    return false;
                }
                catch (RankException)
                {
                    return false;
                }
                catch (ArrayTypeMismatchException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
                catch (ArgumentOutOfRangeException)
                {
                    return false;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            int length = this.m_buffer.Length - this.m_startIndex;
            int count = size - length;
            try
            {
                Array.Copy(this.m_buffer, this.m_startIndex, data, 0, length);
                Array.Copy(this.m_buffer, 0, data, length, count);
            }
            catch (ArgumentNullException)
            {
                return false;
            }
            catch (RankException)
            {
                return false;
            }
            catch (ArrayTypeMismatchException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empties the buffer by moving the indices only; old bytes stay in the array but are no
        /// longer counted.
        /// </summary>
        public void Reset()
        {
            this.m_startIndex = this.m_endIndex = 0;
        }
    }
}
