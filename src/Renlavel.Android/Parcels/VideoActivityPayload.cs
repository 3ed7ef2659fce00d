using Android.Net;
using Android.OS;

using Fluid.Android;

using Java.Interop;

namespace Renlavel.Android.Parcels
{
    /// <summary>
    /// Passes a video address to the video screen.
    /// </summary>
    public class VideoActivityPayload : Payload<VideoActivityPayload>
    {
        #region Properties

        /// <summary>
        /// Url to the Video.
        /// </summary>
        /// <value>The video URL.</value>
        public Uri VideoUrl { get; set; }
        /// <summary>
        /// Written to the parcel after the URL, so it survives the payload being rebuilt from a
        /// parcel.
        /// </summary>
        public bool IsYouTube { get; set; }

        #endregion

        #region ctor

        public VideoActivityPayload(System.Uri videoUrl)
        {
            // The System.Uri is converted to an Android Uri here so that the parcel can store it
            // as a string.
            VideoUrl = videoUrl.ToAndroidUri();
        }
        public VideoActivityPayload(Parcel parcel): base(parcel){}

        #endregion

        #region Parcelable

        /// <summary>
        /// Gets the creator.
        /// </summary>
        /// <returns>The creator.</returns>
        [ExportField("CREATOR")]
        public static new ParcelableCreator<VideoActivityPayload> GetCreator()
        {
            return _creator;
        }

        public override void WriteToParcel(Parcel parcel, ParcelableWriteFlags flags)
        {
            parcel.WriteString(VideoUrl.ToString());
            parcel.WriteInt(IsYouTube ? 1 : 0);
        }

        public override void ReadFromParcel(Parcel parcel)
        {
            // Rebuilds the Android Uri and the flag in the order WriteToParcel wrote them.
            VideoUrl = Uri.Parse(parcel.ReadString());
            IsYouTube = parcel.ReadInt() != 0;
        }
        #endregion
    }
}
