using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// A spinner in a dialog that back can't close.
    /// </summary>
    public class CircleProgressDialogFragment : DialogFragment
    {
        public CircleProgressDialogFragment()
        {
            Cancelable = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return new ProgressBar(Activity);
        }
    }
}
