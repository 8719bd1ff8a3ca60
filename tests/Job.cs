/*
 * Gives every test a fresh simulated device. The constructor points BT_PAIRED at one loopback
 * listener for Printer A and at a closed port for Printer B, gives ANDROID_DATA a new directory
 * and resets Host. Serve accepts links in the background, counting them in Connections and their
 * ends in Ends, and appends every byte read to received, which Bytes copies under the same lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Widget;
using Xunit;

// The stand-in's state and BT_* are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh device for each test: a printer listening for Printer A, none for Printer B.</summary>
public abstract class Job : IDisposable
{
    protected const string MacA = "AA:BB:CC:DD:EE:01", MacB = "AA:BB:CC:DD:EE:02";
    readonly TcpListener printer = new TcpListener(IPAddress.Loopback, 0);
    readonly MemoryStream received = new MemoryStream();
    readonly List<TcpClient> clients = new List<TcpClient>();
    protected int Connections, Ends;

    protected Job()
    {
        printer.Start();
        // Starting and then stopping a listener yields a port number with nothing listening on it,
        // so links to Printer B are refused.
        var offline = new TcpListener(IPAddress.Loopback, 0);
        offline.Start();
        offline.Stop();
        Environment.SetEnvironmentVariable("BT_STATE", "on");
        // Each entry is a name, a MAC and a port, and the entries are separated by semicolons.
        Environment.SetEnvironmentVariable("BT_PAIRED", $"Printer A,{MacA},{((IPEndPoint)printer.LocalEndpoint).Port};Printer B,{MacB},{((IPEndPoint)offline.LocalEndpoint).Port}");
        Environment.SetEnvironmentVariable("ANDROID_DATA", Directory.CreateTempSubdirectory().FullName);
        Host.Reset();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (true)
        {
            var client = await printer.AcceptTcpClientAsync();
            Interlocked.Increment(ref Connections);
            lock (clients) clients.Add(client);
            _ = Task.Run(async () =>
            {
                var buffer = new byte[4096];
                int read;
                using (var stream = client.GetStream())
                    while ((read = await stream.ReadAsync(buffer)) > 0)
                        lock (received) received.Write(buffer, 0, read);
                Interlocked.Increment(ref Ends);
            });
        }
    }

    /// <summary>What the printer has received, once count bytes have arrived (or a while has passed).</summary>
    protected byte[] Received(int count)
    {
        WaitFor(() => Bytes().Length >= count);
        return Bytes();
    }

    protected static void WaitFor(Func<bool> done)
    {
        // Polls every 50 ms for at most 100 tries, about 5 seconds, and returns either way, so
        // callers assert on whatever they read next.
        for (var i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
    }

    /// <summary>The printer drops every open link.</summary>
    protected void Drop()
    {
        // Closes the printer side of every link accepted so far, under the same lock that Serve
        // adds to.
        lock (clients) clients.ForEach(client => client.Close());
    }

    byte[] Bytes() { lock (received) return received.ToArray(); }

    protected static string Text(string view) => ((TextView)Launcher.Find(view)).Text;
    protected static bool Shown(string text) => Launcher.Views().OfType<TextView>().Any(v => v.Text.Contains(text));

    protected static void Connect()
    {
        Launcher.Start();
        Launcher.Do("tap Printer A");
        Assert.Contains("Connected to printer.", Host.Toasts);
    }

    /// <summary>
    /// Finishes activities from the top until none remain and then stops the listener, so the next
    /// test starts with an empty activity stack on a new port.
    /// </summary>
    public void Dispose()
    {
        while (Host.Top != null) Host.Top.Finish();
        printer.Stop();
    }
}
