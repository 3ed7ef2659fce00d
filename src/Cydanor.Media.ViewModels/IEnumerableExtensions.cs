/*
 * Collects the media of several view models into one list, then keeps only those of the requested
 * media type in the current UI language. Language-neutral media are kept too while fallback is on.
 */
using Fluid.Common;
using Fluid.Localization;
using Cydanor.Media.Models;
using System.Collections.Generic;
using System.Linq;

namespace Cydanor.Media.ViewModels
{
	public static class IEnumerableExtensions
	{
		public static List<MediaData> GetMedias(this IEnumerable<NodeViewModel> viewModels, MediaType mediaType, bool fallback = true)
		{
			return viewModels
				.Aggregate(new List<MediaData>(), (a, n) => { a.AddRange(n.Node.Medias); return a; })
				.Where(media =>
				{
					var currentLanguage = GlobalContainer.GetInstance<ILocalization>().CurrentLanguage;

					// With fallback off, neutral media are dropped unless the current language is
					// itself neutral.
					var hasMatchingLanguage = media.Language == currentLanguage || (fallback && media.Language == Language.Neutral);
					var hasMatchingMediaType = media.MediaType == mediaType;

					return hasMatchingLanguage && hasMatchingMediaType;
				})
				.ToList();
		}
	}
}
