/*
 * Calls the static get(String) of android.os.SystemProperties through raw JNI and returns the
 * value for the key as a .NET string.
 */
using System;
using Android.Runtime;

namespace MilaTro.Droid.Views.Utils
{
    // Reads an Android system property (the hidden android.os.SystemProperties.get) through JNI.
    internal static unsafe class SystemPropertyReader
    {
        internal static string t(string key)
        {
            IntPtr systemProperties = JNIEnv.FindClass("android/os/SystemProperties");
            IntPtr get = JNIEnv.GetStaticMethodID(systemProperties, "get", "(Ljava/lang/String;)Ljava/lang/String;");
            IntPtr nativeKey = JNIEnv.NewString(key);
            try
            {
                JValue* args = stackalloc JValue[1];
                args[0] = new JValue(nativeKey);
                // TransferLocalRef hands the returned local reference to GetString, which releases
                // it. The key's reference is deleted in the finally block, so it is freed even
                // when the call throws.
                return JNIEnv.GetString(JNIEnv.CallStaticObjectMethod(systemProperties, get, args), JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeKey);
            }
        }
    }
}
