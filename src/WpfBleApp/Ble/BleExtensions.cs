/*
 * Extension methods that pull identifying data out of Windows Bluetooth LE discovery results: a
 * MAC string from a DeviceInformation property or from an advertisement's 64-bit address, the
 * advertised local name, and the manufacturer-specific data bytes. Each method reads only its
 * argument and keeps no shared state.
 */
using System;
using System.Net.NetworkInformation;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Enumeration;
using WpfBleApp.Utils;

namespace WpfBleApp.Ble
{
    /// <summary>
    /// 蓝牙的方法抽提类
    /// </summary>
    public static class BleExtensions
    {
        /// <summary>
        /// 获取mac地址
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static string Mac(this DeviceInformation info)
        {
            // The null-conditional chain yields null when the property value is null; otherwise
            // the address text is upper-cased.
            return info.Properties["System.Devices.Aep.DeviceAddress"]?.ToString()?.ToUpper();
        }

        /// <summary>
        /// 获取mac地址
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string Mac(this BluetoothLEAdvertisementReceivedEventArgs args)
        {
            var mac = args.BluetoothAddress;
            var macByte = 6;
            var bytes = new byte[macByte];
            for (int i = 0; i < macByte; i++)
            {
                // Takes the low 48 bits, most significant byte first: i=0 shifts by 40 and i=5 by
                // 0, so 0x112233445566 becomes 11:22:33:44:55:66.
                bytes[i] = (byte)((mac >> ((macByte - 1 - i) * 8)) & 0xFF);
            }
            return string.Join(":", System.Linq.Enumerable.Select(bytes, (b) => $"{b:X2}"));
        }

        /// <summary>
        /// 获取蓝牙的名字
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string LocalName(this BluetoothLEAdvertisementReceivedEventArgs args)
        {
            return args.Advertisement.LocalName;
        }

        /// <summary>
        /// 获取自定义的数据
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static byte[] MfrData(this BluetoothLEAdvertisementReceivedEventArgs args)
        {
            foreach (var item in args.Advertisement.DataSections)
            {
                // 0xFF is the advertising data type for manufacturer-specific data; only the first
                // such section is returned, and null when there is none.
                if (item.DataType == 0xff)
                {
                    return item.Data.ToBytes();
                }
            }
            return null;
        }
    }
}
