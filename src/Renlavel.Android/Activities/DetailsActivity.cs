/*
 * Shows an item view model in a portrait activity. When sharing is enabled in settings and a view
 * model exists, it adds a share menu. The menu's plain-text intent carries a preview link built
 * from the server URL, the node id and the current two-letter language.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Genetics.Framework;
using Renlavel.Android.Activities.Base;
using Renlavel.Android.Views;

namespace Renlavel.Android.Activities
{
	[Activity(Label = "", ScreenOrientation = ScreenOrientation.Portrait)]
	public class DetailsActivity : ItemActivity<ViewModels.ItemViewModel>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.Splice();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			// The share menu needs both the setting and a view model, because CreateIntent reads
			// ViewModel.Node.
			if (Constants.Settings.SharingEnabled)
			{
				if (ViewModel != null)
				{
					MenuInflater.Inflate(Resource.Menu.ShareMenu, menu);
					var shareActionProvider = (ShareActionProvider)menu.FindItem(Resource.Id.menu_item_share).ActionProvider;
					shareActionProvider.SetShareIntent(CreateIntent());
				}
			}
			// Returns true even when nothing was inflated, so the menu still counts as displayed.
			return true;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.Sever();
		}

        protected override void SetActivityContent()
        {
            // With no view model, base content setup is skipped, so nothing reads a null model.
            if (ViewModel != null)
            {
                base.SetActivityContent();
            }
        }

		private Intent CreateIntent()
		{
			var intent = new Intent(Intent.ActionSend);
			intent.SetType("text/plain");
			
			intent.PutExtra(Intent.ExtraSubject, GetString(Resource.String.app_name));
			intent.PutExtra(Intent.ExtraTitle, GetString(Resource.String.app_name));
			// ServerUrl is joined directly to "preview/", so it needs a trailing slash. Node id 42
			// with French gives "…preview/42?language=fr".
			intent.PutExtra(Intent.ExtraText, Constants.Settings.ServerUrl + "preview/" + ViewModel.Node.Id + "?language=" + Localization.CurrentLanguage.TwoLetterIsoName);

			return intent;
		}
	}
}
