using System.Threading;
using Android.App;
using Android.Widget;

namespace com.calsavo.CoolBTTPrinter
{
    /// <summary>
    /// Messages to the user from any thread: toasts and dialogs are shown on the UI thread.
    /// </summary>
    public static class Extensions
    {
        public static void Notify(this Activity activity, string text, bool longDuration = true)
        {
            activity.RunOnUiThread(() => Toast.MakeText(activity, text, longDuration ? ToastLength.Long : ToastLength.Short).Show());
        }

        public static void Alert(this Activity activity, string text)
        {
            ShowDialog(activity, text, null);
        }

        /// <summary>
        /// Shows the dialog and blocks the calling (background) thread until it is dismissed.
        /// </summary>
        public static void Halt(this Activity activity, string text)
        {
            using (var dismissed = new ManualResetEventSlim())
            {
                ShowDialog(activity, text, dismissed);
                dismissed.Wait();
            }
        }

        static void ShowDialog(Activity activity, string text, ManualResetEventSlim dismissed)
        {
            activity.RunOnUiThread(() => new AlertDialog.Builder(activity)
                .SetMessage(text)
                .SetPositiveButton("OK", (sender, e) => dismissed?.Set())
                .Show());
        }
    }
}
