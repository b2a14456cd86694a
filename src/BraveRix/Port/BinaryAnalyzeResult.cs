/*
 * Extracts length-prefixed binary frames from the shared receive buffer into Raw. SearchBuffer
 * finds the first Mask, reads the next LenLength bytes as a big-endian length, and counts one more
 * byte when Checksum is set. None means no mask or a timed-out frame, Mask means the frame is
 * incomplete or a frame that failed its checksum was discarded, and All means a frame was taken.
 */
using System;
using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// 二进制协议：掩码、LenLength 字节的长度 N（大端）、N 字节数据，设置了 Checksum 时再加一个校验字节。
    /// </summary>
    public abstract class BinaryAnalyzeResult<T> : AnalyzeResult<T> where T : new()
    {
        // 等待不完整帧的开始时间
        private DateTime? _waitSince;

        public byte[] Mask { get; set; }
        public int LenLength { get; set; } = 2;
        public CheckSumHandler Checksum { get; set; }

        /// <summary>
        /// 不完整帧最多等待的秒数，超时后丢弃其掩码。
        /// </summary>
        public int TimeOut { get; set; }

        public override SearchResult SearchBuffer(List<byte> buffer)
        {
            int start = IndexOf(buffer, Mask, 0);
            if (start < 0)
            {
                _waitSince = null;
                return SearchResult.None;
            }

            // 长度字段未到齐时，帧长未知
            int header = Mask.Length + LenLength;
            int count = int.MaxValue;
            if (buffer.Count - start >= header)
            {
                int length = 0;
                for (int i = start + Mask.Length; i < start + header; i++)
                {
                    length = (length << 8) | buffer[i];
                }
                // Example: a 2-byte mask, LenLength 2 with length bytes 00 05 and a Checksum give
                // 2 + 2 + 5 + 1 = 10 bytes.
                count = header + length + (Checksum == null ? 0 : 1);
            }

            if (buffer.Count - start < count)
            {
                _waitSince = _waitSince ?? DateTime.Now;
                if ((DateTime.Now - _waitSince.Value).TotalSeconds > TimeOut)
                {
                    // Dropping just the mask bytes lets the next search move past this frame
                    // instead of waiting on it again.
                    buffer.RemoveRange(start, Mask.Length);
                    _waitSince = null;
                    return SearchResult.None;
                }
                return SearchResult.Mask;
            }

            _waitSince = null;
            if (Checksum != null && Checksum(buffer, start, count - 1) != buffer[start + count - 1])
            {
                buffer.RemoveRange(start, count);
                return SearchResult.Mask;
            }

            // Bytes before start stay in the buffer; only the frame itself is taken out.
            Raw = buffer.GetRange(start, count).ToArray();
            buffer.RemoveRange(start, count);
            return SearchResult.All;
        }
    }
}
