/*
 * Checks that ReadTagInfo converts a Celsius text to Fahrenheit (36.5 × 9 / 5 + 32 = 97.7) and
 * keeps a non-numeric text such as "--" unchanged.
 */
using Xunit;

namespace QuaviNia.Tests
{
    public class ReadTagInfoTests
    {
        [Theory]
        [InlineData("36.5", "97.7")]
        [InlineData("--", "--")]
        public void ConvertTemperatureGivesFahrenheitOrKeepsTheText(string celsius, string fahrenheit)
        {
            var tag = new ReadTagInfo { Temperature = celsius };

            tag.ConvertTemperature();

            Assert.Equal(fahrenheit, tag.FahrenheitTemperature);
        }
    }
}
