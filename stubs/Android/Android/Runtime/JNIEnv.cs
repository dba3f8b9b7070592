// Stand-in of Mono.Android's JNIEnv: the JNI calls of the classic bindings, answered by the Java stand-in VM (Java.Interop.Jvm).
using System;
using Java.Interop;

namespace Android.Runtime
{
    public static unsafe class JNIEnv
    {
        public static IntPtr FindClass(string classname) => Jvm.FindClass(classname);

        public static IntPtr FindClass(string className, ref IntPtr cachedJniClassHandle) =>
            cachedJniClassHandle != IntPtr.Zero ? cachedJniClassHandle : cachedJniClassHandle = Jvm.FindClass(className);

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => Jvm.MemberId(kls, name, signature, false);
        public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature) => Jvm.MemberId(kls, name, signature, false);
        public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature) => Jvm.MemberId(kls, name, signature, true);
        public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID) => Jvm.NewRef(Jvm.StaticField(jfieldID));

        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => CallBooleanMethod(jobject, jmethod, null);
        public static bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (bool)Jvm.Call(jobject, jmethod, parms, true);
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => CallIntMethod(jobject, jmethod, null);
        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => (int)Jvm.Call(jobject, jmethod, parms, true);
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => CallObjectMethod(jobject, jmethod, null);
        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Jvm.NewRef(Jvm.Call(jobject, jmethod, parms, true));
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => CallVoidMethod(jobject, jmethod, null);
        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Jvm.Call(jobject, jmethod, parms, true);

        /// <summary>
        /// Unlike JNI, these nonvirtual calls do not pass the jclass argument on.
        /// </summary>
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => CallNonvirtualBooleanMethod(jobject, jclass, jmethod, null);
        public static bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (bool)Jvm.Call(jobject, jmethod, parms, false);
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => CallNonvirtualIntMethod(jobject, jclass, jmethod, null);
        public static int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => (int)Jvm.Call(jobject, jmethod, parms, false);
        public static IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Jvm.NewRef(Jvm.Call(jobject, jmethod, null, false));
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => CallNonvirtualVoidMethod(jobject, jclass, jmethod, null);
        public static void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Jvm.Call(jobject, jmethod, parms, false);

        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod) => CallStaticBooleanMethod(jclass, jmethod, null);
        public static bool CallStaticBooleanMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => (bool)Jvm.CallStatic(jmethod, parms);
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) => CallStaticObjectMethod(jclass, jmethod, null);
        public static IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Jvm.NewRef(Jvm.CallStatic(jmethod, parms));

        public static IntPtr StartCreateInstance(string jniClassName, string signature, params JValue[] constructorParameters) =>
            Jvm.Allocate(jniClassName, signature);

        public static void FinishCreateInstance(IntPtr instance, string signature, params JValue[] constructorParameters)
        {
            fixed (JValue* args = constructorParameters)
                Jvm.Construct(instance, signature, Jvm.Args(signature, args));
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var s = (string)Jvm.Value(value);
            if (transfer != JniHandleOwnership.DoNotTransfer)
                Jvm.DeleteRef(value);
            return s;
        }

        public static IntPtr NewString(string text) => Jvm.NewRef(text);
        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : Jvm.AddRef(value.Handle);
        /// <summary>
        /// Global and local references are not told apart in this stub: both kinds go through the
        /// same add and delete calls, as JNI does not.
        /// </summary>
        public static IntPtr NewGlobalRef(IntPtr jobject) => Jvm.AddRef(jobject);
        public static void DeleteGlobalRef(IntPtr jobject) => Jvm.DeleteRef(jobject);
        public static void DeleteLocalRef(IntPtr jobject) => Jvm.DeleteRef(jobject);
        public static IntPtr GetObjectClass(IntPtr jobject) => Jvm.FindClass(Jvm.ClassName(Jvm.Value(jobject)));
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => Jvm.IsInstanceOf(Jvm.Value(obj), Jvm.ClassOf(clazz));
        public static string GetClassNameFromInstance(IntPtr jobject) => Jvm.ClassName(Jvm.Value(jobject));

        // Java arrays are copies of the managed ones.
        public static IntPtr NewArray(int[] array) => Jvm.NewRef(array?.Clone());
        public static IntPtr NewArray(byte[] array) => Jvm.NewRef(array?.Clone());
        public static void CopyArray(int[] src, IntPtr dest) => Array.Copy(src, (Array)Jvm.Value(dest), src.Length);
        public static void CopyArray(IntPtr src, int[] dest) => Array.Copy((Array)Jvm.Value(src), dest, dest.Length);
        public static void CopyArray(byte[] src, IntPtr dest) => Array.Copy(src, (Array)Jvm.Value(dest), src.Length);
        public static void CopyArray(IntPtr src, byte[] dest) => Array.Copy((Array)Jvm.Value(src), dest, dest.Length);

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            var source = (Array)Jvm.Value(array_ptr);
            Array result = null;
            if (source != null)
            {
                result = Array.CreateInstance(element_type, source.Length);
                for (int i = 0; i < source.Length; i++)
                    result.SetValue(Jvm.ToManaged(source.GetValue(i), element_type), i);
            }
            if (transfer != JniHandleOwnership.DoNotTransfer)
                Jvm.DeleteRef(array_ptr);
            return result;
        }
    }
}
