/*
 * Generic activity bound to one node view model of type TViewModel, found on every start by the
 * NodeId intent extra; a missing extra or no matching view model sends the user to LaunchActivity
 * instead. Content is built once through OnLocalize and SetActivityContent, guarded by
 * _contentSet, which ClearActivityContent resets in OnDestroy. A language-change handler added in
 * OnStart and removed in OnDestroy also calls OnLocalize. The QR path asks for the camera
 * permission, shows the scanner, updates the scanned client's data, checks the node and rebuilds
 * the navigation history down to it.
 */
using System;
using System.Threading.Tasks;
using Fluid.Common;
using Fluid.Logging;
using Renlavel.Android.Helpers;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.Scanning;
using Renlavel.Android.Fragments;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using Unity;
using static Android.Manifest;
using static Android.Manifest.Permission;
using static Renlavel.Android.Resource;

namespace Renlavel.Android.Activities
{
    public class RenlavelActivity<TViewModel> : LayoutActivity where TViewModel : NodeViewModel
    {
        /// <summary>
        /// Set by SetActivityContent and reset by ClearActivityContent, so content is built at most
        /// once between creation and destruction.
        /// </summary>
        private bool _contentSet = false;

        internal TViewModel ViewModel { get; set; }
        internal Guid NodeId { get; set; }

        /// <summary>
        /// Resolved when the instance is constructed.
        /// </summary>
        private readonly ILogger _log = GlobalContainer.GetInstance<ILogger>();

        public RenlavelActivity(int layoutId) : base(layoutId, true)
        {
        }

        protected override void OnCreate(global::Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // After recreation, the NodeId saved in OnSaveInstanceState is restored, unless none
            // was saved; RestoreViewModel still reads the intent rather than this property.
            if (bundle?.GetString("NodeId") != null)
                NodeId = new Guid(bundle.GetString("NodeId"));

            // ViewModel is only set in OnStart, so on a fresh creation this logs nothing.
            if (_log != null) LogLifetime("OnCreate()");
        }

        protected override void OnStart()
        {
            base.OnStart();
            // base.OnStart has already run SetupApp, so AppLogic is available for the lookup. The
            // lookup repeats on every start, so a restart picks up the current view model.
            RestoreViewModel();

            // Removes any earlier subscription first, so repeated OnStart calls keep exactly one
            // handler until OnDestroy.
            AddLanguageEventHandler();
            OnLocalize();

            LogLifetime("OnStart()");
        }

        protected override void OnResume()
        {
            base.OnResume();

            LogLifetime("OnResume()");
        }

        protected override void OnPause()
        {
            base.OnPause();

            LogLifetime("OnPause()");
        }

        protected override void OnStop()
        {
            base.OnStop();
            LogLifetime("OnStop()");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            RemoveLanguageEventHandler();
            // Goes through the overridable hook, so subclasses can release their content here
            // while _contentSet is reset.
            ClearActivityContent();

            LogLifetime("OnDestroy()");
        }

        protected override void OnSaveInstanceState(global::Android.OS.Bundle outState)
        {
            // Saves the intent's NodeId; when that extra is missing, a null is stored, and OnCreate
            // then leaves NodeId unset.
            var id = Intent.GetStringExtra("NodeId");
            outState.PutString("NodeId", id);

            base.OnSaveInstanceState(outState);
        }

        #region Qr Scanner

        /// <summary>
        /// Once permit is granted, open QR scanned window
        /// </summary>
        internal void ShowQrScanner()
        {
            var requiredPermissions = new string[] { Permission.Camera };
            // If the camera is already granted, StartQRScanner runs at once; otherwise it runs on
            // the UI thread after the permission answer.
            GrantedPermissionExecute(StartQRScanner, requiredPermissions);
        }

        public void StartQRScanner()
        {
            string scanTip = GetString(Resource.String.scanQRCodeTip);

            // We need this to post the dialog correctly;
            var syncContext = System.Threading.SynchronizationContext.Current;

            // The continuation can run off the UI thread, so the follow-up is posted through the
            // context captured above.
            Scanner.Show(this, scanTip)
                .ContinueWith(task =>
                {
                    try
                    {
                        // A faulted or cancelled scan task throws here, and the catch below turns
                        // that into the error dialog.
                        var scanResult = task.Result;
                        // A null result ends the flow with no message.
                        if (scanResult == null)
                            return;
                        // Post returns at once, so failures inside OnQrScannedAsync are not caught
                        // by this catch.
                        syncContext.Post(async () => await OnQrScannedAsync(scanResult));
                    }
                    catch (Exception e)
                    {
                        // No progress dialog is open yet on this path, so none is passed; the
                        // error is shown from the UI thread.
                        RunOnUiThread(() => ScanError(null, e.Message));
                    }
                });
        }

