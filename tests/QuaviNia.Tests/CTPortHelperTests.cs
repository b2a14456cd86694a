using System.Threading.Tasks;
using Xunit;

namespace QuaviNia.Tests
{
    public class CTPortHelperTests
    {
        [Fact]
        public async Task GetVersionAsksTheReaderOverTheSerialLineAndReadsItsReply()
        {
            using (var line = new SerialLine())
            {
                var reader = Task.Run(() =>
                {
                    byte[] request = line.Read(5);
                    line.Write(0x0B, 0xFF, 0x04, 0x22, 0x01, 0x03, 0xCC);
                    return request;
                });

                string version = CTPortHelper.GetVersion(new SerialPortHelper(line.Device));

                Assert.Equal(new byte[] { 0x0A, 0xFF, 0x02, 0x22, 0xD3 }, await reader);
                Assert.Equal("V 1.3", version);
            }
        }

        [Fact]
        public async Task GetVersionWithNoAnswerGivesEmptyAfterTheTimeout()
        {
            using (var line = new SerialLine())
            {
                var reader = Task.Run(() => line.Read(5));

                string version = CTPortHelper.GetVersion(new SerialPortHelper(line.Device));

                Assert.Equal(5, (await reader).Length);
                Assert.Equal("", version);
            }
        }
    }
}
