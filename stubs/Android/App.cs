// Stands in for Android: activities, their layouts, dialogs, intents and preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool Exported { get; set; }
        public string Theme { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public string Title { get; set; }
        /// <summary>The inflated layout, for the launcher.</summary>
        public View ContentView { get; private set; }

        internal void Create(Intent intent)
        {
            Intent = intent;
            Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
            OnCreate(null);
        }

        internal void NewIntent(Intent intent) => OnNewIntent(intent);
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public void Finish()
        {
            // OnDestroy runs synchronously inside Finish, and a second Finish does nothing.
            // Android only schedules destruction, after its pause and stop callbacks.
            if (Host.Remove(this)) OnDestroy();
        }

        /// <summary>
        /// The action runs at once on the calling thread. On Android, a call from a background
        /// thread posts it to the UI thread's queue and returns.
        /// </summary>
        public void RunOnUiThread(Action action) => action();

        public void StartActivityForResult(Intent intent, int requestCode) => Host.StartForResult(this, intent, requestCode);

        public T FindViewById<T>(int id) where T : View => (T)ContentView?.Find(id);

        /// <summary>Inflates Resources/layout/NAME.axml; NAME and each @+id/ are the app's Resource names.</summary>
        public void SetContentView(int layoutResID)
        {
            // Layout files are read from disk at run time, and only android:id and android:text
            // are applied. Android applies every attribute of the compiled layout.
            var resource = GetType().Assembly.GetTypes().Where(t => t.DeclaringType?.Name == "Resource").ToList();
            int Value(string kind, string name) => (int)resource.First(t => t.Name == kind).GetField(name).GetValue(null);
            var layout = resource.First(t => t.Name == "Layout").GetFields().First(f => (int)f.GetValue(null) == layoutResID).Name;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            var strings = XDocument.Load(Path.Combine(dir, "values", "Strings.xml")).Root.Elements("string")
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            XNamespace android = "http://schemas.android.com/apk/res/android";

            View Inflate(XElement element)
            {
                var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetType("Android.Widget." + element.Name.LocalName), this);
                var id = (string)element.Attribute(android + "id");
                if (id != null) view.Id = Value("Id", id.Substring("@+id/".Length));
                var text = (string)element.Attribute(android + "text");
                if (text != null) ((TextView)view).Text = text.StartsWith("@string/") ? strings[text.Substring("@string/".Length)] : text;
                foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Inflate(child));
                return view;
            }
            ContentView = Inflate(XDocument.Load(Path.Combine(dir, "layout", layout + ".axml")).Root);
        }
    }

    public class AlertDialog
    {
        public string Message { get; internal set; }
        public List<Button> Buttons { get; } = new List<Button>();

        internal void AddButton(Context context, string text, EventHandler<DialogClickEventArgs> handler)
        {
            var button = new Button(context) { Text = text };
            button.Click += delegate
            {
                // Which is the button's index in Buttons, 0 for the first. Android passes the
                // positive-button constant, -1.
                handler?.Invoke(this, new DialogClickEventArgs(Buttons.IndexOf(button)));
                Dismiss();
            };
            Buttons.Add(button);
        }

        public void Show() => Host.Show(this);
        public void Dismiss() => Host.Dismiss(this);

        public class Builder
        {
            readonly Context context;
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { this.context = context; }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.AddButton(context, text, handler);
                return this;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public void SendBroadcast(Intent intent) => Host.Broadcast(intent);
    }

    public class ContentResolver { }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class Intent
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ExtraShortcutIntent = "android.intent.extra.shortcut.INTENT";
        public const string ExtraShortcutName = "android.intent.extra.shortcut.NAME";
        public const string ExtraShortcutIconResource = "android.intent.extra.shortcut.ICON_RESOURCE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();
        internal System.Type Component { get; }

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, System.Type type) { Component = type; }

        public string Action { get; private set; }
        public string Type { get; private set; }
        public Android.Net.Uri Data { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, object value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras.GetValueOrDefault(name) as string;
        public bool HasExtra(string name) => Extras.ContainsKey(name);

        public class ShortcutIconResource
        {
            /// <summary>
            /// The resource id is ignored and the object carries nothing. Android records the
            /// package and resource name.
            /// </summary>
            public static ShortcutIconResource FromContext(Context context, int resourceId) => new ShortcutIconResource();
        }
    }

    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        void Apply();
    }

    /// <summary>Preferences kept as key=value lines in ANDROID_DATA/preferences.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file = Path.Combine(Environment.GetEnvironmentVariable("ANDROID_DATA") ?? Path.Combine(Path.GetTempPath(), "android-data"), "preferences");
        readonly Dictionary<string, string> values;

        internal SharedPreferences()
        {
            values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) ? bool.Parse(v) : defValue;
        /// <summary>
        /// Edits go straight into values, so puts are visible before Apply. Android's editor holds
        /// them until apply or commit.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;

        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            values[key] = value.ToString();
            return this;
        }

        public void Apply()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// Each call builds a new instance that rereads the file. Android hands back one cached
        /// instance per file.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new SharedPreferences();
    }
}
