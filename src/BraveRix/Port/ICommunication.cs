using System.Text;

namespace BraveRix.Port
{
    /// <summary>
    /// 串口通讯接口。
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// 接收到数据。
        /// </summary>
        event DataReceivedHandler DataReceived;

        /// <summary>
        /// 关闭端口。
        /// </summary>
        void Close();

        /// <summary>
        /// 打开端口。
        /// </summary>
        /// <param name="setting">通讯设置信息</param>
        bool Open(ICommunicationSetting setting);

        /// <summary>
        /// 从流中读取数据。
        /// </summary>
        /// <param name="buffer">数据存放的位置。</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="count">数据长度。</param>
        void Read(byte[] buffer, int offset, int count);

        /// <summary>
        /// 从流中读取所有现有的数据。
        /// </summary>
        string ReadExisting();

        /// <summary>
        /// 从流中读取一行数据（以 NewLine 为分隔符）。
        /// </summary>
        string ReadLine();

        /// <summary>
        /// 将数据写入到数据流。
        /// </summary>
        /// <param name="text">要写入的文本</param>
        void Write(string text);

        /// <summary>
        /// 将数据写入到数据流。
        /// </summary>
        /// <param name="buffer">数据</param>
        /// <param name="offset">偏移量。</param>
        /// <param name="count">长度</param>
        void Write(byte[] buffer, int offset, int count);

        /// <summary>
        /// 将数据写入到数据流，增加换行符。
        /// </summary>
        /// <param name="text">要写入的文本</param>
        void WriteLine(string text);

        /// <summary>
        /// 获取在缓存区的字节数。
        /// </summary>
        int BytesToRead { get; }

        /// <summary>
        /// 通讯编码。
        /// </summary>
        Encoding Encoding { get; set; }

        /// <summary>
        /// 判断埠是否已被打开。
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// 获取或设置行结束符。
        /// </summary>
        string NewLine { get; set; }

        /// <summary>
        /// Bus parameters for this port; implementations can turn them into bytes through AsBytes.
        /// QuaviNia also declares an ICommunication interface with a different contract, so
        /// code that imports both namespaces must qualify the type name.
        /// </summary>
        ICommunicationSetting Setting { get; set; }

    }
}
