/*
 * Lists the root's clients in a recycler view. Tapping a client updates its data behind a progress
 * dialog, stores it as DefaultClient, and passes a start entry for it to
 * ReplaceActivitiesAndShowLast. The map button is visible only when some client has a geolocation,
 * and it requests location permissions before opening the map. The QR button is hidden and made
 * unclickable when QR codes are disabled, and the next and previous controls are always hidden.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.Model;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;
using ZXing.Net.Mobile.Android;
using System;
using Settings = Renlavel.Android.Constants.Settings;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClientListActivity : ListActivityBase<RootViewModel>, ITutorialActivity
    {
        [UsedImplicitly]
        [Splice(Resource.Id.scannerButton)]
        private ImageButton ScannerImageButton;
        [UsedImplicitly]
        [Splice(Resource.Id.mapButton)]
        private ImageButton MapImageButton;
        [UsedImplicitly]
        [Splice(Resource.Id.nextButton)]
        protected Button NextButton;
        [UsedImplicitly]
        [Splice(Resource.Id.previousButton)]
        protected ImageButton PreviousItemImageButton;
        [UsedImplicitly]
        [Splice(Resource.Id.bottom)]
        protected FrameLayout BottomLayout;


        protected override View OnCreateCustomActionBarView()
        {
            return LayoutInflater.Inflate(Resource.Layout.CustomClientListActionBarView, null);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Geneticist.Splice(this);

            // Checked here rather than inside: unlike ClientActivity, this ShowTutorial clears
            // "firstrun" and opens the tutorial without checking the setting.
            if (Renlavel.Android.Constants.Settings.ShowTutorial)
            {
                ShowTutorial();
            }

            if (!Settings.ShowQRCode)
            {
                ScannerImageButton.Clickable = false;
                ScannerImageButton.Visibility = ViewStates.Invisible;
            }

            // Both navigation controls are hidden on every creation of this screen.
            NextButton.Visibility = ViewStates.Gone;
            PreviousItemImageButton.Visibility = ViewStates.Gone;
        }

        protected override void OnStart()
        {
            base.OnStart();

            if (ViewModel != null)
            {
                // The list is rebuilt on each OnStart from the current children.
                CreateListView();

                // Every child must be a ListableNodeViewModel for this cast; one child with a
                // geolocation is enough to show the map button.
                var show = ViewModel.Children.Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null);
                MapImageButton.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Geneticist.Sever(this);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.scannerButton)]
        private void ScannerImageButtonOnClick(object sender, EventArgs eventArgs)
        {
            ShowQrScanner();
        }
        [UsedImplicitly]
        [SpliceClick(Resource.Id.mapButton)]
        private void MapImageButtonOnClick(object sender, EventArgs eventArgs)
        {
            ShowMap();
        }

        public override void CreateListView()
        {
            CreateBaseListView();
        }

        protected override void OnItemClicked(object sender, object clickedModel)
        {
            var model = (NodeViewModel) clickedModel;

            // The clicked node's id is used as the client id.
            PrepareAndNavigateToClient(model.Node.Id);
        }

        private async void PrepareAndNavigateToClient(Guid clientId)
        {
            var progressData = UIHelper.CreateProgressDialog(this, GetString(Resource.String.LoadingTitle),
                GetString(Resource.String.LoadingMessage), false);
            CircleProgressDialogFragment progressDialog = new CircleProgressDialogFragment();
            
            progressDialog.Show(FragmentManager, "Loading...");
            TimeSpan? expiration = !Preferences.GetBool("pref_alwaysDownloadData")
                ? Settings.ClientDataExpirationInterval
                : null as TimeSpan?;

            await AppLogic.TryClientUpdateAsync(clientId, expiration,
                IsOnline(), progressData.Progress).ContinueWith(task =>
            {
                var client = task.Result;

                // The dialog is dismissed whether or not the update produced a client.
                RunOnUiThread(()=>{ progressDialog.Dialog.Dismiss(); });

                if (task.Result == null)
                {
                    var alert = new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.InternetRequired),
                        GetString(Resource.String.InternetStartAppRequired), "Ok"));
                    RunOnUiThread(() =>
                    {
                        alert.Show(FragmentManager, "Error");
                    });
                    return;
                }

                // Stored as DefaultClient before navigating, as ClientActivity does after its own
                // download.
                SharedPreferences.SetString("DefaultClient", clientId.ToString());

                var startups = new System.Collections.Generic.List<StartActivityInfo>();
                // The single entry built from the updated client is passed to
                // ReplaceActivitiesAndShowLast.
                startups.Add(new StartActivityInfo(client));

                ReplaceActivitiesAndShowLast(startups.ToList());
            });
        }

        private void ShowMap()
        {
            var permissions = new[]
            {
                global::Android.Manifest.Permission.AccessCoarseLocation,
                global::Android.Manifest.Permission.AccessFineLocation
            };
            // The map opens only after both location permissions are granted.
            GrantedPermissionExecute(() => StartActivity<MapActivity>(ViewModel), permissions);
        }

        public void ShowTutorial()
        {
            // Shares the firstrun flag with ClientActivity.ShowTutorial, so whichever screen
            // checks it first shows the tutorial once.
            if (Preferences.GetBool("firstrun", true))
            {
                Preferences.SetBool("firstrun", false);
                StartActivity<TutorialActivity>();
            }
        }
    }
}
