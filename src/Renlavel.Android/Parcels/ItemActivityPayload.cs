/*
 * Passes a node Guid to an activity by writing it into a parcel as a string and parsing it back.
 */
using System;

using Android.OS;

using Fluid.Android;

using Java.Interop;

namespace Renlavel.Android.Parcels
{
    public class ItemActivityPayload : Payload<ItemActivityPayload>
    {
        #region Properties

        public Guid NodeId { get; set; }

        #endregion

        #region ctor

        public ItemActivityPayload(Guid nodeId)
        {
            NodeId = nodeId;
        }
        public ItemActivityPayload(Parcel parcel): base(parcel){}

        #endregion

        #region Parcelable

        /// <summary>
        /// Gets the creator.
        /// </summary>
        /// <returns>The creator.</returns>
        [ExportField("CREATOR")]
        public static new ParcelableCreator<ItemActivityPayload> GetCreator()
        {
            return _creator;
        }

        public override void WriteToParcel(Parcel parcel, ParcelableWriteFlags flags)
        {
            // Guid.ToString uses the hyphenated 36-character form, which Guid.Parse reads back
            // unchanged.
            parcel.WriteString(NodeId.ToString());
        }

        public override void ReadFromParcel(Parcel parcel)
        {
            // Parse throws when the string read back isn't a valid Guid, so the read must match
            // the single string written.
            NodeId = Guid.Parse(parcel.ReadString());
        }

        #endregion
    }
}
