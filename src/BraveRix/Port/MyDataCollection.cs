/*
 * Offers SComm the same two analyzer instances on every enumeration, Data1 before Data2, so each
 * keeps its parsed Data and Valid state between receives.
 */
using System.Collections;
using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// 主窗口使用的分析器：先 Data1，再 Data2。
    /// </summary>
    public class MyDataCollection : IAnalyzerCollection
    {
        public MyData1 Data1 { get; } = new MyData1();
        public MyData2 Data2 { get; } = new MyData2();

        public IEnumerator<IAnalyzer> GetEnumerator()
        {
            yield return Data1;
            yield return Data2;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
