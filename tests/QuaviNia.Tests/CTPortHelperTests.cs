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

        [Fact]
        public async Task GetDeviceIdAsksTheReaderForItsSerialNumber()
        {
            using (var line = new SerialLine())
            {
                var reader = Task.Run(() =>
                {
                    byte[] request = line.Read(5);
                    line.Write(0x0B, 0xFF, 0x07, 0x29, 0x00, 0xBC, 0x61, 0x4E, 0x00);
                    return request;
                });

                string id = CTPortHelper.GetDeviceId(new SerialPortHelper(line.Device));

                Assert.Equal(new byte[] { 0x0A, 0xFF, 0x02, 0x29, 0xCC }, await reader);
                Assert.Equal("0012345678", id);
            }
        }

        [Fact]
        public void GetDeviceIdReadsANineByteReplyAsTenUnsignedDigits()
        {
            Assert.Equal("2500000000", CTPortHelper.GetDeviceId(new byte[] { 0x0B, 0xFF, 0x07, 0x29, 0x95, 0x02, 0xF9, 0x00, 0x00 }));
            Assert.Equal("", CTPortHelper.GetDeviceId(new byte[] { 0x0B, 0xFF, 0x06, 0x29, 0x95, 0x02, 0xF9, 0x00 }));
        }
    }
}
