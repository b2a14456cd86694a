/*
 * Builds a scan dialog in code that runs an active BLE advertisement watch while open and lists
 * each advertising address once. Pressing connect with an entry selected creates a BleDevice from
 * that address without connecting it and sets DialogResult true, which closes the window when it
 * was shown with ShowDialog. The watcher stops whenever the window closes, however that happens.
 */
using System.Windows;
using System.Windows.Controls;
using Windows.Devices.Bluetooth.Advertisement;
using WpfBleApp.Ble;

namespace QuaviNia
{
    /// <summary>
    /// 蓝牙扫描窗口（代码构建）：列出扫描到的设备，选中后连接按钮生成 bleDevice 并以 DialogResult true 关闭。
    /// </summary>
    public class ScanPage : Window
    {
        public BleDevice bleDevice;

        private readonly BluetoothLEAdvertisementWatcher _watcher = new BluetoothLEAdvertisementWatcher
        {
            ScanningMode = BluetoothLEScanningMode.Active
        };
        private readonly ListBox _deviceList = new ListBox { Height = 260 };

        public ScanPage()
        {
            Title = "Bluetooth";
            Width = 360;
            Height = 360;
            ResizeMode = ResizeMode.NoResize;

            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(_deviceList);

            // The caption comes from the loaded language dictionary; FindResource throws if
            // "connect" is not defined there.
            Button connectButton = new Button
            {
                Content = FindResource("connect").ToString(),
                Margin = new Thickness(0, 10, 0, 0)
            };
            connectButton.Click += (s, e) =>
            {
                if (_deviceList.SelectedItem is ListBoxItem item)
                {
                    // Tag holds the ulong address stored by Watcher_Received.
                    bleDevice = new BleDevice((ulong)item.Tag);
                    DialogResult = true;
                }
            };
            panel.Children.Add(connectButton);
            Content = panel;

            _watcher.Received += Watcher_Received;
            Closed += (s, e) => _watcher.Stop();
            _watcher.Start();
        }

        // 每个地址只列一次
        private void Watcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs args)
        {
            // Advertisements arrive off the UI thread, so the list is read and changed only inside
            // the Dispatcher call.
            Dispatcher.Invoke(() =>
            {
                foreach (ListBoxItem item in _deviceList.Items)
                {
                    // A repeated advertisement from an address already listed adds nothing.
                    if ((ulong)item.Tag == args.BluetoothAddress) return;
                }
                _deviceList.Items.Add(new ListBoxItem { Content = args.LocalName() + " " + args.Mac(), Tag = args.BluetoothAddress });
            });
        }
    }
}
