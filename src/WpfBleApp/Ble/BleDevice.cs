/*
 * Connects to one BLE reader by its 64-bit address, locates the GATT service and a read/write
 * characteristic pair through the Uuids tables, subscribes to notifications on the read
 * characteristic and writes commands to the write characteristic. Connect only starts ConnectAsync
 * and keeps its task; Write awaits that task before each write, so early writes wait for setup and
 * any setup exception is thrown from Write. Notification bytes and connection status changes are
 * re-raised as CharacteristicValueChanged and ConnectionStateChanged. Disconnect unhooks the
 * handlers, turns notifications off without waiting and disposes the device.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Foundation;
using WpfBleApp.Utils;

namespace WpfBleApp.Ble
{
    /// <summary>
    /// 一个 BLE 读写器：按 Uuids 找到服务与读写特征值，订阅通知并写入命令。
    /// </summary>
    public class BleDevice
    {
        private readonly ulong _address;
        /// <summary>
        /// Connect must run before Write, because Write awaits this task.
        /// </summary>
        private Task _connecting;
        private BluetoothLEDevice _device;
        private GattCharacteristic _readCharacteristic;
        private GattCharacteristic _writeCharacteristic;

        /// <summary>
        /// 收到通知数据
        /// </summary>
        public event TypedEventHandler<GattCharacteristic, byte[]> CharacteristicValueChanged;

        /// <summary>
        /// 连接状态改变，true 为已连接
        /// </summary>
        public event TypedEventHandler<BleDevice, bool> ConnectionStateChanged;

        /// <summary>
        /// True when the device was joined through readCharacteristics/writeCharacteristics, false
        /// through the V5 pair.
        /// </summary>
        public bool HtVarIsOldDevice { get; private set; }

        public BleDevice(ulong bluetoothAddress)
        {
            _address = bluetoothAddress;
        }

        /// <summary>
        /// Starts connecting and returns; Write waits for it, so a failed connection surfaces
        /// there.
        /// </summary>
        public void Connect()
        {
            _connecting = ConnectAsync();
        }

        private async Task ConnectAsync()
        {
            // A null result, like any setup failure below, is thrown from Write rather than from
            // Connect.
            _device = await BluetoothLEDevice.FromBluetoothAddressAsync(_address);
            if (_device == null)
            {
                throw new InvalidOperationException("Bluetooth device not found");
            }
            _device.ConnectionStatusChanged += Device_ConnectionStatusChanged;

            var uuids = new Uuids();
            // Uncached queries the device itself instead of the system's GATT cache.
            var services = await _device.GetGattServicesAsync(BluetoothCacheMode.Uncached);
            // 第一个在 SERVICE 中的服务，同一下标的读写特征值；有 V5 读特征值的用 V5 一对
            var service = services.Services.FirstOrDefault(s => uuids.SERVICE.Contains(s.Uuid.ToString()));
            if (service == null)
            {
                throw new InvalidOperationException("Bluetooth service not found");
            }
            // index pairs the service with the entries at the same position in readCharacteristics
            // and writeCharacteristics, which only the old-device path uses.
            int index = uuids.SERVICE.IndexOf(service.Uuid.ToString());
            var characteristics = (await service.GetCharacteristicsAsync(BluetoothCacheMode.Uncached)).Characteristics;
            // UUIDs are compared as Guid.ToString() text, lowercase with hyphens, so the Uuids
            // tables must be written in that form.
            _readCharacteristic = characteristics.FirstOrDefault(c => Uuids.readCharacteristicsV5.Contains(c.Uuid.ToString()));
            HtVarIsOldDevice = _readCharacteristic == null;
            string write = HtVarIsOldDevice ? Uuids.writeCharacteristics[index] : Uuids.writeCharacteristicsV5[0];
            // First throws InvalidOperationException when the expected characteristic is missing.
            _readCharacteristic = _readCharacteristic ?? characteristics.First(c => c.Uuid.ToString() == Uuids.readCharacteristics[index]);
            _writeCharacteristic = characteristics.First(c => c.Uuid.ToString() == write);

            // The handler is attached before notifications are switched on, so a notification sent
            // right after enabling is not lost.
            _readCharacteristic.ValueChanged += ReadCharacteristic_ValueChanged;
            await _readCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                GattClientCharacteristicConfigurationDescriptorValue.Notify);
        }

        private void Device_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            // Any status other than Connected is reported as false.
            ConnectionStateChanged?.Invoke(this, sender.ConnectionStatus == BluetoothConnectionStatus.Connected);
        }

        private void ReadCharacteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            CharacteristicValueChanged?.Invoke(sender, args.CharacteristicValue.ToBytes());
        }

        /// <summary>
        /// Waits for the connection, then writes, without response where the characteristic
        /// allows it.
        /// </summary>
        public async Task<bool> Write(byte[] data)
        {
            await _connecting;
            var option = _writeCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse)
                ? GattWriteOption.WriteWithoutResponse
                : GattWriteOption.WriteWithResponse;
            var status = await _writeCharacteristic.WriteValueAsync(data.AsBuffer(), option);
            // A non-Success status gives false; exceptions from setup or from the write itself
            // propagate to the caller.
            return status == GattCommunicationStatus.Success;
        }

        /// <summary>
        /// 停止通知并释放设备
        /// </summary>
        public void Disconnect()
        {
            if (_readCharacteristic != null)
            {
                _readCharacteristic.ValueChanged -= ReadCharacteristic_ValueChanged;
                // The descriptor write is not awaited, and its outcome is discarded.
                _ = _readCharacteristic.WriteClientCharacteristicConfigurationDescriptorAsync(
                    GattClientCharacteristicConfigurationDescriptorValue.None);
                _readCharacteristic = null;
            }
            if (_device != null)
            {
                _device.ConnectionStatusChanged -= Device_ConnectionStatusChanged;
                _device.Dispose();
                _device = null;
            }
        }
    }
}