        /// <summary>
        /// Each failure dismisses the progress dialog through ScanError and stops. Success marks a
        /// Discoverable node as Discovered, records the scan time in UTC and relaunches the history
        /// down to the node.
        /// </summary>
        private async Task OnQrScannedAsync(ScanResult result)
        {
            var title = GetString(Resource.String.downloadDataDialogTitle);
            var messageTemplate = GetString(Resource.String.downloadDataDialogMessage);
            var progressInfo = UIHelper.CreateAndShowProgressDialog(this, title, messageTemplate);

            // With the always-download preference on, a null interval is passed instead of the
            // expiration interval.
            var interval = Preferences.GetBool("pref_alwaysDownloadData")
                ? (TimeSpan?)null
                : Constants.Settings.ClientDataExpirationInterval;

            var clientViewModel = await AppLogic.TryClientUpdateAsync(result.ClientId, interval, IsOnline(), progressInfo.Progress);
            if (clientViewModel == null)
            {
                ScanError(progressInfo, "Could not obtain client from data.");
                return;
            }

            // The scanned node may be the client itself or any node under it.
            var nodeViewModel = clientViewModel.GetDescendantIncludingSelf(result.NodeId);
            if (nodeViewModel == null)
            {
                ScanError(progressInfo, StringExtension.Formatted("Could not find node {0} in client {1}", result.NodeId, result.ClientId));
                return;
            }

            if (!CanBeScanned(nodeViewModel.Node))
            {
                ScanError(progressInfo, StringExtension.Formatted("Node {0} can't be scanned", result.NodeId));
                return;
            }

            if (nodeViewModel.Node.Visibility == Visibility.Discoverable)
                nodeViewModel.Node.VisibilityId = Visibility.Discovered.Id;

            // If the QR scanner is opened without having the QR code displaying anything we can't have the ProgressDialog opened.
            // This dismiss must be here not on progressInfo because when we scan the QR, it opens the new activity wich crashes
            progressInfo.Dialog.Dismiss();

            // Written only after every check has passed.
            Preferences.SetDateTime(Constants.Settings.LastForcedQrScanDateKey, DateTime.UtcNow);

            RebuildHistoryAndStartActivity(nodeViewModel);
        }

        private void ScanError(ProgressDialogInfo progressInfo, string message)
        {
            // The detailed message goes only to the log; the user sees the generic resource text.
            _log.Warn(message);

            progressInfo?.Dialog.Dismiss();

            var alert = new AlertDialogFragment(new AlertDialogItem(
                GetString(Resource.String.qrScannerErrorTitle),
                GetString(Resource.String.qrScannerErrorMessage),
                "Ok"
            ));

            alert.Show(FragmentManager, "Error");
        }

        /// <summary>
        /// With a forced client, only nodes of that client pass, whatever their visibility;
        /// otherwise any node that is not Private passes. For example, a Discoverable node of
        /// another client fails when a client is forced.
        /// </summary>
        private bool CanBeScanned(NodeData node)
        {
            if (Constants.Settings.ForcedClientId != Guid.Empty)
            {
                return
                    node.ClientId == Constants.Settings.ForcedClientId;
            }

            return node.Visibility != Visibility.Private;
        }


        #endregion
        /// <summary>
        /// When the extra is missing or the lookup fails, LaunchActivity is started and ViewModel
        /// keeps its earlier value, which is null on a first start.
        /// </summary>
        private void RestoreViewModel()
        {
            if (string.IsNullOrEmpty(Intent.GetStringExtra("NodeId")))
            {
                StartActivity<LaunchActivity>();
                return;
            }

            // A non-empty extra that is not a valid Guid makes this constructor throw
            // FormatException.
            Guid nodeId = new Guid(Intent.GetStringExtra("NodeId"));

            // The match needs both the id and the type TViewModel; a node with the right id but
            // another view model type counts as not found.
            TViewModel viewModel = AppLogic.FindNodeViewModel<TViewModel>(vm => vm.Node.Id == nodeId);

            if (viewModel == null)
            {
                StartActivity<LaunchActivity>();
                return;
            }

            ViewModel = viewModel;
        }

        private void LogLifetime(string methodName)
        {
            string viewTypeName = GetType().Name;
            string viewModelTypeName = typeof(TViewModel).Name;

            // Nothing is logged until a view model has been restored.
            if (ViewModel == null) return;

            _log.DebugFormat("{0}<{1}>.{2} : '{3}'", viewTypeName, viewModelTypeName, methodName, ViewModel.Node.DisplayTitle);
        }

        #region Localization

        private void AddLanguageEventHandler()
        {
            RemoveLanguageEventHandler(); // remove previously added event handler

            Localization.CurrentLanguageChanged += LocalizationOnCurrentLanguageChanged;
        }

        private void RemoveLanguageEventHandler()
        {
            Localization.CurrentLanguageChanged -= LocalizationOnCurrentLanguageChanged;
        }

        void LocalizationOnCurrentLanguageChanged(object sender, EventArgs args)
        {
            OnLocalize();
        }

        /// <summary>
        /// In this base version, a language change does nothing once content has been built.
        /// </summary>
        protected virtual void OnLocalize()
        {
            if (ViewModel == null) return;

            if (!_contentSet)
            {
                SetActivityContent();
            }
        }

        /// <summary>
        /// An override that skips the base call leaves _contentSet false, so each later OnLocalize
        /// builds the content again.
        /// </summary>
        protected virtual void SetActivityContent()
        {
            _contentSet = true;
        }

        protected virtual void ClearActivityContent()
        {
            _contentSet = false;
        }

        #endregion
    }
}
