using System;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Bluetooth;
using Android.Widget;

namespace com.calsavo.CoolBTTPrinter
{
    [Activity(Label = "Notepad", Theme = Settings.DialogTheme,
        LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, Exported=true)]
    class NotepadActivity : Activity
    {
        private string printermac;
        private Bluetooth BT = new Bluetooth(null);

        private LinearLayout box;
        private EditText text;
        private Button submit;

        private CheckBox SmallFont;
        private CheckBox BoldFont;
        private CheckBox DoubleWidth;
        private CheckBox DoubleHeight;
        private CheckBox Underline;

        private BluetoothDevice printer;
        private Printer thermal;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Set our view from the "Notepad" layout resource
            SetContentView(Resource.Layout.Notepad);

            printermac = this.Intent.GetStringExtra("printer");
            Title = Title + " @" + printermac;

            box = FindViewById<LinearLayout>(Resource.Id.Notepad_Main);
            text = FindViewById<EditText>(Resource.Id.Notepad_Text);
            submit = FindViewById<Button>(Resource.Id.Notepad_Send);
            SmallFont = this.FindViewById<CheckBox>(Resource.Id.SmallFont);
            BoldFont = this.FindViewById<CheckBox>(Resource.Id.BoldFont);
            DoubleWidth = this.FindViewById<CheckBox>(Resource.Id.DoubleWidth);
            DoubleHeight = this.FindViewById<CheckBox>(Resource.Id.DoubleHeight);
            Underline = this.FindViewById<CheckBox>(Resource.Id.Underline);

            submit.Click += Submit_Click;

        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Enabling the radio is asynchronous, so the send is retried here once the enable
            // request is granted; a refused request is left alone.
            if (requestCode == BT.BluetoothRequest_Enable && resultCode == Result.Ok)
                SubmitText();
        }

        protected override void OnDestroy()
        {
            if (thermal != null)
                thermal.Disconnect();

            base.OnDestroy();
        }

        void Submit_Click(object sender, EventArgs e)
        {
            SubmitText();
        }

        async void SubmitText()
        {
            // With the radio off, this only starts enabling it and returns; the text is sent when
            // OnActivityResult calls back in with the request granted.
            if (!BT.Enabled)
            {
                BT.Enable_Async(this);
                return;
            }


            if (printer == null)
                printer = BT.Get(printermac);
            if (printer == null)
            {
                Extensions.Notify(this, $"Printer not paired: {printermac}", false);
                return;
            }

            // The Printer is built and connected once and then reused, so later sends skip the
            // connect step; only OnDestroy disconnects it.
            if (thermal == null)
            {
                thermal = new Printer(BT.Adapter, printer);
                thermal.OnConnectFail += (object e, Printer.ConnectionState v) =>
                {
                Extensions.Notify(this, "Printer offline.", false);
                };
                await Task.Run(() => thermal.TryConnect());
            }

            // TryConnect blocks until it succeeds or fails, so it runs off the UI thread and a
            // first send awaits the outcome of the attempt above.
            if (thermal.Connected)
            {
                try
                {
                    // Each unchecked box passes None, which adds no bits, so the mode byte holds only
                    // the chosen styles.
                    thermal.ApplyPrintMode(SmallFont.Checked ? Printer.PrintModeFlags.SmallFont : Printer.PrintModeFlags.None,
                                            BoldFont.Checked ? Printer.PrintModeFlags.Bold : Printer.PrintModeFlags.None,
                                            DoubleWidth.Checked ? Printer.PrintModeFlags.DoubleWidth : Printer.PrintModeFlags.None,
                                            DoubleHeight.Checked ? Printer.PrintModeFlags.DoubleHeight : Printer.PrintModeFlags.None,
                                            Underline.Checked ? Printer.PrintModeFlags.Underline : Printer.PrintModeFlags.None);

                    thermal.Write(text.Text);
                    // Feeds 12 dot rows after the text so the printed part clears the tear edge.
                    thermal.cmdPrintAndFeed(12);
                    thermal.FlushCommands();
                }
                catch (IOException)
                {
                    // The link dropped since the last send; the next press finds it down and reconnects.
                    Extensions.Notify(this, "Printer offline.", false);
                }
            }
            else
            {
                Extensions.Notify(this, "Failed to connect...", false);
                // The next attempt is started now, so a later press can find the socket connected.
                await Task.Run(() => thermal.TryConnect());
            }


        }
    }
}
