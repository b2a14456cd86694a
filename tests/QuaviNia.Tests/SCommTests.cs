/*
 * Drives SComm's receive path without hardware. A fake communication object raises DataReceived
 * for each pushed chunk, SComm reads the bytes, and the tests check what lands in the shared
 * MyDataCollection and which events fire. xUnit builds a new class instance for each test, so each
 * test gets its own fake, collection and SComm. The cases cover a text line split over two
 * arrivals, binary frames with bad and good checksums, and a raw-data handler that throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BraveRix.Port;
using Xunit;

namespace QuaviNia.Tests
{
    public class SCommTests
    {
        /// <summary>
        /// Hands SComm each pushed chunk as one arrival.
        /// </summary>
        private class FakeComm : BraveRix.Port.ICommunication
        {
            /// <summary>
            /// Holds only the latest pushed chunk, because Push replaces it rather than appending
            /// to it.
            /// </summary>
            private byte[] _pending = new byte[0];

            public event DataReceivedHandler DataReceived;

            public void Push(params byte[] chunk)
            {
                _pending = chunk;
                // The event is raised synchronously, so SComm has consumed the chunk before Push
                // returns.
                DataReceived(this);
            }

            public int BytesToRead => _pending.Length;

            public void Read(byte[] buffer, int offset, int count)
            {
                // Read copies from the start of the chunk and then empties it, so a read of fewer
                // bytes drops the remainder.
                Array.Copy(_pending, 0, buffer, offset, count);
                _pending = new byte[0];
            }

            /// <summary>
            /// The members that the receive path does not use throw, so a test fails at once if
            /// SComm calls one of them.
            /// </summary>
            public void Close() => throw new NotSupportedException();
            public bool Open(ICommunicationSetting setting) => throw new NotSupportedException();
            public string ReadExisting() => throw new NotSupportedException();
            public string ReadLine() => throw new NotSupportedException();
            public void Write(string text) => throw new NotSupportedException();
            public void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public void WriteLine(string text) => throw new NotSupportedException();
            public Encoding Encoding { get; set; }
            public bool IsOpen => true;
            public string NewLine { get; set; }
            public ICommunicationSetting Setting { get; set; }
        }

        private readonly FakeComm _comm = new FakeComm();
        private readonly MyDataCollection _results = new MyDataCollection();
        private readonly SComm _device;

        public SCommTests()
        {
            _device = new SComm(_comm, _results);
        }

        private static byte[] Data2Frame(int version, float voltage, bool goodChecksum)
        {
            // The frame is 5 leading bytes, a 4-byte int version, a 4-byte float voltage and one
            // checksum byte. That makes 14 bytes in all, and the checksum is taken over the first
            // 13.
            var frame = new List<byte> { 0xAA, 0xBB, 0xCC, 0x00, 0x08 };
            frame.AddRange(BitConverter.GetBytes(version));
            frame.AddRange(BitConverter.GetBytes(voltage));
            byte checksum = new MyData2().Checksum(frame, 0, frame.Count);
            // A bad frame adds one to the correct checksum. The byte cast wraps 255 to 0, so the
            // result always differs from the correct value.
            frame.Add(goodChecksum ? checksum : (byte)(checksum + 1));
            return frame.ToArray();
        }

        [Fact]
        public void TextLineSplitOverTwoChunksGivesDataAndOneEvent()
        {
            var seen = new List<int>();
            _results.Data1.GetNewData += m => seen.Add(m.Data);

            _comm.Push(Encoding.ASCII.GetBytes("xx^&12"));
            // No event fires until the line ends, because the first chunk leaves the number
            // incomplete.
            Assert.Empty(seen);
            _comm.Push(Encoding.ASCII.GetBytes("3 ok\r\n"));

            // The expected result has the text before the ^& marker skipped, and the digits 12 and
            // 3 joined across the two chunks into 123, reported once.
            Assert.Equal(new[] { 123 }, seen);
            Assert.Equal(123, _results.Data1.Data);
        }

        [Fact]
        public void BinaryFrameGivesVersionAndVoltageOnlyWithAGoodChecksum()
        {
            int events = 0;
            _results.Data2.GetNewData += m => events++;

            _comm.Push(Data2Frame(7, 3.5f, goodChecksum: false));
            // A frame with a wrong checksum must raise no event.
            Assert.Equal(0, events);

            byte[] frame = Data2Frame(5, 3.3f, goodChecksum: true);
            // The frame is split after 6 bytes, inside the version field, so SComm must keep the
            // partial frame until the rest arrives.
            _comm.Push(frame.Take(6).ToArray());
            _comm.Push(frame.Skip(6).ToArray());

            Assert.Equal(1, events);
            Assert.Equal(5, _results.Data2.Data.Version);
            Assert.Equal(3.3f, _results.Data2.Data.Voltage);
        }

        [Fact]
        public void RawHandlerThatThrowsInvalidOperationIsCalledOnce()
        {
            int calls = 0;
            _device.OnRaw += bytes =>
            {
                calls++;
                throw new InvalidOperationException();
            };

            _comm.Push(1, 2);
            _comm.Push(3);

            // The second chunk must not reach the handler again, and the thrown exception must not
            // escape Push.
            Assert.Equal(1, calls);
        }
    }
}
