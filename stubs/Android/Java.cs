// Stand-in for Mono.Android's Java bridge (Java.Lang, Java.IO, Java.Util, Java.Interop, Android.Runtime): plain managed objects, no JVM.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        protected Object(IntPtr handle, JniHandleOwnership transfer) { }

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

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public override string ToString() => Path;
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }
        public string Language { get; }
        public override string ToString() => Language;
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ExportFieldAttribute : Attribute
    {
        public ExportFieldAttribute(string name) { Name = name; }
        public string Name { get; }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    /// <summary>There is no JVM here: field ids are never found.</summary>
    public static class JNIEnv
    {
        public static IntPtr GetFieldID(IntPtr jclass, string name, string sig) => throw new NotSupportedException("No JVM in the stand-in");
        public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val) => throw new NotSupportedException("No JVM in the stand-in");
    }
}
