using System;
using System.Collections.Generic;
using Android.App;
using Android.Bluetooth;

namespace com.calsavo.CoolBTTPrinter
{
    /// <summary>
    /// Class to organize Android's machinery for Bluetooth
    /// </summary>
    class Bluetooth
    {
        /// <value>
        /// Indicates if Bluetooth modules are available
        /// without being necessarily turned on.
        /// </value>
        /// <returns>
        /// true if the device has a bluetooth module, false otherwise
        /// </returns>
        public Boolean Supported
        {
            get { return Adapter != null; }
        }

        /// <value>
        /// Indicates if Bluetooth is enabled on the device.
        /// </value>
        /// <returns>
        /// true if Bluetooth is enabled on the system, false otherwise.
        /// </returns>
        public Boolean Enabled
        {
            get { return Adapter.IsEnabled; }
        }

        /// <value>
        /// The bluetooth adapter managed by the class.
        /// </value>
        public BluetoothAdapter Adapter
        {
            get;
            private set;
        }

        /// <value>
        /// A list of devices already paired with the system.
        /// </value>
        public BluetoothDevice[] PairedDevices
        {
            get
            {
                var set = Adapter.BondedDevices;
                // Builds a fresh array on every read, so callers may keep or change it without
                // affecting the adapter's bonded set.
                BluetoothDevice[] devices = new BluetoothDevice[set.Count];
                set.CopyTo(devices, 0);
                return devices;
            }
        }

        /// <value>
        /// Value that differentiates this request when handling results and closures
        /// from other results of this application's Bluetooth module.
        /// </value>
        public Int32 BluetoothRequest_Enable
        {
            get;
            set;
        }

        ///<value>
        /// Indicates if this device has any Bluetooth pairs.
        /// </value>
        public Boolean HasPairs
        {
            get
            {
                var set = Adapter.BondedDevices;
                // Treats a null bonded set as having no pairs, unlike PairedDevices, which reads
                // Count on it directly.
                if (set != null && set.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Basic constructor.
        /// </summary>
        /// <param name="adapter">Optional bluetooth adapter to use. If not set, the application will use the system's adapter.</param>
        public Bluetooth(BluetoothAdapter adapter = null)
        {
            // A null argument falls back to the system adapter, which is itself null on hardware
            // without Bluetooth; check Supported before using Enabled, PairedDevices, HasPairs,
            // Enable_Async or Get.
            Adapter = (adapter == null) ? BluetoothAdapter.DefaultAdapter : adapter;
            // Default request code; the calling activity matches this value in its result handler,
            // so changing it must be mirrored there.
            BluetoothRequest_Enable = 8008;
        }

        /// <summary>
        /// Asks the system to enable bluetooth.
        /// </summary>
        /// <param name="from">The calling activity.</param>
        public void Enable_Async(Activity from)
        {
            // Skips the prompt when Bluetooth is already on, so no result arrives for this request
            // in that case.
            if(!Enabled)
            {
                Android.Content.Intent enable = new Android.Content.Intent(BluetoothAdapter.ActionRequestEnable);
                // Only starts the system prompt; the outcome arrives later through the activity's
                // result callback under BluetoothRequest_Enable.
                from.StartActivityForResult(enable, BluetoothRequest_Enable);
            }
        }

        /// <summary>
        /// Gets a Bluetooth device with the given MAC address.
        /// </summary>
        /// <param name="mac">The MAC address as a string.</param>
        /// <returns>
        /// A BluetoothDevice object that represents a device
        /// paired with the system with the given MAC address.
        /// 
        /// If no device with the given address is found,
        /// returns null.
        /// </returns>
        public BluetoothDevice Get(string mac)
        {
            var pairedDevices = PairedDevices;
            
            foreach(BluetoothDevice bt in pairedDevices)
            {
                // Exact, case-sensitive string match, so "aa:bb" does not match "AA:BB".
                if(bt.Address == mac)
                {
                    return bt;
                }
            }

            // Null also results when no devices are paired or mac is null.
            return null;
        }
    }
}
