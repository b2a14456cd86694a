/*
 * Drives CTPortHelper over a serial line against a scripted reader and checks both the request
 * bytes and how replies decode. Ask runs the reader on a background task that reads a fixed number
 * of request bytes and optionally answers, while the helper call runs on the test thread. Requests
 * start 0A FF and replies 0B FF, the third byte counts the bytes after it, and WithChecksum closes
 * a frame so all its bytes sum to 0 mod 256. The byte[] overloads are also tested directly on
 * reply bytes.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BraveRix.Model;
using Xunit;

namespace QuaviNia.Tests
{
    /// <summary>
    /// The serial tests share one class, so their pseudo-terminals are not opened at once.
    /// </summary>
    public class CTPortHelperTests
    {
        // A tag record: type HDX, country 900, id 0123456789, raw temperature 365, time 0x65000000.
        private static readonly byte[] TagRecord =
        {
            0x00, 0x00, 0x01, 0x03, 0x84, 0x00, 0x07, 0x5B, 0xCD, 0x15,
            0x01, 0x6D, 0x65, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
        };

        /// <summary>
        /// Example: 0A + FF + 02 + 22 = 0x12D, so the appended byte is 0xD3, as GetVersion's
        /// request expects.
        /// </summary>
        private static byte[] WithChecksum(params byte[] frame)
        {
            return frame.Append((byte)-frame.Sum(b => b)).ToArray();
        }

        /// <summary>
        /// Runs one CTPortHelper call over a serial line while the test plays the reader: it reads
        /// the request and answers with reply, or not at all when reply is null.
        /// </summary>
        private static async Task<(byte[] Request, T Result)> Ask<T>(int requestLength, byte[] reply, Func<SerialPortHelper, T> call)
        {
            using (var line = new SerialLine())
            {
                // The reader starts before the call so the request can be read while Send waits up
                // to a second for its reply.
                var reader = Task.Run(() =>
                {
                    byte[] request = line.Read(requestLength);
                    if (reply != null) line.Write(reply);
                    return request;
                });
                T result = call(new SerialPortHelper(line.Device));
                return (await reader, result);
            }
        }

        [Fact]
        public async Task GetVersionAsksTheReaderOverTheSerialLineAndReadsItsReply()
        {
            var (request, version) = await Ask(5, WithChecksum(0x0B, 0xFF, 0x04, 0x22, 0x01, 0x03), CTPortHelper.GetVersion);

            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x02, 0x22, 0xD3 }, request);
            // Version bytes 01 and 03 come back as "V 1.3".
            Assert.Equal("V 1.3", version);
        }

        [Fact]
        public async Task GetVersionWithNoAnswerGivesEmptyAfterTheTimeout()
        {
            var (request, version) = await Ask(5, null, CTPortHelper.GetVersion);

            // With no reply, Send returns empty after its one-second wait and the version is the
            // empty string.
            Assert.Equal(5, request.Length);
            Assert.Equal("", version);
        }

        [Fact]
        public async Task GetDeviceIdAsksTheReaderForItsSerialNumber()
        {
            var (request, id) = await Ask(5, WithChecksum(0x0B, 0xFF, 0x07, 0x29, 0x00, 0xBC, 0x61, 0x4E), CTPortHelper.GetDeviceId);

            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x02, 0x29, 0xCC }, request);
            // The four bytes after command 29 read big-endian as 12345678, padded to ten digits.
            Assert.Equal("0012345678", id);
        }

        [Fact]
        public void GetDeviceIdReadsANineByteReplyAsTenUnsignedDigits()
        {
            // 95 02 F9 00 is 2500000000, above int.MaxValue, so the value is read unsigned; a
            // reply one data byte short gives the empty string.
            Assert.Equal("2500000000", CTPortHelper.GetDeviceId(WithChecksum(0x0B, 0xFF, 0x07, 0x29, 0x95, 0x02, 0xF9, 0x00)));
            Assert.Equal("", CTPortHelper.GetDeviceId(WithChecksum(0x0B, 0xFF, 0x06, 0x29, 0x95, 0x02, 0xF9)));
        }

        [Fact]
        public async Task SetTagDisplaySendsTheTagNumberAndPaddedTexts()
        {
            var tag = new SettingTagsDisplay { TagId = "900123456789", TagText1 = "Cow 12", TagText2 = "A1" };

            var (request, _) = await Ask(29, null, helper => { CTPortHelper.SetTagDisplay(helper, tag); return 0; });

            // 29 bytes: 3 header bytes, command 51, 7 bytes for the tag number, 17 text bytes and
            // the checksum; "900123456789" splits into 900 and 123456789, TagText1 is padded to 13
            // characters and TagText2 to 4.
            byte[] expected = WithChecksum(new byte[] { 0x0A, 0xFF, 0x1A, 0x51, 0x03, 0x84, 0x00, 0x07, 0x5B, 0xCD, 0x15 }
                .Concat(Encoding.ASCII.GetBytes("Cow 12       A1  ")).ToArray());
            Assert.Equal(expected, request);

            // An empty Excel cell imports as null and is sent as blanks.
            tag.TagText2 = null;
            (request, _) = await Ask(29, null, helper => { CTPortHelper.SetTagDisplay(helper, tag); return 0; });
            Assert.Equal(Encoding.ASCII.GetBytes("Cow 12           "), request.Skip(11).Take(17));
        }

        [Fact]
        public async Task SetDeviceTimeSendsTheClockWithItsChecksum()
        {
            DateTime now = DateTime.Now;

            var (request, _) = await Ask(11, null, CTPortHelper.SetDeviceTime);

            Assert.Equal(11, request.Length);
            // Only year - 2000, month and day are fixed here; the later bytes depend on the moment
            // of sending, so the checksum is checked as a zero byte sum instead.
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x08, 0x20, (byte)(now.Year - 2000), (byte)now.Month, (byte)now.Day }, request.Take(7));
            Assert.Equal(0, request.Sum(b => b) % 256);
        }

        [Fact]
        public async Task GetRecordCountReadsABigEndianCount()
        {
            var (request, count) = await Ask(5, WithChecksum(0x0B, 0xFF, 0x07, 0x40, 0x00, 0x00, 0x01, 0x2C), CTPortHelper.GetRecordCount);

            Assert.Equal(WithChecksum(0x0A, 0xFF, 0x02, 0x40), request);
            // 00 00 01 2C read big-endian is 300.
            Assert.Equal("300", count);
        }

        [Fact]
        public async Task GetCardIdReadsTheTagOfATwentyFiveByteReply()
        {
            // The 5 header bytes plus the 20-byte record make the 25-byte reply.
            var (request, tag) = await Ask(5, new byte[] { 0x0B, 0xFF, 0x17, 0x90, 0x00 }.Concat(TagRecord).ToArray(), CTPortHelper.GetCardId);

            Assert.Equal(WithChecksum(0x0A, 0xFF, 0x02, 0x90), request);
            Assert.Equal(new[] { "HDX", "900", "0123456789", "365", "2023-09-12 06:06:56" },
                new[] { tag.TagType, tag.CountryCode, tag.Id, tag.Temperature, tag.Time });
        }

        [Fact]
        public async Task GetSetCountReadsByteFourOrZeroForAWrongLength()
        {
            var (request, count) = await Ask(5, WithChecksum(0x0B, 0xFF, 0x03, 0x52, 0x07), CTPortHelper.GetSetCount);
            Assert.Equal(WithChecksum(0x0A, 0xFF, 0x02, 0x52), request);
            Assert.Equal("7", count);

            (_, count) = await Ask(5, new byte[] { 0x0B, 0xFF, 0x03, 0x52, 0x07 }, CTPortHelper.GetSetCount);
            // The same frame without its checksum byte is one byte short and decodes as "0".
            Assert.Equal("0", count);
        }

        [Fact]
        public void ByteArrayOverloadsReadBluetoothReplies()
        {
            ReadTagInfo tag = CTPortHelper.GetCardId(TagRecord);
            Assert.Equal(new[] { "HDX", "900", "0123456789" }, new[] { tag.TagType, tag.CountryCode, tag.Id });
            // A record one byte under 20 yields null.
            Assert.Null(CTPortHelper.GetCardId(TagRecord.Take(19).ToArray()));

            // Byte 55 is 85, shown as a percentage.
            Assert.Equal("85%", CTPortHelper.GetBatteryLevel(WithChecksum(0x0B, 0xFF, 0x03, 0x25, 0x55)));
        }
    }
}
