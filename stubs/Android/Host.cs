// Stands in for Android's system side (not an Android type): the stack of running activities, the
// home screen's shortcuts, the system's dialogs, toasts and activity results. The launcher in
// example/ and the tests drive the app through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;

namespace Android
{
    public static class Host
    {
        /// <summary>The app's assembly, where the MainLauncher activity is found.</summary>
        public static Assembly App;
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        public static readonly Dictionary<string, Intent> Shortcuts = new Dictionary<string, Intent>();
        static Activity pickerActivity;
        static int pickerRequest, changes, busy;

        public static Activity Top { get { lock (Activities) return Activities.LastOrDefault(); } }

        /// <summary>Starts the activity that the intent names (else the MainLauncher one), or hands a
        /// SingleTop / SingleInstance activity already on top the new intent.</summary>
        public static void Start(Intent intent)
        {
            var type = intent.Component ?? App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode;
            var top = Top;
            if (top != null && top.GetType() == type && (mode == LaunchMode.SingleTop || mode == LaunchMode.SingleInstance))
            {
                Log("new intent: " + type.Name);
                top.NewIntent(intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(type, true);
            lock (Activities) Activities.Add(activity);
            Log("started: " + type.Name);
            activity.Create(intent);
        }

        internal static bool Remove(Activity activity)
        {
            lock (Activities) if (!Activities.Remove(activity)) return false;
            Log("finished: " + activity.GetType().Name);
            return true;
        }

        internal static void Broadcast(Intent intent)
        {
            if (intent.Action != "com.android.launcher.action.INSTALL_SHORTCUT") return;
            var name = intent.GetStringExtra(Intent.ExtraShortcutName);
            lock (Shortcuts)
            {
                if (Shortcuts.ContainsKey(name) && intent.Extras.GetValueOrDefault("duplicate") is false) return;
                Shortcuts[name] = (Intent)intent.Extras[Intent.ExtraShortcutIntent];
            }
            Log("shortcut installed: " + name);
        }

        internal static void StartForResult(Activity activity, Intent intent, int requestCode)
        {
            if (intent.Action != BluetoothAdapter.ActionRequestEnable)
            {
                pickerActivity = activity;
                pickerRequest = requestCode;
                Log($"picker open: {intent.Action} {intent.Type}");
                return;
            }
            var dialog = new AlertDialog { Message = "An app wants to turn on Bluetooth." };
            dialog.AddButton(activity, "Allow", delegate
            {
                BluetoothAdapter.DefaultAdapter.IsEnabled = true;
                activity.ActivityResult(requestCode, Result.Ok, null);
            });
            dialog.AddButton(activity, "Deny", delegate { activity.ActivityResult(requestCode, Result.Canceled, null); });
            dialog.Show();
        }

        /// <summary>Answers the open picker with the file (Ok, its Uri), or cancels it when file is null.</summary>
        public static void Pick(string file)
        {
            var activity = pickerActivity ?? throw new InvalidOperationException("no picker is open");
            pickerActivity = null;
            if (file == null) activity.ActivityResult(pickerRequest, Result.Canceled, null);
            else activity.ActivityResult(pickerRequest, Result.Ok, new Intent { Data = Android.Net.Uri.Parse(new System.Uri(Path.GetFullPath(file)).AbsoluteUri) });
        }

        internal static void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
            Log("toast: " + text);
        }

        internal static void Show(AlertDialog dialog)
        {
            lock (Dialogs) Dialogs.Add(dialog);
            Log("dialog: " + dialog.Message);
        }

        internal static void Dismiss(AlertDialog dialog)
        {
            lock (Dialogs) Dialogs.Remove(dialog);
            Changed();
        }

        public static void Log(string line)
        {
            Console.WriteLine(line);
            Changed();
        }

        internal static void Changed() => Interlocked.Increment(ref changes);

        /// <summary>A long sleep (the app waiting on the printer) counts as work in progress.</summary>
        internal static void Sleep(long ms)
        {
            Interlocked.Increment(ref busy);
            Thread.Sleep((int)ms);
            Interlocked.Decrement(ref busy);
        }

        /// <summary>Waits until the app has changed nothing and queued no work for a while, as a user waits for the screen.</summary>
        public static void Settle()
        {
            for (int quiet = 0, waited = 0; quiet < 400 && waited < 20000; waited += 50)
            {
                int before = changes;
                Thread.Sleep(50);
                quiet = before == changes && busy == 0 && ThreadPool.PendingWorkItemCount == 0 ? quiet + 50 : 0;
            }
        }

        /// <summary>Forgets every activity, dialog, toast, shortcut and the Bluetooth adapter.</summary>
        public static void Reset()
        {
            lock (Activities) Activities.Clear();
            lock (Dialogs) Dialogs.Clear();
            lock (Toasts) Toasts.Clear();
            lock (Shortcuts) Shortcuts.Clear();
            pickerActivity = null;
            BluetoothAdapter.Reset();
        }
    }
}
