// Stands in for Android: the Bluetooth radio. BT_STATE (on, off, none) and BT_PAIRED
// (name,AA:BB:CC:DD:EE:FF,PORT;...) describe it; an RFCOMM socket is a TCP connection to
// 127.0.0.1:PORT, so a printer is whatever listens there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Android.OS;
using Java.Util;

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        static readonly object gate = new object();
        static BluetoothAdapter adapter;
        static bool read;

        /// <summary>Null when BT_STATE is none: the device has no Bluetooth.</summary>
        public static BluetoothAdapter DefaultAdapter
        {
            get
            {
                lock (gate)
                {
                    if (read) return adapter;
                    read = true;
                    var state = Environment.GetEnvironmentVariable("BT_STATE") ?? "on";
                    var paired = (Environment.GetEnvironmentVariable("BT_PAIRED") ?? "")
                        .Split(';', StringSplitOptions.RemoveEmptyEntries)
                        .Select(entry => entry.Split(','))
                        .Select(p => new BluetoothDevice(p[0], p[1], int.Parse(p[2])));
                    adapter = state == "none" ? null : new BluetoothAdapter { IsEnabled = state != "off", BondedDevices = paired.ToList() };
                    return adapter;
                }
            }
        }

        internal static void Reset()
        {
            lock (gate) read = false;
        }

        public bool IsEnabled { get; internal set; }
        public ICollection<BluetoothDevice> BondedDevices { get; private set; }
    }

    public class BluetoothDevice
    {
        const string SerialPortProfile = "00001101-0000-1000-8000-00805F9B34FB";
        readonly int port;

        internal BluetoothDevice(string name, string address, int port)
        {
            Name = name;
            Address = address;
            this.port = port;
        }

        public string Name { get; }
        public string Address { get; }
        /// <summary>
        /// Always one Serial Port Profile UUID, whatever the device. Android returns the UUIDs the
        /// device has advertised, which may be null.
        /// </summary>
        public ParcelUuid[] GetUuids() => new[] { new ParcelUuid(UUID.FromString(SerialPortProfile)) };
        /// <summary>
        /// The uuid argument is ignored and the socket always targets this device's port. Android
        /// connects to the service record that matches the uuid.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(UUID uuid) => new BluetoothSocket(port);
    }

    public class BluetoothSocket : IDisposable
    {
        readonly int port;
        readonly TcpClient client = new TcpClient();
        Stream stream;

        internal BluetoothSocket(int port) { this.port = port; }

        public bool IsConnected => client.Connected;
        public Stream InputStream => stream;
        public Stream OutputStream => stream;

        public void Connect()
        {
            client.Connect(IPAddress.Loopback, port);
            stream = client.GetStream();
        }

        public void Close() => client.Close();
        public void Dispose() => client.Dispose();
    }
}

namespace Android.OS
{
    public class ParcelUuid
    {
        readonly UUID uuid;
        public ParcelUuid(UUID uuid) { this.uuid = uuid; }
        public override string ToString() => uuid.ToString();
    }
}

namespace Java.Util
{
    public class UUID
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }
}
