namespace Renlavel.Android.Helpers
{
    /// <summary>
    /// Carries a managed object where Android asks for a Java object.
    /// </summary>
    public class JavaObjectWrapper<T> : Java.Lang.Object
    {
        public T Obj { get; set; }
    }
}
