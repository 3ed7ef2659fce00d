/*
 * Adapter contract: row clicks raise ItemClick, OnDestroy releases held data.
 */
#region

using System;

#endregion

namespace Renlavel.Android
{
    public interface IRecycleListAdapter
    {
        void OnClick(object model);
        void OnDestroy();
        event EventHandler<object> ItemClick;
    }
}
