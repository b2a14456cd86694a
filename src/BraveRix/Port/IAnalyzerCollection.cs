using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// SComm 每次收到数据后依次调用的分析器。
    /// </summary>
    public interface IAnalyzerCollection : IEnumerable<IAnalyzer>
    {
    }
}
