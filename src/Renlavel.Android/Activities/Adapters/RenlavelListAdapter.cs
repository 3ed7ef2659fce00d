using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;

namespace Renlavel.Android.Activities.Adapters
{
    /// <summary>
    /// Shows each model as a thumbnail row; a tap on a row raises ItemClick with its model.
    /// </summary>
    public class RenlavelListAdapter : RecycleListAdapterBase
    {
        public RenlavelListAdapter(List<object> models) : base(models)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.ListViewItemTemplate, parent, false);
            return new ThumbnailListItemViewProvider(view, OnClick);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            ((ThumbnailListItemViewProvider)holder).ConfigureView(Models[position]);
        }
    }
}
