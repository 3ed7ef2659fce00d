/*
 * Shows one tour: a background image, a vertical stack of blocks, an optional list of the tour's
 * children and an optional voice-over toolbar. Buttons open the map, the QR scanner, a batch
 * download and the first child. OnCreate binds views and hides the list header. OnStart decides
 * whether the list, the next button and the voice-over fragment appear. SetActivityContent builds
 * the blocks, asking for location permissions first when the tour has a map or a geolocated child.
 * ClearActivityContent clears the blocks and empties the views. Clicks on list items, the map
 * block and gallery blocks open the matching node, the gallery or the map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Support.V4.Widget;
using Fluid.Common;
using JetBrains.Annotations;
using Renlavel.Android.Constants;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;
using Renlavel.Android.Views;
using Cydanor.Media.ViewModels;
using Genetics;
using Genetics.Attributes;
using Renlavel.Android.Parcels;
using Renlavel.Android.Model.Dialog;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
    public class TourInfoActivity : ListActivityBase<TourViewModel>
    {
        /// <summary>
        /// This field and the other [Splice] fields stay null until Geneticist.Splice in OnCreate
        /// assigns the views with the ids in their attributes.
        /// </summary>
        [UsedImplicitly]
        [Splice(Resource.Id.BackgroundImage)]
        protected CustomImageView BackgroundImage;

        [UsedImplicitly]
        [Splice(Resource.Id.MapImageButton)]
        protected ImageButton MapImageButton;

        [UsedImplicitly]
        [Splice(Resource.Id.TitleTextView)]
        protected TextView TitleTextView;

        [UsedImplicitly]
        [Splice(Resource.Id.ScannerImageButton)]
        protected ImageButton ScannerImageButton;

        [UsedImplicitly]
        [Splice(Resource.Id.DownloadImageButton)]
        protected ImageButton DownloadImageButton;

        [UsedImplicitly]
        [Splice(Resource.Id.VoiceOverToolbarContainer)]
        protected FrameLayout VoiceOverToolbarContainer;
        
        [UsedImplicitly]
        [Splice(Resource.Id.BlockStackLinearLayout)]
        protected LinearLayout BlockStackLinearLayout;

        [UsedImplicitly]
        [Splice(Resource.Id.NextButton)]
        protected Button NextButton;

        [UsedImplicitly]
        [Splice(Resource.Id.BackButton)]
        protected ImageButton BackButton;

        [UsedImplicitly]
        [Splice(Resource.Id.NextButtonContainer)]
        protected FrameLayout NextButtonContainer;
        
        [UsedImplicitly]
        [Splice(Resource.Id.ListHeaderView)]
        protected LinearLayout ListHeaderView;

        [UsedImplicitly]
        [Splice(Resource.Id.ListHeaderTextView)]
        protected TextView ListHeaderTextView;
        
        [UsedImplicitly]
        [Splice(Resource.Id.BlockStackScrollView)]
        protected NestedScrollView BlockStackScrollView;

        /// <summary>
        /// Saved in OnStart so that OnStop knows whether a toolbar fragment was created and needs
        /// stopping.
        /// </summary>
        private bool _hasVoiceOver;
        private VoiceOverToolbarFragment _voiceOverToolbarFragment;

        /// <summary>
        /// Null when the application object is not an AndroidApplication.
        /// </summary>
        public AndroidApplication App => Application as AndroidApplication;

        /// <summary>
        /// Holds the blocks that SetContent added, in display order. It is null until SetContent
        /// has run, so ClearActivityContent goes through a null-conditional.
        /// </summary>
        protected List<Block> BlocksStack;

        public TourInfoActivity() : base(Resource.Layout.TourInfoLayout)
        {
        }

        protected override View OnCreateCustomActionBarView()
        {
            return LayoutInflater.Inflate(Resource.Layout.TitleActionBarTextLayout, null);
        }

        [SuppressMessage("ReSharper", "RedundantNameQualifier")]
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Geneticist.Splice(this);
            // The header stays hidden until OnStart finds that the tour has children.
            ListHeaderView.Visibility = ViewStates.Gone;

            // When the QR setting is off, the scanner button is made invisible and unclickable.
            // Invisible still takes up its space in the row, unlike Gone.
            if (!Settings.ShowQRCode)
            {
                ScannerImageButton.Clickable = false;
                ScannerImageButton.Visibility = ViewStates.Invisible;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (ViewModel != null)
            {
                // The comparison is an ordinal one against "false". Only that exact lowercase
                // string hides the button, so "False" or null leave it visible.
                if (ViewModel.ShowStartTourButton == bool.FalseString.ToLower())
                {
                    NextButton.Visibility = ViewStates.Invisible;
                }
                // With children, the list, its header and the next button appear. Without them,
                // the next button's container is removed from the layout altogether.
                if (ViewModel.Children.Any())
                {
                    CreateListView();
                    ListHeaderView.Visibility = ViewStates.Visible;
                    NextButtonContainer.Visibility = ViewStates.Visible;
                }
                else
                {
                    NextButtonContainer.Visibility = ViewStates.Gone;
                }
                _hasVoiceOver = ViewModel.HasVoiceOver;
                if (!_hasVoiceOver)
                {
                    VoiceOverToolbarContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    // A new toolbar fragment is built on every OnStart that has voice-over, and it
                    // uses the view model's current voice-over.
                    _voiceOverToolbarFragment = new VoiceOverToolbarFragment { VoiceOver = ViewModel.VoiceOver };
                    SetFragment(VoiceOverToolbarContainer, _voiceOverToolbarFragment);
                }
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (_hasVoiceOver)
            {
                _voiceOverToolbarFragment?.Stop();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Geneticist.Sever(this);
        }
        
        public override void CreateListView()
        {
            CreateBaseListView();
        }

        /// <summary>
        /// Any child that is not a ListableNodeViewModel makes the Cast throw. For example, a tour
        /// with one geolocated stop, or with main media mode "map", asks for coarse and fine
        /// location before SetContent runs. Other tours run SetContent directly.
        /// base.SetActivityContent is called after either branch, so whether SetContent has run by
        /// then depends on GrantedPermissionExecute.
        /// </summary>
        protected override void SetActivityContent()
        {
            if (ViewModel.Children.Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null) || ViewModel.MainMediaMode == "map")
            {
                var requiredPermissions = new[]
                {
                    global::Android.Manifest.Permission.AccessCoarseLocation,
                    global::Android.Manifest.Permission.AccessFineLocation
                };

                GrantedPermissionExecute(SetContent, requiredPermissions);
            }
            else
            {
                SetContent();
            }

            base.SetActivityContent();
        }

        private void SetContent()
        {
            // The title text view is left empty. The title is shown by the title TextBlock built
            // from TitleHtml.
            TitleTextView.Text = string.Empty;
            // An empty or null ListTitle falls back to the default localized list header.
            ListHeaderTextView.Text = !string.IsNullOrEmpty(ViewModel.ListTitle) ? ViewModel.ListTitle : GetString(Resource.String.tour_list_header);
            NextButton.Text = ViewModel.NextButtonTitle + "  ";

            SetBackground();

            // Blocks are added in the order MakeBlockStack returns them. Each one is made visible
            // first.
            BlocksStack = MakeBlockStack();
            foreach (var block in BlocksStack)
            {
                block.Visibility = ViewStates.Visible;
                BlockStackLinearLayout.AddView(block);
            }
        }

        protected List<Block> MakeBlockStack()
        {
            return MakeImplicitBlocks();
        }

        /// <summary>
        /// The order is the main block first, then the title text, then the description text.
        /// "media" mode adds a video or picture block and shows the map button only if some
        /// non-destination child is geolocated. "map" mode adds an inline map and disables the map
        /// button. Any other mode adds only the two text blocks and leaves the map button as it
        /// was.
        /// </summary>
        protected virtual List<Block> MakeImplicitBlocks()
        {
            var blocks = new List<Block>();
            if (ViewModel.MainMediaMode == "media")
            {
                if (ViewModel.IsMainMediaVideo)
                {
                    var videoMediaBlock = new VideoMediaBlock(this, 0);
                    videoMediaBlock.BlockClicked += GalleryBlock_GalleryItemClicked;
                    videoMediaBlock.SetContent(ViewModel);
                    blocks.Add(videoMediaBlock);
                }
                else
                {
                    var mediaBlock = new MediaBlock(this, 0);
                    mediaBlock.SetContent(ViewModel);
                    mediaBlock.BlockClicked += GalleryBlock_GalleryItemClicked;
                    blocks.Add(mediaBlock);
                }

                // For example, children made of one geolocated DestinationViewModel and one stop
                // with no location make this false, so the map button is hidden.
                var visible = ViewModel.Children.Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null && !(vm is DestinationViewModel));
                MapImageButton.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
            }
            else if (ViewModel.MainMediaMode == "map")
            {
                var mapBlock = new MapBlock(this);
                mapBlock.SetContent(ViewModel);
                mapBlock.BlockClicked += MapBlock_BlockClicked;
                if (mapBlock != null)
                {
                    // While a finger is down on the map, the scroll view is told not to steal the
                    // touch, so dragging pans the map instead of scrolling the page. Lifting the
                    // finger gives scrolling back.
                    mapBlock.TouchUp += (sender, args) => BlockStackScrollView.RequestDisallowInterceptTouchEvent(false);
                    mapBlock.TouchDown += (sender, args) => BlockStackScrollView.RequestDisallowInterceptTouchEvent(true);
                }
                blocks.Add(mapBlock);

                MapImageButton.Visibility = ViewStates.Invisible;
                MapImageButton.Clickable = false;
            }

            var titleBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.TitleBlockSize));
            titleBlock.SetContent(ViewModel.TitleHtml);

            var descriptionBlock = new TextBlock(this, Resources.GetInteger(Resource.Integer.TitleBlockSize));
            descriptionBlock.SetContent(ViewModel.DescriptionHtml);

            blocks.Add(titleBlock);
            blocks.Add(descriptionBlock);

            return blocks;
        }

        /// <summary>
        /// Runs before base.ClearActivityContent. Each block clears its content before all views
        /// leave the stack, and the background loses its bitmap before its wrapper is disposed.
        /// </summary>
        protected override void ClearActivityContent()
        {
            BlocksStack?.ForEach(block => { block.ClearContent(); });

            BlockStackLinearLayout?.RemoveAllViews();

            BackgroundImage.SetImageBitmap(null);
            BackgroundImage.Dispose();
            TitleTextView.Text = string.Empty;
            NextButton.Text = string.Empty;
            ListHeaderTextView.Text = string.Empty;

            base.ClearActivityContent();
        }

        /// <summary>
        /// Every clicked list model has to be a NodeViewModel, or the cast throws.
        /// </summary>
        protected override void OnItemClicked(object sender, object clickedModel)
        {
            StartActivity((NodeViewModel)clickedModel);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.NextButton)]
        private void NextButton_Click(object sender, EventArgs e)
        {
            // Opens the first child. A tour with no children does nothing.
            var node = ViewModel.Children.FirstOrDefault();
            if (node != null)
                StartActivity(node);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.BackButton)]
        private void BackButtonOnClick(object sender, EventArgs eventArgs)
        {
            Finish();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.MapImageButton)]
        private void MapImageButtonOnClick(object sender, EventArgs eventArgs)
        {
            ShowMap();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.ScannerImageButton)]
        private void ScannerImageButtonOnClick(object sender, EventArgs e)
        {
            ShowQrScanner();
        }

        private void MapBlock_BlockClicked(object sender, IParcelable e)
        {
            var payload = e as ItemActivityPayload; //if TryCast fails, you're doing something wrong!
            // A payload that points to a tour is ignored, because this screen already shows that
            // tour.
            var node = ViewModel.GetDescendantIncludingSelf(payload.NodeId);
            if (node is TourViewModel)//Tour is already opened
                return;
            StartActivity(node);
        }

        private void GalleryBlock_GalleryItemClicked(object sender, IParcelable e)
        {
            var payload = e as GalleryActivityPayload;
            // The payload is passed on even if it is not a GalleryActivityPayload, in which case
            // it is null.
            StartActivity<GalleryActivity, GalleryActivityPayload>(payload);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.DownloadImageButton)]
        private void DownloadImageButton_Click(object sender, EventArgs e)
        {
            var title = GetString(Resource.String.title_downloading);
            var message = GetString(Resource.String.message_cannot_download);
            var dialogInfo = UIHelper.CreateProgressDialog(this, title, message);

            // The Cancel button cancels this token. That also cancels the continuation below, so
            // after Cancel no result dialog appears.
            var tokenSource = new System.Threading.CancellationTokenSource();

            dialogInfo.Dialog.SetButton("Cancel", (o, args) =>
            {
                tokenSource.Cancel();
                dialogInfo.Dialog.Dismiss();
            });

            // The progress dialog is shown before the network check. When offline it is dismissed
            // right after the alert appears.
            dialogInfo.Dialog.Show();

            if (!IsOnline())
            {
                new AlertDialogFragment(new AlertDialogItem(
                    GetString(Resource.String.title_unable_start_downloading),
                    GetString(Resource.String.message_no_network_available),
                    "Ok")).Show(FragmentManager, "Error");

                dialogInfo.Dialog.Dismiss();
                return;
            }

            // A false result shows the same no-network alert as the offline case. The continuation
            // runs off the UI thread, so its dialog work is marshalled back to it.
            AppLogic.TryBatchDownloadAsync(ViewModel, tokenSource.Token, dialogInfo.Progress)
                .ContinueWith(task => RunOnUiThread(() =>
                {
                    if (!task.Result)
                    {
                        dialogInfo.Dialog.Dismiss();

                        new AlertDialogFragment(new AlertDialogItem(
                            GetString(Resource.String.title_unable_start_downloading),
                            GetString(Resource.String.message_no_network_available),
                            "Ok")).Show(FragmentManager, "Error");
                    }
                    else
                    {
                        dialogInfo.Dialog.Dismiss();
                    }
                }), tokenSource.Token);
        }

        /// <summary>
        /// The background is picked in this order: the tour's own Background, then the nearest
        /// ClientViewModel ancestor's ListBackground, then that ancestor's Background. With none of
        /// these, or with no client ancestor, the image is left unchanged.
        /// </summary>
        private void SetBackground()
        {
            if (ViewModel != null && BackgroundImage != null)
            {
                if (ViewModel.Background != null)
                {
                    BackgroundImage.SetImage(ViewModel.Background);
                }
                else
                {
                    var client = ViewModel.GetAncestor<ClientViewModel>();
                    if (client == null)
                    {
                        return;
                    }

                    if (client.ListBackground != null)
                    {
                        BackgroundImage.SetImage(client.ListBackground);
                    }
                    else if (client.Background != null)
                    {
                        BackgroundImage.SetImage(client.Background);
                    }
                }
            }
        }

        /// <summary>
        /// The map opens only through GrantedPermissionExecute with coarse and fine location, and
        /// it is given this tour's view model.
        /// </summary>
        private void ShowMap()
        {
            var requiredPermissions = new[]
            {
                global::Android.Manifest.Permission.AccessCoarseLocation,
                global::Android.Manifest.Permission.AccessFineLocation
            };

            GrantedPermissionExecute(() => { StartActivity<MapActivity>(ViewModel); }, requiredPermissions);
        }
    }
}
