/*
 * Holds a dialog's message and OK button title. Both are set by the constructor and can be changed
 * afterwards.
 */
namespace Renlavel.Android.Model.Dialog
{
    public class DialogItem
    {
        public DialogItem(string message, string okButtonTitle)
        {
            Message = message;
            OkButtonTitle = okButtonTitle;
        }

        public string Message { get; set; }
        public string OkButtonTitle { get; set; }
    }
}
