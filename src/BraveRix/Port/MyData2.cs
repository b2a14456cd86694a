/*
 * Describes a binary frame that starts with a fixed mask and carries an additive checksum; Analyze
 * reads a version and a voltage into SampleData.
 */
using System;
using System.Collections.Generic;

namespace BraveRix.Port
{
    public class MyData2 : BinaryAnalyzeResult<SampleData>
    {
        public MyData2()
        {
            Mask = new byte[] { 0xAA, 0xBB, 0xCC };
            TimeOut = 5;
            // Adds the bytes in range, reducing modulo 42 after each step: bytes 40 and 5 give 40,
            // then 45 % 42 = 3.
            Checksum = delegate(List<byte> buf, int offset, int count)
            {
                byte sum = 0;
                for (int i = offset; i < offset + count; i++)
                {
                    sum = (byte)((sum + buf[i]) % 42);
                }
                return sum;
            };
        }

        public override void Analyze()
        {
            // The payload starts after the mask and the length field; with a 3-byte mask and
            // LenLength 2, Version comes from bytes 5-8 and Voltage from 9-12, in machine byte
            // order.
            int idx = Mask.Length + LenLength;
            Data.Version = BitConverter.ToInt32(Raw, idx);
            Data.Voltage = BitConverter.ToSingle(Raw, idx + 4);
            Valid = true;
        }
    }

}
