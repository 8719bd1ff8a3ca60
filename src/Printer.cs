/*
 * Wraps one paired Bluetooth device as a serial printer. TryConnect opens a socket and keeps its
 * output stream, and every Write, cmd and ApplyPrintMode call then puts bytes on that stream;
 * FlushCommands flushes it after a batch. The private connected field and the live socket state
 * are tracked separately: TryConnect sets the field, Disconnect clears it, and Disconnect does
 * nothing unless the field is set.
 */
using System;
using System.IO;
using Android.Bluetooth;
using Java.Util;

namespace com.calsavo.CoolBTTPrinter
{
    class Printer
    {
        private Stream Sendstream;
        private BluetoothAdapter adapter;
        private BluetoothDevice device;
        private BluetoothSocket socket;
        public BluetoothAdapter Adapter { get { return adapter; } private set { adapter = value; } }
        public BluetoothDevice Device { get { return device; } private set { device = value; } }
        public BluetoothSocket Socket { get { return socket; } private set { socket = value; } }
        public int MaxWidth = 384;
        public int MaxHeight = 4095;
        private bool connected;
        /// <summary>
        /// Checks the socket itself rather than the connected field, and is false whenever socket
        /// is null, as after Disconnect.
        /// </summary>
        public bool Connected { get { return socket != null && socket.IsConnected;  } }

        public event EventHandler<EventArgs> OnConnect;
        public event EventHandler<EventArgs> OnDisconnect;
        public event EventHandler<ConnectionState> OnConnectFail;

        public enum ConnectionState { Connected, AlreadyConnected, SocketIsNull, SocketConnectException, UnknownFailure };

        public Printer(BluetoothAdapter Adapter, BluetoothDevice Device)
        {
            this.Device = Device;
            this.Adapter = Adapter;
        }

        /// <summary>
        /// Runs Disconnect on finalization, so an instance dropped while connected still closes its
        /// streams and socket, on the finalizer thread and after the one-second wait.
        /// </summary>
        ~Printer()
        {
            Disconnect();

        }

        /// <summary>
        /// Closes the input stream, then the send stream, then the socket, and nulls the fields so
        /// a later TryConnect builds a fresh socket; OnDisconnect fires last, synchronously on the
        /// calling thread.
        /// </summary>
        public void Disconnect()
        {
            if (!connected) return;

            // Blocks the calling thread for one second before anything is closed, so calling
            // Disconnect from a UI callback such as OnDestroy stalls it that long.
            Android.OS.SystemClock.Sleep(1000);

            if (socket.InputStream != null)
            {
                socket.InputStream.Close();
                socket.InputStream.Dispose();
            }

            if (Sendstream != null)
            {
                Sendstream.Close();
                Sendstream.Dispose();
                Sendstream = null;
            }

            if (socket != null)
            {
                socket.Close();
                socket.Dispose();
                socket = null;
            }

            
            connected = false;
            if (OnDisconnect != null) OnDisconnect(this, new EventArgs());
        }

        /// <summary>
        /// Blocks until the socket connects or fails, so callers run it off the UI thread; on any
        /// failure the state is raised through OnConnectFail, on that same thread, before it is
        /// returned.
        /// </summary>
        public ConnectionState TryConnect()
        {
            if (connected && Connected) return ConnectionState.AlreadyConnected;

            // Catches a socket that is up while the connected field is false, so no second socket
            // is created for it.
            if (socket != null && socket.IsConnected) return  ConnectionState.AlreadyConnected;

            // Uses only the first service UUID the device reports to build the socket.
            UUID uid = UUID.FromString(Device.GetUuids()[0].ToString());
            socket = Device.CreateRfcommSocketToServiceRecord(uid);
            if (socket == null)
            {
                if (OnConnectFail != null) OnConnectFail(this, ConnectionState.SocketIsNull);
                return ConnectionState.SocketIsNull;
            }

            try
            {
                if (!socket.IsConnected)
                    socket.Connect();
            }
            catch
            {
                // The closed socket stays in the field; the next TryConnect replaces it with a new
                // one, since its IsConnected is false.
                socket.Close();
                if (OnConnectFail != null) OnConnectFail(this, ConnectionState.SocketConnectException);
                return ConnectionState.SocketConnectException;
            }

            if (socket != null && socket.IsConnected)
            {
                Sendstream = socket.OutputStream;
                connected = true;
                if (OnConnect != null) OnConnect(this, new EventArgs());
                return ConnectionState.Connected;
            }

            if (OnConnectFail != null) OnConnectFail(this, ConnectionState.UnknownFailure);
            return ConnectionState.UnknownFailure;
        }

