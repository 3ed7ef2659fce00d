/*
 * Extends DialogItem's message and OK title with a title, cancel and neutral button titles, and
 * one action per button. The constructors set the title and optionally the cancel text. The
 * neutral title and all actions are left for the caller to assign.
 */
using System;

namespace Renlavel.Android.Model.Dialog
{
    public class AlertDialogItem : DialogItem
    {
        public AlertDialogItem(string title, string message, string okButtonTitle) : base(message, okButtonTitle)
        {
            Title = title;
        }

        public AlertDialogItem(string title, string message, string okButtonTitle, string cancelButtonText) : base(message, okButtonTitle)
        {
            Title = title;
            CancelButtonTitle = cancelButtonText;
        }

        public string Title { get; set; }
        public string CancelButtonTitle { get; set; }
        public string NeutralButtonTitle { get; set; }
        public Action OkAction { get; set; }
        public Action CancelAction { get; set; }
        public Action NeutralAction { get; set; }
    }
}
