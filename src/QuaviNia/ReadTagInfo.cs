using System.Globalization;

namespace QuaviNia
{
    /// <summary>
    /// 读到的一个标签：由 CTPortHelper 和主窗口的解析生成，由 DeviceView 记录和保存。
    /// </summary>
    public class ReadTagInfo
    {
        public string Id { get; set; }
        public string TagType { get; set; }
        public string CountryCode { get; set; }
        public string Temperature { get; set; }
        public string FahrenheitTemperature { get; set; }
        public string DeviceSN { get; set; }
        public string Time { get; set; }

        /// <summary>
        /// A Celsius number in Temperature ("36.5") gives FahrenheitTemperature with one decimal
        /// ("97.7"); any other text ("--") is copied as it is.
        /// </summary>
        public void ConvertTemperature()
        {
            if (double.TryParse(Temperature, NumberStyles.Float, CultureInfo.InvariantCulture, out double celsius))
            {
                FahrenheitTemperature = (celsius * 9 / 5 + 32).ToString("F1", CultureInfo.InvariantCulture);
            }
            else
            {
                FahrenheitTemperature = Temperature;
            }
        }
    }
}
