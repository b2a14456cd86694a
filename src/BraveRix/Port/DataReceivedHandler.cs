namespace BraveRix.Port
{
    /// <summary>
    /// 与串口接收数据有关的事件处理器。
    /// </summary>
    /// <param name="comm">触发事件的 ICommunication 实例</param>
    public delegate void DataReceivedHandler(ICommunication comm);
}
