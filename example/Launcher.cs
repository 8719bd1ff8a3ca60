// The launcher: does the host's part (Android's home screen, window and touch screen) for the app.
// dotnet run --project example -- [Activity] [--action A] [--type T] [--extra key=value]...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Android;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using com.calsavo.CoolBTTPrinter;

public static class Launcher
{
    /// <summary>
    /// Maps each numeric id in Resource.Id to its field name, by reflection, so that Screen can
    /// print id names and Find can look views up by them.
    /// </summary>
    static readonly Dictionary<int, string> ids = typeof(Resource.Id).GetFields().ToDictionary(f => (int)f.GetValue(null), f => f.Name);

    public static void Main(string[] args)
    {
        Start(args);
        Console.WriteLine(Screen());
        string line;
        // The session ends when no activity is left, when input runs out, or when "quit" is typed.
        while (Host.Top != null && (line = Console.ReadLine()) != null && line != "quit")
        {
            // A failing command, such as a number past the last view, no matching view or a wrong
            // view kind, is reported and the session goes on.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            if (Host.Top != null) Console.WriteLine(Screen());
        }
        while (Host.Top != null) Host.Top.Finish();
        Console.WriteLine("the app has ended");
    }

    /// <summary>Starts the MainLauncher activity, or the one named first, with the intent the arguments describe.</summary>
    public static void Start(params string[] args)
    {
        Host.App = typeof(MainActivity).Assembly;
        // The first argument names an activity unless it starts with "--": "Main --type
        // text/plain" names Main, while "--action X" leaves the intent without a component, so
        // Host.Start picks the MainLauncher activity.
        var named = args.Length > 0 && !args[0].StartsWith("--");
        var intent = named ? new Intent(null, Host.App.GetTypes().First(t => t.Name == args[0])) : new Intent();
        intent.SetAction("android.intent.action.MAIN");
        // Options are read in pairs, and a trailing option without a value is ignored: in "A
        // --extra k=v --type" only --extra is applied.
        for (var i = named ? 1 : 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--action") intent.SetAction(args[i + 1]);
            if (args[i] == "--type") intent.SetType(args[i + 1]);
            // Splitting at the first '=' only keeps later ones in the value, so "url=a=b" gives
            // key "url" and value "a=b".
            if (args[i] == "--extra" && args[i + 1].Split('=', 2) is var extra) intent.PutExtra(extra[0], extra[1]);
        }
        Host.Start(intent);
        // Waits for the app's background work, so the first screen printed shows its settled
        // state.
        Host.Settle();
    }

    /// <summary>Carries out one typed line: tap V, hold V, type V TEXT, check V, slide V N, pick [FILE], open NAME, back.</summary>
    public static void Do(string line)
    {
        // At most three parts, so the text given to "type" may hold spaces; rest keeps whole names
        // with spaces for the one-argument commands.
        var words = line.Split(' ', 3);
        var rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "tap": Find(rest).CallOnClick(); break;
            case "hold": Find(rest).PerformLongClick(); break;
            // "type V" with no text empties the field.
            case "type": ((EditText)Find(words[1])).Text = words.Length > 2 ? words[2] : ""; break;
            // Flips the box rather than setting it.
            case "check": ((CheckBox)Find(rest)).Checked ^= true; break;
            case "slide": ((SeekBar)Find(words[1])).Progress = int.Parse(words[2]); break;
            // "pick" with no file cancels the open picker.
            case "pick": Host.Pick(rest == "" ? null : rest); break;
            case "open": Host.Start(Host.Shortcuts[rest]); break;
            case "back": Host.Top.Finish(); break;
            default: Console.WriteLine("commands: tap V, hold V, type V TEXT, check V, slide V N, pick [FILE], open NAME, back, quit"); break;
        }
        Host.Settle();
    }

    /// <summary>The visible views of the top activity, then the buttons of open dialogs, in screen order.</summary>
    public static List<View> Views()
    {
        // Walks the tree depth first; a hidden group hides its whole subtree, and groups
        // themselves are not listed, only their leaf views.
        IEnumerable<View> Visible(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return Enumerable.Empty<View>();
            if (view is not ViewGroup group) return new[] { view };
            return Enumerable.Range(0, group.ChildCount).SelectMany(i => Visible(group.GetChildAt(i)));
        }
        return Visible(Host.Top?.ContentView).Concat(Dialogs().SelectMany(d => d.Buttons)).ToList();
    }

    static List<Android.App.AlertDialog> Dialogs()
    {
        // Copies the list under the lock that Host takes when adding dialogs, so callers can
        // iterate it.
        lock (Host.Dialogs) return Host.Dialogs.ToList();
    }

    /// <summary>A view by its number on the screen, its id name, or the start of its text.</summary>
    public static View Find(string name)
    {
        var views = Views();
        // Numbers are 1-based, as Screen prints them: "3" gives views[2].
        if (int.TryParse(name, out var number)) return views[number - 1];
        // An id name wins over text; failing both, First throws.
        return views.FirstOrDefault(v => ids.GetValueOrDefault(v.Id) == name)
            ?? views.First(v => v is TextView t && t.Text.StartsWith(name));
    }

    public static string Screen()
    {
        var screen = new StringBuilder($"== {Host.Top.Title} ==\n");
        var number = 0;
        var dialogs = Dialogs();
        foreach (var view in Views())
        {
            // A dialog's message is printed just before its first button, which opens that
            // dialog's part of the list.
            var dialog = dialogs.FirstOrDefault(d => d.Buttons.FirstOrDefault() == view);
            if (dialog != null) screen.AppendLine($"dialog: {dialog.Message}");
            var name = ids.TryGetValue(view.Id, out var id) ? id + " " : "";
            screen.Append($"{++number}. {name}");
            // The first matching case wins, so CheckBox must come before TextView, which it
            // derives from in Android.
            screen.AppendLine(view switch
            {
                CheckBox box => $"[{(box.Checked ? "x" : " ")}] {box.Text}",
                TextView text => $"{view.GetType().Name} \"{text.Text.Replace("\r\n", " ")}\"",
                SeekBar bar => $"SeekBar {bar.Progress}/{bar.Max}",
                ImageView image when image.Bitmap != null => $"ImageView {image.Bitmap.Width}x{image.Bitmap.Height} ({Save(image.Bitmap, id)})",
                _ => view.GetType().Name,
            });
        }
        return screen.ToString();
    }

    static string Save(Bitmap bitmap, string name)
    {
        // Writes the PNG again every time the screen is printed, replacing the earlier file.
        using (var file = File.Create(name + ".png")) bitmap.Compress(Bitmap.CompressFormat.Png, 100, file);
        return name + ".png";
    }
}
