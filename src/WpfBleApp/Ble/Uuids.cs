using System.Collections.Generic;

namespace WpfBleApp.Ble
{
    public class Uuids
    {

        public const string WRITE = "6e400002-b5a3-f393-e0a9-e50e24dcca9e";
        public const string NOTIFY = "6e400003-b5a3-f393-e0a9-e50e24dcca9e";
        /// <summary>
        /// Instance field, unlike the static lists below; readCharacteristics and
        /// writeCharacteristics line up with it by index, so entries must be added to all three in
        /// step.
        /// </summary>
        public List<string> SERVICE = new List<string>
        {
              "0000ffe0-0000-1000-8000-00805f9b34fb",
              "6e400001-b5a3-f393-e0a9-e50e24dcca9e",
              "0000fff0-0000-1000-8000-00805f9b34fb",
              "00001234-0000-1000-8000-00805f9b34fb"
        };
        public const string GenericAccess = "00001800-0000-1000-8000-00805f9b34fb";
        public const string DeviceName = "00002a00-0000-1000-8000-00805f9b34fb";
        public static List<string> readCharacteristics = new List<string>
        {
            "0000ffe1-0000-1000-8000-00805f9b34fb",
            "6e400003-b5a3-f393-e0a9-e50e24dcca9e",
              "0000fff2-0000-1000-8000-00805f9b34fb",
              "00004500-0000-1000-8000-00805f9b34fb"
        };

        public static List<string> writeCharacteristics = new List<string>
        { "0000ffe1-0000-1000-8000-00805f9b34fb",
            "6e400002-b5a3-f393-e0a9-e50e24dcca9e",
            "0000fff3-0000-1000-8000-00805f9b34fb",
             "00004501-0000-1000-8000-00805f9b34fb"
        };

        /// <summary>
        /// fff2 is a read characteristic in readCharacteristics but a write characteristic here, so
        /// its role depends on which list is used.
        /// </summary>
        public static List<string> readCharacteristicsV5 = new List<string> { "0000fff1-0000-1000-8000-00805f9b34fb" };

        public static List<string> writeCharacteristicsV5 = new List<string> { "0000fff2-0000-1000-8000-00805f9b34fb" };
    }
}
