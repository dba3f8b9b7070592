// Stand-in of Mono.Android's Android.OS binder and parcel types that the AIDL binding (001) is built on.
using System;
using Android.Runtime;

namespace Android.OS
{
    [Register("android/os/IInterface")]
    public interface IInterface : IJavaObject
    {
        IBinder AsBinder();
    }

    [Register("android/os/IBinder")]
    public interface IBinder : IJavaObject { }

    [Register("android/os/Parcelable")]
    public interface IParcelable : IJavaObject { }

    [Register("android/os/Parcelable$Creator")]
    public interface IParcelableCreator : IJavaObject { }

    public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }

    [Register("android/os/Parcel", DoNotGenerateAcw = true)]
    public sealed class Parcel : Java.Lang.Object
    {
        internal Parcel(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    /// <summary>
    /// Unlike Mono.Android's Binder, this one has no Transact, OnTransact or QueryLocalInterface
    /// members and serves only as a base class.
    /// </summary>
    [Register("android/os/Binder", DoNotGenerateAcw = true)]
    public class Binder : Java.Lang.Object, IBinder
    {
        public Binder() { }

        protected Binder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
