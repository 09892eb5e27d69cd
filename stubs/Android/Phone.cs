// Stand-in for the phone itself: one UI thread with Android's main-looper behaviour, the activity back stack,
// dialogs on screen, the app's resources (layouts inflated from Resources/layout/*.xml), preferences, the device's
// position, contacts and network, intents handed to other apps, and the user's taps and typing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    public class FragmentView : View
    {
        public FragmentView(Context context) : base(context) { }
        public object Fragment { get; internal set; }
    }

    class XmlAttributes : Android.Util.IAttributeSet
    {
        readonly XElement element;
        public XmlAttributes(XElement element) { this.element = element; }
        public string GetAttributeValue(string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
    }

    static class Layouts
    {
        static Assembly app;
        static Dictionary<string, Dictionary<string, int>> byName = new();
        public static void Load(Assembly appAssembly)
        {
            app = appAssembly;
            var resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            byName = resource.GetNestedTypes().ToDictionary(k => k.Name, k => k.GetFields()
                .Where(f => f.IsLiteral).ToDictionary(f => f.Name, f => (int)f.GetRawConstantValue()));
        }
        static Dictionary<string, int> Kind(string kind) => byName.TryGetValue(kind, out var d) ? d : new Dictionary<string, int>();
        public static string Name(string kind, int value) => Kind(kind).FirstOrDefault(p => p.Value == value).Key;
        public static int Id(string name) => Kind("Id").TryGetValue(name, out var v) ? v : throw new ArgumentException("no view id " + name);
        static string Dir => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string String(int id)
        {
            var name = Name("String", id);
            var file = XDocument.Load(Path.Combine(Dir, "values", "strings.xml"));
            return file.Root.Elements("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value;
        }

        public static View Inflate(Context context, int layout)
        {
            var name = Name("Layout", layout) ?? throw new ArgumentException("no layout " + layout);
            return Build(context, XDocument.Load(Path.Combine(Dir, "layout", name + ".xml")).Root);
        }

        static Type Resolve(string tag)
        {
            var assemblies = new[] { typeof(View).Assembly, app };
            if (!tag.Contains('.'))
                return new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." }.Select(ns => typeof(View).Assembly.GetType(ns + tag)).First(t => t != null);
            if (tag.StartsWith("com.google.")) tag = tag.Substring("com.google.".Length);
            return assemblies.SelectMany(a => a.GetTypes()).FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase))
                ?? throw new TypeLoadException("no view class " + tag);
        }

        static View Build(Context context, XElement e)
        {
            var attrs = new XmlAttributes(e);
            View view;
            if (e.Name.LocalName == "fragment")
                view = new FragmentView(context) { Fragment = Activator.CreateInstance(Resolve(attrs.GetAttributeValue("class") ?? attrs.GetAttributeValue("name"))) };
            else
            {
                var type = Resolve(e.Name.LocalName);
                view = type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) }) != null
                    ? (View)Activator.CreateInstance(type, context, attrs)
                    : (View)Activator.CreateInstance(type, context);
            }
            var id = attrs.GetAttributeValue("id");
            if (id != null) view.Id = Id(id.Substring(id.IndexOf('/') + 1));
            if (attrs.GetAttributeValue("tag") is string tag) view.Tag = tag;
            if (attrs.GetAttributeValue("visibility") is string vis) view.Visibility = Enum.Parse<ViewStates>(vis, true);
            if (view is TextView tv)
            {
                tv.Text = attrs.GetAttributeValue("text");
                tv.Hint = attrs.GetAttributeValue("hint");
            }
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(context, child));
            return view;
        }
    }

    class Preferences : ISharedPreferences, ISharedPreferencesEditor
    {
        internal readonly ConcurrentDictionary<string, string> Values = new();
        public string GetString(string key, string defValue) => Values.TryGetValue(key, out var v) ? v : defValue;
        public ISharedPreferencesEditor Edit() => this;
        /// <summary>
        /// Writes straight into the store in this stub, unlike Android, whose editor holds changes
        /// until Commit or Apply; Edit hands back the store itself.
        /// </summary>
        public ISharedPreferencesEditor PutString(string key, string value) { Values[key] = value; return this; }
        /// <summary>
        /// Empties the store at once in this stub, unlike Android, where Clear takes effect only on
        /// Commit or Apply.
        /// </summary>
        public ISharedPreferencesEditor Clear() { Values.Clear(); return this; }
        /// <summary>
        /// Commit always reports success and Apply does nothing in this stub, because every change
        /// is already in place.
        /// </summary>
        public bool Commit() => true;
        public void Apply() { }
    }

    public static class Phone
    {
        // What the device holds; a test may change any of it.
        public static bool Connected = true;
        public static double Latitude = 12.9716, Longitude = 77.5946;
        public static bool LocationOn = true; // off: the phone's location setting is turned off
        public static string Locality = "Bengaluru", AddressLine = "MG Road, Bengaluru 560001, India";
        public static readonly List<(string Name, string Number)> Contacts = new();
        public static readonly HashSet<string> Purchases = new();
        public static readonly List<Intent> HandedOver = new();
        public static readonly List<Exception> Crashes = new();
        public static readonly List<Dialog> Dialogs = new();
        public static event Action<string> Log;
        internal static readonly List<Activity> Stack = new();
        internal static readonly Android.OS.Looper MainLooper = (Android.OS.Looper)Activator.CreateInstance(typeof(Android.OS.Looper), true);
        static readonly Preferences prefs = new Preferences();
        public static ISharedPreferences Preferences => prefs;
        public static Activity Current => Stack.LastOrDefault();

        static BlockingCollection<Action> queue;
        static Thread ui;
        static int busy, http, operations;
        static Assembly app;
        public static bool OnUiThread => Thread.CurrentThread == ui;

        class Looper : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));
            // Every async void method the app starts on this thread counts as work in progress until it returns.
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        }

        // Switches the phone on with the app installed: the UI thread starts, the app's resources are read.
        public static void Start(Assembly appAssembly)
        {
            if (ui != null) return;
            app = appAssembly;
            Layouts.Load(app);
            queue = new BlockingCollection<Action>();
            ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new Looper());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    // An uncaught exception is logged to Crashes and the UI thread goes on with
                    // the next action, unlike Android, where it ends the app's process.
                    try { action(); }
                    catch (Exception e) { Crash(e); }
                    finally { Interlocked.Decrement(ref busy); }
                }
            }) { IsBackground = true, Name = "main" };
            ui.Start();
            requests = new Requests();
        }

        // Open requests, from start until their response has been read (HttpClient's RequestStop comes after the content).
        static Requests requests;
        class Requests : System.Diagnostics.Tracing.EventListener
        {
            protected override void OnEventSourceCreated(System.Diagnostics.Tracing.EventSource source)
            {
                if (source.Name == "System.Net.Http") EnableEvents(source, System.Diagnostics.Tracing.EventLevel.Informational);
            }
            protected override void OnEventWritten(System.Diagnostics.Tracing.EventWrittenEventArgs e)
            {
                if (e.EventName == "RequestStart") Interlocked.Increment(ref http);
                if (e.EventName == "RequestStop") Interlocked.Decrement(ref http);
            }
        }

        static void Crash(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            lock (Crashes) Crashes.Add(e);
            Log?.Invoke("!! the app crashed: " + e);
        }

        // A fresh install: no activities, no preferences, nothing on screen or handed over.
        public static void Reset()
        {
            Settle();
            Run(() =>
            {
                Stack.Clear(); Dialogs.Clear(); HandedOver.Clear(); Purchases.Clear(); prefs.Values.Clear(); LocationOn = true;
                lock (Crashes) Crashes.Clear();
            });
        }

        // Taps the app's icon: starts the MainLauncher activity in a new task.
        public static void Launch()
        {
            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => { Stack.Clear(); Dialogs.Clear(); });
            Post(() => Open(new Intent(Application.Context, main)));
            Settle();
        }

        public static void Post(Action action)
        {
            Interlocked.Increment(ref busy);
            queue.Add(action);
        }

        internal static void RunOnUiThread(Action action) { if (OnUiThread) action(); else Post(action); }

        public static T Run<T>(Func<T> func)
        {
            if (OnUiThread) return func();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { result = func(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw error;
            return result;
        }
        public static void Run(Action action) => Run(() => { action(); return 0; });

        // Waits until the UI thread has nothing left to do, no async handler of the app is still running and no request
        // to the network is open.
        public static bool Settle(int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            var quietSince = -1L;
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                if (Volatile.Read(ref busy) == 0 && Volatile.Read(ref http) == 0 && Volatile.Read(ref operations) == 0)
                {
                    if (quietSince < 0) quietSince = watch.ElapsedMilliseconds;
                    if (watch.ElapsedMilliseconds - quietSince >= 60) return true;
                }
                else quietSince = -1;
                Thread.Sleep(5);
            }
            return false;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (watch.ElapsedMilliseconds > timeoutMs) return false;
                Thread.Sleep(20);
            }
            Settle();
            return true;
        }

        internal static void StartActivity(Intent intent)
        {
            // An implicit intent is never matched to an activity in this stub: it is recorded as
            // handed over, even when nothing on a phone could answer it.
            if (intent.Component == null) { HandOver(intent); return; }
            // Thrown as ArgumentException in this stub, where Android throws
            // ActivityNotFoundException.
            if (!typeof(Activity).IsAssignableFrom(intent.Component))
                throw new ArgumentException("Unable to find explicit activity class " + intent.Component.FullName);
            Post(() => Open(intent));
        }

        static void Open(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            var previous = Current;
            if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) Stack.Remove(previous);
            Stack.Add(activity);
            activity.Create();
        }

        internal static void Finish(Activity activity, bool affinity) => Post(() =>
        {
            var top = Current;
            var index = Stack.IndexOf(activity);
            if (index < 0) return;
            if (affinity) Stack.RemoveRange(0, index + 1); else Stack.RemoveAt(index);
            // The activity that comes back on top only gets OnResume in this stub, unlike Android,
            // which runs OnRestart and OnStart first; the finished activity gets no OnPause,
            // OnStop or OnDestroy.
            if (Current != null && Current != top) Current.Resume();
        });

        public static void HandOver(Intent intent)
        {
            lock (HandedOver) HandedOver.Add(intent);
            Log?.Invoke("-> handed over to another app: " + intent);
        }

        // ---- the user's hands ----

        static IEnumerable<View> Tree(View view)
        {
            yield return view;
            if (view is ViewGroup g)
                foreach (var c in g.Children.ToList())
                    foreach (var v in Tree(c)) yield return v;
        }

        // The views a person can see under root: hidden branches and closed drawers are left out.
        static IEnumerable<View> Visible(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup g)
                foreach (var c in g.Children.ToList())
                {
                    if (g is AndroidX.DrawerLayout.Widget.DrawerLayout d && g.Children.IndexOf(c) > 0 && !d.Open.Any(o => Tree(c).Contains(o))) continue;
                    foreach (var v in Visible(c)) yield return v;
                }
        }

        static View Named(View root, string id) => Visible(root).FirstOrDefault(v => v.Id != 0 && Layouts.Name("Id", v.Id) == id);

        // A dialog shows over the activity that opened it; an activity started on top of that one covers it, as on Android.
        static IEnumerable<Dialog> Shown => Dialogs.Where(d => d.Owner is not Activity || d.Owner == Current);

        static View Screenful() => Shown.LastOrDefault() is Dialog d ? (d as AlertDialog)?.View : Current?.ContentView;

        public static View Find(string path) => Run(() =>
        {
            var parts = path.Split('/');
            View root = Screenful() ?? throw new InvalidOperationException("nothing on screen to find " + path);
            View found = Named(root, parts[0]) ?? throw new ArgumentException("no visible view " + parts[0]);
            if (parts.Length >= 3)
                found = Named(((ListView)found).GetRows()[int.Parse(parts[1])], parts[2]) ?? throw new ArgumentException("no visible view " + path);
            if (parts.Length % 2 == 0) // a tappable view without an id, by its place in its parent: "id/n" or "listid/row/id/n"
                found = ((ViewGroup)found).Children.Where(c => c.Visibility == ViewStates.Visible).ElementAt(int.Parse(parts[^1]));
            return found;
        });

        static void Act(Action action) { Run(() => { try { action(); } catch (Exception e) { Crash(e); } }); Settle(); }

        public static void Click(string path)
        {
            var view = Find(path);
            Act(() => view.PerformClick());
        }

        public static void Type(string path, string text)
        {
            var view = Find(path);
            Act(() =>
            {
                switch (view)
                {
                    case DatePicker dp: dp.Set(DateTime.ParseExact(text, "yyyy-MM-dd", null)); break;
                    case TimePicker tp:
                        var hm = text.Split(':');
                        tp.CurrentHour = new Java.Lang.Integer(int.Parse(hm[0]));
                        tp.CurrentMinute = new Java.Lang.Integer(int.Parse(hm[1]));
                        break;
                    case TextView tv: tv.Text = text; tv.RaiseKeyPress(); break;
                    default: throw new ArgumentException(path + " takes no text");
                }
            });
        }

        public static void Item(string path, int position)
        {
            var view = Find(path);
            Act(() =>
            {
                if (view is Spinner s) s.SetSelection(position);
                else ((ListView)view).ClickItem(position);
            });
        }

        public static void Check(string path)
        {
            var view = (CompoundButton)Find(path);
            Act(() => view.PerformClick());
        }

        public static void Press(string button)
        {
            var dialog = Run(() => Shown.LastOrDefault()) as AlertDialog ?? throw new InvalidOperationException("no dialog on screen");
            var which = Run(() => dialog.Buttons.FirstOrDefault(p => string.Equals(p.Value.Text, button, StringComparison.OrdinalIgnoreCase)).Key);
            if (which == 0) throw new ArgumentException("no button " + button);
            Act(() => dialog.Press(which));
        }

        public static void Back()
        {
            Act(() =>
            {
                if (Shown.LastOrDefault() is Dialog d) { d.Hide(); return; }
                var drawer = Tree(Current.ContentView).OfType<AndroidX.DrawerLayout.Widget.DrawerLayout>().FirstOrDefault(d => d.Open.Count > 0);
                if (drawer != null) drawer.CloseDrawer(drawer.Open.First());
                else Current.OnBackPressed();
            });
        }

        // ---- what the screen shows, as text ----

        public static string Screen() => Run(() =>
        {
            var sb = new StringBuilder();
            if (Current == null) return "(the app is closed)\n";
            var label = Current.GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
            sb.AppendLine($"== {Current.GetType().Name}{(label != null ? " (" + label + ")" : "")} ==");
            if (Current.ContentView != null) Describe(sb, Current.ContentView, "");
            foreach (var d in Shown.OfType<AlertDialog>())
            {
                sb.AppendLine($"[dialog] {d.Title}{(d.Message != null ? ": " + d.Message : "")}");
                if (d.View != null) Describe(sb, d.View, "");
                if (d.Buttons.Count > 0) sb.AppendLine("  buttons: " + string.Join(" ", d.Buttons.Values.Select(b => "[" + b.Text + "]")));
            }
            return sb.ToString();
        });

        static void Describe(StringBuilder sb, View root, string prefix)
        {
            foreach (var v in Visible(root))
            {
                // A view without an id is named by its place in its parent when it can be tapped, or shown as "-" for its text.
                bool tappable = v.HasClick && v.Parent?.Id > 0 && v.Parent is not ListView;
                if (v.Id == 0 && !tappable && !(v is TextView { Text.Length: > 0 })) continue;
                var name = v.Id != 0 ? Layouts.Name("Id", v.Id) : !tappable ? "-" : Layouts.Name("Id", v.Parent.Id) + "/" + v.Parent.Children.Where(c => c.Visibility == ViewStates.Visible).ToList().IndexOf(v);
                sb.Append($"  {prefix}{name} ({v.GetType().Name})");
                if (v is TextView t) sb.Append(t.Text.Length > 0 ? $" \"{t.Text}\"" : t.Hint != null ? $" <{t.Hint}>" : "");
                if (v is CompoundButton cb) sb.Append(cb.Checked ? " [x]" : " [ ]");
                if (v is ImageView iv && (iv.ImageResource != 0 || iv.ImageUrl != null)) sb.Append(" img:" + (iv.ImageUrl ?? Layouts.Name("Drawable", iv.ImageResource) ?? iv.ImageResource.ToString()));
                if (v.BackgroundResource != 0) sb.Append(" bg:" + (Layouts.Name("Drawable", v.BackgroundResource) ?? v.BackgroundResource.ToString()));
                if (v.BackgroundColor is Android.Graphics.Color c) sb.Append(" colour:" + c);
                if (v is Android.Webkit.WebView w) sb.Append(" url:" + w.Url);
                if (v is FragmentView f && f.Fragment is Android.Gms.Maps.MapFragment m)
                    sb.Append($" camera:{m.Map.Camera} markers:" + string.Join("; ", m.Map.Markers.Select(k => $"{k.Title}@{k.Position}")));
                if (v is Spinner s) sb.Append($" = \"{s.SelectedItem}\" of: " + string.Join(" | ", Enumerable.Range(0, s.Count).Select(i => s.GetItemAtPosition(i).ToString())));
                sb.AppendLine();
                if (v is ListView lv && lv.RawAdapter != null)
                {
                    var rows = lv.GetRows();
                    for (int i = 0; i < rows.Count; i++) Describe(sb, rows[i], $"{prefix}{Layouts.Name("Id", v.Id)}/{i}/");
                }
            }
        }
    }
}
