/*
 * Presents a client node as a listable item. It gives logo and background images, the description
 * and visit details both as Android spanned text and as raw HTML, start-button and header titles,
 * and beacon values. Image properties use the Regular format when IsRegular is true and the
 * Compact format otherwise.
 */
using System;
using System.Threading.Tasks;
using Android.Text;
using Fluid.Android;
using Fluid.Localization;
using Custom.Media.Common;
using Renlavel.Android.Extensions;
using Cydanor.Media.Models;

namespace Renlavel.Android.ViewModels
{
	public class ClientViewModel : ListableNodeViewModel
	{
		[Localizable]
		public virtual Task<Uri> Logo
			=> !IsRegular ? this.GetFileAsync(MediaSemantic.Logo, CustomMediaFormat.LogoCompact) : this.GetFileAsync(MediaSemantic.Logo, CustomMediaFormat.LogoRegular);

		[Localizable]
		public virtual Task<Uri> Background
		{
			get
			{
				// When the node has no background media this returns a null task, not a pending
				// one, so callers must check for null before awaiting.
				if (Node.GetMedia(CustomMediaSemantic.Background) == null)
					return null;
				return !IsRegular ? this.GetFileAsync(CustomMediaSemantic.Background, CustomMediaFormat.BackgroundCompact) : this.GetFileAsync(CustomMediaSemantic.Background, CustomMediaFormat.BackgroundRegular);
			}
		}

		[Localizable]
		public virtual Task<Uri> ListBackground
		{
			get
			{
				// Follows the same null-task rule as Background, with the ListBackground semantic
				// but the same background formats.
				if (Node.GetMedia(CustomMediaSemantic.ListBackground) == null)
					return null;
				return !IsRegular ? this.GetFileAsync(CustomMediaSemantic.ListBackground, CustomMediaFormat.BackgroundCompact) : this.GetFileAsync(CustomMediaSemantic.ListBackground, CustomMediaFormat.BackgroundRegular);
			}
		}

		[Localizable]
		public virtual ISpanned Description
		{
			get
			{
				var description = Node.GetString(TextSemantic.Description);
				// A null description gives null spanned text, while DescriptionHtml below gives a
				// placeholder paragraph instead.
				return description == null ? null : HtmlHelper.FromHtmlCompat(description);
			}
		}

		[Localizable]
		public virtual string DescriptionHtml
			=> Node.GetString(TextSemantic.Description) ?? "<p>No Description Provided</p>";

		[Localizable]
		public virtual string StartButtonTitle
			=> Node.GetString(CustomTextSemantic.StartButtonTitle);

		[Localizable]
		public virtual ISpanned PlanYourVisitDetails
		{
			get
			{
				string html = Node.GetString(CustomTextSemantic.PlanYourVisitDetails);
				// Unlike Description, an empty string also gives null here.
				if (string.IsNullOrEmpty(html))
					return null;
				return HtmlHelper.FromHtmlCompat(html);
			}
		}

		[Localizable]
		public virtual string PlanYourVisitDetailsHtml
			=> Node.GetString(CustomTextSemantic.PlanYourVisitDetails) ?? "<p>No Description Provided</p>";
		
		[Localizable]
		public virtual string TourListTitle
			=> Node.GetString(CustomTextSemantic.HeaderTitle);

		/// <summary>
		/// Beacon values are returned as raw strings and are not parsed.
		/// </summary>
		[Localizable]
		public string BeaconMajor => Node.GetString(CustomTextSemantic.BeaconMajor);

		[Localizable]
		public string BeaconMinor => Node.GetString(CustomTextSemantic.BeaconMinor);

		public ClientViewModel(NodeData node)
			: base(node)
		{
		}
	}
}
