using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Storage.Streams;

namespace WpfBleApp.Utils
{
    /// <summary>
    /// 十六进制与校验的辅助方法
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// 字节转为以空格分隔的十六进制文本，如 "0A FF 02 22"
        /// </summary>
        public static string ToHex(this byte[] data)
        {
            return string.Join(" ", data.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 每个值转为两位大写十六进制，无分隔符，如 { 0x01, 0x6D } 得 "016D"
        /// </summary>
        public static string hexDataToString(List<int> data)
        {
            return string.Concat(data.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 十六进制文本转为整数
        /// </summary>
        public static long hexToInt(string hex)
        {
            return System.Convert.ToInt64(hex, 16);
        }

        /// <summary>
        /// Replaces the last element (a 0 placeholder) with the two's-complement checksum of the
        /// bytes before it and returns the same list.
        /// </summary>
        public static List<int> checkSum(this List<int> data)
        {
            int sum = data.Take(data.Count - 1).Sum();
            data[data.Count - 1] = (~sum + 1) & 0xFF;
            return data;
        }

        /// <summary>
        /// WinRT 缓冲区转为字节数组
        /// </summary>
        public static byte[] ToBytes(this IBuffer buffer)
        {
            return buffer.ToArray();
        }
    }
}
