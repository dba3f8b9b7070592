// Stand-in of Mono.Android's Java.Lang.Object: the base of every Java peer, bound by a handle to its Java-side object.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable, IDisposable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));
        IntPtr handle;
        // Made with new: the object is its own Java side, entered in the handle table when its Handle is first asked for.
        bool managedOnly;

        public Object() { managedOnly = true; }

        public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

        public IntPtr Handle => handle == IntPtr.Zero && managedOnly ? handle = Jvm.NewPeerObject(this) : handle;

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        JniObjectReference IJavaPeerable.PeerReference => new JniObjectReference(Handle);

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            if (value != IntPtr.Zero)
                Jvm.Bind(this, value, transfer);
            handle = value;
        }

        public void Dispose()
        {
            Dispose(true);
            Jvm.Unbind(this, handle);
            handle = IntPtr.Zero;
            managedOnly = false;
        }

        protected virtual void Dispose(bool disposing) { }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            (T)Jvm.GetObject(handle, transfer, typeof(T));

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject =>
            GetObject<T>(handle, transfer);
    }
}
