// Stands in for a Bluetooth ESC/POS thermal printer, for manual runs:
// dotnet run stubs/printer.cs -- PORT FILE
// listens on 127.0.0.1:PORT (the port that BT_PAIRED names) and appends every byte it receives to FILE.
using System.Net;
using System.Net.Sockets;

var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"printer listening on 127.0.0.1:{args[0]}, writing to {args[1]}");
while (true)
{
    using var client = listener.AcceptTcpClient();
    Console.WriteLine("connected");
    using var stream = client.GetStream();
    var buffer = new byte[4096];
    int read;
    while ((read = stream.Read(buffer)) > 0)
        using (var file = File.Open(args[1], FileMode.Append)) file.Write(buffer, 0, read);
    Console.WriteLine("disconnected");
}
