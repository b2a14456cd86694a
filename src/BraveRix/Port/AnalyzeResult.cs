using System;
using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// 分析器基类：SearchBuffer 把找到的帧放入 Raw，Analyze 把 Raw 解析为 Data。
    /// </summary>
    /// <typeparam name="T">解析结果的类型</typeparam>
    public abstract class AnalyzeResult<T> : IAnalyzer where T : new()
    {
        private byte[] _raw = new byte[0];

        /// <summary>
        /// 一帧有效数据解析完成。
        /// </summary>
        public event Action<AnalyzeResult<T>> GetNewData;

        /// <summary>
        /// A new frame resets Valid. SComm empties Raw after Analyze, and a frame that was
        /// analyzed as valid raises GetNewData at that point, once.
        /// </summary>
        public byte[] Raw
        {
            get { return _raw; }
            set
            {
                bool analyzed = _raw.Length != 0;
                _raw = value ?? new byte[0];
                if (_raw.Length != 0)
                {
                    Valid = false;
                }
                else if (analyzed && Valid)
                {
                    GetNewData?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// 解析结果。
        /// </summary>
        public T Data { get; set; } = new T();

        /// <summary>
        /// 最近一帧是否解析成功。
        /// </summary>
        public bool Valid { get; set; }

        public abstract void Analyze();

        public abstract SearchResult SearchBuffer(List<byte> buffer);

        /// <summary>
        /// 在缓存区中从 start 开始查找 pattern，找不到返回 -1。
        /// </summary>
        protected static int IndexOf(List<byte> buffer, byte[] pattern, int start)
        {
            for (int i = start; i <= buffer.Count - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && buffer[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
