using System;
using Cydanor.Media.ViewModels;

namespace Renlavel.Android.Activities
{
    /// <summary>
    /// A node to open and the activity to open it in; a null activity type means the one mapped
    /// to the node's semantic.
    /// </summary>
    public class StartActivityInfo
    {
        public NodeViewModel ViewModel { get; }
        public Type ActivityType { get; }

        public StartActivityInfo(NodeViewModel viewModel, Type activityType = null)
        {
            ViewModel = viewModel;
            ActivityType = activityType;
        }
    }
}
