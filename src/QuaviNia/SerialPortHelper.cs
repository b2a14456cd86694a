using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BraveRix.Port;

namespace QuaviNia
{
    /// <summary>
    /// 通过主窗口的 SComm 发送命令并等待回复，供 CTPortHelper 使用。
    /// </summary>
    public class SerialPortHelper
    {
        private readonly SComm _device;

        public SerialPortHelper(SComm device)
        {
            _device = device;
        }

        /// <summary>
        /// 系统中的串口名称
        /// </summary>
        public static string[] GetAllPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }

        /// <summary>
        /// Writes the frame, then collects the bytes that arrive until length bytes or one second
        /// has passed, and returns at most length bytes. With length 0 nothing is awaited.
        /// </summary>
        public byte[] Send(byte[] data, int length)
        {
            if (length == 0)
            {
                _device.Comm.Write(data, 0, data.Length);
                return new byte[0];
            }

            List<byte> received = new List<byte>();
            ManualResetEventSlim done = new ManualResetEventSlim();
            SComm.RawHandler collect = bytes =>
            {
                lock (received)
                {
                    received.AddRange(bytes);
                    if (received.Count >= length) done.Set();
                }
            };
            _device.OnRaw += collect;
            try
            {
                _device.Comm.Write(data, 0, data.Length);
                done.Wait(TimeSpan.FromSeconds(1));
            }
            finally
            {
                _device.OnRaw -= collect;
            }
            lock (received)
            {
                return received.Take(length).ToArray();
            }
        }
    }
}
