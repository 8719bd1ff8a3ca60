/*
 * Checks start-up: the paired list, the one-time shortcut, the halt when nothing is paired, and
 * how a denied Bluetooth request is handled.
 */
using System;
using Android;
using Xunit;

public class StartTests : Job
{
    [Fact]
    public void StartListsThePairedPrintersAndInstallsTheShortcutOnce()
    {
        Launcher.Start();
        Assert.True(Shown("Printer A\r\n@" + MacA) && Shown("Printer B\r\n@" + MacB));
        Assert.False(Shown("Send Text"));
        Assert.Equal(new[] { "CoolBTTPrinter" }, Host.Shortcuts.Keys);

        Host.Top.Finish();
        // Host.Reset clears the recorded shortcuts while ANDROID_DATA keeps the same directory, so
        // an empty list shows that the second start added none.
        Host.Reset();
        Launcher.Start();
        Assert.Empty(Host.Shortcuts);
    }

    [Fact]
    public void NoPairedPrinterHaltsUntilOkThenEnds()
    {
        Environment.SetEnvironmentVariable("BT_PAIRED", "");
        Launcher.Start();
        Assert.StartsWith("No paired bluetooth devices found", Assert.Single(Host.Dialogs).Message);
        Assert.NotNull(Host.Top);

        Launcher.Do("tap OK");
        Assert.Null(Host.Top);
    }

    [Fact]
    public void ADeniedBluetoothRequestIsNotRepeated()
    {
        // With Bluetooth off, starting asks for it; denying shows no dialog, and only ScanDevices
        // asks again.
        Environment.SetEnvironmentVariable("BT_STATE", "off");
        Launcher.Start();
        Launcher.Do("tap Deny");
        Assert.Empty(Host.Dialogs);
        Launcher.Do("tap ScanDevices");
        Launcher.Do("tap Allow");
        Assert.True(Shown("Printer A\r\n@" + MacA));

        Host.Top.Finish();
        Host.Reset();
        Launcher.Start("NotepadActivity", "--extra", "printer=" + MacA);
        Launcher.Do("tap Notepad_Send");
        Launcher.Do("tap Deny");
        Assert.Empty(Host.Dialogs);
    }
}
