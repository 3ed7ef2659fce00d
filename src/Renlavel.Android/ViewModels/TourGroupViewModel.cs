/*
 * Adds to an item an Animated flag that is kept only in memory. It also adds a row image that uses
 * one fixed format whatever IsRegular is.
 */
using System;
using System.Threading.Tasks;
using Custom.Media.Common;
using Fluid.Localization;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels
{
	public class TourGroupViewModel : ItemViewModel
	{
		public bool Animated { get; set; }

		[Localizable]
		public virtual Task<Uri> TourGroupRowImage
			=> this.GetFileAsync(CustomMediaSemantic.TourGroupRowImage, CustomMediaFormat.TourGroupRowImage);

		public TourGroupViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
