/*
 * Base activity that, when injection is on, fills its dependency properties from GlobalContainer,
 * wraps its base context in the stored language, and recreates itself on resume if the language
 * changed since creation. While resumed it listens for BLE beacon messages from the application
 * and turns matching items into dialogs. Navigation to a found node starts in
 * RebuildHistoryAndStartActivity, which builds an ancestor back stack.
 * StartActivityInfosForBackStack maps that stack to activity launches, and
 * ReplaceActivitiesAndShowLast starts them in a fresh task. Every StartActivity overload here
 * funnels into StartActivityInternal, and GrantedPermissionExecute stores an action that
 * OnRequestPermissionsResult later runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using Fluid.Common;
using Unity;
using Android.Preferences;
using Android.Net;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;
using Renlavel.Android.Fragments;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.Logic;
using Fluid.Android;
using Fluid.Localization;


namespace Renlavel.Android.Activities
{
    using AndroidApplication = Renlavel.Android.AndroidApplication;

    public class ActivityBase : FragmentActivity
    {
        /// <summary>
        /// Uses as, so it is null if the running Application is not an AndroidApplication; OnResume
        /// and OnPause dereference it without a check.
        /// </summary>
        public AndroidApplication App => Application as AndroidApplication;

        /// <summary>
        /// Filled by GlobalContainer.InjectProperties only when the constructor injects. Otherwise
        /// AppLogic stays null until SetupApp resolves it in OnStart, and Localization stays null,
        /// which OnCreate, OnResume and AttachBaseContext check for.
        /// </summary>
        [Dependency] public AppLogic AppLogic { get; set; }
        [Dependency] public ILocalization Localization { get; set; }

        /// <summary>
        /// Each access builds a new wrapper: here over this activity's default shared preferences,
        /// and on the next line over the private file named by Constants.Settings.PackageName.
        /// </summary>
        public AndroidPreferences Preferences => new AndroidPreferences(PreferenceManager.GetDefaultSharedPreferences(this));
        public AndroidPreferences SharedPreferences => new AndroidPreferences(GetSharedPreferences(Constants.Settings.PackageName, global::Android.Content.FileCreationMode.Private));

        /// <summary>
        /// Language code seen in OnCreate; it stays empty when Localization is null, and OnResume
        /// compares against it.
        /// </summary>
        private string initialLanguageCode = "";

        /// <summary>
        /// Injection runs in the constructor, which Android calls before AttachBaseContext, so the
        /// injected Localization is already available when the base context is wrapped.
        /// </summary>
        public ActivityBase(bool performInjection = true)
        {
            if (performInjection)
                GlobalContainer.InjectProperties(this);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // ActionBar is used without a null check, so the activity's theme must provide an
            // action bar.
            SetupActionBar();
            
            if(Localization != null)
            {
                initialLanguageCode = Localization.CurrentLanguage.TwoLetterIsoName;
            }
        }

        protected override void OnStart()
        {
            base.OnStart();
            SetupApp();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // If the language was switched while this activity was in the background, Recreate
            // rebuilds it so AttachBaseContext applies the new language. For example, an activity
            // created with "en" and resumed after a switch to "de" is recreated.
            if(Localization != null && Localization.CurrentLanguage.TwoLetterIsoName != initialLanguageCode)
            {
                Recreate();
            }
  
            // Paired with RemoveEventHandlers in OnPause, so subclass handlers are only attached
            // while the activity is in the foreground.
            AddEventHandlers();

            App.ApplicationReceiveBle += App_ApplicationReceiveBle;
        }
        protected override void OnPause()
        {
            base.OnPause();
            
            RemoveEventHandlers();

            // Subscribed in OnResume and unsubscribed here, so a pause and resume without OnStop
            // (e.g. a system dialog on top) keeps exactly one handler.
            App.ApplicationReceiveBle -= App_ApplicationReceiveBle;
        }

        /// <summary>
        /// Reads the language from the default preferences of the incoming context, since the
        /// activity's own context is not attached yet. Every path, including the catch, ends in
        /// base.AttachBaseContext, which Android requires before the activity can use its context.
        /// </summary>
        protected override void AttachBaseContext(Context @base)
        {
            try
            {
                var prefs = new AndroidPreferences(PreferenceManager.GetDefaultSharedPreferences(@base));
                string languageCode = prefs.GetString(Constants.Settings.PrefLanguageKey);

                // The missing-key default is true, so until a firstrun value is stored, the device
                // locale's language replaces the saved language code and is written back.
                if (prefs.GetBool("firstrun", true))
                {
                    languageCode = @base.Resources.Configuration.Locale.Language;
                    prefs.SetString(Constants.Settings.PrefLanguageKey, languageCode);
                }

                // With no saved code, the unwrapped context is attached.
                if (languageCode != null)
                {
                    Language language = Language.FromTwoLetterIsoName(languageCode);
                    if(Localization == null)
                    {
                        base.AttachBaseContext(@base);
                    }
                    else
                    {
                        // The cast needs the injected ILocalization to be an AndroidLocalization;
                        // any other type throws InvalidCastException, which the catch turns into
                        // attaching the plain context.
                        ContextWrapper contextWrapped = ((AndroidLocalization)Localization).SwitchApplicationLanguage(@base, language);
                        base.AttachBaseContext(contextWrapped);
                    }
                }
                else
                {
                    base.AttachBaseContext(@base);
                }
            }
            catch (Exception ex)
            {
                // Only the message is written; the activity then runs with the unwrapped context.
                Console.WriteLine(ex.Message);
                base.AttachBaseContext(@base);
            }

        }

        #region Comms

        /// <summary>
        /// The match compares Node.Id.ToString() to e.NodeId as plain strings, so e.NodeId must
        /// equal that exact text to find a node.
        /// </summary>
        private void App_ApplicationReceiveBle(object sender, Model.BleMessage e)
        {
            // Beacon messages may arrive off the UI thread; only the lookup runs here, while the
            // dialog work is posted to the UI thread. The node may be null when no id matches, and
            // then BleScanAction does nothing.
            var node = AppLogic.FindNodeViewModel<ListableNodeViewModel>(n => n.Node.Id.ToString() == e.NodeId);

            RunOnUiThread(() =>
            {
                BleScanAction(node, e.IsClient);
            });
        }

        #endregion

        /// <summary>
        /// Replaces whatever fragment sits in the container with the view's id without adding to
        /// the back stack, so Back does not restore the previous fragment. Commit is asynchronous,
        /// and committing after the state has been saved throws IllegalStateException.
        /// </summary>
        internal void SetFragment(ViewGroup view, FragmentBase fragment)
        {
            var fragmentTransaction = this.SupportFragmentManager.BeginTransaction();
            fragmentTransaction.Replace(view.Id, fragment);
            fragmentTransaction.Commit();
        }

        private void SetupActionBar()
        {
            ActionBar.SetDisplayShowHomeEnabled(false);
            ActionBar.SetDisplayShowTitleEnabled(false);
            ActionBar.SetDisplayShowCustomEnabled(true);
            // Subclasses supply the view; with the default null, custom display is enabled but
            // nothing is set, while title and home stay hidden.
            View view = OnCreateCustomActionBarView();
            if (view != null)
            {
                global::Android.App.ActionBar.LayoutParams layout = new global::Android.App.ActionBar.LayoutParams(
                  LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
                ActionBar.SetCustomView(view, layout);
            }
        }

        /// <summary>
        /// Does nothing when node is null or matches neither type. For a client it marks every
        /// Discoverable tour beneath it as Discovered; for an item it records the detection and
        /// then offers a dialog to open it.
        /// </summary>
        public void BleScanAction(ListableNodeViewModel node, bool isClient)
        {
            if (node is ClientViewModel)
            {
                (node as ClientViewModel)
                    .GetDescendants<TourViewModel>()
                    .ForEach(x =>
                    {
                        if(x.Node.Visibility == Cydanor.Media.Models.Visibility.Discoverable)
                            x.Node.VisibilityId = Cydanor.Media.Models.Visibility.Discovered.Id;
                    });
            }

            if (node is ItemViewModel)
            {
                // Recorded before the preference check, so detections are kept even when the
                // dialog is switched off.
                AndroidApplication.BleDetectedNodes.Add(node);

                if (!Preferences.GetBool("pref_iBeaconEnable"))
                    return; // user removed BLE info from settings

                var viewModel = node as ItemViewModel;

                var dialogInfo = new AlertDialogItem(
                    GetString(Resource.String.iBeaconNodeDialogTitle),
                    GetString(Resource.String.iBeaconNodeDialogMessage, viewModel.Title),
                    GetString(Resource.String.scanExhibit),
                    GetString(Resource.String.cancel)
                );

                // The neutral button switches the preference off, so later beacons are only
                // recorded; OK rebuilds the navigation history down to this item.
                dialogInfo.NeutralButtonTitle = GetString(Resource.String.dontShowQRScanPopup);
                dialogInfo.NeutralAction = () => Preferences.SetBool("pref_iBeaconEnable", false);
                dialogInfo.OkAction = () => RebuildHistoryAndStartActivity(viewModel);

                try
                {
                    // The tag holds the beacon minor, so each beacon has at most one dialog tag;
                    // a dialog already shown for it stays as it is instead of being shown again.
                    var dialog = (AlertDialogFragment)FragmentManager.FindFragmentByTag($"iBeaconNode{viewModel.BeaconMinor}");
                    if (dialog == null)
                    {
                        dialog = new AlertDialogFragment(dialogInfo);
                        dialog.Show(FragmentManager, $"iBeaconNode{viewModel.BeaconMinor}");
                    }
                }
                catch (Java.Lang.IllegalStateException e)
                {
                    // Showing a dialog after the activity state has been saved throws
                    // IllegalStateException; the dialog is then dropped and only the message is
                    // logged.
                    System.Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Builds the list of view models from the top of the history down to viewModel, then
        /// relaunches the activity stack to match. For example, an item under tour T under client C
        /// gives root, C, T, item when no client is forced.
        /// </summary>
        protected void RebuildHistoryAndStartActivity(NodeViewModel viewModel)
        {
            IEnumerable<NodeViewModel> backStack;

            if (Constants.Settings.ForcedClientId == Guid.Empty)
            {
                // When Client ID is not forced to specific client:
                // * Replace the history with hierarchical information about the found node
                //   1. History: root
                //   2. History: root, {clientId}
                //   3. History: root, {clientId}, {tourId}
                //   4. History: root, {clientId}, {tourId}, {itemId}

                backStack = viewModel
                    .GetAncestorsUpTo<RootViewModel>()    // root ↓ 
                    .Prepend(AppLogic.RootViewModel)      // root
                    .Append(viewModel);                   // itemIvm

            }
            else
            {
                // When Client ID is forced to specific client:
                // * The root is hidden
                // * The client is the root
                //   1. History: {clientId}
                //   2. History: {clientId}, {tourId}
                //   3. History: {clientId}, {tourId}, {itemId}         

                var ancestorsFromClient = viewModel.GetAncestorsUpTo<ClientViewModel>();

                backStack = ancestorsFromClient.Append(viewModel);
            }

            // The helper takes a List, so the lazy sequence is materialised once here.
            var startActivityInfos = StartActivityInfosForBackStack(backStack.ToList());

            ReplaceActivitiesAndShowLast(startActivityInfos.ToList());
        }

        /// <summary>
        /// Turns each back-stack node into one launch, except that tour groups are skipped. Every
        /// client other than the last node also gets a second launch for TourListActivity. For
        /// example, root, C, T, item becomes root, C, C as TourListActivity, T, item; if C itself
        /// is the last node, only its default launch is added. An empty list makes Last throw
        /// InvalidOperationException.
        /// </summary>
        protected IEnumerable<StartActivityInfo> StartActivityInfosForBackStack(List<NodeViewModel> backStack)
        {
            var result = new List<StartActivityInfo>();

            // Compared by reference below, so only this exact instance counts as the found node.
            var lastNode = backStack.Last();

            foreach (var node in backStack)
            {
                if (node is TourGroupViewModel)
                {
                    continue;
                }

                // forced activity type, default activity type
                var defaultInfo = new StartActivityInfo(node, null);
                // A null activity type means ReplaceActivitiesAndShowLast asks the mapper for the
                // node's default activity.
                result.Add(defaultInfo);

                // TourListActivity for all clients, except for found node
                if (node is ClientViewModel && node != lastNode)
                {
                    var infoForClient = new StartActivityInfo(node, typeof(TourListActivity));
                    result.Add(infoForClient);
                }
            }

            return result;
        }

        /// Replace current navigation stack of activities with ones mapped from viewModels in infos
        ///
        /// Requirements:
        /// - Don't animate transitions between activities (if possible)
        protected void ReplaceActivitiesAndShowLast(List<StartActivityInfo> infos, Action<Intent> configure = null)
        {
            // Launches one activity per info in order, so the first becomes the bottom of a new
            // task and the last ends on top and visible.
            var activityMapper = GlobalContainer.GetInstance<IActivityMapper>();

            // remove fragments from SupportFragmentManager backstack - otherwise animations fail
            if (SupportFragmentManager.BackStackEntryCount > 0)
            {
                // PopBackStackImmediate without arguments pops one entry synchronously, before any
                // activity is started.
                SupportFragmentManager.PopBackStackImmediate();
            }

            for (int i = 0; i < infos.Count; ++i)
            {
                var info = infos[i];

                // extracted values for readability
                var viewModel = info.ViewModel;
                // An explicit type, such as TourListActivity, wins over the mapper's choice for
                // the node.
                Type activityType = info.ActivityType ?? activityMapper.ActivityTypeForNode(viewModel.Node);

                var intent = new Intent(this, activityType);

                // Clearing the task finishes every existing activity in it, including this one, so
                // the launched list fully replaces the history.
                if (i == 0)
                {
                    // remove all activities below if possible
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                }

                // For example, with five infos, indices 0 to 3 get NoAnimation and only index 4
                // animates in; a single info is both the cleared-task root and animated.
                if (i != infos.Count - 1)
                {
                    // Don't animate replaced activities (if possible)
                    // This hack doesn't work for launching activity - there are still animations
                    // This hack doesn't work for fragments - therefore we have to pop them first
                    // (using PopBackStackImmediate())
                    intent.AddFlags(ActivityFlags.NoAnimation);
                }

                // configure runs on every intent in the list, not just the last.
                StartActivityInternal(intent, viewModel, null, configure);
            }
        }

        protected void StartActivity<TActivity>(Action<Intent> configure = null) => StartActivityInternal(new Intent(this, typeof(TActivity)), null, null, configure);

        /// <summary>
        /// The payload goes into the intent alongside the optional NodeId extra; the target must be
        /// a LayoutActivity.
        /// </summary>
        protected void StartActivity<TActivity, TPayload>(NodeViewModel viewModel, Payload<TPayload> payload = null, Action<Intent> configure = null) where TActivity : LayoutActivity where TPayload : Payload<TPayload>
        {
            var intent = new Intent(this, typeof(TActivity));
            StartActivityInternal(intent, viewModel, payload, configure);
        }

        protected void StartActivity<TActivity>(NodeViewModel viewModel, Action<Intent> configure = null) where TActivity : LayoutActivity
        {
            var intent = new Intent(this, typeof(TActivity));
            StartActivityInternal(intent, viewModel, null, configure);
        }

        /// <summary>
        /// The activity type comes from the registered IActivityMapper for the node's data, as in
        /// ReplaceActivitiesAndShowLast.
        /// </summary>
        protected void StartActivity(NodeViewModel viewModel, Action<Intent> configure = null)
        {
            var activityType = GlobalContainer.GetInstance<IActivityMapper>().ActivityTypeForNode(viewModel.Node);

            var intent = new Intent(this, activityType);
            StartActivityInternal(intent, viewModel, null, configure);
        }

        protected void StartActivity<TActivity, TPayload>(Payload<TPayload> payload, Action<Intent> configure = null) where TActivity : LayoutActivity where TPayload : Payload<TPayload>
        {
            var intent = new Intent(this, typeof(TActivity));
            StartActivityInternal(intent, null, payload, configure);
        }

        /// <summary>
        /// Writes the node id as a string extra under "NodeId", which RenlavelActivity reads back
        /// in RestoreViewModel, and then the payload. configure runs last, so it can override or
        /// add to either.
        /// </summary>
        private void StartActivityInternal(Intent intent, NodeViewModel viewModel = null, IParcelable payload = null, Action<Intent> configure = null)
        {
            if (viewModel != null)
                intent.PutExtra("NodeId", viewModel.Node.Id.ToString());
            if (payload != null)
                intent.SetPayload(payload);
            configure?.Invoke(intent);
            // Resolves to the framework StartActivity(Intent), not to one of the overloads above.
            StartActivity(intent);
        }

        public void Restart(bool animated = true)
        {
            // Reuses the intent that launched this activity, so its extras, such as NodeId, carry
            // over to the new instance.
            var intent = Intent;
            Finish(); // If the activity has been used for a while (2-3 screen changes), it doesn't get destroyed properly. This solves that
            StartActivity(intent);
            // Zero resources for both animations suppress the transition between the finished and
            // the new instance.
            OverridePendingTransition(0, 0);
        }

        protected virtual View OnCreateCustomActionBarView() => null;
        /// <summary>
        /// Called from OnResume and undone through RemoveEventHandlers from OnPause; handlers added
        /// in an override need the matching removal there, or the next resume subscribes them a
        /// second time.
        /// </summary>
        protected virtual void AddEventHandlers()
        {
        }

        protected virtual void RemoveEventHandlers()
        {
        }

        /// <summary>
        /// A null action is ignored.
        /// </summary>
        public void Execute(Action action) => action?.Invoke();


        /// <summary>
        /// True when the active network is connected; otherwise falls back to asking for the Wi-Fi
        /// network.
        /// </summary>
        protected bool IsOnline()
        {
            var manager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo networkInfo = manager.ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected) { return true; }
            // GetNetworkInfo returns null on devices without Wi-Fi, which counts as not connected.
            if (manager.GetNetworkInfo(ConnectivityType.Wifi)?.IsConnected == true) { return true; }
            return false;
        }

        #region Permissions

        /// <summary>
        /// Holds one pending action at a time; a second request before the answer replaces the
        /// first, and the action is not cleared after it runs.
        /// </summary>
        protected Action RequiredPermissionAction { get; set; }

        protected void GrantedPermissionExecute(Action requirePermissionAction, string[] permissions)
        {
            // Only permissions not yet granted are requested, all with request code 0;
            // OnRequestPermissionsResult does not look at the code.
            var notGrantedPermissions = permissions.Where(x => ContextCompat.CheckSelfPermission(this, x) != (int)Permission.Granted).ToArray();
            if (notGrantedPermissions.Any())
            {
                RequiredPermissionAction = requirePermissionAction;
                ActivityCompat.RequestPermissions(this, notGrantedPermissions, 0);
            }
            else
            {
                // When all permissions are already granted, the action runs right away on the
                // calling thread, without any dialog.
                if (requirePermissionAction != null) { Execute(requirePermissionAction); }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // One denied permission blocks the stored action. An empty result array, for example
            // from a cancelled request, counts as denied.
            bool isGranted = grantResults.Length > 0;
            foreach (var item in grantResults)
            {
                if (item.Equals(Permission.Denied)) { isGranted = false; }
            }

            // For example, grantResults of Granted and Denied set isGranted to false, so the error
            // dialog shows and the stored action is not run.
            if (!isGranted)
            {
                var alert = new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.locationPermissionDialogTitle), "You must have granted permissions to execute this action.", "Ok"));
                RunOnUiThread(() =>
                {
                    alert.Show(FragmentManager, "Error");
                });
                return;
            }

            // Runs the action stored by GrantedPermissionExecute, such as StartQRScanner after the
            // camera permission is granted.
            if (RequiredPermissionAction != null)
            {
                RunOnUiThread(() =>
                {
                    Execute(RequiredPermissionAction);
                });
            }
        }

        #endregion

        /// <summary>
        /// Called from OnStart, which Android runs before OnResume, so AppLogic is set before the
        /// BLE handler that uses it is subscribed. When the application's container is missing,
        /// Create runs first, before AppLogic is taken from GlobalContainer.
        /// </summary>
        protected void SetupApp()
        {
            if (AndroidApplication.Container == null)
                (Application as AndroidApplication).Create();

            if (AppLogic == null)
                AppLogic = GlobalContainer.GetInstance<AppLogic>();
        }
    }
}
