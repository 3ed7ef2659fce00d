/*
 * Wraps a gallery block node and gives its direct children that are GalleryItemViewModel instances
 * as a new list, built again on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels.Block 
{
	public class GalleryBlockViewModel : RenlavelNodeViewModel
	{
		public GalleryBlockViewModel(NodeData node)
			: base(node)
		{
		}

		public List<GalleryItemViewModel> GalleryItems => Children.Where(c => c is GalleryItemViewModel).Cast<GalleryItemViewModel>().ToList();

	}
}
