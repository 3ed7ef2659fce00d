using System;
using Android.App;
using Cydanor.Media.Models;

namespace Renlavel.Android.Logic
{
    /// <summary>
    /// Decides which Activity type opens for a node and registers activity types per semantic.
    /// </summary>
    interface IActivityMapper
    {
        Type ActivityTypeForNode(NodeData node);
        void Map<T>(NodeSemantic semantic) where T : Activity;
    }
}
