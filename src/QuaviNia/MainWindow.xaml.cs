/*
 * Connects to a tag reader over BLE or a serial port, sends request frames, and turns replies and
 * tag reports into log lines and tags on DeviceView. Chunks from either link go through AddData
 * into dataListQueue. A thread-pool loop started in Window_Loaded takes one chunk about every 100
 * ms under queueLock, and ParseQueueList routes it by its first byte, CurrentCmd and the open
 * BufferHexList or BufferASCIIList. After connecting, each reply sends the next request (Version,
 * Battery, ReadDeviceSN, ReadRecordCount), setting CurrentCmd first, and connectType picks the
 * link. Reading stored records bypasses the queue and waits on one TaskCompletionSource per
 * record.
 */
using Microsoft.Win32;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using WpfBleApp.Ble;
using WpfBleApp.Utils;
using BraveRix;
using BraveRix.Model;
using BraveRix.Port;
using System.Data.SQLite;
using System.Data;
using BraveRix.Utils;
using System.IO;

namespace QuaviNia
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Protocol constants used to build request lists. HEAD and Addr start every frame, the
        /// others are command codes, and CheckSum is the zero placed in the last slot before
        /// .checkSum() is called on the list.
        /// </summary>
        public static int HEAD = 0x0A;
        public static int Addr = 0xFF;
        public static int CheckSum = 0x00;
        public static int Version = 0x22;
        public static int WorkParams = 0x24;
        public static int Battery = 0x25;
        public static int ReadCard = 0x90;
        public static int ReadDeviceSN = 0x29;
        public static int DeviceTimeSync = 0x20;
        public static int OldReadCard = 0x55;
        public static int UploadTimeVersion = 0x2D;
        public static int ReadRecordCount = 0x40; //读取记录数
        /// <summary>
        /// The reply format reported by the reader; byte 7 of the WorkParams reply replaces the
        /// default 0x01. With 0x00, bare 0x55 chunks and unmatched continuation chunks go into
        /// BufferASCIIList; with any other value, bare 0x55 chunks go into BufferHexList.
        /// </summary>
        public int HtVarReceiveDataType { get; set; } = 0x01;
        /// <summary>
        /// 数据缓存列表
        /// </summary>
        public List<int> BufferHexList { get; set; }
        /// <summary>
        /// Bytes of an ASCII tag report, gathered across chunks until one ends in CR (0x0D) or LF
        /// (0x0A). _ParseASCIIData and _ParseASCIIDataV2 set it back to null after parsing.
        /// </summary>
        public List<int> BufferASCIIList { get; set; }
        /// <summary>
        /// The request the reader is expected to answer. ParseQueueList and _OnReceiveHexData use
        /// it to decide how a chunk without a recognised first byte is parsed. Null means no
        /// request is pending, and each step of the connect chain sets it before sending.
        /// </summary>
        public int? CurrentCmd { get; set; }

        /// <summary>
        /// Tells btnConnect_Click whether to connect or disconnect, and tells UpdateLanguageUI
        /// which button and status texts to show.
        /// </summary>
        private bool _isConnected = false;


        /// <summary>
        /// Shows "--" until a ReadDeviceSN reply arrives, then ten decimal digits. The value is
        /// copied into every tag built by _ParseScanTagData.
        /// </summary>
        public string DeviceSN { get; set; } = "--";


        List<ReadTagInfo> tagList = new List<ReadTagInfo>();

        /// <summary>
        /// The field initializer opens a helper on the bare file name, which is relative to the
        /// working directory. The constructor then points both fields at the copy under AppData.
        /// </summary>
        private static string _databasePath = "tags.db";
        public static SQLiteHelper sqlite = new SQLiteHelper(_databasePath);


        /// <summary>
        /// A single DeviceView kept for the window's lifetime, so whatever it holds survives
        /// switching to the other views.
        /// </summary>
        DeviceView _deviceView;


        FileRecordView filerecord;

        private Button lastClickedButton;
        BraveRix.DeviceSetting _deviceSetting;

        /// <summary>
        /// Set from the scan dialog in ConnectBlueTooth and null before the first BLE connection.
        /// The reply handlers only touch it when connectType is 0.
        /// </summary>
        public BleDevice bleDevice;
        private BluetoothLEDevice bluetoothLeDevice;
        private GattCharacteristic selectedCharacteristic;
        /// <summary>
        /// A null (indeterminate) IsChecked counts as false, as does an unchecked box.
        /// </summary>
        public bool HtVarIsDebug
        {
            get
            {
                // 检查当前线程是否有权访问该UI组件
                if (checkDebug.Dispatcher.CheckAccess())
                {
                    return checkDebug.IsChecked.HasValue && checkDebug.IsChecked.Value;
                }
                else
                {
                    // 如果没有权限，使用Dispatcher.Invoke在该组件的UI线程中执行
                    return checkDebug.Dispatcher.Invoke(() => checkDebug.IsChecked.HasValue && checkDebug.IsChecked.Value);
                }
            }
        }
        public string CommandFlag = "";
        /// <summary>
        /// Selects the link for requests: 0, the initial value, for BLE and 1 for the serial port.
        /// ConnectSerialPort sets 1 and ConnectBlueTooth sets 0.
        /// </summary>
        public int connectType = 0;
        public bool IsGetRecordCount = false;
        /// <summary>
        /// The number of stored records to request. It is parsed from tblockCount when
        /// btnReadDeviceRecords_Click starts, and the ReadRecordCount reply fills that text.
        /// </summary>
        public int RecordCount = 0;

        //电量数值
        public double BatteryLevel { get; set; }
        /// <summary>
        /// 收到命令回复
        /// </summary>
        private TaskCompletionSource<bool> _dataReceivedTaskCompletionSource;




        DateTime lastDt = DateTime.Now;

        List<byte> tempBytes = new List<byte>();
        /// <summary>
        /// 串口设备句柄
        /// </summary>
        SComm device = new SComm(new SerialPort(), new MyDataCollection());
        /// <summary>
        /// The index of the last record whose reply btnReadDeviceRecords_Click has awaited. The
        /// record receive handler writes it to the log.
        /// </summary>
        int lastRecordIndex = 0;
        /// <summary>
        /// Sets up languages, the port list and the views. It keeps the read and time buttons
        /// disabled until a link opens and moves the database to the user's AppData folder.
        /// sqlite.ClearRecord() runs on every start, as it does on each explicit disconnect.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            InitLanguages();
            ChangeLanguage("Resources/English.xaml");

            // ConnectSerialPort later reduces whatever item the user picks to its first run of
            // digits; for example "COM12" becomes port 12.
            comboBoxPort.ItemsSource = SerialPortHelper.GetAllPortNames();
            _deviceView = new DeviceView();

            filerecord = new FileRecordView();

            ContentDisplay.Content = _deviceView;


            _deviceSetting = new BraveRix.DeviceSetting();
            // The settings view gets a SerialPortHelper around this window's SComm device, so both
            // write to the same serial port.
            _deviceSetting.serialPort = new SerialPortHelper(device);
            btnSetTime.IsEnabled = false;
            btnRead.IsEnabled = false;
            labelStatus.Foreground = Brushes.Red;

            // open the connection or create if file not exists
            // 使用用户的App Data文件夹
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string dbFolder = System.IO.Path.Combine(appDataPath, "PelsaLix");

            // 确保文件夹存在
            if (!System.IO.Directory.Exists(dbFolder))
            {
                // Only reached when the folder is missing. CreateDirectory also creates any
                // missing parent folders.
                System.IO.Directory.CreateDirectory(dbFolder);
            }

            // The database moves to %AppData%\PelsaLix\tags.db. The static instance made with
            // the bare file name is replaced just below.
            _databasePath = System.IO.Path.Combine(dbFolder, "tags.db");

            sqlite = new SQLiteHelper(_databasePath);


            btnDevice.Background = Brushes.Blue;
            btnDevice.Foreground = Brushes.White;
            btnDevice.FontWeight = FontWeights.Bold;
            lastClickedButton = btnDevice;

            sqlite.ClearRecord();
        }

        /// <summary>
        /// 蓝牙连接状态改变触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BleDevice_ConnectionStateChanged(BleDevice sender, bool args)
        {
            // args is true when the link came up. The false branch undoes the connected state.
            if (args)
            {
                labelStatus.Foreground = Brushes.Blue;
            }
            else
            {
                // The reset goes through Dispatcher.Invoke so the controls are touched on their
                // own thread, whichever thread raised the event. It matches DisConnectBlueTooth
                // except that the database is left alone. Dropping BufferHexList keeps a
                // half-received hex report from being joined with data after a reconnect.
                this.Dispatcher.Invoke(() =>
                {
                    bleDevice.Disconnect();

                    _deviceView.AddLog(this.FindResource("connectDisconnect").ToString());
                    btnConnect.Content = this.FindResource("connect").ToString();
                    labelStatus.Content = this.FindResource("connectDisconnect").ToString();
                    labelStatus.Foreground = Brushes.Red;
                    _isConnected = false;
                    btnSetTime.IsEnabled = false;
                    btnRead.IsEnabled = false;
                    BluetoothRadioButton.IsEnabled = true;
                    SerialPortRadioButton.IsEnabled = true;
                    BufferHexList = null;
                });
            }
        }

        /// <summary>
        /// 蓝牙使能通知后进行监听特征值变更接收数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BleDevice_CharacteristicValueChanged(GattCharacteristic sender, byte[] args)
        {
            // BLE notifications are only logged here and queued with AddData. Parsing happens
            // later on the listener loop.
            Console.WriteLine(DateTime.Now.ToString() + "==========蓝牙-->" + WpfBleApp.Utils.Extensions.ToHex(args));
            if (this.HtVarIsDebug)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _deviceView.AddLog(this.FindResource("datarecev").ToString() + "<<<" + WpfBleApp.Utils.Extensions.ToHex(args));
                });
            }

            AddData(args);

        }

        private async void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            // The radio buttons are disabled while connected, so the link checked now is the one
            // that was opened.
            if (BluetoothRadioButton.IsChecked.Value)
            {
                if (_isConnected)
                {
                    DisConnectBlueTooth();

                }
                else
                {
                    ConnectBlueTooth();
                }
            }
            else
            {
                if (_isConnected)
                {
                    DisconnectSerialPort();
                }
                else
                {
                    ConnectSerialPort();
                }
            }
        }
        //计算
        private static byte[] GetFrameWithChecksum(byte[] data)
        {
            // 计算校验和
            byte checksum = CalculateChecksum(data);
            // 将计算出的校验和添加到数据帧的末尾
            byte[] frameWithChecksum = new byte[data.Length + 1];
            // Copies the frame and appends its two's-complement checksum, using the same rule as
            // CTPortHelper, so all bytes of the result add up to 0 modulo 256.
            Array.Copy(data, frameWithChecksum, data.Length);
            frameWithChecksum[frameWithChecksum.Length - 1] = checksum;

            return frameWithChecksum;
        }

        /// <summary>
        /// Example: 0A FF 02 25 sums to 304, and 304 mod 256 is 0x30, so the checksum is 0xD0.
        /// Empty input gives 0.
        /// </summary>
        private static byte CalculateChecksum(byte[] data)
        {
            int sum = 0;
            foreach (byte b in data)
            {
                sum += b;
            }
            byte checksum = (byte)(~sum + 1);
            return checksum;
        }



        private async void btnRead_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void ConnectBlueTooth()
        {
            try
            {
                // The scan dialog picks the device. Nothing here changes unless the dialog returns
                // true.
                ScanPage scan = new ScanPage();
                scan.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                bool? result = scan.ShowDialog();
                if (result.Value)
                {
                    bleDevice = scan.bleDevice;
                    // Both handlers are attached before Connect() is called. Incoming data then
                    // flows through BleDevice_CharacteristicValueChanged into the queue.
                    bleDevice.CharacteristicValueChanged += BleDevice_CharacteristicValueChanged;
                    bleDevice.ConnectionStateChanged += BleDevice_ConnectionStateChanged;
                    bleDevice.Connect();

                    _deviceView.AddLog(this.FindResource("connectSuccess").ToString());
                    labelStatus.Content = this.FindResource("connectSuccess").ToString();
                    labelStatus.Foreground = Brushes.Blue;
                    _isConnected = true;
                    btnConnect.Content = this.FindResource("disconnect").ToString();

                    try
                    {
                        // 设置数据帧的帧头
                        byte head = 0x0A;
                        byte addr = 0xFF;
                        byte len = 0x08;
                        byte cmd = 0x20;

                        // 获取当前上位系统时间
                        DateTime now = DateTime.Now;
                        // The year is sent as its offset from 2000 in one byte. The frame is the
                        // same 11-byte time frame that btnSetTime_Click builds.
                        int year = now.Year - 2000; // 获取年份
                        byte month = (byte)now.Month; // 获取月份
                        byte day = (byte)now.Day; // 获取日期
                        byte hour = (byte)now.Hour; // 获取小时
                        byte minute = (byte)now.Minute; // 获取分钟
                        byte second = (byte)now.Second; // 获取秒数

                        // 将时间数据存入数组中
                        byte[] timeData = new byte[] { (byte)year, month, day, hour, minute, second };

                        // 构建数据帧，并将时间数据存入数据帧中
                        byte[] commandFrame = new byte[10];
                        commandFrame[0] = head;
                        commandFrame[1] = addr;
                        commandFrame[2] = len;
                        commandFrame[3] = cmd;
                        Array.Copy(timeData, 0, commandFrame, 4, timeData.Length);

                        byte[] fullFrame = GetFrameWithChecksum(commandFrame);

                        await bleDevice.Write(fullFrame);
                    }
                    catch (Exception ex)
                    {

                        // Rethrown to the outer catch, which shows the connect-failure message
                        // box.
                        throw;
                    }
                    //1代表蓝牙开始设置工作参数
                    await Task.Delay(1000);
                    //读取HT机器工作参数
                    List<int> writeData = new List<int>() { HEAD, Addr, 0x02, WorkParams, CheckSum }.checkSum();
                    CurrentCmd = WorkParams;
                    await this.SendCommand(writeData.Select(b => (byte)b).ToArray());
                    //2 代表写入工作参数完毕
                    await Task.Delay(300);

                    List<int> data = new List<int> { HEAD, Addr, 0x02, Version, CheckSum }.checkSum();
                    // Setting CurrentCmd to Version starts the reply chain. The Version reply
                    // triggers the Battery request, the Battery reply triggers the ReadDeviceSN
                    // request, and that reply triggers the ReadRecordCount request.
                    CurrentCmd = Version;

                    await this.SendCommand(data.Select(b => (byte)b).ToArray());

                    // btnRead is enabled only here, on the BLE path. ConnectSerialPort enables
                    // only the time button.
                    btnSetTime.IsEnabled = true;
                    btnRead.IsEnabled = true;

                    BluetoothRadioButton.IsEnabled = false;
                    SerialPortRadioButton.IsEnabled = false;

                    // connectType 0 tells the reply chain and btnSetTime_Click to use the BLE link.
                    connectType = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.FindResource("connectFail").ToString() + ": " + ex.Message);
            }

        }
        /// <summary>
        /// 断开蓝牙连接
        /// </summary>
        private async void DisConnectBlueTooth()
        {
            try
            {
                // Besides resetting the controls, this drops BufferHexList and clears the database
                // records.
                bleDevice.Disconnect();

                _deviceView.AddLog(this.FindResource("connectDisconnect").ToString());
                btnConnect.Content = this.FindResource("connect").ToString();
                labelStatus.Content = this.FindResource("connectDisconnect").ToString();
                labelStatus.Foreground = Brushes.Red;
                _isConnected = false;
                btnSetTime.IsEnabled = false;
                btnRead.IsEnabled = false;
                BluetoothRadioButton.IsEnabled = true;
                SerialPortRadioButton.IsEnabled = true;
                BufferHexList = null;

                sqlite.ClearRecord();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.FindResource("disconnectFail").ToString() + ": " + ex.Message);
            }
        }
        /// <summary>
        /// 连接串口设备
        /// </summary>
        private void ConnectSerialPort()
        {
            try
            {
                if (comboBoxPort.SelectedItem != null)
                {
                    SerialPortSetting setting = new SerialPortSetting();
                    // The serial link always runs at 115200 baud. The port number is the first run
                    // of digits in the selected name, and a name with no digits makes int.Parse
                    // throw, which ends in the connect-failure message.
                    setting.Baudrate = 115200;
                    setting.Port = int.Parse(Regex.Match(comboBoxPort.SelectedItem.ToString(), @"\d+").Value);
                    // Nothing changes unless Open returns true, and a false result shows no
                    // message.
                    if (device.Comm.Open(setting))
                    {
                        //主控方代表配置为串口控制
                        connectType = 1;
                        btnConnect.Content = this.FindResource("disconnect").ToString();
                        _deviceView.AddLog(this.FindResource("connectSuccess").ToString());
                        labelStatus.Content = this.FindResource("connectSuccess").ToString();
                        labelStatus.Foreground = Brushes.Blue;
                        _isConnected = true;
                        btnConnect.Content = this.FindResource("disconnect").ToString();
                        btnSetTime.IsEnabled = true;
                        BluetoothRadioButton.IsEnabled = false;
                        SerialPortRadioButton.IsEnabled = false;
                        //--------------读取HT机器工作参数--------》
                        List<int> writeData = new List<int> { HEAD, Addr, 0x02, WorkParams, CheckSum }.checkSum();
                        byte[] cmd = writeData.Select(b => (byte)b).ToArray();
                        Console.WriteLine(String.Format("==========WorkParams-->"));
                        //--------------读取HT机器工作参数--------------------<

                        //-------------------读取设备版本----------------------->
                        List<int> data = new List<int> { HEAD, Addr, 0x02, Version, CheckSum }.checkSum();
                        // The Version request written here starts the same reply chain as on BLE.
                        CurrentCmd = Version;
                        cmd = data.Select(b => (byte)b).ToArray();
                        device.Comm.Write(cmd, 0, cmd.Length);
                        Console.WriteLine(String.Format("==========Version-->"));
                        Task.Delay(300);
                        //-------------------读取设备版本-----------------------<


                    }
                }
                else
                {
                    MessageBox.Show(this.FindResource("selectPort").ToString());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.FindResource("connectFail").ToString() + ": " + ex.Message);
            }
        }
        /// <summary>
        /// 断开串口设备
        /// </summary>
        private void DisconnectSerialPort()
        {
            try
            {
                // Closes the port, resets the controls and clears the database records.
                device.Comm.Close();

                _deviceView.AddLog(this.FindResource("connectDisconnect").ToString());
                btnConnect.Content = this.FindResource("connect").ToString();
                labelStatus.Content = this.FindResource("connectDisconnect").ToString();
                labelStatus.Foreground = Brushes.Red;
                _isConnected = false;
                btnSetTime.IsEnabled = false;
                btnRead.IsEnabled = false;
                BluetoothRadioButton.IsEnabled = true;
                SerialPortRadioButton.IsEnabled = true;

                sqlite.ClearRecord();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this.FindResource("disconnectFail").ToString() + ": " + ex.Message);
            }
        }


        #region 按钮事件

        private void btnDevice_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonStyle(sender as Button);


            ContentDisplay.Content = _deviceView;
        }
        private void btnFileRecord_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonStyle(sender as Button);

            // A new FileRecordView replaces the previous one on every click.
            filerecord = new FileRecordView();
            ContentDisplay.Content = filerecord;
        }
        private void btnSetTime_Click(object sender, RoutedEventArgs e)
        {
            // connectType 0 means a BLE connection, which uses CTPortHelper. Any other value builds
            // the same time frame here and writes it to the serial port.
            if (connectType == 0)
            {
                // CTPortHelper.SetDeviceTime is async void, so this call returns once the BLE
                // write has been started.
                CTPortHelper.SetDeviceTime(bleDevice);
            }
            else
            {
                // 设置数据帧的帧头
                byte head = 0x0A;
                byte addr = 0xFF;
                byte len = 0x08;
                byte cmd = 0x20;

                // 获取当前上位系统时间
                DateTime now = DateTime.Now;
                int year = now.Year - 2000; // 获取年份
                byte month = (byte)now.Month; // 获取月份
                byte day = (byte)now.Day; // 获取日期
                byte hour = (byte)now.Hour; // 获取小时
                byte minute = (byte)now.Minute; // 获取分钟
                byte second = (byte)now.Second; // 获取秒数

                // 将时间数据存入数组中
                byte[] timeData = new byte[] { (byte)year, month, day, hour, minute, second };

                // 构建数据帧，并将时间数据存入数据帧中
                byte[] commandFrame = new byte[10];
                commandFrame[0] = head;
                commandFrame[1] = addr;
                commandFrame[2] = len;
                commandFrame[3] = cmd;
                Array.Copy(timeData, 0, commandFrame, 4, timeData.Length);

                byte[] fullFrame = GetFrameWithChecksum(commandFrame);

                device.Comm.Write(fullFrame, 0, fullFrame.Length);
            }
            // Logged right after the write is started on either link. The BLE write's result is
            // not awaited here.
            _deviceView.AddLog(this.FindResource("timeSyncSuccess").ToString());

        }


        #endregion

        /// <summary>
        /// Keeps exactly one navigation button highlighted: the constructor marks btnDevice, and
        /// each click moves the highlight. A null clickedButton, from a sender that is not a
        /// Button, throws at the first style assignment.
        /// </summary>
        private void ChangeButtonStyle(Button clickedButton)
        {
            // 恢复上一个点击的按钮样式
            if (lastClickedButton != null)
            {
                lastClickedButton.Background = Brushes.White;
                lastClickedButton.Foreground = Brushes.Black;
                lastClickedButton.FontWeight = FontWeights.Normal;
            }

            // 应用新的按钮样式
            clickedButton.Background = Brushes.Blue;
            clickedButton.Foreground = Brushes.White;
            clickedButton.FontWeight = FontWeights.Bold;

            // 更新最后点击的按钮
            lastClickedButton = clickedButton;
        }

        /// <summary>
        /// Checked can be raised while the XAML is still loading, before labelPort and comboBoxPort
        /// exist. The null checks make those early calls do nothing, and Window_Loaded applies the
        /// same visibility once loading is done.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // 根据选中的单选按钮更新控件的可见性
            if (labelPort != null && comboBoxPort != null)
            {
                if (BluetoothRadioButton.IsChecked == true && labelPort != null && comboBoxPort != null)
                {
                    labelPort.Visibility = Visibility.Hidden;
                    comboBoxPort.Visibility = Visibility.Hidden;
                }
                else if (SerialPortRadioButton.IsChecked == true && labelPort != null && comboBoxPort != null)
                {
                    labelPort.Visibility = Visibility.Visible;
                    comboBoxPort.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 特征值可写使用此写入方式写入数据
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public async Task<bool> SendCommand(byte[] command)
        {
            bool result = false;
            try
            {
                // The checksum is appended to whatever command is passed in. Any exception,
                // including one from a missing bleDevice, turns into false, and a false result
                // ends the record loop in btnReadDeviceRecords_Click.
                byte[] fullFrame = GetFrameWithChecksum(command);
                System.Diagnostics.Debug.WriteLine("读取数据 <<< " + WpfBleApp.Utils.Extensions.ToHex(fullFrame) + " / " + System.Text.Encoding.UTF8.GetString(fullFrame));
                result = await bleDevice.Write(fullFrame);

            }
            catch (Exception)
            {

            }

            return result;
        }

        Queue<byte> dataQueue = new Queue<byte>();

        /// <summary>
        /// Holds one entry per received chunk in arrival order. Chunk boundaries are kept, and
        /// ParseQueueList consumes one entry per call.
        /// </summary>
        Queue<List<byte>> dataListQueue = new Queue<List<byte>>();

        /// <summary>
        /// Guards dataListQueue between the receive callbacks in AddData and the listener loop.
        /// </summary>
        private readonly object queueLock = new object();
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 根据选中的单选按钮更新控件的可见性
            if (BluetoothRadioButton.IsChecked == true)
            {
                labelPort.Visibility = Visibility.Hidden;
                comboBoxPort.Visibility = Visibility.Hidden;
            }
            else if (SerialPortRadioButton.IsChecked == true)
            {
                labelPort.Visibility = Visibility.Visible;
                comboBoxPort.Visibility = Visibility.Visible;
            }

            // The token source is local and never cancelled, so the listener loop runs until the
            // process ends.
            CancellationTokenSource cts = new CancellationTokenSource();
            var t = Task.Run(() => StartListening(cts.Token));

            // 添加原始数据接收事件处理程序
            device.OnRaw += Device_OnRaw;
            if (device.Results is MyDataCollection results)
            {
                results.Data1.GetNewData += Data1_GetNew;
                results.Data2.GetNewData += Data2_GetNew;
            }
        }



        private void Data1_GetNew(AnalyzeResult<int> m)
        {
        }

        private void Data2_GetNew(AnalyzeResult<SampleData> m)
        {
           
        }


        private void Device_OnRaw(byte[] bytes)
        {
            // The chunk is queued first, and the debug log line then goes through the UI thread.
            AddData(bytes);
            if (this.HtVarIsDebug)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _deviceView.AddLog("---收到数据<<<" + WpfBleApp.Utils.Extensions.ToHex(bytes));
                });
            }
        }

        /// <summary>
        /// 读取设备存储的记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnReadDeviceRecords_Click(object sender, RoutedEventArgs e)
        {
            IsGetRecordCount = true;
            // The normal handler is swapped out so record replies skip the queue and the
            // ParseQueueList routing. The swap is undone after the loop, including when the loop
            // stops early.
            bleDevice.CharacteristicValueChanged -= BleDevice_CharacteristicValueChanged;
            bleDevice.CharacteristicValueChanged += BleDevice_CharacteristicValueReceived;
            // For example, "3" requests indices 0, 1 and 2. Text that does not parse gives 0, and
            // no request is sent.
            int.TryParse(tblockCount.Text, out RecordCount);
            for (int i = 0; i < RecordCount; i++)
            {
                _dataReceivedTaskCompletionSource = new TaskCompletionSource<bool>();
                // One record is requested per round trip, by index. The loop waits for the reply
                // before asking for the next, and ends when a request cannot be sent.
                if (!await SendCommand(BuildCommandPacket((uint)i, 0x01)))
                    break;
                // Waits with no time limit until the receive handler has buffered a full reply.
                await _dataReceivedTaskCompletionSource.Task;
                lastRecordIndex = i;
            }
            bleDevice.CharacteristicValueChanged -= BleDevice_CharacteristicValueReceived;
            bleDevice.CharacteristicValueChanged += BleDevice_CharacteristicValueChanged;
        }

        List<byte> receiveData = new List<byte>();
        /// <summary>
        /// Chunks are collected on the UI thread until at least 22 bytes are present. The 16 bytes
        /// from offset 5 are then parsed as one record, and the rest of the buffer is dropped.
        /// </summary>
        private void BleDevice_CharacteristicValueReceived(GattCharacteristic sender, byte[] args)
        {
            Debug.WriteLine(args.Length);
            this.Dispatcher.Invoke(() =>
            {
                // Runs on the UI thread through Dispatcher.Invoke, so receiveData is only ever
                // touched there.
                receiveData.AddRange(args);
                if (receiveData.Count >= 22)
                {
                    byte[] result = new byte[16];
                    // For a 22-byte reply, the record is bytes 5..20, which go to
                    // ParseScanTagData.
                    Array.Copy(receiveData.ToArray(), 5, result, 0, 16);
                    _deviceView.AddLog(lastRecordIndex.ToString());
                    var tag = ParseScanTagData(result);
                    if (tag != null)
                    {
                        _deviceView.AddLog(String.Format("{0}{1}{2}", tag.TagType, tag.CountryCode, tag.Id));
                        _deviceView.AddTag(tag);
                    }
                    receiveData.Clear();
                    _dataReceivedTaskCompletionSource?.SetResult(true);
                }
            });
        }

        /// <summary>
        /// Decodes a 16-byte stored record. Bytes 1..2 are the country code, big-endian and capped
        /// at 999, and bytes 3..7 are the id with byte 7 most significant. The time is the moment
        /// of parsing, not a value from the record. Fewer than 8 bytes give null.
        /// </summary>
        public ReadTagInfo ParseScanTagData(byte[] data)
        {
            if (data.Length < 8) return null;//数据长度错误
            int countryCode = (data[1] & 0xFF) << 8 | data[2] & 0xFF;
            if (countryCode > 999) countryCode = 999;
            long id = 0;
            for (int i = 0; i < 5; i++)
            {
                id <<= 8;
                // Byte 7 is shifted in first, so it ends up most significant: bytes 3..7 = 39 30
                // 00 00 00 give 0x3039 = 12345.
                id += (data[7 - i] & 0xFF);
            }

            string countryCodeString = countryCode.ToString("D3");
            // The id is padded to 12 digits, then two or three leading zeros are dropped. So 12345
            // becomes "000000012345" and then "000012345", and 1234567890 becomes "001234567890"
            // and then "1234567890". A 13-digit id keeps its full length.
            string idString = id.ToString("D12");

            // 判断前3位是否为000
            if (idString.StartsWith("000"))
            {
                idString = idString.Substring(3);
            }
            // 判断前2位是否为00
            else if (idString.StartsWith("00"))
            {
                idString = idString.Substring(2);
            }

            string tagType = this.ParseTypeWithData(data[1]);
            string time = string.Empty;
            try
            {
                // The invariant culture keeps the separators as "/" and ":" whatever the user's
                // locale.
                time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                System.Console.WriteLine($"异常: {e}");
                time = string.Empty;
            }
            ReadTagInfo tag = new ReadTagInfo
            {
                TagType = tagType,
                Id = idString,
                Time = time,
                CountryCode = countryCodeString
            };
            return tag;
        }

        /// <summary>
        /// Uses the same code table as CTPortHelper.ParseHexTypeWithData and _ParseHexTypeWithData:
        /// 0, 1, 2 and 6 are named, and anything else is "none".
        /// </summary>
        private string ParseTypeWithData(byte data)
        {
            string type = "none";
            switch (data)
            {
                case 0:
                    type = "FDXB";
                    break;
                case 1:
                    type = "HDX";
                    break;
                case 2:
                    type = "FDXA";
                    break;
                case 6:
                    type = "Fever Check";
                    break;
            }

            return type;
        }

        /// <summary>
        /// 从接收的数据中提取有效数据段
        /// </summary>
        /// <param name="receivedData"></param>
        /// <returns></returns>
        public List<byte> ParseData(List<byte> receivedData)
        {
            // Scans for a frame starting 0B FF and takes byte 2 as the frame length. A nonzero
            // byte 3 skips frameLength + 3 bytes. A zero byte 3 returns the payload whose length
            // is in byte 4, starting at byte 5; for example 0B FF 05 00 02 AA BB gives [AA, BB].
            // An incomplete frame, or no frame at all, returns an empty list.
            List<byte> payload = new List<byte>();
            int index = 0;
            while (index < receivedData.Count)
            {
                if (receivedData[index] != 0x0B || receivedData[index + 1] != 0xFF)
                {
                    index++;
                    continue;
                }

                int frameLength = receivedData[index + 2];
                if (index + frameLength + 2 > receivedData.Count)
                {
                    break;
                }

                if (receivedData[index + 3] != 0x00)
                {
                    index += frameLength + 3;
                }
                else
                {
                    int payloadLength = receivedData[index + 4];
                    payload = receivedData.GetRange(index + 5, payloadLength);
                    break;
                }
            }
            return payload;
        }

        /// <summary>
        /// 构建读取记录的命令帧
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="recordCount"></param>
        /// <returns></returns>
        private byte[] BuildCommandPacket(uint startIndex, byte recordCount)
        {
            // Builds the 9-byte request for records starting at startIndex: 0A FF 07 41, four
            // index bytes, then the record count. SendCommand adds the checksum later, so LEN 07
            // covers the command byte, five data bytes and the checksum.
            byte[] packet = new byte[9];
            packet[0] = 0x0A;
            packet[1] = 0xFF;
            packet[2] = 0x07;
            packet[3] = 0x41;
            // 起始序号按大端序写入
            byte[] indexBytes = BitConverter.GetBytes(startIndex);
            Array.Reverse(indexBytes);
            Array.Copy(indexBytes, 0, packet, 4, 4);
            packet[8] = recordCount;
            return packet;
        }


        /// <summary>
        /// 添加数据到队列中
        /// </summary>
        /// <param name="data"></param>
        public void AddData(byte[] data)
        {
            lock (queueLock)
            {
                // Empty chunks are dropped. ToList copies the bytes, so the caller may reuse its
                // array.
                if (data.Length != 0)
                {
                    dataListQueue.Enqueue(data.ToList());
                }
            }
            Console.WriteLine("1.--------当前队列内容: " + BitConverter.ToString(dataQueue.ToArray()).Replace("-", " "));
        }

        /// <summary>
        /// 启动监听线程，每隔一段时间从队列中取数据解析
        /// </summary>
        public void StartListening(CancellationToken cancellationToken)
        {
            Console.WriteLine("开始监听数据队列...");
            while (!cancellationToken.IsCancellationRequested)
            {
                // Parsing happens inside the lock and is waited for, awaits included, so AddData
                // and the next parse wait until ParseQueueList has finished.
                lock (queueLock)
                {
                    if (dataQueue.Count > 0)
                    {
                        // 输出当前队列的内容
                        Console.WriteLine("2.-------当前队列内容: " + BitConverter.ToString(dataQueue.ToArray()).Replace("-", " "));
                    }

                    ParseQueueList().GetAwaiter().GetResult();
                }

                // Each pass parses at most one chunk, so about ten chunks a second at most leave
                // the queue. A faster stream waits in dataListQueue.
                Thread.Sleep(100); // 控制监听的频率
            }
            Console.WriteLine("监听线程结束");
        }

        /// <summary>
        /// Copies the whole queue to read one element. The index must be in 0..Count-1, or the
        /// method throws.
        /// </summary>
        private static byte PeekAtIndex(Queue<byte> queue, int index)
        {
            if (index < 0 || index >= queue.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "索引超出队列范围");

            return queue.ToArray()[index];
        }

        /// <summary>
        /// 解析Queue中的数据，解析完毕的将移除queue
        /// </summary>
        private async Task ParseQueueList()
        {
            // Handles one chunk per call, and an empty queue does nothing.
            if (dataListQueue.Count == 0) { return; }

            List<int> data = dataListQueue.Dequeue().Select(b => (int)b).ToList();

            int length = data.Count;
            // The first byte selects the branch. 0x80, 0x8E, 0x55 or 0xAA, 0x88, 0x33 and
            // UploadTimeVersion (0x2D) are matched by value, and other chunks fall through to
            // CurrentCmd and the open buffers. Branches are tested in order, so the tag-report
            // branch also takes every chunk while a hex buffer is open and either began with 0x55
            // or does not yet end in CR.
            int msgType = data[0];
            Console.WriteLine(DateTime.Now.ToString() + "==========BufferHexList-->" + WpfBleApp.Utils.Extensions.hexDataToString(data));
            // 0x80 means the device is ready. Older BLE devices get the battery command; newer
            // ones, and a device on the serial port (connectType 1), get the serial-number request.
            if (msgType == 0x80)
            {
                Console.WriteLine("设备连接准备就绪，读取电量数据");
                if (connectType == 0 && bleDevice.HtVarIsOldDevice)
                {
                    await SendCommand(CTPortHelper.GetBatteryLevelCommandFrame);
                }
                else
                {
                    List<int> sendData = new List<int> { HEAD, Addr, 0x02, ReadDeviceSN, CheckSum }.checkSum();
                    if (connectType == 0)
                    {
                        await this.SendCommand(sendData.Select(b => (byte)b).ToArray());
                    }
                    else
                    {
                        byte[] frame = sendData.Select(b => (byte)b).ToArray();
                        device.Comm.Write(frame, 0, frame.Length);
                    }
                }
            }
            else if (msgType == 0x8e)
            {
                if (data.Count < 3)
                {
                    Console.WriteLine(" 电量数据不足3位，忽略");
                    return;
                }

                // The level is the byte before the last; for example 8E ... 5A CS gives 90. Unlike
                // the Battery step in _OnReceiveHexData, this requests nothing further.
                var level = data[data.Count - 2];
                BatteryLevel = level;
                Console.WriteLine("电量显示了");

                this.Dispatcher.Invoke(() =>
                {
                    tblockBattery.Text = BatteryLevel.ToString();
                });
            }
            //接收标签数据，如果数据在一个包里，直接进入上报，否则将数据聚合在一起
            else if (msgType == OldReadCard || msgType == 0xAA || BufferHexList != null && (BufferHexList[0] == OldReadCard || BufferHexList.Last() != 0x0D))
            {

                Console.WriteLine("收到主动上报的标签数据");
                //设备2023年9月的新型号，输出ASCII码
                if (msgType == OldReadCard && length == 1)
                {
                    Console.WriteLine("9月新设备");
                    //ASCII
                    if (this.HtVarReceiveDataType == 0x00)
                    {
                        if (BufferASCIIList == null)
                        {
                            BufferASCIIList = new List<int>();
                            BufferASCIIList.AddRange(data);
                        }
                        else
                        {
                            BufferASCIIList.AddRange(data);
                        }
                    }
                    else//Hex
                    {
                        if (BufferHexList == null)
                        {
                            BufferHexList = new List<int>();
                            BufferHexList.AddRange(data);
                        }
                        else
                        {
                            BufferHexList.AddRange(data);
                        }
                    }

                    return;
                }

                // Hex collection is used when a hex buffer is still open and does not end in CR,
                // or when byte 0 or byte 1 is 0xAA. Otherwise the chunk starts a fresh ASCII
                // report in the else branch. Byte 1 is read, so the chunk must have at least two
                // bytes here.
                if (!((BufferHexList == null || BufferHexList.Last() == 0x0D) && data[1] != 0xAA) || data[0] == 0xAA)
                {
                    if (BufferHexList == null)
                    {
                        BufferHexList = new List<int>() { };
                    }
                    //暂存
                    BufferHexList.AddRange(data);
                    // With fewer than 20 buffered bytes the report is incomplete. The next chunk
                    // comes back here as long as the buffer does not end in CR.
                    if (BufferHexList.Count < 20)
                    {
                        //数据不足标准包长20
                        return;
                    }
                    //判断标准协议解析
                    if (data.Last() == 0x0D)
                    {
                        if (data[0] == 0xAA && data.Count == 37)
                        {
                            ReadTagInfo tag = _ParseASCIIData(BufferHexList.Skip(6).ToList());
                            tag.ConvertTemperature();
                            if (tag != null)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    _deviceView.AddLog(tag);
                                    _deviceView.AddTag(tag);
                                });
                                //清空暂存
                                BufferHexList = null;

                                return;
                            }
                        }
                        else
                        {
                            //ascill解析
                            ReadTagInfo tag = _ParseASCIIData(BufferHexList);
                            tag.ConvertTemperature();
                            if (tag != null)
                            {
                                this.Dispatcher.Invoke(() =>
                                {
                                    _deviceView.AddLog(tag);
                                    _deviceView.AddTag(tag);
                                });
                                //清空暂存
                                BufferHexList = null;
                                return;
                            }
                        }
                    }
                    //Hex解析0x0a
                    if (data.Last() == 0x0A)
                    {
                        // A report ending in LF is binary and laid out like
                        // CTPortHelper.GetTagID's input: byte 2 is the type, 3..4 the country,
                        // 5..9 the id, 10..11 the temperature in tenths and 12..15 Unix seconds.
                        Console.WriteLine("BufferHexList-->" + WpfBleApp.Utils.Extensions.hexDataToString(BufferHexList));
                        //温度标签
                        var bufferHexDataType = BufferHexList[2];
                        var type = _ParseHexTypeWithData(bufferHexDataType);
                        var idHex = "";
                        for (var i = 5; i < 10; i++)
                        {
                            var value = BufferHexList[i].ToString("X2");
                            idHex += value;
                        }
                        var country = "";
                        for (var i = 3; i < 5; i++)
                        {
                            var value = BufferHexList[i].ToString("X2");
                            country += value;
                        }
                        var countryCode = $"{WpfBleApp.Utils.Extensions.hexToInt(country):D3}";
                        var deviceId = "";
                        // FDXA ids (type 0x02) are kept as ten upper-case hex digits. Other types
                        // are shown in decimal, padded to 12 digits. The result reads "TYPE CCC
                        // ID".
                        if (bufferHexDataType == 0x02)
                        {
                            deviceId = idHex.ToUpper();
                            deviceId = type + " " + countryCode + " " + deviceId;
                        }
                        else
                        {
                            deviceId = $"{WpfBleApp.Utils.Extensions.hexToInt(idHex):D12}";
                            deviceId = type + " " + countryCode + " " + deviceId;
                        }

                        Console.WriteLine("收到主动上报的标签数据：" + deviceId);
                        var temperatureBytes = BufferHexList.GetRange(10, 2);
                        var temperature = WpfBleApp.Utils.Extensions.hexDataToString(temperatureBytes);
                        temperature = $"{WpfBleApp.Utils.Extensions.hexToInt(temperature):D2}";
                        // The raw value is in tenths, so 370 becomes "37.0". A zero reading is
                        // shown as "--".
                        temperature = (int.Parse(temperature) * 0.1).ToString("F1", CultureInfo.InvariantCulture);
                        if (temperature == "0.0")
                        {
                            temperature = "--";
                        }

                        // 确保deviceId不是null
                        deviceId = deviceId ?? "";
                        string formattedDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        string timestring = WpfBleApp.Utils.Extensions.hexDataToString(BufferHexList.GetRange(12, 4));
                        // Bytes 12..15 are read as hex text and parsed in base 16; for example 00
                        // 00 0E 10 gives 3600 seconds. The time is then moved a fixed 8 hours from
                        // UTC, whatever the PC's time zone, and formatted in the current culture's
                        // default pattern.
                        long timestamp = Convert.ToInt64(timestring, 16);
                        // 将时间戳转为DateTime对象
                        DateTime utcTime = DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

                        // 计算东八区时间
                        DateTime beijingTime = utcTime.AddHours(8);
                        //得到字符串
                        formattedDate = beijingTime.ToString();
                        var tag = new ReadTagInfo
                        {
                            TagType = type,
                            Temperature = temperature,
                            Time = formattedDate,
                            Id = deviceId,
                        };
                        tag.ConvertTemperature();
                        if (tag != null)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                _deviceView.AddLog(tag);
                                _deviceView.AddTag(tag);
                            });
                        }

                        //清空暂存
                        BufferHexList = null;
                        return;
                    }

                    if (BufferHexList.Last() != 0x0D) return;
                    Console.WriteLine("BufferHexList-->" + WpfBleApp.Utils.Extensions.hexDataToString(BufferHexList));
                }
                else
                {
                    // Marks that an old-style ASCII report is in progress. The CurrentCmd ==
                    // OldReadCard branch below then appends the following chunks until a CR or LF
                    // arrives.
                    this.CurrentCmd = OldReadCard;
                    // A new ASCII buffer replaces any earlier one, and a report that already ends
                    // in CR or LF is parsed at once.
                    BufferASCIIList = new List<int>();
                    BufferASCIIList.AddRange(data);
                    if (BufferASCIIList[BufferASCIIList.Count - 1] == 0x0D || BufferASCIIList[BufferASCIIList.Count - 1] == 0x0A)
                    {
                        ReadTagInfo tag = _ParseASCIIData(BufferASCIIList);
                        tag.ConvertTemperature();
                        if (tag != null)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                _deviceView.AddLog(tag);
                                _deviceView.AddTag(tag);
                            });
                        }
                    }
                    else
                    {
                        Console.WriteLine("继续接收");
                    }


                }

            }
            //被动读取标签数据
            else if (msgType == 0x88)
            {
                // Passively read tags are binary; _ParseScanTagData describes the layout. Chunks
                // shorter than 9 bytes give null and are ignored.
                ReadTagInfo tag = _ParseScanTagData(data);
                tag?.ConvertTemperature();
                if (tag != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        _deviceView.AddLog(tag);
                        _deviceView.AddTag(tag);
                    });
                }

            }
            //  上位机收到指令需回复的命令验证
            else if (this.CurrentCmd == WorkParams)
            {

                // The work-parameter reply must be longer than 7 bytes and must not start with
                // 0x0B. Its byte 7 becomes HtVarReceiveDataType, and CurrentCmd is cleared. Other
                // chunks leave CurrentCmd at WorkParams.
                if (data.Count > 7 && data[0] != 0x0B)
                {
                    int dataType = data[7];
                    this.HtVarReceiveDataType = dataType;
                    this.CurrentCmd = null;
                }
            }
            //收到的标签数据没有换行
            else if (BufferASCIIList != null && BufferASCIIList.Count > 0 && BufferASCIIList.Last() != 0x0D)
            {
                // Continues an open ASCII report. When this chunk ends the report, the comma
                // format (V2) is used if CurrentCmd is UploadTimeVersion, and the space format
                // otherwise. When HtVarReceiveDataType is not 0x00, an unfinished chunk is also
                // passed to _OnReceiveHexData.
                BufferASCIIList.AddRange(data);
                if (data.Last() == 0x0D || data.Last() == 0x0A)
                {
                    if (this.CurrentCmd == UploadTimeVersion)
                    {
                        ReadTagInfo tag = _ParseASCIIDataV2(BufferASCIIList);
                        tag.ConvertTemperature();
                        if (tag != null)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                _deviceView.AddLog(tag);
                                _deviceView.AddTag(tag);
                            });
                        }
                    }
                    else
                    {
                        ReadTagInfo tag = _ParseASCIIData(BufferASCIIList);
                        tag.ConvertTemperature();
                        if (tag != null)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                _deviceView.AddLog(tag);
                                _deviceView.AddTag(tag);
                            });
                        }
                    }
                }
                else if (this.HtVarReceiveDataType == 0x00 && BufferASCIIList != null)
                {
                    if (data.Last() == 0x0D || data.Last() == 0x0A)
                    {
                        ReadTagInfo tag = _ParseASCIIData(BufferASCIIList);
                        tag.ConvertTemperature();
                        if (tag != null)
                        {
                            this.Dispatcher.Invoke(() =>
                            {
                                _deviceView.AddLog(tag);
                                _deviceView.AddTag(tag);
                            });
                        }
                    }
                    else
                    {
                        Console.WriteLine("继续接收");
                    }

                }
                else
                {
                    await _OnReceiveHexData(data);
                }
            }
            else if (msgType == 0x33)
            {
                //去获取时间
                string timeText = "";
                foreach (var item in data)
                {
                    try
                    {
                        timeText += Encoding.UTF8.GetString(new byte[] { (byte)item });
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine($"解析发生异常: {e}");
                    }
                }
                string last = Encoding.UTF8.GetString(new byte[] { (byte)data[0], (byte)data[1] });
            }
            //处理最新版本上报时间版本
            else if (msgType == UploadTimeVersion)
            {

                // Starts or extends a V2 report. Until a chunk ends in CR or LF, CurrentCmd stays
                // UploadTimeVersion. Continuation chunks, which do not start with 0x2D, then reach
                // the V2 parser through the open-buffer branch above.
                if (BufferASCIIList == null)
                {
                    BufferASCIIList = new List<int>();
                }

                if (BufferASCIIList != null)
                {
                    BufferASCIIList.AddRange(data);
                }


                if (BufferASCIIList != null && (data.Last() == 0x0D || data.Last() == 0x0A))
                {
                    ReadTagInfo tag = _ParseASCIIDataV2(BufferASCIIList);
                    tag.ConvertTemperature();
                    if (tag != null)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            _deviceView.AddLog(tag);
                            _deviceView.AddTag(tag);
                        });
                    }
                }
                else
                {
                    this.CurrentCmd = UploadTimeVersion;
                    Console.WriteLine("继续接收");
                }
            }
            else if (this.CurrentCmd == OldReadCard && BufferASCIIList != null)
            {
                // Continues an old-style report. Once a chunk ends in CR or LF the buffer is
                // parsed, and _ParseASCIIData resets BufferASCIIList to null.
                BufferASCIIList.AddRange(data);
                if (data.Last() == 0x0D || data.Last() == 0x0A)
                {
                    _ParseASCIIData(BufferASCIIList);

                }
                else
                {
                    Console.WriteLine("继续接收");
                }
            }
            else if (this.HtVarReceiveDataType == 0x00 && BufferASCIIList != null)
            {
                BufferASCIIList.AddRange(data);
                if (data.Last() == 0x0D || data.Last() == 0x0A)
                {
                    _ParseASCIIData(BufferASCIIList);
                }
                else
                {
                    Console.WriteLine("继续接收");
                }
            }
            else
            {
                Console.WriteLine(DateTime.Now.ToString() + "==========BufferHexList=======-->" + WpfBleApp.Utils.Extensions.hexDataToString(data));

                // Any chunk not matched above is treated as a reply to the pending request and
                // goes to _OnReceiveHexData.
                await _OnReceiveHexData(data);
            }
        }


        /// <summary>
        /// 从队列中取出指定数量的字节
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private byte[] DequeueBytes(int count)
        {
            // Takes count bytes from the front of dataQueue. If fewer than count bytes are queued,
            // Dequeue throws InvalidOperationException.
            byte[] bytes = new byte[count];
            for (int i = 0; i < count; i++)
            {
                bytes[i] = dataQueue.Dequeue();
            }
            return bytes;
        }

        /// <summary>
        /// 处理获取到的电量数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ParseBattery(byte[] data)
        {

            string strPower = "";
            try
            {
                // Same rule as CTPortHelper.GetBatteryLevel: a 6-byte reply gives its byte 4 plus
                // "%", and any other length gives an empty string.
                if (data.Length == 6)
                {
                    strPower = data[4] + "%";
                }
            }
            catch (Exception)
            {

                throw;
            }


            return strPower;

        }

        /// <summary>
        /// 处理标签类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string _ParseHexTypeWithData(int type)
        {
            // The type table for binary reports: 0, 1, 2 and 6 are named, and anything else is
            // "none". _ParseTypeWithData uses a different table for passive reads.
            switch (type)
            {
                case 0x00:
                    return "FDXB";
                case 0x01:
                    return "HDX";
                case 0x02:
                    return "FDXA";
                case 0x06:
                    return "Fever Check";
                default:
                    return "none";
            }
        }


        /// <summary>
        /// 处理ASCLL码数据标签读取的解析数据
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public ReadTagInfo _ParseASCIIData(List<int> response)
        {
            ReadTagInfo tagInfo = new ReadTagInfo();
            // The list must have at least six elements, or this index throws
            // ArgumentOutOfRangeException. The value is only logged.
            int last = response[response.Count - 6];
            Console.WriteLine(String.Format("{0}", last));
            //要先转可打印数据
            string tag = "";
            // The first byte is dropped, and each remaining byte is decoded on its own as UTF-8,
            // so any byte of 0x80 or more becomes U+FFFD.
            List<int> responseText = response.Skip(1).ToList();
            foreach (int b in responseText)
            {
                try
                {
                    tag += Encoding.UTF8.GetString(new byte[] { (byte)b });
                }
                catch (Exception e)
                {
                    Console.WriteLine("解析发生异常: " + e.Message);
                }
            }
            string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            // Text after the first '*' is dropped, and runs of spaces shrink before the text is
            // split on spaces. An empty token list makes tagList[0] throw.
            tag = tag.Split('*').First();
            tag = tag.Replace("   ", " ");
            tag = tag.Replace("  ", " ");
            List<string> tagList = tag.Split(' ').Where(e => !string.IsNullOrEmpty(e)).ToList();
            if (response.Count == 31)
            {
                // In a 31-byte response, a single token longer than 23 characters is split from
                // the right. The last 16 characters are the id, the 4 before them the temperature,
                // and the rest the type. For example "FDXB37.09001234567890123" gives type "FDXB",
                // temperature "37.0" and id "9001234567890123".
                if (tagList.Count == 1 && tagList[0].Length > 23)
                {
                    int length = tagList[0].Length;
                    string deviceId = tagList[0].Substring(length - 16);
                    string temperature = tagList[0].Substring(length - 16 - 4, 4);
                    string type = tagList[0].Substring(0, length - 16 - 4);
                    tagInfo = new ReadTagInfo
                    {
                        Id = $"{type} {deviceId}",
                        CountryCode = $"{type} {deviceId}",
                        TagType = type,
                        Temperature = temperature,
                        Time = time,
                        DeviceSN = ""
                    };

                }
                else
                {
                    // Otherwise the first three tokens form Id, the fourth token is the
                    // temperature ("--" when missing), and CountryCode holds the whole text.
                    tagInfo = new ReadTagInfo
                    {
                        Id = tagList.Count >= 3 ? $"{tagList[0]} {tagList[1]} {tagList[2]}" : tag,
                        CountryCode = tag,
                        TagType = tagList[0],
                        Temperature = tagList.Count > 3 ? tagList[3] : "--",
                        Time = time,
                        DeviceSN = ""
                    };
                }
            }
            else
            {
                tagInfo = new ReadTagInfo
                {
                    Id = tagList.Count >= 3 ? $"{tagList[0]} {tagList[1]} {tagList[2]}" : tag,
                    CountryCode = tag,
                    TagType = tagList[0],
                    Temperature = tagList.Count > 3 ? tagList[3] : "--",
                    Time = time,
                    DeviceSN = ""
                };
            }

            // Every call resets the ASCII buffer, whether or not the caller uses the result.
            BufferASCIIList = null;
            return tagInfo;
        }

        public ReadTagInfo _ParseASCIIDataV2(List<int> response)
        {
            ReadTagInfo tagInfo = new ReadTagInfo();
            int last = response[response.Count - 6];
            Console.WriteLine(String.Format("{0}", last));
            //要先转可打印数据
            string tag = "";
            List<int> responseText = response.Skip(1).ToList();
            foreach (int b in responseText)
            {
                try
                {
                    tag += Encoding.UTF8.GetString(new byte[] { (byte)b });
                }
                catch (Exception e)
                {
                    Console.WriteLine("解析发生异常: " + e.Message);
                }
            }
            // The V2 report is comma-separated: type, id, temperature, Unix seconds in hex, and at
            // least one more field. With four or fewer fields, an empty ReadTagInfo is returned.
            string[] tagList = tag.Split(',');
            if (tagList.Length > 4)
            {
                string timestampHex = tagList[3];
                // The hex seconds are parsed in base 16; for example "00000E10" is 3600. They are
                // then shifted a fixed 8 hours from UTC and formatted in the current culture's
                // default pattern. Non-hex text makes Convert.ToInt64 throw.
                long timestamp = Convert.ToInt64(timestampHex, 16);
                // 将时间戳转为DateTime对象
                DateTime utcTime = DateTimeOffset.FromUnixTimeSeconds(timestamp).UtcDateTime;

                // 计算东八区时间
                DateTime beijingTime = utcTime.AddHours(8);
                //得到字符串
                string formattedDate = beijingTime.ToString();
                tagInfo = new ReadTagInfo
                {

                    Id = $"{tagList[0]} {tagList[1]}",
                    CountryCode = $"{tagList[0]} {tagList[1]}",
                    TagType = tagList[0],
                    Temperature = tagList[2],
                    Time = formattedDate,
                    DeviceSN = ""

                };
            }

            BufferASCIIList = null;
            return tagInfo;
        }

        /// <summary>
        /// Handles the reply to the request in CurrentCmd and sends the next request. Each send is
        /// followed by a 300 ms delay that runs while the listener holds queueLock, so no other
        /// chunk is parsed in the meantime.
        /// </summary>
        public async Task _OnReceiveHexData(List<int> data)
        {

            //读取设备ID
            if (this.CurrentCmd == ReadDeviceSN)
            {
                // A reply under 8 bytes ends the chain: after 500 ms CurrentCmd is cleared, and no
                // record count is requested.
                if (data.Count < 8)
                {
                    await Task.Delay(500);

                    this.CurrentCmd = null;

                    return;
                }
                // The first byte decides where the serial number sits: 0x00 means bytes 3..6, 0x0B
                // means bytes 4..7, and anything else means only the three bytes 4..6. The hex
                // value is shown as ten decimal digits.
                var result = data.First() == 0 ? data.GetRange(3, 4) : data.First() == 0x0B ? data.GetRange(4, 4) : data.GetRange(4, 3);
                string deviceSNHexStr = WpfBleApp.Utils.Extensions.hexDataToString(result);
                DeviceSN = $"{WpfBleApp.Utils.Extensions.hexToInt(deviceSNHexStr):D10}";

                Console.WriteLine("设备ID为：" + DeviceSN);

                this.Dispatcher.Invoke(() =>
                {

                    tblockDeviceName.Text = DeviceSN;


                });
                // CurrentCmd moves to ReadRecordCount before sending, so the reply is routed to
                // the record-count step.
                this.CurrentCmd = ReadRecordCount;

                List<int> sendData = new List<int> { HEAD, Addr, 0x02, ReadRecordCount, CheckSum }.checkSum();
                // connectType 0 means the BLE link and connectType 1 means the serial port. Each
                // reply goes back over the link the request came in on.
                if (connectType == 0)
                {
                    await this.SendCommand(sendData.Select(b => (byte)b).ToArray());
                }
                else
                {
                    byte[] frame = sendData.Select(b => (byte)b).ToArray();
                    device.Comm.Write(frame, 0, frame.Length);
                }

                Console.WriteLine(String.Format("发送命令ReadRecordCount：{0}", ReadRecordCount));
                await Task.Delay(300);
            }
            // 上位机收到指令需回复的命令验证
            else if (this.CurrentCmd == Version)
            {
                if (data.Count < 5)
                {
                    Console.WriteLine("版本数据不足5位，忽略");
                    return;
                }


                // The version is two bytes, 4..5 after a 0x0B header and 3..4 otherwise, joined as
                // decimal numbers; for example 1 and 3 give "1.3".
                var result = data.First() == 0x0B ? data.GetRange(4, 2) : data.GetRange(3, 2);
                Console.WriteLine("进入版本数据解析: " + string.Join(", ", data));

                string version = string.Join(".", result);

                Console.WriteLine("返回的版本数据为: " + version);
                this.Dispatcher.Invoke(() =>
                {
                    tblockVersion.Text = version;

                });

                Console.WriteLine("设备连接准备就绪，读取电量数据");

                List<int> sendData = new List<int> { HEAD, Addr, 0x02, Battery, CheckSum }.checkSum();
                this.CurrentCmd = Battery;

                if (connectType == 0)
                {
                    await this.SendCommand(sendData.Select(b => (byte)b).ToArray());
                }
                else
                {
                    byte[] frame = sendData.Select(b => (byte)b).ToArray();
                    device.Comm.Write(frame, 0, frame.Length);
                }


                await Task.Delay(300);
            }
            //接收电压 0x25
            else if (this.CurrentCmd == Battery)
            {
                if (data.Count < 3)
                {
                    Console.WriteLine("电量数据不足3位，忽略");
                    return;
                }


                // The level is the byte before the last; for example ... 5A CS gives 90, shown
                // without a percent sign.
                var level = data[data.Count - 2];
                BatteryLevel = level;
                Console.WriteLine("电量显示了");

                this.Dispatcher.Invoke(() =>
                {
                    tblockBattery.Text = BatteryLevel.ToString();
                });

                Console.WriteLine("已经读取到电量数据，开始读取设备ID");
                List<int> sendData = new List<int> { HEAD, Addr, 0x02, ReadDeviceSN, CheckSum }.checkSum();
                this.CurrentCmd = ReadDeviceSN;

                if (connectType == 0)
                {
                    await this.SendCommand(sendData.Select(b => (byte)b).ToArray());
                }
                else
                {
                    byte[] frame = sendData.Select(b => (byte)b).ToArray();
                    device.Comm.Write(frame, 0, frame.Length);
                }

                await Task.Delay(300);
            }
            //接收记录数
            else if (this.CurrentCmd == ReadRecordCount)
            {
                if (data.Count < 5)
                {
                    Console.WriteLine("存储记录数据不足5位，忽略");
                    return;
                }


                Console.WriteLine("设备存储记录==============：" + WpfBleApp.Utils.Extensions.hexDataToString(data));
                // The count is four bytes, 4..7 after a 0x0B header and 3..6 otherwise. It fills
                // tblockCount, which btnReadDeviceRecords_Click later parses.
                if (data[0] == 0x0B)
                {
                    long count = WpfBleApp.Utils.Extensions.hexToInt(WpfBleApp.Utils.Extensions.hexDataToString(data.GetRange(4, 4)));
                    this.Dispatcher.Invoke(() =>
                    {
                        tblockCount.Text = count.ToString();
                    });
                }
                else
                {
                    long count = WpfBleApp.Utils.Extensions.hexToInt(WpfBleApp.Utils.Extensions.hexDataToString(data.GetRange(3, 4)));
                    this.Dispatcher.Invoke(() =>
                    {
                        tblockCount.Text = count.ToString();
                    });
                }

                await Task.Delay(300);
                // Clearing CurrentCmd ends the connect chain.
                this.CurrentCmd = null;

            }

            else
            {
                // An unexpected reply clears the pending request, so later chunks are not matched
                // against it.
                this.CurrentCmd = null;
                Console.WriteLine("exception data：" + string.Join(" ", data));
            }

        }

        public ReadTagInfo _ParseScanTagData(List<int> data)
        {
            // Needs at least 9 values. bData holds values 1..8, so bData[0] is the type byte,
            // bData[1..2] the country (capped at 999) and bData[3..7] the id with bData[7] most
            // significant. For example, 04 03 84 39 30 00 00 00 after the first byte gives "FDXB
            // 900 000000012345".
            if (data == null || data.Count < 9) return null;//数据长度错误
            byte[] bData = new byte[8];
            //为了防止 与长度有冲突，首部和长度不需要0xFF处理
            for (int i = 0; i < bData.Length; i++)
            {
                // The (byte) cast keeps only the low 8 bits of each value.
                bData[i] = (byte)data[i + 1];
            }
            //国家 及 代码解析
            var countryCode = bData[1] << 8 | bData[2];
            countryCode = countryCode > 999 ? 999 : countryCode;
            //id解析
            long id = 0L;
            for (var i = 0; i < 5; i++)
            {
                id = id << 8 | bData[7 - i];
            }
            string country = $"{countryCode:D3}";
            string idString = $"{id:D12}";
            //类型解析
            string type = this._ParseTypeWithData(data[1]);

            string time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

            ReadTagInfo tag = new ReadTagInfo
            {
                Id = type + " " + country + " " + idString,
                TagType = type,
                Temperature = "--",
                Time = time,
                DeviceSN = this.DeviceSN

            };
            return tag;
        }

        /// <summary>
        /// The table for passive reads: codes 1 to 6 and 8 are named, and anything else is "none".
        /// It differs from _ParseHexTypeWithData, where 0x00 is FDXB.
        /// </summary>
        public string _ParseTypeWithData(int type)
        {
            switch (type)
            {
                case 0x01:
                    return "HDX";
                case 0x02:
                    return "iHDX";
                case 0x03:
                    return "FDXA";
                case 0x04:
                    return "FDXB";
                case 0x05:
                    return "iFDXB";
                case 0x06:
                    return "EM4102";
                case 0x08: //外墙温度枪
                    return "Fever Check";
                default:
                    return "none";
            }
        }


        //设置与Debug开关
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            ChangeButtonStyle(sender as Button);

            // Shows the settings view built in the constructor, which writes through the same
            // serial device.
            ContentDisplay.Content = _deviceSetting;
        }

        private void btnDebug_Click(object sender, RoutedEventArgs e)
        {
            // Sends a Version request over the serial port whatever connectType is, restarting the
            // reply chain from the Version step.
            List<int> data = new List<int> { HEAD, Addr, 0x02, Version, CheckSum }.checkSum();
            CurrentCmd = Version;
            byte[] frame = data.Select(b => (byte)b).ToArray();
            device.Comm.Write(frame, 0, frame.Length);
        }
        public void SetTagDisplay(BraveRix.Model.SettingTagsDisplay settingTagsDisplay)
        {
            // Builds a 34-byte tag display frame for the serial port: 0A FF 1F 51, seven tag id
            // bytes, 16 + 6 text bytes, then the checksum. LEN 0x1F (31) counts the command byte,
            // 29 data bytes and the checksum. These text sizes differ from the 13 and 4 in
            // CTPortHelper.SetTagDisplay.
            try
            {

                //驱动包格式：0x0A 0xFF 0x1F 0x51 卡号7Byte 标签文本1 标签文本2 CS
                //设置数据帧的帧头
                byte head = 0x0A;
                byte addr = 0xFF;
                byte len = 0x1F;
                byte cmd = 0x51;
                // 定义各元素的长度：文本补齐或截断为16和6个字符，空文本按空串处理
                byte[] tagId = new byte[7],
                      tagText1 = System.Text.Encoding.ASCII.GetBytes((settingTagsDisplay.TagText1 ?? "").PadRight(16).Substring(0, 16)),
                      tagText2 = System.Text.Encoding.ASCII.GetBytes((settingTagsDisplay.TagText2 ?? "").PadRight(6).Substring(0, 6));
                try
                {
                    //  设置标签ID
                    string countryCodeString = settingTagsDisplay.TagId.Substring(0, 3);
                    // The first three digits of TagId are the country code in two bytes, and the
                    // rest is a number in five big-endian bytes; "900000012345678" gives 03 84 00
                    // 00 BC 61 4E. A TagId under four characters, or one with non-digits, throws,
                    // and then no frame is written.
                    int countryCode = int.Parse(countryCodeString);
                    tagId[0] = (byte)(countryCode >> 8);
                    tagId[1] = (byte)countryCode;

                    string idString = settingTagsDisplay.TagId.Substring(3);
                    long id = long.Parse(idString);
                    for (int i = 0; i < 5; i++)
                    {
                        tagId[6 - i] = (byte)(id & 0xFF);
                        id >>= 8;
                    }
                }
                catch (Exception e)
                {

                    Console.WriteLine("标签ID处理出错: " + e.Message);
                    throw;
                }
                // 组合标签文本字节数组
                byte[] combinedTagText = new byte[tagText1.Length + tagText2.Length];
                Array.Copy(tagText1, 0, combinedTagText, 0, tagText1.Length);
                Array.Copy(tagText2, 0, combinedTagText, tagText1.Length, tagText2.Length);

                // 合并成最终数据
                byte[] mergeInfoData = new byte[tagId.Length + combinedTagText.Length];
                Array.Copy(tagId, 0, mergeInfoData, 0, tagId.Length);
                Array.Copy(combinedTagText, 0, mergeInfoData, tagId.Length, combinedTagText.Length);

                // 构建数据帧，并拼接合并后的数据
                byte[] commandFrame = new byte[33];
                commandFrame[0] = head;
                commandFrame[1] = addr;
                commandFrame[2] = len;
                commandFrame[3] = cmd;
                Array.Copy(mergeInfoData, 0, commandFrame, 4, mergeInfoData.Length);

                byte[] fullFrame = GetFrameWithChecksum(commandFrame);
                device.Comm.Write(fullFrame, 0, fullFrame.Length);
            }
            catch (Exception)
            {

                throw;
            }
        }



        #region 支持多语言页面跳转
        private void LanguageToggle_English(object sender, RoutedEventArgs e)
        {
            // Shortcut handlers for three languages. They load the file directly and leave
            // LanguageComboBox's selection unchanged.
            ChangeLanguage("Resources/English.xaml");
        }

        private void LanguageToggle_Chinese(object sender, RoutedEventArgs e)
        {
            ChangeLanguage("Resources/Chinese.xaml");
        }

        private void LanguageToggle_Spanish(object sender, RoutedEventArgs e)
        {
            ChangeLanguage("Resources/Spanish.xaml");
        }
        //改变语言资源的主要方法
        private void ChangeLanguage(string resourcePath)
        {
            try
            {
                // 清除现有的语言字典
                Application.Current.Resources.MergedDictionaries.Clear();

                // 创建新的资源字典
                var dict = new ResourceDictionary();
                // The relative path resolves against the application. A load failure ends in the
                // message box below.
                dict.Source = new Uri(resourcePath, UriKind.Relative);

                // 添加新的资源字典
                Application.Current.Resources.MergedDictionaries.Add(dict);
                // Texts set in code through FindResource keep the old language, so
                // UpdateLanguageUI sets the connect button and status label again afterwards.
                LanguageManager.OnLanguageChanged();

                // 获取新语言资源
                UpdateLanguageUI();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load language resource: " + ex.Message);
            }
        }

        private void UpdateLanguageUI()
        {
            // Picks the texts from _isConnected, matching what the connect and disconnect methods
            // set.
            if (!_isConnected)
            {
                btnConnect.Content = this.FindResource("connect").ToString();
                labelStatus.Content = this.FindResource("connectDisconnect").ToString();
            }
            else
            {
                btnConnect.Content = this.FindResource("disconnect").ToString();
                labelStatus.Content = this.FindResource("connectSuccess").ToString();
            }
        }

        //添加语言
        private void InitLanguages()
        {
            // 初始化下拉框
            LanguageComboBox.ItemsSource = new List<LanguageItem>
    {
        new LanguageItem { Code = "en-US", Name = "English", Flag = "Resources/english_flag.png" },
        new LanguageItem { Code = "es-ES", Name = "Español", Flag = "Resources/spanish_flag.png" },
        new LanguageItem { Code = "ru-RU", Name = "Русский", Flag = "Resources/russia_flag.png" },
        new LanguageItem { Code = "ar-SA", Name = "العربية", Flag = "Resources/saudi_arabia_flag.png" },
        new LanguageItem { Code = "fr-FR", Name = "Français", Flag = "Resources/France-Flag.256.png" },
        new LanguageItem { Code = "pt-PT", Name = "Português", Flag = "Resources/Portugal-Flag.256.png" },
        new LanguageItem { Code = "de-DE", Name = "Deutsch", Flag = "Resources/germany_flag.png" },
        new LanguageItem { Code = "pl-PL", Name = "Polski", Flag = "Resources/poland_flag.png" },
        new LanguageItem { Code = "it-IT", Name = "Italiano", Flag = "Resources/italy_flag.png" },
        new LanguageItem { Code = "zh-CN", Name = "中文", Flag = "Resources/chinese_flag.png" }

    };

            // 默认选中第一个语言
            LanguageComboBox.SelectedIndex = 0;
        }

        //语言切换事件
        private void LanguageComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each of the ten codes listed by InitLanguages maps to its own resource file, and a
            // code not listed changes nothing.
            if (LanguageComboBox.SelectedItem is LanguageItem selectedLanguage)
            {
                // 根据语言代码动态加载资源文件
                switch (selectedLanguage.Code)
                {
                    case "zh-CN":
                        ChangeLanguage("Resources/Chinese.xaml");
                        break;
                    case "en-US":
                        ChangeLanguage("Resources/English.xaml");
                        break;
                    case "es-ES":
                        ChangeLanguage("Resources/Spanish.xaml");
                        break;
                    case "ru-RU":
                        ChangeLanguage("Resources/Russian.xaml");
                        break;
                    case "ar-SA":
                        ChangeLanguage("Resources/Arabic.xaml");
                        break;
                    case "fr-FR":
                        ChangeLanguage("Resources/French.xaml");
                        break;
                    case "pt-PT":
                        ChangeLanguage("Resources/Portuguese.xaml");
                        break;
                    case "de-DE":
                        ChangeLanguage("Resources/German.xaml");
                        break;
                    case "pl-PL":
                        ChangeLanguage("Resources/Polish.xaml");
                        break;
                    case "it-IT":
                        ChangeLanguage("Resources/Italian.xaml");
                        break;
                }
            }
        }
        #endregion

        private void btnClearRecords_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the in-memory tagList; DeviceView and the database are not touched.
            tagList.Clear();
        }
    }
}