        public void cmdReInitialize()
        {
            /*
             * ESC @
             */
            Sendstream.WriteByte(0x1B);
            Sendstream.WriteByte(0x40);
        }

        /// <summary>
        /// The line argument is sent as the single byte after the two command bytes, so its range
        /// is 0 to 255.
        /// </summary>
        public void cmdPrintAndFeed(byte line)
        {
            Sendstream.WriteByte(0x1B);
            Sendstream.WriteByte(0x4A);
            Sendstream.WriteByte(line);
        }

        public void Write(String text)
        {

            // Each char is cast to byte, keeping only its low eight bits, with no encoding
            // applied: 'A' (0x41) goes as 0x41, 'é' (0x00E9) as 0xE9, and '€' (0x20AC) as 0xAC.
            foreach (char c in text)
            {
                Write((byte)c);
            }
        }

        public void Write(byte v)
        {
            Sendstream.WriteByte(v);
        }

        public void Write(byte[] data)
        {
            Sendstream.Write(data, 0, data.Length);
        }

        public void Write(byte[] data, int offset, int length)
        {
            Sendstream.Write(data, offset, length);
        }

        public bool CanCommunicate()
        {
            return (socket != null && socket.IsConnected);
        }

        public void FlushCommands()
        {
            Sendstream.Flush();
        }

        [Flags]
        public enum PrintModeFlags : byte
        {
            None = 0x00,
            SmallFont = 0x01,
            Bold = 0x08,
            DoubleHeight = 0x10,
            DoubleWidth = 0x20,
            Underline = 0x80
        }

        /// <summary>
        /// Sends nothing, and gives no sign of it, when dots.Length differs from width times height
        /// or when either size exceeds MaxWidth or MaxHeight; for width 384 and height 100, dots
        /// must hold 38400 bytes.
        /// </summary>
        public void PrintDotBlock(int width, int height, byte[] dots)
        {
            if (height * width != dots.Length)
                return;

            if (width > MaxWidth)
                return;

            if (height > MaxHeight)
                return;

            // Splits each size into low and high bytes: width 384 gives Wl 128 and Wh (384 − 128)
            // / 256 = 1, and height 100 gives Hl 100 and Hh 0.
            byte Wl = (byte)(width % 256);
            byte Wh = (byte)((width - Wl) / 256);

            byte Hl = (byte)(height % 256);
            byte Hh = (byte)((height - Hl) / 256);

            // Feeds and flushes before the header and again after the data, with a further flush
            // between the header and the data.
            cmdPrintAndFeed(1);
            FlushCommands();

            Write(0x1D);
            Write(0x76);
            Write(0x30);
            Write(0x00);
            Write(Wl);
            Write(Wh);
            Write(Hl);
            Write(Hh);

            FlushCommands();

            Write(dots, 0, dots.Length);

            FlushCommands();

            cmdPrintAndFeed(1);
            FlushCommands();
        }

        public void ApplyPrintMode(params PrintModeFlags[] flags) {
            // Starts from the first element, so a call with no arguments throws
            // IndexOutOfRangeException, and ORing that element in again changes nothing;
            // SmallFont, Bold and Underline give 0x01 | 0x08 | 0x80 = 0x89 as the third byte
            // below.
            PrintModeFlags flag = flags[0];

            foreach(PrintModeFlags f in flags) {
                flag |= f;
            }

            Write(new byte[] { 0x1B, 0x21, (byte)flag });

            // Underline also turns on ESC - 2, the thick underline, and every other mode turns
            // underline off through ESC - 0.
            if (flag.HasFlag(PrintModeFlags.Underline))
                Write(new byte[] { 0x1B, 0x2D, 0x02 });
            else Write(new byte[] { 0x1B, 0x2D, 0x00 });

        }


    }
}
