/*
 * Base for RecyclerView adapters whose item count follows the Models list; subclasses report
 * clicks through OnClick, which raises ItemClick.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Fluid.Android;

namespace Renlavel.Android
{
	public abstract class RecycleListAdapterBase : RecyclerView.Adapter, IRecycleListAdapter
	{
		protected MemoryLimitedLruCache _memoryCache;

		public event EventHandler<object> ItemClick;

		public List<object> Models { get; set; }

		public RecycleListAdapterBase(List<object> models)
		{
			Models = models;
			_memoryCache = new MemoryLimitedLruCache();
		}

		public void OnDestroy()
		{
			// Clears the shared list in place, so ItemCount drops to zero and other holders of it
			// see it empty.
			Models.Clear();
			GC.Collect();
		}

		public override int ItemCount
		{
			get { return Models.Count; }
		}

		public void OnClick(object model)
		{
			if (ItemClick != null)
				ItemClick(this, model);
		}
	}
}
