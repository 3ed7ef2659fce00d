/*
 * Handles a tap on a video media block by building a one-item gallery payload and passing it to
 * InvokeBlockClicked. A YouTube video is handed over at once; otherwise the block first waits for
 * the remote video address. While this is pending, a circular progress bar replaces the play icon,
 * and every path swaps them back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Views;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.ViewModels;
using Cydanor.Media.Loading;
using Renlavel.Android.Activities;
using Renlavel.Android.Parcels;

namespace Renlavel.Android.Views
{
    /// <summary>
    /// Differs from MediaBlock only in how a tap on the main media frame is handled.
    /// </summary>
    public class VideoMediaBlock : MediaBlock
    {
        #region Construction

        public VideoMediaBlock(Context context, int margin = 0) : base(context, margin)
        {
        }

        public VideoMediaBlock(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public VideoMediaBlock(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        #endregion

        #region Events (Genetics-managed)

        [UsedImplicitly, SpliceClick(Resource.Id.collapsedBlockMainMediaFrame)]
        protected override void MainMediaImageViewOnClick(object sender, EventArgs eventArgs)
        {
            // Shows progress at once, so the tap gets feedback before any address is ready.
            CircleProgressBar.Visibility = ViewStates.Visible;
            MainMediaPlayImageView.Visibility = ViewStates.Gone;

            // The YouTube item carries the YouTube address and a null remote Uri; the other branch
            // passes the reverse.
            if (ViewModel.HasYouTubeVideo)
            {
                var galleryList = new List<GalleryItem>
                {
                    new GalleryItem(ViewModel.IsMainMediaVideo, ViewModel.MainMediaUrl, ViewModel.MainMediaCaption, null,
                        ViewModel.YouTubeVideoUrl, true)
                };
                
                // Index 0 opens the gallery on its only item.
                GalleryActivityPayload galleryPayload = new GalleryActivityPayload(0, galleryList);
                
                CircleProgressBar.Visibility = ViewStates.Gone;
                MainMediaPlayImageView.Visibility = ViewStates.Visible;

                InvokeBlockClicked(galleryPayload);
            }
            else
            {

                // The continuation is scheduled on the synchronization context captured here, the
                // one that handled the click, so it can change the views.
                ViewModel.MainMediaRemoteVideoUrl.ContinueWith(task =>
                {
                    // A failed lookup counts as no address.
                    Uri remoteVideoUri = task.Status == TaskStatus.RanToCompletion ? task.Result : null;
                    if (remoteVideoUri != null)
                    {

                        var galleryList = new List<GalleryItem>
                        {
                            new GalleryItem(ViewModel.IsMainMediaVideo, ViewModel.MainMediaUrl,
                                ViewModel.MainMediaCaption, remoteVideoUri, null, true)
                        };


                        GalleryActivityPayload galleryPayload = new GalleryActivityPayload(0, galleryList);

                        InvokeBlockClicked(galleryPayload);
                    }


                    // Runs whether or not an address was found, so a failed or null lookup still
                    // restores the play icon without raising a click.
                    CircleProgressBar.Visibility = ViewStates.Gone;
                    MainMediaPlayImageView.Visibility = ViewStates.Visible;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        #endregion
    }
}
