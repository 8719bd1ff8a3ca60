/*
 * Covers the ways the app is opened from outside its main screen (pinned shortcuts, share intents
 * and the notepad) and checks the toasts, connection counts and printed bytes.
 */
using System.Linq;
using System.Text;
using Android;
using Xunit;

public class ShortcutTests : Job
{
    /// <summary>
    /// A 6-byte style prefix carrying the mode, then the ASCII text, then a 3-byte feed: "Hello"
    /// gives 6 + 5 + 3 = 14 bytes.
    /// </summary>
    static byte[] Printed(byte mode, string text) =>
        new byte[] { 0x1B, 0x21, mode, 0x1B, 0x2D, 0 }.Concat(Encoding.ASCII.GetBytes(text)).Concat(new byte[] { 0x1B, 0x4A, 12 }).ToArray();

    [Fact]
    public void APrinterShortcutOpenedWhileOpenConnects()
    {
        Launcher.Start();
        Launcher.Do("hold Printer A");
        Launcher.Do($"open Printer A {MacA}");
        Assert.Contains("Connected to printer.", Host.Toasts);
        Assert.Equal(1, Connections);
    }

    [Fact]
    public void AShareIntentPrintsTheText()
    {
        Launcher.Start("--action", "android.intent.action.SEND", "--type", "text/plain", "--extra", "printer=" + MacA, "--extra", "action=sendtext", "--extra", "text=Hello");
        Assert.Equal(Printed(0, "Hello"), Received(14));

        Host.Top.Finish();
        // A MAC absent from BT_PAIRED yields a toast that names it.
        Launcher.Start("--action", "android.intent.action.SEND", "--type", "text/plain", "--extra", "printer=11:22:33:44:55:66");
        Assert.Contains("Printer not paired: 11:22:33:44:55:66", Host.Toasts);
    }

    [Fact]
    public void TheNotepadShortcutPrintsStyledTextAndFeeds()
    {
        Connect();
        Launcher.Do("hold SendText");
        Launcher.Do($"open Text {MacA}");
        Assert.Equal("Notepad @" + MacA, Host.Top.Title);

        Launcher.Do("type Notepad_Text Note");
        Launcher.Do("check SmallFont");
        Launcher.Do("tap Notepad_Send");
        Launcher.Do("tap Notepad_Send");
        Assert.Equal(Printed(1, "Note").Concat(Printed(1, "Note")), Received(26));
        // Connect made one link, so the notepad's two sends together opened only one more.
        Assert.Equal(2, Connections);
    }

    [Fact]
    public void TheNotepadReconnectsAfterTheLinkDrops()
    {
        Launcher.Start("NotepadActivity", "--extra", "printer=" + MacA);
        Launcher.Do("type Notepad_Text A");
        Launcher.Do("tap Notepad_Send");
        // Waiting for A's 10 bytes first keeps Drop from cutting that print short.
        Received(10);
        Drop();
        Launcher.Do("type Notepad_Text B");
        // Sends over the dropped link can fail, so it retries up to four times until a second
        // connection appears, then sends once more to print B.
        for (var i = 0; i < 4 && Connections < 2; i++) Launcher.Do("tap Notepad_Send");
        Launcher.Do("tap Notepad_Send");
        Assert.Equal(Printed(0, "A").Concat(Printed(0, "B")), Received(20));
        Assert.Contains("Printer offline.", Host.Toasts);
    }

    [Fact]
    public void TheNotepadToastsWhenThePrinterIsOfflineOrNotPaired()
    {
        Launcher.Start("NotepadActivity", "--extra", "printer=" + MacB);
        Launcher.Do("tap Notepad_Send");
        // Printer B's port has no listener, so one send yields exactly these three toasts, in this
        // order.
        Assert.Equal(new[] { "Printer offline.", "Failed to connect...", "Printer offline." }, Host.Toasts);

        Host.Top.Finish();
        Launcher.Start("NotepadActivity", "--extra", "printer=11:22:33:44:55:66");
        Launcher.Do("tap Notepad_Send");
        Assert.Contains("Printer not paired: 11:22:33:44:55:66", Host.Toasts);
    }
}
