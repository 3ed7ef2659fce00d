/*
 * Holds one gallery entry: whether it is a video, a media URI that resolves asynchronously, and an
 * optional description and remote and YouTube URLs. GalleryItemFragmentPagerAdapter picks the page
 * fragment from the video flag and from which URL is set.
 */
using Android.Text;
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Renlavel.Android.Activities
{
    public class GalleryItem
    {
        public bool IsGalleryMediaVideo { get; set; }
        /// <summary>
        /// A task rather than a plain URI, so the value may still be resolving when the item's page
        /// is created.
        /// </summary>
        public Task<Uri> MediaUrl { get; set; }
        [CanBeNull] public ISpanned Description { get; set; }
        [CanBeNull] public Uri RemoteUrl { get; set; }
        [CanBeNull] public Uri YoutubeUrl { get; set; }
        public bool AutoPlay { get; set; }

        public GalleryItem(bool isGalleryMediaVideo, 
            Task<Uri> mediaUrl, 
            ISpanned description = null, 
            Uri remoteUrl = null, 
            Uri youtubeUrl = null,
            bool autoPlay = false)
        {
            IsGalleryMediaVideo = isGalleryMediaVideo;
            AutoPlay = autoPlay;
            MediaUrl = mediaUrl;
            Description = description;
            RemoteUrl = remoteUrl;
            YoutubeUrl = youtubeUrl;
        }
    }
}
