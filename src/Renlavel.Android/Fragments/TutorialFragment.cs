/*
 * Shows one tutorial page whose layout resource id is stored in the argument bundle by Instance,
 * read back in OnCreate and inflated in OnCreateView. On teardown it clears and disposes the
 * page's image view and forces a garbage collection, and on detach it writes null into the
 * Java-side child fragment manager field through JNI.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;


namespace Renlavel.Android.Fragments
{
    public class TutorialFragment : Fragment
    {
        public static TutorialFragment Instance(int layoutId)
        {
            var fragment = new TutorialFragment();

            var args = new Bundle();
            // The id goes into Arguments under the same key OnCreate reads, so it is still there
            // when the system recreates the fragment from saved state.
            args.PutInt("layoutId", layoutId);
            fragment.Arguments = args;

            return fragment;
        }

        private int _layoutId;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _layoutId = Arguments.GetInt("layoutId");
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(_layoutId, container, false);
        }

        public override void OnDestroyView()
        {
            //release resources and removed reference to view
            ImageView img = View.FindViewById<ImageView>(Resource.Id.imageView);
            img.SetImageDrawable(null);
            img.Dispose();

            base.OnDestroyView();

            GC.Collect();
        }

        public override void OnDetach()
        {
            base.OnDetach();

            try
            {
                // class_ref is a non-public static property holding the JNI class handle; for a
                // static property the object passed to GetValue is ignored.
                var class_ref = (IntPtr)typeof(Fragment).GetProperty("class_ref",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(this);

                var child_fragment_manager_field = JNIEnv.GetFieldID(class_ref, "mChildFragmentManager",
                    "Landroid/support/v4/app/FragmentManagerImpl;");

                // Any failure in the reflection or JNI lookup is only logged at debug level.
                JNIEnv.SetField(Handle, child_fragment_manager_field, IntPtr.Zero);
            }
            catch (Exception cause)
            {
                Log.Debug("Error", cause?.ToString() ?? "");
            }
        }
    }
}
