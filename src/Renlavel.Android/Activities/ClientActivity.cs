/*
 * Start screen for one client: it shows the client's logo, background and three navigation
 * buttons. On localization it downloads the client's children if none are loaded, and enables
 * Begin only after that succeeds. Begin may first require a QR scan that matches the client,
 * remembered for a configured interval, before the tour list opens. The menu button fetches the
 * client list behind a shared progress dialog and opens it; back presses are ignored while that
 * dialog is visible. A beacon intro dialog requests location and Bluetooth permissions, then
 * starts beacon scanning with this view model.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fluid.Common;
using Genetics;
using Genetics.Attributes;
using JetBrains.Annotations;
using Renlavel.Android.Constants;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.Logic;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.Scanning;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;
using ZXing.Net.Mobile.Android;
using Settings = Renlavel.Android.Constants.Settings;

namespace Renlavel.Android.Activities
{
    [Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ClientActivity : RenlavelActivity<ClientViewModel>, ITutorialActivity
    {
        /// <summary>
        /// Ids of the menu items added in OnCreateOptionsMenu and handled in OnOptionsItemSelected;
        /// any other id goes to the base class.
        /// </summary>
        private const int OptionsItemId = 100;
        private const int AboutItemId = 101;

        /// <summary>
        /// The single progress dialog used by ShowClientList; OnBackPressed checks whether it is
        /// visible.
        /// </summary>
        private readonly CircleProgressDialogFragment _progressDialog = new CircleProgressDialogFragment();

        /// <summary>
        /// Set to false once UpdateAndShowInitialActivity has started the next activity.
        /// </summary>
        public bool ShouldReconnectBeacons { get; set; }

        [UsedImplicitly]
        [Splice(Resource.Id.progress)]
        private ProgressBar CircleProgressBar;

        [UsedImplicitly]
        [Splice(Resource.Id.clientLogoButton)]
        private CustomImageView LogoImageButton;
        [UsedImplicitly]
        [Splice(Resource.Id.bgImage)]
        private CustomImageView BackgroundImage;
        [UsedImplicitly]
        [Splice(Resource.Id.begin_button)]
        private LinearLayout BeginButton;
        [UsedImplicitly]
        [Splice(Resource.Id.planYourVisitButton)]
        private LinearLayout PlanYourVisitButton;
        [UsedImplicitly]
        [Splice(Resource.Id.aboutButton)]
        private LinearLayout AboutUsButton;
        [UsedImplicitly]
        [Splice(Resource.Id.beginTextView)]
        private TextView BeginTextView;
        [UsedImplicitly]
        [Splice(Resource.Id.planYourVisitTextView)]
        private TextView PlanYourVisitTextView;
        [UsedImplicitly]
        [Splice(Resource.Id.aboutTextView)]
        private TextView AboutUsTextView;
        [UsedImplicitly]
        [Splice(Resource.Id.scannerButton)]
        private ImageButton ScannerImageButton;
        [UsedImplicitly]
        [Splice(Resource.Id.menuButton)]
        private ImageButton MenuImageButton;

        public ClientActivity() : base(Resource.Layout.ClientActivity)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Binds the Splice fields and SpliceClick handlers, so it must run before any field
            // below is used; Sever in OnDestroy undoes it.
            Geneticist.Splice(this);

            // The spinner stays visible until the logo image changes or FillChildrenAsync
            // succeeds.
            CircleProgressBar.Visibility = ViewStates.Visible;

            // When a client id is forced, the menu button that leads to ShowClientList is hidden
            // but keeps its space.
            if (Settings.ForcedClientId != Guid.Empty)
            {
                MenuImageButton.Visibility = ViewStates.Invisible;
            }

            ShowTutorial();

            if (!Settings.ShowQRCode)
            {
                ScannerImageButton.Visibility = ViewStates.Gone;
            }
        }

        protected override View OnCreateCustomActionBarView()
        {
            return LayoutInflater.Inflate(Resource.Layout.CustomClientActionBarView, null);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add(0, OptionsItemId, 0, Resource.String.MenuOptions);
            menu.Add(0, AboutItemId, 1, Resource.String.MenuAbout);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnLocalize()
        {
            base.OnLocalize();

            // Nothing is loaded while no view model is set.
            if (ViewModel != null)
            {
                // Begin stays disabled until FillChildrenAsync finishes a successful download;
                // that call is not awaited, so the permission dialog and menu refresh run first.
                if (ViewModel.AllChildren.Count == 0)
                {
                    BeginButton.Enabled = false;
                    FillChildrenAsync(ViewModel.Node.Id);
                }
                
                GrantBlePermissions();
                // Makes the system call OnCreateOptionsMenu again.
                InvalidateOptionsMenu();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Geneticist.Sever(this);
        }

        private void GrantBlePermissions()
        {
            // The dialog is skipped if it was already shown, if the iBeacon preference is off, if
            // no beacon UUID is configured, or if the view model has no beacon major value.
            if ((AndroidApplication.BeaconIntroMessageShown) || !Preferences.GetBool("pref_iBeaconEnable") ||
                (Settings.BeaconUUID == Guid.Empty) ||
                (string.IsNullOrEmpty(ViewModel.BeaconMajor))) return;

            var dialogItem = new AlertDialogItem(GetString(Resource.String.DialogTitleBLERequirement),
                GetString(Resource.String.DialogMessageBLERequirement), GetString(Resource.String.DialogOK));
            // Permissions are requested only after the user confirms, and SetBle runs once they
            // are granted.
            dialogItem.OkAction = () =>
            {
                var permissions = new[]
                {
                    global::Android.Manifest.Permission.AccessCoarseLocation, global::Android.Manifest.Permission.AccessFineLocation,
                    global::Android.Manifest.Permission.Bluetooth, global::Android.Manifest.Permission.BluetoothAdmin
                };
                GrantedPermissionExecute(SetBle, permissions);
            };

            try
            {
                // Reuses a dialog already registered under this tag instead of creating a second
                // one, and makes it non-cancelable so only OK closes it.
                AlertDialogFragment dialog = (AlertDialogFragment) FragmentManager.FindFragmentByTag("iBeaconRequirement")
                                             ?? new AlertDialogFragment(dialogItem);
                dialog.Cancelable = false;
                dialog.Show(FragmentManager, "iBeaconRequirement");
                // The flag is set only after Show returns, so a Show that throws leaves the dialog
                // eligible on the next localization.
                AndroidApplication.BeaconIntroMessageShown = true;
            }
            catch (Java.Lang.IllegalStateException exception)
            {
                // Show throws IllegalStateException when the fragment manager's state is already
                // saved; here the message is only written to the console.
                System.Console.WriteLine(exception.Message);
            }
        }

        public void SetBle()
        {
            // Starts the shared BleScanManager from the global container with this client's view
            // model.
            GlobalContainer.GetInstance<BleScanManager>().Start(ViewModel);
        }

        /// <summary>
        /// onCompleted runs at once when scanning is not forced, or when the last successful scan
        /// is newer than MaxTimeIntervalToKeepData. For example, with a 24-hour interval and a scan
        /// 3 hours ago, no scanner opens.
        /// </summary>
        private async Task ForceQrScanAsync(Action onCompleted)
        {
            if (!Settings.ForceClientQrScan)
            {
                onCompleted();
                return;
            }

            var lastTime = Preferences.GetDateTime(Settings.LastForcedQrScanDateKey);

            if ((DateTime.UtcNow - lastTime) < Settings.MaxTimeIntervalToKeepData)
            {
                onCompleted();
                return;
            }

            var scanHint = GetString(Resource.String.OpenScanner);
            var scanResult = await Scanner.Show(this, scanHint);
            // A null result ends here with neither onCompleted nor an error.
            if (scanResult == null)
                return;

            // A code for another client shows an error and leaves the stored date unchanged, so
            // the next tap asks for a scan again.
            if (scanResult.ClientId != ViewModel.Node.ClientId)
            {
                var alert = new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.ErrorInvalidQrCodeTitle),
                    GetString(Resource.String.ErrorInvalidQrCodeMessage),
                    "Ok"));
                alert.Show(FragmentManager, "Error");
                return;
            }

            // Stored as UTC to match the UtcNow comparison above.
            Preferences.SetDateTime(Settings.LastForcedQrScanDateKey, DateTime.UtcNow);

            onCompleted();
        }

        protected override void AddEventHandlers()
        {
            base.AddEventHandlers();
            // Paired with RemoveEventHandlers so the logo handler is attached once per add/remove
            // cycle.
            LogoImageButton.ImageChanged += LogoImageButton_ImageChanged;
        }
        protected override void RemoveEventHandlers()
        {
            base.RemoveEventHandlers();
            LogoImageButton.ImageChanged -= LogoImageButton_ImageChanged;
        }


        protected override void SetActivityContent()
        {
            // The view model's start title wins; the string resource is the fallback.
            BeginTextView.Text = ViewModel.StartButtonTitle ?? GetString(Resource.String.ClientTourListButton);
            PlanYourVisitTextView.Text = GetString(Resource.String.ClientPlanYourVisitButton);
            AboutUsTextView.Text = GetString(Resource.String.ClientInfoButton);

            BackgroundImage.SetImage(ViewModel.Background);
            LogoImageButton.SetImage(ViewModel.Logo);
        }
        
        protected override void ClearActivityContent()
        {
            // Drawables are cleared before each image view is disposed.
            BackgroundImage.SetImageDrawable(null);
            BackgroundImage.Dispose();
            
            LogoImageButton.SetImageDrawable(null);
            LogoImageButton.Dispose();
            
            BeginTextView.Text = string.Empty;
            PlanYourVisitTextView.Text = string.Empty;
            AboutUsTextView.Text = string.Empty;
        }

        /// <summary>
        /// Any image change, whatever the bool, hides the spinner.
        /// </summary>
        private void LogoImageButton_ImageChanged(object sender, bool e)
        {
            CircleProgressBar.Visibility = ViewStates.Gone;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case OptionsItemId:
                    StartActivity<OptionsActivity>();
                    break;
                case AboutItemId:
                    StartActivity<AboutActivity>(ViewModel);
                    break;
                default:
                    return base.OnOptionsItemSelected(item);
            }
            // Handled ids return true so the base class does not process them as well.
            return true;
        }

        public override void OnBackPressed()
        {
            // Back is ignored while the client list is loading.
            if (_progressDialog.IsVisible)
                return;

            base.OnBackPressed();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.aboutButton)]
        private void AboutUsOnClick(object sender, EventArgs eventArgs)
        {
            StartActivity<GeneralInfoActivity>(ViewModel);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.begin_button)]
        private async void BeginButtonOnClickAsync(object sender, EventArgs args)
        {
            // The tour list opens only if ForceQrScanAsync calls back: either no scan is needed,
            // or the scanned code matches this client.
            await ForceQrScanAsync(() => StartActivity<TourListActivity>(ViewModel));
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.planYourVisitButton)]
        private void PlanYourVisitButtonOnClick(object sender, EventArgs args)
        {
            StartActivity<PlanYourVisitActivity>(ViewModel);
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.menuButton)]
        private void MenuImageButtonOnClick(object sender, EventArgs eventArgs)
        {
            ShowClientList();
        }

        [UsedImplicitly]
        [SpliceClick(Resource.Id.scannerButton)]
        private void ScannerImageButtonOnClick(object sender, EventArgs eventArgs)
        {
            ShowQrScanner();
        }

        public void ShowTutorial()
        {
            // firstrun defaults to true and is cleared even when Settings.ShowTutorial is off.
            // Enabling that setting later will therefore not show the tutorial.
            if (Preferences.GetBool("firstrun", true))
            {
                Preferences.SetBool("firstrun", false);

                if (Settings.ShowTutorial)
                {
                    StartActivity<TutorialActivity>();
                }
            }
        }

        private async void FillChildrenAsync(Guid clientId)
        {
            var progressData = UIHelper.CreateProgressDialog(this, GetString(Resource.String.LoadingTitle),
                GetString(Resource.String.LoadingMessage), false);
            CircleProgressBar.Visibility = ViewStates.Visible;

            // With the always-download preference set, the expiration passed to AppLogic is null;
            // otherwise ClientDataExpirationInterval is passed.
            TimeSpan? expiration = !Preferences.GetBool("pref_alwaysDownloadData")
                ? Settings.ClientDataExpirationInterval
                : null as TimeSpan?;

            var client = await AppLogic.TryClientUpdateAsync(clientId, expiration, IsOnline(),
                progressData.Progress);

            if (client != null)
            {

                // On success, Begin is enabled, the spinner is hidden and this client is stored as
                // DefaultClient.
                BeginButton.Enabled = true;
                CircleProgressBar.Visibility = ViewStates.Gone;
                SharedPreferences.SetString("DefaultClient", clientId.ToString());
                return;
            }

            // On failure, Begin stays disabled and the spinner stays visible behind the alert.
            var alert =
                new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.InternetRequired),
                    GetString(Resource.String.InternetStartAppRequired),
                    "Ok"));

            RunOnUiThread(() =>
            {
                alert.Show(FragmentManager, "Error App Loading Client");
            });
        }

        private void ShowClientList()
        {
            var progressData = UIHelper.CreateProgressDialog(this, GetString(Resource.String.LoadingTitle),
                GetString(Resource.String.LoadingMessage), false);

            var alwaysDownloadData = Preferences.GetBool("pref_alwaysDownloadData");

            // UpdateAndShowInitialActivity dismisses this dialog when the update task ends.
            _progressDialog.Show(FragmentManager, "Loading...");

            TimeSpan? expiration = !alwaysDownloadData
                ? Settings.ClientListDataExpirationInterval
                : null as TimeSpan?;

            var listUpdateTask = AppLogic.TryClientListUpdateAsync(expiration,
                IsOnline(), progressData.Progress);

            // Not awaited; the continuation inside handles both success and failure.
            UpdateAndShowInitialActivity<RootViewModel, ClientListActivity>(listUpdateTask,
                _progressDialog);

            
        }

        private void UpdateAndShowInitialActivity<T, TActivity>(Task<T> updateTask,
            CircleProgressDialogFragment progress)
            where T : NodeViewModel
            where TActivity : LayoutActivity
        {
            updateTask.ContinueWith(task =>
            {
                RunOnUiThread(() =>
                {
                    if (progress.IsVisible)
                    {
                        // Runs whatever the outcome; DismissAllowingStateLoss does not throw if
                        // the activity state was already saved.
                        progress.DismissAllowingStateLoss();
                    }
                });

                // A null result shows the internet-required alert instead of navigating.
                if (task.Result == null)
                {
                    var alert =
                        new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.InternetRequired),
                            GetString(Resource.String.InternetStartAppRequired), "Ok"));

                    RunOnUiThread(() =>
                    {
                        alert.Show(FragmentManager, GetString(Resource.String.InternetRequired));
                    });
                }
                else
                {
                    StartActivity<TActivity>(task.Result);
                    // Cleared only on the path where an activity was started.
                    ShouldReconnectBeacons = false;
                }
            });
        }
    }
}
