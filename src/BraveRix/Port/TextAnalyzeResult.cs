/*
 * Extracts text frames delimited by BeginOfLine and EndOfLine, both encoded with Encoding, and
 * moves each whole frame, markers included, from the receive buffer into Raw. None means no begin
 * marker, and Mask means a begin marker still waits for its end.
 */
using System.Collections.Generic;
using System.Text;

namespace BraveRix.Port
{
    /// <summary>
    /// 文本行协议：一帧从 BeginOfLine 开始，到 EndOfLine 结束。
    /// </summary>
    public abstract class TextAnalyzeResult<T> : AnalyzeResult<T> where T : new()
    {
        public string BeginOfLine { get; set; }
        public string EndOfLine { get; set; }
        public Encoding Encoding { get; set; } = Encoding.ASCII;

        public override SearchResult SearchBuffer(List<byte> buffer)
        {
            byte[] mask = Encoding.GetBytes(BeginOfLine);
            int begin = IndexOf(buffer, mask, 0);
            if (begin < 0)
            {
                return SearchResult.None;
            }

            byte[] end = Encoding.GetBytes(EndOfLine);
            int endIndex = IndexOf(buffer, end, begin + mask.Length);
            if (endIndex < 0)
            {
                return SearchResult.Mask;
            }

            // 整帧取出，并从缓存区移除
            int count = endIndex + end.Length - begin;
            // Example: begin at 3 and a two-byte end marker found at 10 give 10 + 2 - 3 = 9 bytes.
            Raw = buffer.GetRange(begin, count).ToArray();
            buffer.RemoveRange(begin, count);
            return SearchResult.All;
        }
    }
}
