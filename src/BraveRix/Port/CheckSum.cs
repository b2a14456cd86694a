using System.Collections.Generic;

namespace BraveRix.Port
{
    /// <summary>
    /// 检验函数
    /// </summary>
    /// <param name="buff">检测的Buff</param>
    /// <param name="i">起始位置</param>
    /// <param name="length">字节数</param>
    /// <returns>校验结果</returns>
    public delegate byte CheckSumHandler(List<byte> buff, int i, int length);
}
