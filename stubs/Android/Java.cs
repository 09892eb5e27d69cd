// Stand-in for the Java interop types of Xamarin.Android (Java.Lang, Java.IO, Java.Net): only what the app calls.
namespace Java.Lang
{
    public class Object
    {
        internal object Value;
        public Object() { }
        internal Object(object value) { Value = value; }
        internal static Object Wrap(object value) => value == null ? null : value as Object ?? new Object(value);
        public static implicit operator Object(string value) => Wrap(value);
        public static implicit operator Object(int value) => Wrap(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => System.Convert.ToInt32(value.Value ?? value.ToString());
        public override string ToString() => Value != null ? System.Convert.ToString(Value) : base.ToString();
    }
    public interface ICharSequence { }
    public class String : Object, ICharSequence
    {
        public String(string value) : base(value) { }
    }
}
namespace Java.IO { public class File : Java.Lang.Object { } }
namespace Java.Net { public class URL : Java.Lang.Object { } }
