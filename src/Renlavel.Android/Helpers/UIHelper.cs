using System;
using Android.App;
using Cydanor.Media.Loading;

namespace Renlavel.Android.Helpers
{
    /// <summary>
    /// A progress dialog together with the progress that updates it.
    /// </summary>
    public class ProgressDialogInfo
    {
        public ProgressDialog Dialog { get; set; }
        public IProgress<UpdateProgressInfo> Progress { get; set; }
    }

    public static class UIHelper
    {
        /// <summary>
        /// Builds the dialog without showing it. Its Progress must be made on the UI thread: it
        /// reports back to the thread it was made on. Reports moving the ratio move the bar; only
        /// reports that are not debug-only replace the message.
        /// </summary>
        public static ProgressDialogInfo CreateProgressDialog(Activity activity, string title, string message, bool cancelable = false)
        {
            var dialog = new ProgressDialog(activity);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.SetCancelable(cancelable);
            dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
            dialog.Max = 100;

            var progress = new Progress<UpdateProgressInfo>(info =>
            {
                if (info.Progress.HasValue)
                    dialog.Progress = (int)(info.Progress.Value * dialog.Max);
                if (!info.DebugOnly)
                    dialog.SetMessage(info.Message);
            });

            return new ProgressDialogInfo { Dialog = dialog, Progress = progress };
        }

        public static ProgressDialogInfo CreateAndShowProgressDialog(Activity activity, string title, string message, bool cancelable = false)
        {
            var info = CreateProgressDialog(activity, title, message, cancelable);
            info.Dialog.Show();
            return info;
        }
    }
}
