// Stand-in for Android.Views, Android.Widget and Android.Webkit: views keep their state and raise their events
// when the host taps or types into them; lists ask their adapters for rows as Android does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using StandIn;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android view, widget, webkit and graphics classes so that views keep their state
    /// and raise events in-process. List rows and spinner notifications are deferred through
    /// Phone.Post. Drawing, layout, window and loading calls mostly store a value or do nothing.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    [Flags] public enum GravityFlags { None = 0, Left = 3, Center = 17 }
    public enum WindowFeatures { NoTitle = 1 }
    [Flags] public enum SoftInput { AdjustResize = 0x10, AdjustPan = 0x20 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public Context Context { get; }
        public int Id { get; set; }
        public int Width { get; } // no layout pass runs here: sizes stay 0
        public int Height { get; }
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;
        public event EventHandler<KeyEventArgs> KeyPress;
        public ViewStates Visibility { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public bool Clickable { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public ViewGroup.LayoutParams LayoutParameters { get; set; } = new ViewGroup.LayoutParams(-1, -2);
        /// <summary>
        /// This is null even for a shown view, while an attached Android view returns its window's
        /// token.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public int BackgroundResource { get; private set; }
        public Color? BackgroundColor { get; private set; }
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public void ClearAnimation() { }
        public void Invalidate() { } // no renderer: OnDraw is never called here
        protected virtual void OnDraw(Canvas canvas) { }
        public void SetForegroundGravity(GravityFlags gravity) { }
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }
        internal bool HasClick => Click != null;
        internal void RaiseKeyPress() => KeyPress?.Invoke(this, new KeyEventArgs());

        public class KeyEventArgs : EventArgs { public bool Handled { get; set; } = true; }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual void AddView(View child) { child.Parent = this; Children.Add(child); }
        /// <summary>
        /// Removed children keep their Parent here, while Android sets a removed child's parent to
        /// null.
        /// </summary>
        public void RemoveAllViews() => Children.Clear();
        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        public class LayoutParams
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class LayoutInflater
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Layouts.Inflate(context, resource);
            if (attachToRoot && root != null) root.AddView(view);
            return view;
        }
    }

    public class Window
    {
        public void SetGravity(GravityFlags gravity) { }
        public void SetSoftInputMode(SoftInput mode) { }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0, NotAlways = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the token and flags and hides nothing, while Android asks the keyboard of that
        /// window to close.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder token, HideSoftInputFlags flags) => true;
    }
}
namespace Android.Views.Animations { public class Animation { } }

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Text { get => text; set => text = value ?? ""; }
        public string Hint { get; set; }
        public Color? TextColor { get; private set; }
        public void SetTextColor(Color color) => TextColor = color;
        public float TextSize { get; set; }
        public TypefaceStyle TypefaceStyle { get; private set; }
        public void SetTypeface(Typeface tf, TypefaceStyle style) => TypefaceStyle = style;
        public void Append(string value) => Text += value;
    }
    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }

    public class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener listener;
        public CompoundButton(Context context) : base(context) { }
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; listener?.OnCheckedChanged(this, value); }
        }
        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) => listener = l;
        /// <summary>
        /// Returns true even when no Click handler exists, while Android's CompoundButton returns
        /// whether a click listener ran.
        /// </summary>
        public override bool PerformClick() { Checked = !Checked; base.PerformClick(); return true; }
        public interface IOnCheckedChangeListener { void OnCheckedChanged(CompoundButton buttonView, bool isChecked); }
    }
    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public string ImageUrl { get; internal set; }
        public void SetImageResource(int resId) { ImageResource = resId; ImageUrl = null; }
        /// <summary>
        /// The bitmap is discarded and ImageUrl is left as it was, while Android displays the
        /// bitmap.
        /// </summary>
        public void SetImageBitmap(Android.Graphics.Bitmap bm) => ImageResource = 0;
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class RadioGroup : LinearLayout { public RadioGroup(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public new class LayoutParams : MarginLayoutParams
        {
            /// <summary>
            /// The gravity argument is dropped, while Android stores it in the parameters' Gravity
            /// field.
            /// </summary>
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { }
        }
    }
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public void ScrollTo(int x, int y) { }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }
    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }
    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly IList items;
        public ArrayAdapter(Context context, int textViewResourceId, IList objects) { this.context = context; items = objects; }
        public void SetDropDownViewResource(int resource) { }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(items[position]);
        public override long GetItemId(int position) => position;
        /// <summary>
        /// Ignores convertView and the item layout id and always builds a plain TextView, while
        /// Android inflates that layout and can reuse convertView.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent) =>
            new TextView(context) { Text = Convert.ToString(items[position]) };
    }
    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (IList)objects) { }
    }

    public class AdapterView : ViewGroup
    {
        internal IAdapter RawAdapter;
        public AdapterView(Context context) : base(context) { }
        public int Count => RawAdapter?.Count ?? 0;
        /// <summary>
        /// Throws NullReferenceException when no adapter is set, while Android returns null.
        /// </summary>
        public Java.Lang.Object GetItemAtPosition(int position) => RawAdapter.GetItem(position);
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public IListAdapter Adapter { get => (IListAdapter)RawAdapter; set { RawAdapter = value; Rows = null; Phone.Post(() => GetRows()); } }
        List<View> Rows;
        // Rows are made at the next layout pass, one GetView a row, and are then part of the view tree.
        internal List<View> GetRows()
        {
            if (Rows != null) return Rows;
            Rows = Enumerable.Range(0, Count).Select(i => RawAdapter.GetView(i, null, this)).ToList();
            foreach (var row in Rows) row.Parent = this;
            return Rows;
        }
        public override View FindViewById(int id) => base.FindViewById(id) ?? Rows?.Select(r => r.FindViewById(id)).FirstOrDefault(v => v != null);
        internal void ClickItem(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));
    }
    public class GridView : ListView { public GridView(Context context) : base(context) { } }

    public class Spinner : AdapterView
    {
        int notified = -1;
        public Spinner(Context context) : base(context) { }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public int SelectedItemPosition { get; private set; }
        public Java.Lang.Object SelectedItem => Count > 0 ? GetItemAtPosition(SelectedItemPosition) : null;
        public ISpinnerAdapter Adapter
        {
            get => (ISpinnerAdapter)RawAdapter;
            set { RawAdapter = value; SelectedItemPosition = 0; notified = -1; Notify(); }
        }
        public void SetSelection(int position) { SelectedItemPosition = position; Notify(); }
        // Android tells the listener about a new selection after the next layout pass, once.
        void Notify() => Phone.Post(() =>
        {
            if (Count == 0 || notified == SelectedItemPosition) return;
            notified = SelectedItemPosition;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(SelectedItemPosition));
        });
    }

    public class CalendarView : View
    {
        public CalendarView(Context context) : base(context) { }
        public long Date { get; internal set; }
    }
    public class DatePicker : FrameLayout
    {
        DateTime date = DateTime.Today;
        public DatePicker(Context context) : base(context) { }
        public long MaxDate { get; set; }
        public int Year => date.Year;
        public int Month => date.Month - 1;
        public int DayOfMonth => date.Day;
        public CalendarView CalendarView => new CalendarView(Context) { Date = new DateTimeOffset(date).ToUnixTimeMilliseconds() };
        internal void Set(DateTime value) => date = value.Date;
    }
    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        public Java.Lang.Integer CurrentHour { get; internal set; } = new Java.Lang.Integer(DateTime.Now.Hour);
        public Java.Lang.Integer CurrentMinute { get; internal set; } = new Java.Lang.Integer(DateTime.Now.Minute);
    }

    public class PopupWindow
    {
        public PopupWindow(View contentView, int width, int height) { }
        public bool OutsideTouchable { get; set; }
    }
}

