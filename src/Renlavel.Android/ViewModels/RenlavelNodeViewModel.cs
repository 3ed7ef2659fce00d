/*
 * Base view model that adds injected localization and server info, the IsRegular flag from
 * CompatibilityHelper, a parsed map position and an optional YouTube link for a node.
 */
using Android.Gms.Maps.Model;
using Android.Text;
using Custom.Media.Common;
using Fluid.Android.Helpers;
using Fluid.Localization;
using Cydanor.Media.Loading;
using Cydanor.Media.Models;
using Cydanor.Media.ViewModels;
using System;
using System.Globalization;
using System.Linq;
using Unity;

namespace Renlavel.Android.ViewModels
{
    public class RenlavelNodeViewModel : NodeViewModel
    {
        /// <summary>
        /// These are filled by Unity property injection; a plain constructor call leaves them null.
        /// </summary>
        [Dependency]
        public ILocalization Localization { get; set; }

        [Dependency]
        public IServerInfoProvider ServerInfoProvider { get; set; }

        public bool IsRegular => CompatibilityHelper.IsRegular(global::Android.App.Application.Context);

        public LatLng Geolocation
        {
            get
            {
                // Expects "lat,lng" with '.' decimals; e.g. "41.9,12.5" gives LatLng(41.9, 12.5).
                // A missing string, or any number of parts other than two, gives null.
                var geolocationData = Node.GetString(TextSemantic.Geolocation)?.Split(',').ToList();

                if (geolocationData?.Count != 2)
                    return null;

                double latitude = double.Parse(geolocationData[0], CultureInfo.InvariantCulture);
                double longitude = double.Parse(geolocationData[1], CultureInfo.InvariantCulture);

                return new LatLng(latitude, longitude);
            }
        }

        public bool HasYouTubeVideo => YouTubeVideoUrl != null;

        [Localizable]
        public virtual Uri YouTubeVideoUrl
        {
            get
            {
                var urlString = Node.GetString(CustomTextSemantic.YouTubeVideoUrl);

                // Builds a new Uri on each read, so each HasYouTubeVideo check parses the string
                // as well.
                return urlString == null ? null : new Uri(urlString);
            }
        }

        public RenlavelNodeViewModel(NodeData node) : base(node)
        {
        }
    }
}
