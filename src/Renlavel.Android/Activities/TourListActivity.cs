/*
 * Lists a client view model's children, either as an expandable list of tour groups or as a flat
 * list of tours. OnCreate hides toolbar buttons according to settings. OnStart builds the list and
 * shows the map button only when some node has a geolocation. Tapping a tour logs it to analytics
 * and opens it, asking for location permissions first when any child is georeferenced. The
 * download button runs a cancellable batch download behind a progress dialog and shows an alert on
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Genetics.Attributes;
using Genetics.Framework;
using JetBrains.Annotations;
using Renlavel.Android.Activities.Base;
using Renlavel.Android.Fragments;
using Renlavel.Android.Helpers;
using Renlavel.Android.Model.Dialog;
using Renlavel.Android.ViewModels;
using Cydanor.Media.ViewModels;
using Splunk.Mint;
using System.Threading;
using Android.Content;
using Debug = System.Diagnostics.Debug;

namespace Renlavel.Android.Activities
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
	public class TourListActivity : ListActivityBase<ClientViewModel>
	{
		/// <summary>
		/// Set by CreateTourList on each start.
		/// </summary>
		private bool _isTourGroup;

		[UsedImplicitly][Splice(Resource.Id.BackgroundImage)]
		protected CustomImageView BackgroundImage;
		[UsedImplicitly][Splice(Resource.Id.TitleTextView)]
		protected TextView TitleTextView;
		[UsedImplicitly][Splice(Resource.Id.ScannerImageButton)]
		protected ImageButton ScannerImageButton;
		[UsedImplicitly][Splice(Resource.Id.DownloadImageButton)]
		protected ImageButton DownloadImageButton;
		[UsedImplicitly][Splice(Resource.Id.BackButton)]
		protected ImageButton BackButton;
		[UsedImplicitly][Splice(Resource.Id.MapImageButton)]
		protected ImageButton MapImageButton;
		[UsedImplicitly][Splice(Resource.Id.NextButton)]
		protected Button NextButton;
		[UsedImplicitly][Splice(Resource.Id.PreviousItemImageButton)]
		protected ImageButton PreviousItemImageButton;
		[UsedImplicitly][Splice(Resource.Id.BottomLayout)]
		protected FrameLayout BottomLayout;

		public AndroidApplication App => Application as AndroidApplication;

		protected override View OnCreateCustomActionBarView()
		{
			return LayoutInflater.Inflate(Resource.Layout.Custom_ActionBar_List, null);
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.Splice();

			if (Constants.Settings.ShowQRCode == false)
			{
				ScannerImageButton.Clickable = false;
				// Invisible keeps the scanner's space in the bar, whereas the download button
				// below uses Gone and frees it.
				ScannerImageButton.Visibility = ViewStates.Invisible;
			}

			if (Constants.Settings.ShowDownloadAllInList == false)
			{
				DownloadImageButton.Clickable = false;
				DownloadImageButton.Visibility = ViewStates.Gone;
			}

			// Config not visible
			NextButton.Visibility = ViewStates.Gone;
			PreviousItemImageButton.Visibility = ViewStates.Gone;
		}

		protected override void OnStart()
		{
			base.OnStart();
			// Runs on every start, not only on create, so returning to the activity rebuilds the
			// list.
			if (ViewModel != null)
			{
				CreateTourList();
			}
		}

		public override void CreateListView()
		{
			CreateBaseListView();
		}

		private void CreateTourList()
		{
			// All() is true on an empty sequence. With no children, both flags are true, and the
			// tour-group branch wins.
			_isTourGroup = ViewModel.Children.Cast<object>().ToList().All(x => x is TourGroupViewModel);
			var isTourList = ViewModel.Children.Cast<object>().ToList().All(x => x is TourViewModel);

			if (_isTourGroup)
			{
				// Groups are checked through all descendants, since their direct children are
				// groups. The cast throws if any descendant is not a ListableNodeViewModel.
				var locationAble = ViewModel.GetDescendants().Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null);
				MapImageButton.Visibility = locationAble ? ViewStates.Visible : ViewStates.Invisible;
				CreateExpandableListView();
			}
			else if (isTourList)
			{
				var locationAble = ViewModel.Children.Cast<ListableNodeViewModel>().Any(vm => vm.Geolocation != null);
				MapImageButton.Visibility = locationAble ? ViewStates.Visible : ViewStates.Invisible;
				CreateListView();
			}
			else
			{
				// Mixed children, such as groups alongside tours or other types, reach this
				// branch, and the exception aborts the start.
				throw new Exception("Erreur de données");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.Sever();
		}

		protected override void SetActivityContent()
		{
			// An empty or null title falls back to the tour_list string.
			TitleTextView.Text = !string.IsNullOrEmpty(ViewModel.TourListTitle) ? ViewModel.TourListTitle : GetString(Resource.String.tour_list);

			if (ViewModel != null && BackgroundImage != null)
			{
				// ListBackground takes precedence over Background. When neither is set, the image
				// is left as it is.
				if (ViewModel.ListBackground != null)
				{
					BackgroundImage.SetImage(ViewModel.ListBackground);
				}
				else if (ViewModel.Background != null)
				{
					BackgroundImage.SetImage(ViewModel.Background);
				}
			}
		}

		protected override void ClearActivityContent()
		{
			BackgroundImage.SetImageDrawable(null);
			BackgroundImage.Dispose();
			TitleTextView.Text = string.Empty;
		}

		[UsedImplicitly][SpliceClick(Resource.Id.MapImageButton)]
		private void MapImageButtonOnClick(object sender, EventArgs eventArgs)
		{
			ShowMap();
		}

		[UsedImplicitly][SpliceClick(Resource.Id.ScannerImageButton)]
		private void ScannerImageButtonOnClick(object sender, EventArgs e)
		{
			//QRScanner
			ShowQrScanner();
		}

		[UsedImplicitly][SpliceClick(Resource.Id.DownloadImageButton)]
		private void DownloadImageButton_Click(object sender, EventArgs e)
		{
			var title = GetString(Resource.String.download_all_title);
			var message = GetString(Resource.String.download_all_message);
			ProgressDialogInfo dialogInfo = UIHelper.CreateProgressDialog(this, title, message, true);
			// This one token cancels the download and skips the continuation below; the dialog's
			// Cancel button triggers it.
			var tokenSource = new CancellationTokenSource();

			dialogInfo.Dialog.SetButton("Cancel", (o, args) =>
			{
				tokenSource.Cancel();
				dialogInfo.Dialog.Dismiss();
			});

			dialogInfo.Dialog.Show();

			// The connectivity check runs after the dialog is shown. When offline, the dialog is
			// dismissed once the error alert is up.
			if(!IsOnline())
			{
				AlertDialogFragment fragment = new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.error), GetString(Resource.String.can_not_download_app), "Ok"));
				fragment.Show(FragmentManager, "Error");
				dialogInfo.Dialog.Dismiss();
				return;
			}

			// If the token is cancelled before the download finishes, the continuation does not
			// run, so only the Cancel handler dismisses the dialog.
			AppLogic.TryBatchDownloadAsync(ViewModel, tokenSource.Token, dialogInfo.Progress).ContinueWith(task =>
			{
				// The continuation runs off the UI thread, so dismissing the dialog and showing the
				// error have to be marshalled back to it.
				this.RunOnUiThread(() =>
				{
					dialogInfo.Dialog.Dismiss();
				});

				// A false result means the download failed. The alert is built here but shown on
				// the UI thread.
				if (!task.Result)
				{
					AlertDialogFragment fragment = new AlertDialogFragment(new AlertDialogItem(GetString(Resource.String.error), GetString(Resource.String.can_not_download_app), "Ok"));
					this.RunOnUiThread(() => fragment.Show(FragmentManager, "Error"));
				}
			}, tokenSource.Token);
		}

		[UsedImplicitly][SpliceClick(Resource.Id.BackButton)]
		private void BackButtonOnClick(object sender, EventArgs eventArgs)
		{
			Finish();
		}

		protected override void OnItemClicked(object sender, object clickedModel)
		{
			var tour = clickedModel as TourViewModel;

			// Taps on anything other than a tour, such as a tour group, are ignored.
			if (tour == null)
				return;

			// This checks AllChildren, unlike the map-button checks. One geolocated node is enough
			// to require the location permissions before the tour opens.
			var hasGeoreferencing = ViewModel.AllChildren.Cast<RenlavelNodeViewModel>().Any(x => x.Geolocation != null);
			if (hasGeoreferencing == false)
			{
				StartAndLogActivity(tour);
			}
			else
			{
				var permissions = new[] { global::Android.Manifest.Permission.AccessCoarseLocation, global::Android.Manifest.Permission.AccessFineLocation };
				GrantedPermissionExecute(() => StartAndLogActivity(tour), permissions);
			}
		}

		/// <summary>
		/// Records the tour in Firebase Analytics and Mint, using the node id as item_id and inside
		/// the Mint event name.
		/// </summary>
		private void LogAnalytics(TourViewModel tour)
		{
			var bundle = new Bundle();
			bundle.PutString("item_id", tour.Node.Id.ToString());
			bundle.PutString("content_type", "TourView");
			App.AppFirebaseAnalytics.LogEvent("Action", bundle);
			Mint.LogEvent("TourView " + tour.Node.Id.ToString(), MintLogLevel.Info);
		}

		private void StartAndLogActivity(TourViewModel tour)
		{
			// Logging happens before the tour activity starts, in both the permission and
			// no-permission paths.
			LogAnalytics(tour);
			StartActivity(tour);
		}

		private void ShowMap()
		{
			var permissions = new[] { global::Android.Manifest.Permission.AccessCoarseLocation, global::Android.Manifest.Permission.AccessFineLocation };
			// The map needs the same coarse and fine location permissions as geolocated tours and
			// opens only through GrantedPermissionExecute.
			GrantedPermissionExecute(() =>
			{
				StartActivity<MapActivity>(ViewModel);
			}, permissions);
		}
	}
}
