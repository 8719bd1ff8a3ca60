/*
 * Exercises the main screen after connecting (styled text, raw number bytes, disconnecting and
 * failures) by comparing the bytes received.
 */
using Android;
using Xunit;

public class TextTests : Job
{
    [Fact]
    public void ConnectAndSendStyledText()
    {
        Connect();
        Assert.False(Shown("Printer B"));
        Assert.True(Shown("Printer A\r\n@" + MacA) && Shown("Send Text"));

        Launcher.Do("check BoldFont");
        Launcher.Do("check Underline");
        Launcher.Do("type TextData Hi");
        Launcher.Do("tap SendText");
        // Bold and underline together give mode 0x88 and underline 0x02, followed by the text with
        // no feed.
        Assert.Equal(new byte[] { 0x1B, 0x21, 0x88, 0x1B, 0x2D, 0x02, (byte)'H', (byte)'i' }, Received(8));
    }

    [Fact]
    public void UnderlineAloneUnderlinesAndBoldAloneDoesNot()
    {
        Connect();
        Launcher.Do("check Underline");
        Launcher.Do("tap SendText");
        // Check toggles, so this unchecks Underline: the second send uses mode 0x08 and underline
        // 0x00, which shows that bold alone doesn't underline.
        Launcher.Do("check Underline");
        Launcher.Do("check BoldFont");
        Launcher.Do("tap SendText");
        Assert.Equal(new byte[] { 0x1B, 0x21, 0x80, 0x1B, 0x2D, 0x02, 0x1B, 0x21, 0x08, 0x1B, 0x2D, 0x00 }, Received(12));
    }

    [Fact]
    public void NumbersKeepDigitsAndSpacesAndSendOneByteEach()
    {
        Connect();
        Launcher.Do("type NumberData 27 64 xy9");
        Assert.Equal("27 64 9", Text("NumberData"));
        Launcher.Do("tap SendNumber");
        Launcher.Do("type NumberData");
        Launcher.Do("tap SendNumber");
        // 27, 64 and 9 become one byte each; the wait for a fourth byte times out, which shows
        // that the empty send wrote nothing.
        Assert.Equal(new byte[] { 0x1B, 0x40, 0x09 }, Received(4));
    }

    [Fact]
    public void TappingTheActivePrinterDisconnects()
    {
        Connect();
        Launcher.Do("tap Printer A");
        Assert.Contains("Disconnected printer.", Host.Toasts);
        Assert.True(Shown("Printer B") && !Shown("Send Text"));
        WaitFor(() => Ends > 0);
        // Ends counts closed links, so exactly one shows that the disconnect closed the only link.
        Assert.Equal(1, Ends);
    }

    [Fact]
    public void ASendOverADroppedLinkFailsUntilThePrinterIsPickedAgain()
    {
        Connect();
        Drop();
        Launcher.Do("tap SendText");
        Launcher.Do("tap SendText");
        Assert.Contains("Connection Failed.", Host.Toasts);

        Launcher.Do("tap Printer A");
        // Tapping Printer A twice and then sending yields only the 8 bytes for "Hi", so the failed
        // sends delivered nothing.
        Launcher.Do("tap Printer A");
        Launcher.Do("type TextData Hi");
        Launcher.Do("tap SendText");
        Assert.Equal(new byte[] { 0x1B, 0x21, 0, 0x1B, 0x2D, 0, (byte)'H', (byte)'i' }, Received(8));
    }

    [Fact]
    public void AnOfflinePrinterFailsToConnect()
    {
        Launcher.Start();
        Launcher.Do("tap Printer B");
        Assert.Equal(new[] { "Connection Failed." }, Host.Toasts);
        Assert.True(Shown("Printer A") && !Shown("Send Text"));
    }
}
