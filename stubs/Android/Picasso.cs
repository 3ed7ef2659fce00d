// Stand-in for Square.Picasso: Load(...).Into(imageView) sets the file, URI or resource it was given as the image view's source.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Widget;

namespace Square.Picasso
{
    public sealed class Picasso : Java.Lang.Object
    {
        private Picasso() { }

        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(Android.Net.Uri uri) => new RequestCreator(uri.Scheme == "file" ? uri.Path : uri.ToString());
        public RequestCreator Load(int resourceId) => new RequestCreator($"@{ResourceTable.Kind(resourceId)}/{ResourceTable.Name(resourceId)}");
    }

    public sealed class RequestCreator : Java.Lang.Object
    {
        private readonly string _source;

        internal RequestCreator(string source) { _source = source; }

        public void Into(ImageView target)
        {
            if (target == null) throw new ArgumentException("Target must not be null.");
            // Set at once here, whereas Picasso loads the image asynchronously and sets it when
            // ready.
            target.Source = _source;
        }
    }
}
