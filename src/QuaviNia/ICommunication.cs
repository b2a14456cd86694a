namespace QuaviNia
{
    /// <summary>
    /// 设备通讯接口。
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// 获取仪器的版本。
        /// </summary>
        string GetVersion();
    }
}
