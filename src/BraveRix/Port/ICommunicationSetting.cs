namespace BraveRix.Port
{
    /// <summary>
    /// 对应不同类型总线的通讯参数。
    /// </summary>
    public interface ICommunicationSetting
    {
        /// <summary>
        /// 将设置转换为字节。
        /// </summary>
        byte[] AsBytes();
    }
}
