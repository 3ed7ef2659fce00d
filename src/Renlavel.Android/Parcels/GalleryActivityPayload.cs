/*
 * Carries a start index and a list of gallery items to the gallery activity. WriteToParcel writes
 * the index as an int and hands the list to SaveLiveInstance under a fixed key, not into the
 * parcel. ReadFromParcel reads the int back first and then loads the list by the same key. Any
 * field added to the parcel must be read in the order it was written.
 */
using System.Collections.Generic;

using Android.OS;

using Fluid.Android;

using Java.Interop;

using Renlavel.Android.Activities;

namespace Renlavel.Android.Parcels
{
    public class GalleryActivityPayload : Payload<GalleryActivityPayload>
    {
        #region Properties

        public int StartIndex { get; set; }
        public List<GalleryItem> GalleryItems { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// Saving and loading both use this key. Changing it in only one place leaves GalleryItems
        /// unrestored.
        /// </summary>
        private const string GalleryItemsKey = "Items";

        public GalleryActivityPayload(int startIndex, List<GalleryItem> galleryItems)
        {
            StartIndex = startIndex;
            GalleryItems = galleryItems;
        }
        public GalleryActivityPayload(Parcel parcel): base(parcel){}

        #endregion

        #region Parcelable

        /// <summary>
        /// Gets the creator.
        /// </summary>
        /// <returns>The creator.</returns>
        [ExportField("CREATOR")]
        public static new ParcelableCreator<GalleryActivityPayload> GetCreator()
        {
            return _creator;
        }

        public override void WriteToParcel(Parcel parcel, ParcelableWriteFlags flags)
        {
            parcel.WriteInt(StartIndex);

            // Only StartIndex goes into the parcel bytes. The list travels under GalleryItemsKey.
            SaveLiveInstance(GalleryItemsKey, GalleryItems);
        }

        public override void ReadFromParcel(Parcel parcel)
        {
            // Must mirror WriteToParcel: one int read before the list is loaded by key.
            StartIndex = parcel.ReadInt();

            GalleryItems = LoadLiveInstance<List<GalleryItem>>(GalleryItemsKey);
        }
        #endregion
    }
}
