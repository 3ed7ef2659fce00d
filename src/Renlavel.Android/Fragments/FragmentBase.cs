/*
 * Base fragment that inflates one layout resource. Subclasses override the two hooks to attach and
 * detach event handlers, which are wired in OnResume and removed in OnPause.
 */
using Android.OS;
using Android.Preferences;
using Android.Support.V4.App;
using Android.Views;
using Fluid.Android;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// Fragment showing one layout; its handlers are attached only while it is resumed.
    /// </summary>
    public abstract class FragmentBase : Fragment
    {
        private readonly int _layoutId;

        protected FragmentBase(int layoutId)
        {
            _layoutId = layoutId;
        }

        /// <summary>
        /// Each access wraps the default shared preferences in a new AndroidPreferences object.
        /// </summary>
        public AndroidPreferences Preferences => new AndroidPreferences(PreferenceManager.GetDefaultSharedPreferences(Context));

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Passing false leaves attaching the view to the fragment manager.
            return inflater.Inflate(_layoutId, container, false);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers are added after base.OnResume and removed before base.OnPause, mirroring
            // each other so they are attached only while the fragment is resumed.
            AddEventHandlers();
        }

        public override void OnPause()
        {
            RemoveEventHandlers();
            base.OnPause();
        }

        /// <summary>
        /// Empty by default; subclasses that override this should undo the same handlers in
        /// RemoveEventHandlers.
        /// </summary>
        protected virtual void AddEventHandlers()
        {
        }

        protected virtual void RemoveEventHandlers()
        {
        }
    }
}
