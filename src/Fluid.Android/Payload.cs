using System;
using System.Collections.Generic;
using Android.OS;

namespace Fluid.Android
{
    /// <summary>
    /// Base of the parcelables passed between activities. T needs a constructor taking a Parcel,
    /// which reads the parcel through ReadFromParcel. Objects that can't be flattened into a
    /// parcel are kept live in this process under a key of their payload type.
    /// </summary>
    public abstract class Payload<T> : Java.Lang.Object, IParcelable where T : Payload<T>
    {
        private static readonly Dictionary<string, object> s_liveInstances = new Dictionary<string, object>();

        protected static readonly ParcelableCreator<T> _creator = new ParcelableCreator<T>(parcel => (T)Activator.CreateInstance(typeof(T), parcel));

        protected Payload()
        {
        }

        protected Payload(Parcel parcel)
        {
            ReadFromParcel(parcel);
        }

        public static ParcelableCreator<T> GetCreator() => _creator;

        public int DescribeContents() => 0;

        public abstract void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);

        public abstract void ReadFromParcel(Parcel parcel);

        protected void SaveLiveInstance(string key, object instance)
        {
            lock (s_liveInstances)
                s_liveInstances[typeof(T).FullName + "." + key] = instance;
        }

        protected TInstance LoadLiveInstance<TInstance>(string key)
        {
            lock (s_liveInstances)
                return s_liveInstances.TryGetValue(typeof(T).FullName + "." + key, out var instance) ? (TInstance)instance : default(TInstance);
        }
    }
}
