/*
 * Holds a COM port number and baud rate; AsBytes packs Port then Baudrate as two 4-byte
 * BitConverter values in host byte order, 8 bytes in all.
 */
using System;
using System.Linq;

namespace BraveRix.Port
{
    /// <summary>
    /// 串口通讯参数：端口号（COM 后的数字）和波特率。
    /// </summary>
    public class SerialPortSetting : ICommunicationSetting
    {
        public int Port { get; set; }
        public int Baudrate { get; set; }

        public byte[] AsBytes()
        {
            return BitConverter.GetBytes(Port).Concat(BitConverter.GetBytes(Baudrate)).ToArray();
        }
    }
}
