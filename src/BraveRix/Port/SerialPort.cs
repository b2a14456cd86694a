/*
 * Adapts System.IO.Ports.SerialPort to ICommunication: reads, writes, encoding and newline
 * settings pass through to one inner port, and its DataReceived is re-raised with this wrapper as
 * the argument. Open expects a SerialPortSetting and stores it only after the inner port has
 * opened.
 */
using System.Text;

namespace BraveRix.Port
{
    /// <summary>
    /// 基于 System.IO.Ports.SerialPort 的串口通讯。
    /// </summary>
    public class SerialPort : ICommunication
    {
        private readonly System.IO.Ports.SerialPort _port = new System.IO.Ports.SerialPort();

        public SerialPort()
        {
            // System.IO.Ports raises DataReceived on a worker thread, so handlers of this event
            // run there too.
            _port.DataReceived += (sender, e) => DataReceived?.Invoke(this);
        }

        public event DataReceivedHandler DataReceived;

        public void Close()
        {
            _port.Close();
        }

        /// <summary>
        /// Opens "COM" + Port at Baudrate; a port that cannot be opened throws.
        /// </summary>
        public bool Open(ICommunicationSetting setting)
        {
            // Any other setting type throws InvalidCastException here.
            var serialSetting = (SerialPortSetting)setting;
            // Port 3 becomes "COM3".
            _port.PortName = "COM" + serialSetting.Port;
            _port.BaudRate = serialSetting.Baudrate;
            _port.Open();
            // If _port.Open throws, Setting keeps its previous value.
            Setting = setting;
            return IsOpen;
        }

        public void Read(byte[] buffer, int offset, int count)
        {
            _port.Read(buffer, offset, count);
        }

        public string ReadExisting()
        {
            return _port.ReadExisting();
        }

        public string ReadLine()
        {
            return _port.ReadLine();
        }

        public void Write(string text)
        {
            _port.Write(text);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _port.Write(buffer, offset, count);
        }

        public void WriteLine(string text)
        {
            _port.WriteLine(text);
        }

        public int BytesToRead => _port.BytesToRead;

        public Encoding Encoding
        {
            get { return _port.Encoding; }
            set { _port.Encoding = value; }
        }

        public bool IsOpen => _port.IsOpen;

        public string NewLine
        {
            get { return _port.NewLine; }
            set { _port.NewLine = value; }
        }

        public ICommunicationSetting Setting { get; set; }
    }
}
