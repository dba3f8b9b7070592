// Stand-in of Mono.Android's JavaList helpers: a Java list (here an IList of Java-side objects) to and from managed lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Java.Interop;

namespace Android.Runtime
{
    public class JavaList : Java.Lang.Object
    {
        public static IList FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => From<Java.Lang.Object>(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList items) => Jvm.NewRef(items?.Cast<object>().Select(Jvm.JavaValue).ToList());

        // A copy of the Java list's items as T.
        internal static List<T> From<T>(IntPtr handle, JniHandleOwnership transfer)
        {
            var source = (IList)Jvm.Value(handle);
            var list = source?.Cast<object>().Select(item => (T)Jvm.ToManaged(item, typeof(T))).ToList();
            if (transfer != JniHandleOwnership.DoNotTransfer)
                Jvm.DeleteRef(handle);
            return list;
        }
    }

    public class JavaList<T> : JavaList
    {
        public static new IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer) => From<T>(handle, transfer);

        public static IntPtr ToLocalJniHandle(IList<T> items) => Jvm.NewRef(items?.Select(item => Jvm.JavaValue(item)).ToList());
    }
}
