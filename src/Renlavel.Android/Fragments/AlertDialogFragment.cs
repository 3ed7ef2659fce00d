using System;
using Android.App;
using Android.OS;
using Renlavel.Android.Model.Dialog;

namespace Renlavel.Android.Fragments
{
    /// <summary>
    /// Shows an AlertDialogItem, or without one the Exception's message, and calls the item's
    /// action of the button pressed; a button shows only when it has a title.
    /// </summary>
    public class AlertDialogFragment : DialogFragment
    {
        private readonly AlertDialogItem _item;

        public Exception Exception { get; set; }

        public AlertDialogFragment()
        {
        }

        public AlertDialogFragment(AlertDialogItem item)
        {
            _item = item;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var item = _item ?? new AlertDialogItem(GetString(Resource.String.error), Exception?.Message, "Ok");

            var builder = new AlertDialog.Builder(Activity)
                .SetTitle(item.Title)
                .SetMessage(item.Message)
                .SetPositiveButton(item.OkButtonTitle, (sender, args) => item.OkAction?.Invoke());
            if (item.CancelButtonTitle != null)
                builder.SetNegativeButton(item.CancelButtonTitle, (sender, args) => item.CancelAction?.Invoke());
            if (item.NeutralButtonTitle != null)
                builder.SetNeutralButton(item.NeutralButtonTitle, (sender, args) => item.NeutralAction?.Invoke());

            return builder.Create();
        }
    }
}
