/*
 * Contract for a provider that checks a model, names its layout and binds a view.
 */
#region

using Android.App;
using Android.Views;

#endregion

namespace Renlavel.Android.Activities
{
    public interface IRenlavelViewProvider
    {
        bool CanProvideViewFor(object model);
        int Layout { get; }
        void ConfigureView(Activity activity, View view, object model);
    }
}
