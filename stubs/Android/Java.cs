// Stand-in for Mono.Android's Java bridge (Java.Lang, Java.IO, Java.Util, Java.Interop, Android.Runtime): plain managed objects, no JVM.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        protected Object(IntPtr handle, JniHandleOwnership transfer) { }

        /// <summary>
        /// Always IntPtr.Zero here, whereas in Mono.Android a bound object's Handle is its JNI
        /// reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(string value) => value == null ? null : new Boxed(value);
        public static implicit operator Object(bool value) => new Boxed(value);
        public static explicit operator int(Object value) => (int)((Boxed)value).Value;
        public static explicit operator string(Object value) => value?.ToString();

        internal static object Unbox(Object o) => o is Boxed b ? b.Value : o;

        private sealed class Boxed : Object
        {
            internal readonly object Value;
            internal Boxed(object value) { Value = value; }
            public override string ToString() => Value.ToString();
            public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
            public override int GetHashCode() => Value.GetHashCode();
        }
    }

    public interface ICharSequence { }

    public sealed class Runtime : Object
    {
        private Runtime() { }
        public static Runtime GetRuntime() => new Runtime();
        /// <summary>
        /// A fixed 256 MiB here, whereas Java's Runtime.maxMemory reports the heap limit of the
        /// running VM.
        /// </summary>
        public long MaxMemory() => 256L * 1024 * 1024;
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        private readonly string _path;
        public File(string path) { _path = path; }
        public string AbsolutePath => System.IO.Path.GetFullPath(_path);
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public string Language { get; }
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name) { }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>There is no JVM here: field ids are never found.</summary>
    public static class JNIEnv
    {
        public static IntPtr GetFieldID(IntPtr jclass, string name, string sig) => throw new NotSupportedException("No JVM in the stand-in");
        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) => throw new NotSupportedException("No JVM in the stand-in");
    }
}
