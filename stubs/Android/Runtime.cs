// Stands in for Android: bundles, the system clock, resource ids and Java's character classes.
using System;
using System.Globalization;
using System.Threading;

namespace Android.OS
{
    public class Bundle { }

    public static class SystemClock
    {
        public static void Sleep(long ms)
        {
            if (ms >= 500) Host.Sleep(ms);
            else Thread.Sleep((int)ms);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Java.Lang
{
    public static class Character
    {
        public static bool IsDigit(char ch) => char.IsDigit(ch);

        /// <summary>Space, line and paragraph separators, as Java defines them.</summary>
        public static bool IsSpaceChar(char ch) => char.GetUnicodeCategory(ch) is UnicodeCategory.SpaceSeparator
            or UnicodeCategory.LineSeparator or UnicodeCategory.ParagraphSeparator;
    }
}
