using System;
using Android.OS;

namespace Fluid.Android
{
    /// <summary>
    /// Rebuilds a parcelable of type T from a parcel.
    /// </summary>
    public class ParcelableCreator<T> : Java.Lang.Object where T : Java.Lang.Object, IParcelable
    {
        private readonly Func<Parcel, T> _create;

        public ParcelableCreator(Func<Parcel, T> create)
        {
            _create = create;
        }

        public T CreateFromParcel(Parcel source) => _create(source);
    }
}
