/*
 * Holds string constants shared by the app, such as the dialog theme that NotepadActivity names in
 * its Activity attribute.
 */
namespace com.calsavo.CoolBTTPrinter
{
    static class Settings
    {
        public const string AppName = "CoolBTTPrinter";
        public const string AppIcon = "@drawable/icon";
        public const string FirstRun = "firstrun";
        public const string PlainText = "text/plain";
        public const string DialogTheme = "@android:style/Theme.Dialog";
    }
}
