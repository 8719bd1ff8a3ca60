// Stands in for Android: views, widgets, their events, toasts and editable text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public class View
    {
        static int lastId;
        ViewStates visibility;

        public View(Context context) { }

        public int Id { get; set; }
        public float Rotation { get; set; }
        /// <summary>
        /// Always 0, as nothing is measured or laid out. Android returns the height from the last
        /// layout pass.
        /// </summary>
        public int Height => 0;
        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public ViewStates Visibility
        {
            get => visibility;
            set { visibility = value; Host.Changed(); }
        }

        public event EventHandler Click;
        public event EventHandler LongClick;

        public bool CallOnClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PerformLongClick()
        {
            LongClick?.Invoke(this, EventArgs.Empty);
            return LongClick != null;
        }

        /// <summary>
        /// Minimum sizes are dropped, as is SetHeight on TextView. On Android they constrain
        /// measurement.
        /// </summary>
        public void SetMinimumWidth(int minWidth) { }
        public void SetMinimumHeight(int minHeight) { }
        public static int GenerateViewId() => Interlocked.Increment(ref lastId);

        internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount { get { lock (children) return children.Count; } }
        public View GetChildAt(int index) { lock (children) return index < children.Count ? children[index] : null; }

        public void AddView(View child)
        {
            lock (children) children.Add(child);
            Host.Changed();
        }

        public void RemoveView(View child)
        {
            lock (children) children.Remove(child);
            Host.Changed();
        }

        public void RemoveAllViews()
        {
            lock (children) children.Clear();
            Host.Changed();
        }

        internal override View Find(int id)
        {
            if (Id == id) return this;
            lock (children) return children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }
    }
}

namespace Android.Text
{
    public interface IEditable
    {
        int Length();
        char CharAt(int index);
        IEditable Replace(int st, int en, string text);
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}

namespace Android.Widget
{
    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

    public class ScrollView : ViewGroup { public ScrollView(Context context) : base(context) { } }

    public enum LayoutRules { LeftOf = 0, AlignParentRight = 11, CenterVertical = 15 }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            /// <summary>
            /// Rules are dropped, so no relative positioning is kept. Android places the child by
            /// them.
            /// </summary>
            public void AddRule(LayoutRules verb) { }
            public void AddRule(LayoutRules verb, int subject) { }
        }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public virtual string Text
        {
            get => text;
            set { text = value ?? ""; Host.Changed(); }
        }

        public void SetHeight(int pixels) { }
    }

    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class CheckBox : Button
    {
        public CheckBox(Context context) : base(context) { }
        /// <summary>
        /// A plain property: setting it raises no checked-change event and does not call
        /// Host.Changed. Android notifies its OnCheckedChangeListener.
        /// </summary>
        public bool Checked { get; set; }
    }

    /// <summary>Setting Text, and every edit made through an event's Editable, raises AfterTextChanged.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(this)));
            }
        }

        class Editable : IEditable
        {
            readonly EditText owner;
            public Editable(EditText owner) { this.owner = owner; }
            public int Length() => owner.Text.Length;
            public char CharAt(int index) => owner.Text[index];
            public override string ToString() => owner.Text;

            public IEditable Replace(int st, int en, string text)
            {
                owner.Text = owner.Text.Substring(0, st) + text + owner.Text.Substring(en);
                return this;
            }
        }
    }

    /// <summary>Progress stays within 0..Max and raises ProgressChanged only when it changes.</summary>
    public class SeekBar : View
    {
        int progress, max = 100;

        public SeekBar(Context context) : base(context) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public int Max
        {
            get => max;
            set { max = value; Progress = progress; }
        }

        public int Progress
        {
            get => progress;
            set
            {
                var clamped = Math.Clamp(value, 0, max);
                if (clamped == progress) return;
                progress = clamped;
                Host.Changed();
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(clamped));
            }
        }

        public class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(int progress) { Progress = progress; }
            public int Progress { get; }
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        /// <summary>The bitmap shown, for the launcher.</summary>
        public Bitmap Bitmap { get; private set; }

        public void SetImageBitmap(Bitmap bm)
        {
            Bitmap = bm;
            Host.Changed();
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string text;
        /// <summary>
        /// The duration is ignored, and Show only records the text with Host at once. Android
        /// displays the toast for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void Show() => Host.Toast(text);
    }
}
