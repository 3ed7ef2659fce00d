namespace Renlavel.Android.Activities
{
    // ReSharper disable once InconsistentNaming
    public interface ITutorialActivity
    {
        /// <summary>
        /// Asks the activity to show its tutorial screens.
        /// </summary>
        void ShowTutorial();
    }
}
