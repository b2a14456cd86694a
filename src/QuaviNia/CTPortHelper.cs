/*
 * Builds and parses the request frames of a tag reader that speaks a small byte protocol, either
 * over a serial port through SerialPortHelper or over BLE through BleDevice. Each request is a
 * frame head 0x0A, address 0xFF, a LEN byte, a command byte and optional data, and
 * GetFrameWithChecksum appends a checksum byte before every send. The serial methods that read a
 * reply accept it only when its length matches the size each one expects. The byte[] overloads
 * parse a reply that arrived by another route. Tag reports become hex text, which GetTagID decodes
 * into type, country code, id, temperature and time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using BraveRix.Model;
using WpfBleApp.Ble;
using System.Diagnostics;

namespace QuaviNia
{
    /// <summary>
    /// Keeps no connection state: each method is handed the serial port or BLE device it uses.
    /// </summary>
    public class CTPortHelper
    {
        /// <summary>
        /// 将一帧数据加上校验码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte[] GetFrameWithChecksum(byte[] data)
        {
            // The result is a new array one byte longer, and data itself is left unchanged. For
            // VersionCommandFrame 0A FF 02 22 the checksum is D3, so the five-byte frame 0A FF 02
            // 22 D3 goes out.
            byte checksum = CalculateChecksum(data);
            byte[] frameWithChecksum = new byte[data.Length + 1];
            Array.Copy(data, frameWithChecksum, data.Length);
            frameWithChecksum[frameWithChecksum.Length - 1] = checksum;

            return frameWithChecksum;
        }
        /// <summary>
        /// 计算校验码
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static byte CalculateChecksum(byte[] data)
        {
            int sum = 0;
            foreach (byte b in data)
            {
                sum += b;
            }
            // This is the two's complement of the byte sum, so all bytes of the finished frame add
            // up to 0 modulo 256. Example: 0A+FF+02+22 = 301, and 301 mod 256 = 0x2D, so the
            // checksum is 0x100 - 0x2D = 0xD3. Empty input gives 0.
            byte checksum = (byte)(~sum + 1);
            return checksum;
        }
        /// <summary>
        /// 获取当前时间的字节数组
        /// </summary>
        /// <returns></returns>
        public static byte[] GetBytesFromDateTime()
        {
            // Returns seconds since the Unix epoch in UTC as eight bytes in the platform's byte
            // order, least significant first on little-endian machines.
            long unixTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return BitConverter.GetBytes(unixTimestamp);
        }
        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="serialPort"></param>
        public static string SetDeviceTime(SerialPortHelper serialPort)
        {
            // Sends an 11-byte frame: 0A FF 08 20, six time bytes, then the checksum. LEN 0x08
            // counts the command byte, the six data bytes and the checksum, the same count that
            // gives 02 in the Version frame and 26 in the tag display frame. No reply is read, and
            // result stays empty.
            string result = "";
            try
            {
                byte head = 0x0A; // 帧头
                byte addr = 0xFF; // ADDR
                byte len = 0x08; // LEN
                byte cmd = 0x20; // CMD
                DateTime now = DateTime.Now;
                // Uses local clock time. The year goes out as its offset from 2000 in one byte,
                // and month, day, hour, minute and second go out as plain binary values.
                int year = now.Year - 2000;
                byte month = (byte)now.Month;
                byte day = (byte)now.Day;
                byte hour = (byte)now.Hour;
                byte minute = (byte)now.Minute;
                byte second = (byte)now.Second;
                byte[] timeData = { (byte)year, month, day, hour, minute, second };
                // 创建命令帧字节数组
                byte[] commandFrame = new byte[10];
                commandFrame[0] = head;
                commandFrame[1] = addr;
                commandFrame[2] = len;
                commandFrame[3] = cmd;

                // 将时间数据复制到命令帧中
                Array.Copy(timeData, 0, commandFrame, 4, timeData.Length);

                byte[] fullFrame = GetFrameWithChecksum(commandFrame);
                serialPort.Send(fullFrame, fullFrame.Length);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so errors from building or sending the frame reach the
                // caller.
                throw;
            }
            return result;
        }
        /// <summary>
        /// 获取设备固件版本
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string GetVersion(SerialPortHelper serialPort)
        {
            string version = "";
            try
            {
                // A reply of any length other than 7 leaves version as the empty string.
                byte[] fullFrame = GetFrameWithChecksum(VersionCommandFrame);
                byte[] result = serialPort.Send(fullFrame, 7);

                if (result.Length == 7)
                {
                    // Bytes 4 and 5 are the major and minor numbers, printed in decimal; for
                    // example 01 03 gives "V 1.3".
                    version = "V " + result[4].ToString() + "." + result[5].ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return version;
        }

        private byte[] ResetCommandFrame = { 0x0A, 0xFF, 0x02, 0x21 };
        /// <summary>
        /// LEN 02 covers the command byte 0x22 and the checksum. GetVersion appends the checksum D3
        /// before sending.
        /// </summary>
        public static byte[] VersionCommandFrame = { 0x0A, 0xFF, 0x02, 0x22 };
        public static byte[] TimeCommandFrame = { 0x0A, 0xFF, 0x08, 0x20, 0x20 };
        /// <summary>
        /// 获取电池电量
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string GetBatteryLevel(SerialPortHelper serialPort)
        {
            string battery = "";
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(GetBatteryLevelCommandFrame);
                byte[] result = serialPort.Send(fullFrame, 6);

                // The battery percentage is the single byte at offset 4 of a 6-byte reply; for
                // example 0x5A becomes "90%". Any other reply length gives an empty string.
                if (result.Length == 6)
                {
                    battery = result[4].ToString() + "%";
                }
            }
            catch (Exception)
            {
                throw;
            }
            return battery;
        }
        /// <summary>
        /// 获取设备记录数量
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string GetRecordCount(SerialPortHelper serialPort)
        {
            string count = "";
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(GetRecordCountCommandFrame);
                byte[] result = serialPort.Send(fullFrame, 9);
                if (result.Length == 9)
                {
                    byte[] resultValues = new byte[4];
                    // Bytes 4..7 hold the count, most significant first: 00 00 01 2C gives 300.
                    Array.Copy(result, 4, resultValues, 0, 4);
                    count = ConvertBytesToIntBigEndian(resultValues).ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return count;
        }
        /// <summary>
        /// 清除设备记录数量
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string ClearRecord(SerialPortHelper serialPort)
        {
            string result = "";
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(ClearCommandFrame);
                // No reply is parsed, and the returned string is always empty.
                serialPort.Send(fullFrame, 0);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// 获取标签卡ID
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static ReadTagInfo GetCardId(SerialPortHelper serialPort)
        {
            ReadTagInfo readTagInfo = null;
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(GetCardIdCommandFrame);
                // A 25-byte reply carries the 20-byte tag report at offsets 5..24. The report
                // becomes 40 lowercase hex characters for GetTagID. A reply of any other length
                // returns null.
                byte[] result = serialPort.Send(fullFrame, 25);
                //检查响应是否有效
                if (result.Length == 25)
                {
                    var tagBytes = new byte[20];
                    Array.Copy(result, 5, tagBytes, 0, 20);
                    string hexString = BitConverter.ToString(tagBytes).Replace("-", "").ToLower();
                    readTagInfo = GetTagID(hexString);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return readTagInfo;
        }
        /// <summary>
        /// 获取设备id
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string GetDeviceId(SerialPortHelper serialPort)
        {
            byte[] fullFrame = GetFrameWithChecksum(GetDeviceCommandFrame);
            // Parses the reply with the byte[] overload, so a reply that is not 9 bytes long gives
            // an empty string.
            return GetDeviceId(serialPort.Send(fullFrame, 9));
        }
        /// <summary>
        /// 将4个字节组成的字节数组转为整数(大端模式)
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static int ConvertBytesToIntBigEndian(byte[] bytes)
        {
            // A length other than 4 throws. The bytes combine most significant first, and a first
            // byte of 0x80 or more gives a negative int. GetDeviceId turns that back into its
            // unsigned value.
            if (bytes.Length != 4)
                throw new ArgumentException("字节数组长度必须为4");
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }
        /// <summary>
        /// 解析从数字数组方法中获取温度数据
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static ReadTagInfo GetTagID(string hexString)
        {
            // Requires an even-length hex string of at least 16 bytes (32 characters), because
            // indices up to 15 are read. A shorter report throws ArgumentOutOfRangeException, and
            // an odd length makes the last Substring throw.
            ReadTagInfo readTagInfo = new ReadTagInfo();
            // 将传入的十六进制字符串转换为十进制数字数组
            List<int> decimalArray = HexStringToDecimalArray(hexString);

            // Byte 2 is the tag type. Bytes 0 and 1 of the report are not read.
            readTagInfo.TagType = ParseHexTypeWithData(decimalArray[2]);
            Debug.WriteLine("type is: " + readTagInfo.TagType);

            string countryHex = "";
            for (int i = 3; i < 5; i++)
            {
                string hex = decimalArray[i].ToString("x2");
                countryHex += hex;
            }
            // Bytes 3..4 are the country code, big-endian, padded to at least three digits. For
            // example 03 84 gives "0384", then 900, then "900"; 00 40 gives 64, then "064".
            int country = Convert.ToInt32(countryHex, 16);
            string countryCode = country.ToString().PadLeft(3, '0');
            Debug.WriteLine("countryCode is: " + countryCode);
            readTagInfo.CountryCode = countryCode;

            string idHex = "";
            for (int i = 5; i < 10; i++)
            {
                string hex = decimalArray[i].ToString("x2");
                idHex += hex;
            }
            // Bytes 5..9 form a 40-bit id padded to ten digits; for example 00 00 00 30 39 gives
            // 12345 and "0000012345". Values above ten digits keep all their digits, so the field
            // can be up to 13 characters long.
            long idLong = Convert.ToInt64(idHex, 16);
            var id = idLong.ToString().PadLeft(10, '0');
            Debug.WriteLine("deviceId is: " + country.ToString() + id);
            readTagInfo.Id = id;

            #region 温度
            string temperatureHex = "";
            for (int i = 10; i < 12; i++)
            {
                string hex = decimalArray[i].ToString("x2");
                temperatureHex += hex;
            }
            // Bytes 10..11 are stored as raw integer text with no scaling; for example 01 72 gives
            // "370".
            int temperature = Convert.ToInt32(temperatureHex, 16);
            readTagInfo.Temperature = temperature.ToString();
            #endregion

            #region 时间
            string timeHex = "";
            for (int i = 12; i < 16; i++)
            {
                string hex = decimalArray[i].ToString("x2");
                timeHex += hex;
            }
            long timestamp = Convert.ToInt64(timeHex, 16);
            // Bytes 12..15 are Unix seconds. FromUnixTimeSeconds has a zero offset, so .DateTime
            // is the UTC clock time, formatted with no conversion to local time.
            DateTime dateTime = DateTimeOffset.FromUnixTimeSeconds(timestamp).DateTime;
            readTagInfo.Time = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
            #endregion
            return readTagInfo;
        }
        /// <summary>
        /// 解析16进制数据类型
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private static string ParseHexTypeWithData(int type)
        {
            // Type codes 0, 1, 2 and 6 have names. Any other code gives "none".
            var typeHex = "none";
            switch (type)
            {
                case 0x00:
                    typeHex = "FDXB";
                    break;
                case 0x01:
                    typeHex = "HDX";
                    break;
                case 0x02:
                    typeHex = "FDXA";
                    break;
                case 0x06:
                    typeHex = "Fever Check";
                    break;
                default:
                    break;
            }

            return typeHex;
        }
        /// <summary>
        /// 将十六进制字符串转换为十进制数字数组
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private static List<int> HexStringToDecimalArray(string hexString)
        {
            List<int> decimalList = new List<int>();
            // Reads two characters per step and parses them as base 16, so "0a1f" becomes [10,
            // 31].
            for (int i = 0; i < hexString.Length; i += 2)
            {
                // 每两个字符转换为一个十进制数字
                string byteString = hexString.Substring(i, 2);
                int decimalValue = Convert.ToInt32(byteString, 16);
                decimalList.Add(decimalValue);
            }

            return decimalList;
        }
        /// <summary>
        /// 将十六进制字符串转为10进制整型数据
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        private static long HexToInt(string hex)
        {
            // Adds each digit multiplied by 16 to the power of its distance from the right end,
            // and accepts either letter case; for example "1A" is 1*16 + 10 = 26. An empty string
            // gives 0, and any other character throws ArgumentException.
            long result = 0;
            for (int i = 0, len = hex.Length; i < len; i++)
            {
                char ch = hex[i];
                if (ch >= '0' && ch <= '9')
                {
                    result += (ch - '0') * (1L << (4 * (len - 1 - i)));
                }
                else if (ch >= 'A' && ch <= 'F')
                {
                    result += (ch - 'A' + 10) * (1L << (4 * (len - 1 - i)));
                }
                else if (ch >= 'a' && ch <= 'f')
                {
                    result += (ch - 'a' + 10) * (1L << (4 * (len - 1 - i)));
                }
                else
                {
                    throw new ArgumentException("Invalid hexadecimal value");
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the checksum and writes the frame; true when the write succeeded, false when it
        /// failed or threw.
        /// </summary>
        public static async Task<bool> SendCommand(BleDevice ble, byte[] command)
        {
            try
            {
                // A failure while building the frame or writing it comes back as false and is
                // never thrown.
                byte[] fullFrame = GetFrameWithChecksum(command);
                return await ble.Write(fullFrame);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same layout as the serial GetVersion: a 7-byte reply with bytes 4 and 5 as
        /// major and minor, and an empty string otherwise.
        /// </summary>
        public static string GetVersion(byte[] result)
        {
            string version = "";
            try
            {
                if (result.Length == 7)
                {
                    version = "V " + result[4].ToString() + "." + result[5].ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return version;
        }

        /// <summary>
        /// Same rule as the serial overload: only a 6-byte reply is read, and its byte 4 gets a "%"
        /// appended.
        /// </summary>
        public static string GetBatteryLevel(byte[] result)
        {
            string battery = "";
            try
            {
                if (result.Length == 6)
                {
                    battery = result[4].ToString() + "%";
                }
            }
            catch (Exception)
            {
                throw;
            }
            return battery;
        }

        /// <summary>
        /// Only a 9-byte reply is decoded, with bytes 4..7 read most significant first.
        /// </summary>
        public static string GetRecordCount(byte[] result)
        {
            string count = "";
            try
            {
                if (result.Length == 9)
                {
                    byte[] resultValues = new byte[4];
                    Array.Copy(result, 4, resultValues, 0, 4);
                    count = ConvertBytesToIntBigEndian(resultValues).ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return count;
        }

        public static string GetDeviceId(byte[] result)
        {
            string deviceId = "";
            // Only a 9-byte reply is decoded. For example, bytes 4..7 of 00 01 E2 40 give 123456,
            // shown as "0000123456". A uint has at most ten digits, so D10 never truncates.
            if (result.Length == 9)
            {
                byte[] resultValues = new byte[4];
                Array.Copy(result, 4, resultValues, 0, 4);
                // Bytes 4..7 hold the serial number most significant first, shown as ten digits.
                deviceId = ((uint)ConvertBytesToIntBigEndian(resultValues)).ToString("D10");
            }
            return deviceId;
        }

        public static ReadTagInfo GetCardId(byte[] result)
        {
            // Expects only the 20-byte report itself, without the five leading bytes that the
            // serial GetCardId strips off.
            ReadTagInfo readTagInfo = null;
            try
            {
                //检查响应是否有效
                if (result.Length == 20)
                {
                    string hexString = BitConverter.ToString(result).Replace("-", "").ToLower();
                    readTagInfo = GetTagID(hexString);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return readTagInfo;
        }

        /// <summary>
        /// 设置设备时间
        /// </summary>
        /// <param name="ble"></param>
        public static async void SetDeviceTime(BleDevice ble)
        {
            // Builds the same 11-byte time frame as the serial overload and writes it with
            // BleDevice.Write. Because the method is async void, the caller resumes at the first
            // pending await and never sees the write's result.
            try
            {
                byte head = 0x0A; // 帧头
                byte addr = 0xFF; // ADDR
                byte len = 0x08; // LEN
                byte cmd = 0x20; // CMD
                DateTime now = DateTime.Now;
                int year = now.Year - 2000;
                byte month = (byte)now.Month;
                byte day = (byte)now.Day;
                byte hour = (byte)now.Hour;
                byte minute = (byte)now.Minute;
                byte second = (byte)now.Second;
                byte[] timeData = { (byte)year, month, day, hour, minute, second };
                // 创建命令帧字节数组
                byte[] commandFrame = new byte[10];
                commandFrame[0] = head;
                commandFrame[1] = addr;
                commandFrame[2] = len;
                commandFrame[3] = cmd;

                // 将时间数据复制到命令帧中
                Array.Copy(timeData, 0, commandFrame, 4, timeData.Length);

                byte[] fullFrame = GetFrameWithChecksum(commandFrame);
                await ble.Write(fullFrame);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 设置标签显示内容
        /// </summary>
        /// <param name="serialPort"></param>
        public static void SetTagDisplay(SerialPortHelper serialPort,SettingTagsDisplay settingTagsDisplay)
        {
            try
            {
                byte head = 0x0A; // 帧头
                byte addr = 0xFF; // ADDR
                // LEN 26 counts the command byte, 24 data bytes (7 tag id bytes plus 13 + 4 text
                // bytes) and the checksum. The 28-byte frame plus its checksum is 29 bytes on the
                // wire.
                byte len = 26; // LEN
                byte cmd = 81; // CMD

                // 标签号码的7字节数据
                byte[] tagId = new byte[7];
                try
                {
                    // TagId's first three digits are the country code sent in two bytes, the rest
                    // a number sent as five big-endian bytes; a parse failure is logged and thrown
                    // on, so no frame is sent.
                    string tagIdFirstThree = settingTagsDisplay.TagId.Substring(0, 3);
                    // For the TagId "900000012345678", "900" gives bytes 03 84, and 12345678
                    // (0xBC614E) fills bytes 2..6 as 00 00 BC 61 4E. A TagId shorter than four
                    // characters, or one with non-digits, throws.
                    int countryCode = int.Parse(tagIdFirstThree);
                    tagId[0] = (byte)(countryCode >> 8);
                    tagId[1] = (byte)(countryCode);
                    string tagIdLast = settingTagsDisplay.TagId.Substring(3);
                    var tagIdLong = long.Parse(tagIdLast);
                    for (int i = 0; i < 5; i++)
                    {
                        tagId[6 - i] = (byte)(tagIdLong & 0xFF);
                        tagIdLong >>= 8;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("标签ID处理出错: " + ex.Message);
                    throw;
                }

                // Display texts (null, from an empty Excel cell, counts as empty) are padded or cut
                // to 13 and 4 characters, giving 7+17 = 24 data bytes after the 4-byte header.
                byte[] tagText1 = Encoding.ASCII.GetBytes((settingTagsDisplay.TagText1 ?? "").PadRight(13).Substring(0, 13));
                byte[] tagText2 = Encoding.ASCII.GetBytes((settingTagsDisplay.TagText2 ?? "").PadRight(4).Substring(0, 4));
                // Encoding.ASCII turns characters outside ASCII into '?', so each text keeps
                // exactly its 13 or 4 bytes.
                byte[] messageData = new byte[tagText1.Length + tagText2.Length];
                // 分别复制两部分到拼接数组
                Array.Copy(tagText1, 0, messageData, 0, tagText1.Length);
                Array.Copy(tagText2, 0, messageData, tagText1.Length, tagText2.Length);

                byte[] tempData = new byte[tagId.Length + messageData.Length];
                Array.Copy(tagId, 0, tempData, 0, tagId.Length);
                Array.Copy(messageData, 0, tempData, tagId.Length, messageData.Length);

                byte[] commandFrame = new byte[28];
                commandFrame[0] = head;
                commandFrame[1] = addr;
                commandFrame[2] = len;
                commandFrame[3] = cmd;
                // 将标签数据复制到命令帧中
                Array.Copy(tempData, 0, commandFrame, 4, tempData.Length);

                byte[] fullFrame = GetFrameWithChecksum(commandFrame);
                // The whole frame is sent, and no reply is parsed.
                serialPort.Send(fullFrame, fullFrame.Length);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// These are request headers passed through GetFrameWithChecksum before sending. The
        /// four-byte ones are frame head, address, LEN 02 and a command byte.
        /// </summary>
        public static byte[] GetBatteryLevelCommandFrame = { 0x0A, 0xFF, 0x02, 0x25 };
        public static byte[] GetRecordCountCommandFrame = { 0x0A, 0xFF, 0x02, 0x40 };
        public static byte[] ClearCommandFrame = { 0x0A, 0xFF, 0x02, 0x42 };
        public static byte[] GetCardIdCommandFrame = { 0x0A, 0xFF, 0x02, 0x90 };
        public static byte[] GetDeviceCommandFrame = { 0x0A, 0xFF, 0x02, 0x29 };
        public static byte[] GetDeviceRecordsCommandFrame = new byte[] { 0x0A, 0xFF, 0x7A, 0x41, 0x0B };
        public static byte[] ClearCacheCommandFrame = { 0x0A, 0xFF, 0x02, 0x50 };

        public static byte[] GetSettingRecordCMD = { 0x0A, 0xFF, 0x02, 0x52 };


        /// <summary>
        /// 获取设备设置信息数量
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string GetSetCount(SerialPortHelper serialPort)
        {
            // Starts at "0" rather than empty, so a reply of the wrong length reads as a count of
            // zero. A 6-byte reply gives its byte 4 in decimal.
            string result = "0";
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(GetSettingRecordCMD);
                byte[] reply = serialPort.Send(fullFrame, 6);
                //检查响应是否有效
                if (reply.Length == 6)
                {
                    result = reply[4].ToString();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
        /// <summary>
        /// 清除设备设置信息数量
        /// </summary>
        /// <param name="serialPort"></param>
        /// <returns></returns>
        public static string ClearSetCache(SerialPortHelper serialPort)
        {
            // Returns "0" in every case, and the reply to the clear request is not examined.
            string result = "0";
            try
            {
                byte[] fullFrame = GetFrameWithChecksum(ClearCacheCommandFrame);
                serialPort.Send(fullFrame, 6);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }
    }
}
