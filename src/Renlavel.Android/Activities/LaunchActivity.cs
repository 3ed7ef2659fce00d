/*
 * Runs the start-up load and then opens the first real screen. It is declared with NoHistory, so
 * it is not kept on the back stack. It uses a forced client id, or else a stored default client
 * id, to load one client and open ClientActivity. With neither, it loads the client list and opens
 * ClientListActivity. The cache expiry is dropped when the always-download preference is set. When
 * the load finishes, the result is shown on the UI thread, or an error dialog appears.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Firebase.Analytics;
using Genetics;
using Genetics.Attributes;
using Renlavel.Android.Constants;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.ViewModels;

namespace Renlavel.Android.Activities
{
	/// <summary>
	/// Launch activity
	/// </summary>
	/// <seealso cref="Activity" />
	[Activity(
		Label = "@string/ApplicationTitle",
		NoHistory = true,
		ScreenOrientation = ScreenOrientation.Portrait
	)]
	public class LaunchActivity : LayoutActivity
	{
		[Splice(Resource.Id.circular_progress_view)]
		private ProgressBar CircleProgressBar;

		public LaunchActivity() : base(Resource.Layout.activity_launch, false) { }

		/// <summary> For more information about this event see Activity.OnCreate </summary>
		protected override void OnCreate(Bundle bundle)
		{
			// Android requires window features to be requested before the content is set, so this
			// step precedes base.OnCreate.
			Window.RequestFeature(WindowFeatures.ActionBarOverlay);
			ActionBar.Hide();
			base.OnCreate(bundle);
			// Binds the [Splice]-marked fields, so it must come before CircleProgressBar is used
			// on the next line.
			Geneticist.Splice(this);
			CircleProgressBar.Visibility = ViewStates.Invisible;
			App.AppFirebaseAnalytics = FirebaseAnalytics.GetInstance(this);
		}

		protected override void OnStart()
		{
			base.OnStart();
			App.AppFirebaseAnalytics.LogEvent("app_open", Bundle.Empty);
			ShowInitialActivity();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Geneticist.Sever(this);
		}

		private void ShowInitialActivity()
		{
			var waitTitle = GetString(Resource.String.WAIT_TITLE);
			var waitMessage = GetString(Resource.String.WAIT_MESSAGE);
			var progressDialogInfo = UIHelper.CreateProgressDialog(this, waitTitle, waitMessage, false);
			var forceDownload = Preferences.GetBool("pref_alwaysDownloadData");
			CircleProgressBar.Visibility = ViewStates.Visible;

			// new Guid() equals Guid.Empty; an empty id here means no client is preselected.
			var defaultClientId = new Guid();
			if (Settings.ForcedClientId != Guid.Empty)
				defaultClientId = Settings.ForcedClientId;
			else
			{
				var defaultClientIdSettingsValue = SharedPreferences.GetString("DefaultClient");
				// The Guid string constructor throws FormatException if the stored value is not a
				// valid GUID.
				if (!string.IsNullOrEmpty(defaultClientIdSettingsValue)) defaultClientId = new Guid(defaultClientIdSettingsValue);
			}

			TimeSpan? cacheExpirationInterval;

			if (defaultClientId != Guid.Empty)
			{
				// When always-download is set, null is passed in place of the configured expiry
				// interval.
				cacheExpirationInterval = forceDownload
					? (TimeSpan?) null
					: Settings.ClientDataExpirationInterval;
				UpdateAndShowInitialActivity<ClientViewModel, ClientActivity>(AppLogic.TryClientUpdateAsync(defaultClientId, cacheExpirationInterval,
					IsOnline(), progressDialogInfo.Progress));
			}
			else
			{
				cacheExpirationInterval = forceDownload
					? (TimeSpan?) null
					: Settings.ClientListDataExpirationInterval;
				UpdateAndShowInitialActivity<RootViewModel, ClientListActivity>(AppLogic.TryClientListUpdateAsync(cacheExpirationInterval, IsOnline(), progressDialogInfo.Progress));
			}
		}

		private void UpdateAndShowInitialActivity<T, TActivity>(Task<T> updateTask)
			where T : Cydanor.Media.ViewModels.NodeViewModel
			where TActivity : LayoutActivity
		{
			// ContinueWith runs the continuation for both successful and faulted tasks, and the
			// continuation routes its UI work through RunOnUiThread.
			updateTask.ContinueWith(ShowInitialActivity<T, TActivity>);
		}

		private void ShowInitialActivity<T, TActivity>(Task<T> task)
			where T : Cydanor.Media.ViewModels.NodeViewModel
			where TActivity : LayoutActivity
		{
			// On failure (a fault, or the null that AppLogic's Try* methods return) the progress
			// bar is left showing and only the error dialog appears.
			if (task.IsFaulted || task.Result == null)
			{
				var alert = new AlertDialogFragment
				{
					Exception = task.Exception
				};

				// FragmentManager is checked both before posting and again inside the posted
				// action, where it may have changed.
				if (FragmentManager == null) return;
				RunOnUiThread(() =>
				{
					if (FragmentManager != null) alert.Show(FragmentManager, "Error");
				});
				return;
			}

			RunOnUiThread(() =>
			{
				if (CircleProgressBar != null) CircleProgressBar.Visibility = ViewStates.Gone;
				// The loaded view model is handed to the chosen activity as its content.
				StartActivity<TActivity>(task.Result);
			});
		}
	}
}