namespace Java.Lang
{
    public class Integer : Object { public Integer(int value) : base(value) { } }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context) : base(context) { }
        public string Url { get; private set; }
        /// <summary>
        /// Only records the URL and fetches nothing, while Android loads the page.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;
        public static Color Argb(int a, int r, int g, int b) => new Color { A = (byte)a, R = (byte)r, G = (byte)g, B = (byte)b };
        public static Color ParseColor(string s)
        {
            // Also accepts hex without '#', and a name such as "red" throws FormatException, while
            // Android requires '#' and accepts a set of color names.
            var v = Convert.ToUInt32(s.TrimStart('#'), 16);
            if (s.Length <= 7) v |= 0xFF000000;
            return Argb((int)(v >> 24), (int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255);
        }
        public override string ToString() => A == 255 ? $"#{R:X2}{G:X2}{B:X2}" : $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
    public class Bitmap : Java.Lang.Object
    {
        /// <summary>
        /// Writes the same four bytes whatever the bitmap, format or quality, while Android encodes
        /// the bitmap's pixels.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream) { stream.Write(new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }); return true; }
        public class CompressFormat { public static CompressFormat Jpeg { get; } = new CompressFormat(); }
    }
}
namespace Android.Graphics
{
    // Drawing keeps nothing: no renderer is rebuilt.
    public class Typeface { }
    public enum TypefaceStyle { Normal = 0, Bold = 1 }
    public class RectF { public RectF(float left, float top, float right, float bottom) { } }
    public class Paint
    {
        public Color Color { get; set; }
        public float StrokeWidth { get; set; }
        public void SetStyle(Style style) { }
        public class Style { public static Style Stroke { get; } = new Style(); }
    }
    public class Canvas
    {
        public void DrawCircle(float cx, float cy, float radius, Paint paint) { }
        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) { }
    }
}
namespace Android.Graphics.Drawables { public class Drawable { } }
