/*
 * Gives activities a layout with a frame for preferences. A PreferenceFragmentBase placed into
 * that frame takes over whatever fragment was there before.
 */
using Android.App;
using Android.OS;

namespace Renlavel.Android.Activities
{
    public class PreferenceActivity : ActivityBase
    {
        public PreferenceActivity() : base(true)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.PreferenceLayout);
        }

        /// <summary>
        /// Call this only after OnCreate has set the layout, since the frame is in that layout. The
        /// commit is scheduled, so the fragment is not attached yet when the method returns.
        /// </summary>
        public void SetPreferencesFragment(PreferenceFragmentBase preferenceFragment)
        {
            var transaction = FragmentManager.BeginTransaction();
            transaction.Replace(Resource.Id.PreferencesFrame, preferenceFragment);
            transaction.Commit();
        }
    }
}
