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
}
