using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// 数据分析器接口。
    /// 属于特定协议的分析器实现此接口，
    /// 定义发送的数据和返回数据的线路协议结构。
    /// </summary>
    public interface IAnalyzer
    {
        /// <summary>
        /// 获取或设置原始字节数。
        /// </summary>
        byte[] Raw { get; set; }

        /// <summary>
        /// 分析当前的Raw数据。
        /// </summary>
        void Analyze();

        /// <summary>
        /// 在缓存区查询有效数据。
        /// </summary>
        /// <param name="buffer">要查找的数据缓存区。</param>
        SearchResult SearchBuffer(List<byte> buffer);
    }

    /// <summary>
    /// 在数据中搜寻命令结果。
    /// </summary>
    public enum SearchResult
    {
        /// <summary>
        /// 未找到。
        /// </summary>
        None = 0b0,

        /// <summary>
        /// 只找到掩码。
        /// </summary>
        Mask = 0b1,

        /// <summary>
        /// 只找到数据。
        /// </summary>
        Data = 0b10,

        /// <summary>
        /// 掩码和数据都已找到。
        /// </summary>
        All = Mask | Data
    }
}
