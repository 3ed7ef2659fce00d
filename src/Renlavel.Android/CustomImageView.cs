/*
 * Puts an image into the view in one of two ways: it downloads a URL into the app cache, or it
 * waits for a caller's task that yields a local URI. The result is then handed to Picasso on the
 * caller's synchronization context. Downloads are cached under the MD5 hex of the absolute URL, so
 * a repeated URL reuses the file without a network call. Both SetImage overloads end in
 * SetImageInternal, which loads the image or the fallback resource and then raises ImageChanged,
 * with true when no URI was available.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Fluid.Android;
using Fluid.Common;
using Fluid.FileSystem;
using Fluid.Logging;
using Square.Picasso;
using Uri = System.Uri;

namespace Renlavel.Android
{
	public class CustomImageView
		: ImageView
	{
		private readonly ILogger _log = GlobalContainer.GetInstance<ILogger>();

		public CustomImageView(Context context)
			: base(context)
		{
            _imageRef = new WeakReference<CustomImageView>(this);
        }

		public CustomImageView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
            _imageRef = new WeakReference<CustomImageView>(this);
        }

		public CustomImageView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
            _imageRef = new WeakReference<CustomImageView>(this);
        }

		public CustomImageView(IntPtr javaRef, JniHandleOwnership transfer)
			: base(javaRef, transfer)
		{
            _imageRef = new WeakReference<CustomImageView>(this);
		}

        /// <summary>
        /// Assigned by every constructor, the JNI-handle one included.
        /// </summary>
        private readonly WeakReference<CustomImageView> _imageRef;

        public void SetImage(Uri url, int? placeholder = null, int? fallbackResource = null)
        {
            // Captured before any background work, so the result is applied on the caller's
            // context rather than on the pool thread that finishes the download.
            var syncContext = SynchronizationContext.Current;   
            _log.DebugFormat("SetImage(Uri)");
            var downloadTask = new Task<Uri>(() =>
            {
                if (url == null)
                {
                    return null;
                }

                var cacheDir = new DirectoryInfo(Context.CacheDir.AbsolutePath);
                // A 32-character uppercase hex name, one file per distinct absolute URL.
                var name = HashUrl(url);
                var file = cacheDir.GetFile(name);
                var fname = file.FullName;
                var imgUri = new Uri(fname);
                // An existing file is returned as it is, so a cached image is never fetched again
                // even if the remote copy has changed.
                if (File.Exists(fname))
                {
                    return imgUri;
                }

                try
                {
                    var wc = new WebClient();
                    wc.DownloadFile(url, file.FullName);
                    // A download that leaves no file counts as a failure and yields null, which
                    // leads to the fallback.
                    return File.Exists(file.FullName) ? imgUri : null;
                }
                catch (Exception ex)
                {
                    // The error is logged and turned into null, so the continuation still runs and
                    // shows the fallback.
                    _log.Error("Could not download image from {0}".Formatted(url), ex);
                    return null;
                }
            });

            downloadTask.Start();
            downloadTask.ContinueWith(task =>
            {
                // The cached file, or null (no url, or the download failed) for the fallback.
                syncContext.Post(() => SetImageInternal(task.Result?.ToAndroidUri(), fallbackResource));
            });
        }

        public void SetImage(Task<Uri> fetchImage, int? placeholder = null, int? fallbackResource = null)
        {
            _log.DebugFormat("SetImage(Task<Uri>)");
            var syncContext = SynchronizationContext.Current;
            // Runs on whatever thread completes the task, so the UI work is posted to the captured
            // context.
            Action<Task<Uri>> complete = (task) =>
            {
                // A faulted or cancelled fetch counts as no image, so the fallback and the event
                // still follow.
                var url = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
                if (url == null)
                {
                    syncContext.Post(() => SetImageInternal(null, fallbackResource));
                }
                else
                {
                    syncContext.Post(() => SetImageInternal(url.ToAndroidUri(), fallbackResource));
                }
            };

            if (fetchImage == null)
            {
                syncContext.Post(() => SetImageInternal(null, fallbackResource));
            }
            else
            {
                fetchImage.ContinueWith(complete);
            }
        }

        /// <summary>
        /// The event follows the Picasso request at once and does not wait for the load to finish.
        /// With a null url and no fallback, nothing is loaded, the view keeps whatever image it
        /// had, and the event still reports true.
        /// </summary>
        private void SetImageInternal(global::Android.Net.Uri url, int? fallbackResource)
        {
            _imageRef.TryGetTarget(out var imageView);
            try
            {
                if (url == null)
                {
                    if (fallbackResource != null)
                    {
                        Picasso.With(Context).Load(fallbackResource.Value).Into(imageView);
                    }
                    InvokeImageChanged(true);
                    return;
                }

                Picasso.With(Context).Load(url).Into(imageView);
                InvokeImageChanged(false);
            }
            catch (ObjectDisposedException ex)
            {
                _log.ErrorFormat(ex.Message);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat(ex.Message);
            }
        }

        private string HashUrl(Uri url)
        {
            MD5 md5 = MD5.Create();

            // MD5 gives 16 bytes, which ToHexString turns into 32 characters.
            var hashBytes = md5.ComputeHash(Encoding.ASCII.GetBytes(url.AbsoluteUri));

            return ToHexString(hashBytes);
        }

        private string ToHexString(byte[] hashBytes)
        {
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < hashBytes.Length; i++)
            {
                // X2 pads each byte to two uppercase digits, so byte 10 becomes 0A and 255 becomes
                // FF.
                sBuilder.Append(hashBytes[i].ToString("X2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// The argument is true when no URI reached the view, including when the fallback resource
        /// was shown instead.
        /// </summary>
        public event EventHandler<bool> ImageChanged;

        private void InvokeImageChanged(bool isFaulted)
        {
            ImageChanged?.Invoke(this, isFaulted);
        }
	}
}
