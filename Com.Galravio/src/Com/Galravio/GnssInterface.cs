/*
 * Binds a Java class and its two nested listener interfaces to C# through JNI, so managed code can
 * query static state, drive an instance through init, open, seek, write, power and close calls,
 * and receive callbacks. Each managed member looks up the Java class and method ID on first use
 * and keeps them in static fields. It packs its arguments into a JValue array, picks a virtual or
 * nonvirtual JNI call by comparing GetType() with ThresholdType, then converts the result and
 * frees any local references it made. The reverse path runs through the handler getters named in
 * each Register attribute: they hand Java an n_ delegate that finds the managed wrapper and calls
 * the virtual member, so managed overrides are seen from Java. Listener objects cross the boundary
 * either as an Invoker, which wraps a Java-side implementation, or as the DataReceiveListener
 * Implementor, which raises a managed event.
 */
using System;
using Android.Content;
using Android.Runtime;

namespace Com.Galravio
{
    /// <summary>
    /// DoNotGenerateAcw marks this type as mapping onto an existing Java class, so no Java peer
    /// class is produced for the binding type itself; managed subclasses still get their own peers,
    /// which is why the nonvirtual branches below exist.
    /// </summary>
    [Register("com/galravio/GnssInterface", DoNotGenerateAcw = true)]
    public class GnssInterface : Java.Lang.Object
    {
        /// <summary>
        /// Holds the JNI class reference once FindClass has resolved it; IntPtr.Zero means it has
        /// not been looked up yet.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Every member reaches the Java class through this property: the first read resolves the
        /// class and stores it in java_class_handle, and later reads return the stored handle.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("com/galravio/GnssInterface", ref java_class_handle); }
        }

        /// <summary>
        /// The Java class whose own implementation runs on the nonvirtual path; for this type it is
        /// the same class as class_ref.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        /// <summary>
        /// Compared against GetType() in every instance member: equal means the object is exactly
        /// this binding type, unequal means it is a managed subclass.
        /// </summary>
        protected override Type ThresholdType
        {
            get { return typeof(GnssInterface); }
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java reference; transfer says whether the
        /// wrapper takes over that reference. With no public constructor, instances come from
        /// Instance or from Java handing an object across.
        /// </summary>
        protected GnssInterface(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #region CurrentBaudrate

        /// <summary>
        /// Cached delegate for the Java-to-managed path; keeping it in a static field keeps it
        /// referenced for as long as Java may call through it.
        /// </summary>
        private static Delegate cb_getCurrentBaudrate;
        /// <summary>
        /// Method ID for getCurrentBaudrate, filled on the first call and reused afterwards.
        /// </summary>
        private static IntPtr id_getCurrentBaudrate;

        /// <summary>
        /// Named in the getter's Register attribute; the runtime calls it when it registers native
        /// methods for a managed subclass's Java peer, and it builds the delegate only once.
        /// </summary>
        private static Delegate GetGetCurrentBaudrateHandler()
        {
            if (cb_getCurrentBaudrate == null)
            {
                cb_getCurrentBaudrate = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetCurrentBaudrate));
            }
            return cb_getCurrentBaudrate;
        }

        /// <summary>
        /// Entry point when Java calls getCurrentBaudrate on a managed subclass's peer;
        /// DoNotTransfer because native__this belongs to the calling Java frame and must not be
        /// freed here.
        /// </summary>
        private static int n_GetCurrentBaudrate(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Goes through the virtual property, so a managed override's value is what Java
            // receives.
            return self.CurrentBaudrate;
        }

        public virtual int CurrentBaudrate
        {
            [Register("getCurrentBaudrate", "()I", "GetGetCurrentBaudrateHandler")]
            get
            {
                if (id_getCurrentBaudrate == IntPtr.Zero)
                {
                    id_getCurrentBaudrate = JNIEnv.GetMethodID(class_ref, "getCurrentBaudrate", "()I");
                }
                // An exact binding instance takes a plain virtual call and lets Java dispatch as
                // usual.
                if (GetType() == ThresholdType)
                {
                    return JNIEnv.CallIntMethod(Handle, id_getCurrentBaudrate);
                }
                // For a managed subclass, a virtual call would land in the subclass's Java peer,
                // which routes straight back into the managed override and recurses without end
                // whenever that override calls base. Calling the ThresholdClass implementation
                // nonvirtually avoids this; this method ID is looked up on every such call rather
                // than cached.
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "getCurrentBaudrate", "()I");
                return JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, methodId);
            }
        }

        #endregion

        #region Instance

        private static IntPtr id_getInstance;

        /// <summary>
        /// Static, so there is no virtual or nonvirtual choice; the Java method takes no arguments
        /// and returns an object reference.
        /// </summary>
        public static GnssInterface Instance
        {
            [Register("getInstance", "()Lcom/galravio/GnssInterface;", "")]
            get
            {
                if (id_getInstance == IntPtr.Zero)
                {
                    id_getInstance = JNIEnv.GetStaticMethodID(class_ref, "getInstance", "()Lcom/galravio/GnssInterface;");
                }
                // The call returns a JNI local reference.
                IntPtr instanceRef = JNIEnv.CallStaticObjectMethod(class_ref, id_getInstance);
                // TransferLocalRef gives that local reference to the wrapper lookup, which
                // releases it; a null Java result becomes null here.
                return GetObject<GnssInterface>(instanceRef, JniHandleOwnership.TransferLocalRef);
            }
        }

        #endregion

        #region IsExtraModuleAttached

        private static IntPtr id_isExtraModuleAttached;

        /// <summary>
        /// Static Java method returning a boolean, passed through unchanged.
        /// </summary>
        public static bool IsExtraModuleAttached
        {
            [Register("isExtraModuleAttached", "()Z", "")]
            get
            {
                if (id_isExtraModuleAttached == IntPtr.Zero)
                {
                    id_isExtraModuleAttached = JNIEnv.GetStaticMethodID(class_ref, "isExtraModuleAttached", "()Z");
                }
                // Uses the cached ID from the check above; class_ref is resolved before the ID
                // lookup on the very first call.
                return JNIEnv.CallStaticBooleanMethod(class_ref, id_isExtraModuleAttached);
            }
        }

        #endregion

        #region IsForceExtraSerial

        private static Delegate cb_isForceExtraSerial;
        private static IntPtr id_isForceExtraSerial;

        private static Delegate GetIsForceExtraSerialHandler()
        {
            if (cb_isForceExtraSerial == null)
            {
                cb_isForceExtraSerial = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsForceExtraSerial));
            }
            return cb_isForceExtraSerial;
        }

        private static bool n_IsForceExtraSerial(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return self.IsForceExtraSerial;
        }

        public virtual bool IsForceExtraSerial
        {
            [Register("isForceExtraSerial", "()Z", "GetIsForceExtraSerialHandler")]
            get
            {
                if (id_isForceExtraSerial == IntPtr.Zero)
                {
                    id_isForceExtraSerial = JNIEnv.GetMethodID(class_ref, "isForceExtraSerial", "()Z");
                }
                if (GetType() == ThresholdType)
                {
                    return JNIEnv.CallBooleanMethod(Handle, id_isForceExtraSerial);
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "isForceExtraSerial", "()Z");
                return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, methodId);
            }
        }

        #endregion

        #region IsMockModeEnable

        private static IntPtr id_isMockModeEnable;

        /// <summary>
        /// Static boolean query with the same lookup-then-call shape as IsExtraModuleAttached.
        /// </summary>
        public static bool IsMockModeEnable
        {
            [Register("isMockModeEnable", "()Z", "")]
            get
            {
                if (id_isMockModeEnable == IntPtr.Zero)
                {
                    id_isMockModeEnable = JNIEnv.GetStaticMethodID(class_ref, "isMockModeEnable", "()Z");
                }
                return JNIEnv.CallStaticBooleanMethod(class_ref, id_isMockModeEnable);
            }
        }

        #endregion

        #region IsSeekingBaudrate

        private static Delegate cb_isSeekingBaudrate;
        private static IntPtr id_isSeekingBaudrate;

        private static Delegate GetIsSeekingBaudrateHandler()
        {
            if (cb_isSeekingBaudrate == null)
            {
                cb_isSeekingBaudrate = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsSeekingBaudrate));
            }
            return cb_isSeekingBaudrate;
        }

        private static bool n_IsSeekingBaudrate(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return self.IsSeekingBaudrate;
        }

        public virtual bool IsSeekingBaudrate
        {
            [Register("isSeekingBaudrate", "()Z", "GetIsSeekingBaudrateHandler")]
            get
            {
                if (id_isSeekingBaudrate == IntPtr.Zero)
                {
                    id_isSeekingBaudrate = JNIEnv.GetMethodID(class_ref, "isSeekingBaudrate", "()Z");
                }
                if (GetType() == ThresholdType)
                {
                    return JNIEnv.CallBooleanMethod(Handle, id_isSeekingBaudrate);
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "isSeekingBaudrate", "()Z");
                return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, methodId);
            }
        }

        #endregion

        #region ModuleName

        private static IntPtr id_getModuleName;

        /// <summary>
        /// Static string query; the Java String is turned into a managed string and its local
        /// reference released.
        /// </summary>
        public static string ModuleName
        {
            [Register("getModuleName", "()Ljava/lang/String;", "")]
            get
            {
                if (id_getModuleName == IntPtr.Zero)
                {
                    id_getModuleName = JNIEnv.GetStaticMethodID(class_ref, "getModuleName", "()Ljava/lang/String;");
                }
                IntPtr nameRef = JNIEnv.CallStaticObjectMethod(class_ref, id_getModuleName);
                // TransferLocalRef makes GetString free nameRef after copying the characters, so
                // repeated reads do not pile up local references.
                return JNIEnv.GetString(nameRef, JniHandleOwnership.TransferLocalRef);
            }
        }

        #endregion

        #region RecordFilePath

        private static Delegate cb_getRecordFilePath;
        private static IntPtr id_getRecordFilePath;

        private static Delegate GetGetRecordFilePathHandler()
        {
            if (cb_getRecordFilePath == null)
            {
                cb_getRecordFilePath = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetRecordFilePath));
            }
            return cb_getRecordFilePath;
        }

        /// <summary>
        /// Java-to-managed path for getRecordFilePath: the managed (possibly overridden) value is
        /// turned into a new Java string, and that reference is returned to the Java caller.
        /// </summary>
        private static IntPtr n_GetRecordFilePath(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.NewString(self.RecordFilePath);
        }

        public virtual string RecordFilePath
        {
            [Register("getRecordFilePath", "()Ljava/lang/String;", "GetGetRecordFilePathHandler")]
            get
            {
                if (id_getRecordFilePath == IntPtr.Zero)
                {
                    id_getRecordFilePath = JNIEnv.GetMethodID(class_ref, "getRecordFilePath", "()Ljava/lang/String;");
                }
                // Both branches store the result in pathRef so that a single GetString call below
                // converts it and releases it.
                IntPtr pathRef;
                if (GetType() == ThresholdType)
                {
                    pathRef = JNIEnv.CallObjectMethod(Handle, id_getRecordFilePath);
                }
                else
                {
                    IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "getRecordFilePath", "()Ljava/lang/String;");
                    pathRef = JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, methodId);
                }
                return JNIEnv.GetString(pathRef, JniHandleOwnership.TransferLocalRef);
            }
        }

        #endregion

        #region SaveDataOn

        /// <summary>
        /// isSaveDataOn and setSaveDataOn are two separate Java methods, so the getter and the
        /// setter each keep their own delegate and method ID.
        /// </summary>
        private static Delegate cb_isSaveDataOn;
        private static Delegate cb_setSaveDataOn_Z;
        private static IntPtr id_isSaveDataOn;
        private static IntPtr id_setSaveDataOn_Z;

        private static Delegate GetIsSaveDataOnHandler()
        {
            if (cb_isSaveDataOn == null)
            {
                cb_isSaveDataOn = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsSaveDataOn));
            }
            return cb_isSaveDataOn;
        }

        private static bool n_IsSaveDataOn(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return self.SaveDataOn;
        }

        private static Delegate GetSetSaveDataOn_ZHandler()
        {
            if (cb_setSaveDataOn_Z == null)
            {
                cb_setSaveDataOn_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetSaveDataOn_Z));
            }
            return cb_setSaveDataOn_Z;
        }

        /// <summary>
        /// Routes a Java setSaveDataOn call on a subclass peer into the managed setter, so a
        /// managed override of the setter runs.
        /// </summary>
        private static void n_SetSaveDataOn_Z(IntPtr jnienv, IntPtr native__this, bool on)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SaveDataOn = on;
        }

        /// <summary>
        /// unsafe only because the setter builds its JNI argument with stackalloc.
        /// </summary>
        public virtual unsafe bool SaveDataOn
        {
            [Register("isSaveDataOn", "()Z", "GetIsSaveDataOnHandler")]
            get
            {
                if (id_isSaveDataOn == IntPtr.Zero)
                {
                    id_isSaveDataOn = JNIEnv.GetMethodID(class_ref, "isSaveDataOn", "()Z");
                }
                if (GetType() == ThresholdType)
                {
                    return JNIEnv.CallBooleanMethod(Handle, id_isSaveDataOn);
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "isSaveDataOn", "()Z");
                return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, methodId);
            }
            [Register("setSaveDataOn", "(Z)V", "GetSetSaveDataOn_ZHandler")]
            set
            {
                if (id_setSaveDataOn_Z == IntPtr.Zero)
                {
                    id_setSaveDataOn_Z = JNIEnv.GetMethodID(class_ref, "setSaveDataOn", "(Z)V");
                }
                // A one-slot argument array on the stack; it lives until the setter returns, which
                // covers the JNI call, and needs no pinning or heap allocation.
                JValue* args = stackalloc JValue[1];
                // The slot order has to match the "(Z)V" signature: a single boolean.
                args[0] = new JValue(value);
                if (GetType() == ThresholdType)
                {
                    JNIEnv.CallVoidMethod(Handle, id_setSaveDataOn_Z, args);
                    return;
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "setSaveDataOn", "(Z)V");
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
            }
        }

        #endregion

        #region Close

        private static Delegate cb_close;
        private static IntPtr id_close;

        private static Delegate GetCloseHandler()
        {
            if (cb_close == null)
            {
                cb_close = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Close));
            }
            return cb_close;
        }

        /// <summary>
        /// Java-to-managed path for close, forwarding to the virtual Close so a managed override
        /// runs.
        /// </summary>
        private static void n_Close(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.Close();
        }

        /// <summary>
        /// Instance close call with the same virtual or nonvirtual choice as the other instance
        /// members.
        /// </summary>
        [Register("close", "()V", "GetCloseHandler")]
        public virtual void Close()
        {
            if (id_close == IntPtr.Zero)
            {
                id_close = JNIEnv.GetMethodID(class_ref, "close", "()V");
            }
            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, id_close);
                return;
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "close", "()V");
            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId);
        }

        #endregion

        #region GetReceiveType

        /// <summary>
        /// Method ID for the static getReceiveType(Context); the field name spells out the
        /// signature so overloads would not share one slot.
        /// </summary>
        private static IntPtr id_getReceiveType_Landroid_content_Context_;

        [Register("getReceiveType", "(Landroid/content/Context;)Ljava/lang/String;", "")]
        public static unsafe string GetReceiveType(Context context)
        {
            if (id_getReceiveType_Landroid_content_Context_ == IntPtr.Zero)
            {
                id_getReceiveType_Landroid_content_Context_ = JNIEnv.GetStaticMethodID(class_ref, "getReceiveType", "(Landroid/content/Context;)Ljava/lang/String;");
            }
            JValue* args = stackalloc JValue[1];
            // The Context is passed by its Java handle through JValue.
            args[0] = new JValue(context);
            IntPtr typeRef = JNIEnv.CallStaticObjectMethod(class_ref, id_getReceiveType_Landroid_content_Context_, args);
            // The returned Java string's local reference is freed by GetString once the characters
            // are copied.
            string receiveType = JNIEnv.GetString(typeRef, JniHandleOwnership.TransferLocalRef);
            // Keeps the managed Context wrapper reachable until after the JNI call, so its
            // finalizer cannot release the Java handle while Java is still using it.
            GC.KeepAlive(context);
            return receiveType;
        }

        #endregion

        #region Init

        /// <summary>
        /// The two init overloads differ only by the trailing boolean, so each signature gets its
        /// own delegate and method ID pair.
        /// </summary>
        private static Delegate cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_;
        private static IntPtr id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_;
        private static Delegate cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z;
        private static IntPtr id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z;

        /// <summary>
        /// Handler getter for the four-argument init, named in that overload's Register attribute.
        /// </summary>
        private static Delegate GetInit_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Handler()
        {
            if (cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ == null)
            {
                cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ =
                    JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLLL_V(n_Init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_));
            }
            return cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Java-to-managed path for the four-argument init: every handle is wrapped or copied
        /// without taking ownership, because the Java caller still owns those references.
        /// </summary>
        private static void n_Init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_listener, IntPtr native_option1, IntPtr native_option2)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Context context = GetObject<Context>(native_context, JniHandleOwnership.DoNotTransfer);
            // Returns the existing managed object if the Java listener is a managed
            // implementation; otherwise the interface's Register attribute makes it an
            // IDataReceiveListenerInvoker around the Java object.
            IDataReceiveListener listener = GetObject<IDataReceiveListener>(native_listener, JniHandleOwnership.DoNotTransfer);
            string option1 = JNIEnv.GetString(native_option1, JniHandleOwnership.DoNotTransfer);
            string option2 = JNIEnv.GetString(native_option2, JniHandleOwnership.DoNotTransfer);
            self.Init(context, listener, option1, option2);
        }

        [Register("init", "(Landroid/content/Context;Lcom/galravio/GnssInterface$DataReceiveListener;Ljava/lang/String;Ljava/lang/String;)V", "GetInit_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void Init(Context context, IDataReceiveListener listener, string option1, string option2)
        {
            // Held in a constant so the cached lookup and the nonvirtual lookup use exactly the
            // same signature.
            const string signature = "(Landroid/content/Context;Lcom/galravio/GnssInterface$DataReceiveListener;Ljava/lang/String;Ljava/lang/String;)V";
            if (id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
            {
                id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "init", signature);
            }
            // Both Java strings are created before the try, so the finally block can always free
            // them, even if the Java call throws.
            IntPtr native_option1 = JNIEnv.NewString(option1);
            IntPtr native_option2 = JNIEnv.NewString(option2);
            try
            {
                // Four slots in signature order: Context, listener, String, String.
                JValue* args = stackalloc JValue[4];
                args[0] = new JValue(context);
                args[1] = new JValue(listener);
                args[2] = new JValue(native_option1);
                args[3] = new JValue(native_option2);
                if (GetType() == ThresholdType)
                {
                    JNIEnv.CallVoidMethod(Handle, id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_, args);
                    return;
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "init", signature);
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
            }
            finally
            {
                // Local references for the two strings are released whatever the outcome of the
                // call.
                JNIEnv.DeleteLocalRef(native_option1);
                JNIEnv.DeleteLocalRef(native_option2);
                // Keeps the Context and listener wrappers alive past the JNI call so their Java
                // handles stay valid for its whole duration.
                GC.KeepAlive(context);
                GC.KeepAlive(listener);
            }
        }

        /// <summary>
        /// Handler getter for the five-argument init ending in a boolean.
        /// </summary>
        private static Delegate GetInit_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ZHandler()
        {
            if (cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z == null)
            {
                cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z =
                    JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLLLZ_V(n_Init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z));
            }
            return cb_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z;
        }

        /// <summary>
        /// Same conversions as the four-argument entry point, plus the boolean passed through
        /// unchanged.
        /// </summary>
        private static void n_Init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_context, IntPtr native_listener, IntPtr native_option1, IntPtr native_option2, bool flag)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            Context context = GetObject<Context>(native_context, JniHandleOwnership.DoNotTransfer);
            IDataReceiveListener listener = GetObject<IDataReceiveListener>(native_listener, JniHandleOwnership.DoNotTransfer);
            string option1 = JNIEnv.GetString(native_option1, JniHandleOwnership.DoNotTransfer);
            string option2 = JNIEnv.GetString(native_option2, JniHandleOwnership.DoNotTransfer);
            self.Init(context, listener, option1, option2, flag);
        }

        [Register("init", "(Landroid/content/Context;Lcom/galravio/GnssInterface$DataReceiveListener;Ljava/lang/String;Ljava/lang/String;Z)V", "GetInit_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_ZHandler")]
        public virtual unsafe void Init(Context context, IDataReceiveListener listener, string option1, string option2, bool flag)
        {
            const string signature = "(Landroid/content/Context;Lcom/galravio/GnssInterface$DataReceiveListener;Ljava/lang/String;Ljava/lang/String;Z)V";
            if (id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z == IntPtr.Zero)
            {
                id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z = JNIEnv.GetMethodID(class_ref, "init", signature);
            }
            IntPtr native_option1 = JNIEnv.NewString(option1);
            IntPtr native_option2 = JNIEnv.NewString(option2);
            try
            {
                // Five slots this time; the boolean has to be last to match the "...Z)V"
                // signature.
                JValue* args = stackalloc JValue[5];
                args[0] = new JValue(context);
                args[1] = new JValue(listener);
                args[2] = new JValue(native_option1);
                args[3] = new JValue(native_option2);
                args[4] = new JValue(flag);
                if (GetType() == ThresholdType)
                {
                    JNIEnv.CallVoidMethod(Handle, id_init_Landroid_content_Context_Lcom_galravio_GnssInterface_DataReceiveListener_Ljava_lang_String_Ljava_lang_String_Z, args);
                    return;
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "init", signature);
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_option1);
                JNIEnv.DeleteLocalRef(native_option2);
                GC.KeepAlive(context);
                GC.KeepAlive(listener);
            }
        }

        #endregion

        #region IsExtraModuleWorking / IsLocationOn

        private static IntPtr id_isExtraModuleWorking_Landroid_content_Context_;
        private static IntPtr id_isLocationOn_Landroid_content_Context_;

        /// <summary>
        /// Static query taking a Context and returning the Java boolean unchanged.
        /// </summary>
        [Register("isExtraModuleWorking", "(Landroid/content/Context;)Z", "")]
        public static unsafe bool IsExtraModuleWorking(Context context)
        {
            if (id_isExtraModuleWorking_Landroid_content_Context_ == IntPtr.Zero)
            {
                id_isExtraModuleWorking_Landroid_content_Context_ = JNIEnv.GetStaticMethodID(class_ref, "isExtraModuleWorking", "(Landroid/content/Context;)Z");
            }
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(context);
            bool working = JNIEnv.CallStaticBooleanMethod(class_ref, id_isExtraModuleWorking_Landroid_content_Context_, args);
            // Holds the Context wrapper until the Java call has returned.
            GC.KeepAlive(context);
            return working;
        }

        /// <summary>
        /// Same shape as IsExtraModuleWorking, using its own cached method ID.
        /// </summary>
        [Register("isLocationOn", "(Landroid/content/Context;)Z", "")]
        public static unsafe bool IsLocationOn(Context context)
        {
            if (id_isLocationOn_Landroid_content_Context_ == IntPtr.Zero)
            {
                id_isLocationOn_Landroid_content_Context_ = JNIEnv.GetStaticMethodID(class_ref, "isLocationOn", "(Landroid/content/Context;)Z");
            }
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(context);
            bool locationOn = JNIEnv.CallStaticBooleanMethod(class_ref, id_isLocationOn_Landroid_content_Context_, args);
            GC.KeepAlive(context);
            return locationOn;
        }

        #endregion

        #region Open / Reopen

        /// <summary>
        /// Delegates and IDs for open(int) and reopen(int); open returns a boolean, reopen returns
        /// nothing.
        /// </summary>
        private static Delegate cb_open_I;
        private static IntPtr id_open_I;
        private static Delegate cb_reopen_I;
        private static IntPtr id_reopen_I;

        private static Delegate GetOpen_IHandler()
        {
            if (cb_open_I == null)
            {
                cb_open_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_Open_I));
            }
            return cb_open_I;
        }

        /// <summary>
        /// Java-to-managed path for open: the int arrives as is and the managed result goes back to
        /// Java as its boolean.
        /// </summary>
        private static bool n_Open_I(IntPtr jnienv, IntPtr native__this, int baudrate)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return self.Open(baudrate);
        }

        [Register("open", "(I)Z", "GetOpen_IHandler")]
        public virtual unsafe bool Open(int baudrate)
        {
            if (id_open_I == IntPtr.Zero)
            {
                id_open_I = JNIEnv.GetMethodID(class_ref, "open", "(I)Z");
            }
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(baudrate);
            if (GetType() == ThresholdType)
            {
                return JNIEnv.CallBooleanMethod(Handle, id_open_I, args);
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "open", "(I)Z");
            return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, methodId, args);
        }

        /// <summary>
        /// Handler getter for reopen, built with a delegate type that matches void(int).
        /// </summary>
        private static Delegate GetReopen_IHandler()
        {
            if (cb_reopen_I == null)
            {
                cb_reopen_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_Reopen_I));
            }
            return cb_reopen_I;
        }

        private static void n_Reopen_I(IntPtr jnienv, IntPtr native__this, int baudrate)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.Reopen(baudrate);
        }

        [Register("reopen", "(I)V", "GetReopen_IHandler")]
        public virtual unsafe void Reopen(int baudrate)
        {
            if (id_reopen_I == IntPtr.Zero)
            {
                id_reopen_I = JNIEnv.GetMethodID(class_ref, "reopen", "(I)V");
            }
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(baudrate);
            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, id_reopen_I, args);
                return;
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "reopen", "(I)V");
            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
        }

        #endregion

        #region SeekBaudrate

        /// <summary>
        /// Delegate and ID pairs for seekBaudrate with its callback, String and int[] arguments,
        /// and for seekBaudrateCancel.
        /// </summary>
        private static Delegate cb_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI;
        private static IntPtr id_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI;
        private static Delegate cb_seekBaudrateCancel;
        private static IntPtr id_seekBaudrateCancel;

        private static Delegate GetSeekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayIHandler()
        {
            if (cb_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI == null)
            {
                cb_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI =
                    JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_V(n_SeekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI));
            }
            return cb_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI;
        }

        /// <summary>
        /// Java-to-managed path for seekBaudrate. The Java int[] is copied into a managed array,
        /// the managed override runs, and that array is copied back afterwards, so changes the
        /// override makes to its elements reach the Java caller.
        /// </summary>
        private static void n_SeekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI(IntPtr jnienv, IntPtr native__this, IntPtr native_callback, IntPtr native_option, IntPtr native_baudrates)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            ISerialSeekBaudrateCallback callback = GetObject<ISerialSeekBaudrateCallback>(native_callback, JniHandleOwnership.DoNotTransfer);
            string option = JNIEnv.GetString(native_option, JniHandleOwnership.DoNotTransfer);
            // A null Java array gives a null managed array, and the copy-back below is then
            // skipped.
            int[] baudrates = (int[])JNIEnv.GetArray(native_baudrates, JniHandleOwnership.DoNotTransfer, typeof(int));
            self.SeekBaudrate(callback, option, baudrates);
            if (baudrates != null)
            {
                JNIEnv.CopyArray(baudrates, native_baudrates);
            }
        }

        [Register("seekBaudrate", "(Lcom/galravio/GnssInterface$SerialSeekBaudrateCallback;Ljava/lang/String;[I)V", "GetSeekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayIHandler")]
        public virtual unsafe void SeekBaudrate(ISerialSeekBaudrateCallback callback, string option, params int[] baudrates)
        {
            const string signature = "(Lcom/galravio/GnssInterface$SerialSeekBaudrateCallback;Ljava/lang/String;[I)V";
            if (id_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI == IntPtr.Zero)
            {
                id_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI = JNIEnv.GetMethodID(class_ref, "seekBaudrate", signature);
            }
            IntPtr native_option = JNIEnv.NewString(option);
            // Copies the managed array into a fresh Java int array; the local reference is
            // released in the finally block.
            IntPtr native_baudrates = JNIEnv.NewArray(baudrates);
            try
            {
                JValue* args = stackalloc JValue[3];
                // The callback goes across as its Java handle; a managed implementation is reached
                // through its own Java peer.
                args[0] = new JValue(callback);
                args[1] = new JValue(native_option);
                args[2] = new JValue(native_baudrates);
                if (GetType() == ThresholdType)
                {
                    JNIEnv.CallVoidMethod(Handle, id_seekBaudrate_Lcom_galravio_GnssInterface_SerialSeekBaudrateCallback_Ljava_lang_String_arrayI, args);
                    return;
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "seekBaudrate", signature);
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
            }
            finally
            {
                // The option string's local reference is always released.
                JNIEnv.DeleteLocalRef(native_option);
                // After the call, any values Java wrote into the array are copied back: if Java
                // set element 0 to 4800, baudrates[0] reads 4800 afterwards. The array's local
                // reference is released and the wrappers are kept alive up to this point.
                if (baudrates != null)
                {
                    JNIEnv.CopyArray(native_baudrates, baudrates);
                    JNIEnv.DeleteLocalRef(native_baudrates);
                    GC.KeepAlive(callback);
                    GC.KeepAlive(baudrates);
                }
            }
        }

        private static Delegate GetSeekBaudrateCancelHandler()
        {
            if (cb_seekBaudrateCancel == null)
            {
                cb_seekBaudrateCancel = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_SeekBaudrateCancel));
            }
            return cb_seekBaudrateCancel;
        }

        /// <summary>
        /// Forwards a Java seekBaudrateCancel call on a subclass peer to the managed virtual
        /// method.
        /// </summary>
        private static void n_SeekBaudrateCancel(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SeekBaudrateCancel();
        }

        /// <summary>
        /// Instance call with no arguments; it uses the same virtual or nonvirtual choice as the
        /// other instance members.
        /// </summary>
        [Register("seekBaudrateCancel", "()V", "GetSeekBaudrateCancelHandler")]
        public virtual void SeekBaudrateCancel()
        {
            if (id_seekBaudrateCancel == IntPtr.Zero)
            {
                id_seekBaudrateCancel = JNIEnv.GetMethodID(class_ref, "seekBaudrateCancel", "()V");
            }
            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, id_seekBaudrateCancel);
                return;
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "seekBaudrateCancel", "()V");
            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId);
        }

        #endregion

        #region SetPower

        /// <summary>
        /// setPower has a (boolean) overload and a (String, boolean) overload, each with its own
        /// delegate and method ID.
        /// </summary>
        private static Delegate cb_setPower_Z;
        private static IntPtr id_setPower_Z;
        private static Delegate cb_setPower_Ljava_lang_String_Z;
        private static IntPtr id_setPower_Ljava_lang_String_Z;

        private static Delegate GetSetPower_ZHandler()
        {
            if (cb_setPower_Z == null)
            {
                cb_setPower_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_SetPower_Z));
            }
            return cb_setPower_Z;
        }

        /// <summary>
        /// Java-to-managed path for setPower(boolean).
        /// </summary>
        private static void n_SetPower_Z(IntPtr jnienv, IntPtr native__this, bool on)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.SetPower(on);
        }

        /// <summary>
        /// Single boolean argument, passed in one stack slot.
        /// </summary>
        [Register("setPower", "(Z)V", "GetSetPower_ZHandler")]
        public virtual unsafe void SetPower(bool on)
        {
            if (id_setPower_Z == IntPtr.Zero)
            {
                id_setPower_Z = JNIEnv.GetMethodID(class_ref, "setPower", "(Z)V");
            }
            JValue* args = stackalloc JValue[1];
            args[0] = new JValue(on);
            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, id_setPower_Z, args);
                return;
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "setPower", "(Z)V");
            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
        }

        private static Delegate GetSetPower_Ljava_lang_String_ZHandler()
        {
            if (cb_setPower_Ljava_lang_String_Z == null)
            {
                cb_setPower_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLZ_V(n_SetPower_Ljava_lang_String_Z));
            }
            return cb_setPower_Ljava_lang_String_Z;
        }

        /// <summary>
        /// Java-to-managed path for setPower(String, boolean); the name is copied into a managed
        /// string without freeing the caller's reference.
        /// </summary>
        private static void n_SetPower_Ljava_lang_String_Z(IntPtr jnienv, IntPtr native__this, IntPtr native_name, bool on)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string name = JNIEnv.GetString(native_name, JniHandleOwnership.DoNotTransfer);
            self.SetPower(name, on);
        }

        [Register("setPower", "(Ljava/lang/String;Z)V", "GetSetPower_Ljava_lang_String_ZHandler")]
        public virtual unsafe void SetPower(string name, bool on)
        {
            if (id_setPower_Ljava_lang_String_Z == IntPtr.Zero)
            {
                id_setPower_Ljava_lang_String_Z = JNIEnv.GetMethodID(class_ref, "setPower", "(Ljava/lang/String;Z)V");
            }
            IntPtr native_name = JNIEnv.NewString(name);
            try
            {
                // The slot order is String then boolean, as in "(Ljava/lang/String;Z)V".
                JValue* args = stackalloc JValue[2];
                args[0] = new JValue(native_name);
                args[1] = new JValue(on);
                if (GetType() == ThresholdType)
                {
                    JNIEnv.CallVoidMethod(Handle, id_setPower_Ljava_lang_String_Z, args);
                    return;
                }
                IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "setPower", "(Ljava/lang/String;Z)V");
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId, args);
            }
            finally
            {
                // Runs on both return paths and on exceptions, so the string reference never stays
                // behind.
                JNIEnv.DeleteLocalRef(native_name);
            }
        }

        #endregion

        #region UnInit

        private static Delegate cb_unInit;
        private static IntPtr id_unInit;

        private static Delegate GetUnInitHandler()
        {
            if (cb_unInit == null)
            {
                cb_unInit = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_UnInit));
            }
            return cb_unInit;
        }

        /// <summary>
        /// Java-to-managed path for unInit.
        /// </summary>
        private static void n_UnInit(IntPtr jnienv, IntPtr native__this)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            self.UnInit();
        }

        /// <summary>
        /// Instance call with no arguments; it uses the same dispatch choice as Close.
        /// </summary>
        [Register("unInit", "()V", "GetUnInitHandler")]
        public virtual void UnInit()
        {
            if (id_unInit == IntPtr.Zero)
            {
                id_unInit = JNIEnv.GetMethodID(class_ref, "unInit", "()V");
            }
            if (GetType() == ThresholdType)
            {
                JNIEnv.CallVoidMethod(Handle, id_unInit);
                return;
            }
            IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "unInit", "()V");
            JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, methodId);
        }

        #endregion

        #region Write

        private static Delegate cb_write_arrayBI;
        private static IntPtr id_write_arrayBI;

        private static Delegate GetWrite_arrayBIHandler()
        {
            if (cb_write_arrayBI == null)
            {
                cb_write_arrayBI = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLI_I(n_Write_arrayBI));
            }
            return cb_write_arrayBI;
        }

        /// <summary>
        /// Java-to-managed path for write: the Java byte[] is copied in, the managed override runs,
        /// and the copy is written back so any changes it made to the buffer reach Java; the
        /// override's int result is returned to Java.
        /// </summary>
        private static int n_Write_arrayBI(IntPtr jnienv, IntPtr native__this, IntPtr native_buffer, int length)
        {
            GnssInterface self = GetObject<GnssInterface>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            byte[] buffer = (byte[])JNIEnv.GetArray(native_buffer, JniHandleOwnership.DoNotTransfer, typeof(byte));
            int written = self.Write(buffer, length);
            if (buffer != null)
            {
                JNIEnv.CopyArray(buffer, native_buffer);
            }
            return written;
        }

        [Register("write", "([BI)I", "GetWrite_arrayBIHandler")]
        public virtual unsafe int Write(byte[] buffer, int length)
        {
            if (id_write_arrayBI == IntPtr.Zero)
            {
                id_write_arrayBI = JNIEnv.GetMethodID(class_ref, "write", "([BI)I");
            }
            IntPtr native_buffer = JNIEnv.NewArray(buffer);
            // Assigned in both branches inside the try, and read only after the finally block has
            // copied the buffer back.
            int written;
            try
            {
                JValue* args = stackalloc JValue[2];
                args[0] = new JValue(native_buffer);
                args[1] = new JValue(length);
                if (GetType() == ThresholdType)
                {
                    written = JNIEnv.CallIntMethod(Handle, id_write_arrayBI, args);
                }
                else
                {
                    IntPtr methodId = JNIEnv.GetMethodID(ThresholdClass, "write", "([BI)I");
                    written = JNIEnv.CallNonvirtualIntMethod(Handle, ThresholdClass, methodId, args);
                }
            }
            finally
            {
                // Copies Java's view of the bytes back into buffer, then frees the array's local
                // reference; with a null buffer both steps are skipped.
                if (buffer != null)
                {
                    JNIEnv.CopyArray(native_buffer, buffer);
                    JNIEnv.DeleteLocalRef(native_buffer);
                }
            }
            // Keeps buffer reachable until the copy-back has finished.
            GC.KeepAlive(buffer);
            return written;
        }

        #endregion

        #region DataReceiveListener

        /// <summary>
        /// Wraps a Java object that implements DataReceiveListener but has no managed counterpart,
        /// letting managed code call onReceive on it through JNI.
        /// </summary>
        [Register("com/galravio/GnssInterface$DataReceiveListener", DoNotGenerateAcw = true)]
        internal class IDataReceiveListenerInvoker : Java.Lang.Object, IDataReceiveListener
        {
            /// <summary>
            /// Resolved once when the type is initialised; Validate uses it to check that a handle
            /// really implements the interface.
            /// </summary>
            private static IntPtr java_class_ref = JNIEnv.FindClass("com/galravio/GnssInterface$DataReceiveListener");
            private static Delegate cb_onReceive_arrayBI;

            /// <summary>
            /// Global reference to the wrapped object's own runtime class, and the class that
            /// method IDs are looked up on.
            /// </summary>
            private IntPtr class_ref;
            /// <summary>
            /// Per-instance, because it is looked up against this object's runtime class rather
            /// than the interface.
            /// </summary>
            private IntPtr id_onReceive_arrayBI;

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override Type ThresholdType
            {
                get { return typeof(IDataReceiveListenerInvoker); }
            }

            /// <summary>
            /// Convenience wrapper over the generic lookup, returning the existing managed object
            /// for the handle or building an invoker.
            /// </summary>
            public static IDataReceiveListener GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return GetObject<IDataReceiveListener>(handle, transfer);
            }

            /// <summary>
            /// Runs as the base-constructor argument, so a handle of the wrong Java type is
            /// rejected before the base class adopts it; the error names the actual Java class.
            /// </summary>
            private static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                {
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.galravio.GnssInterface.DataReceiveListener"));
                }
                return handle;
            }

            /// <summary>
            /// Frees the global class reference once and zeroes it, so a second Dispose does not
            /// delete it again, then lets the base release the object handle.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                {
                    JNIEnv.DeleteGlobalRef(class_ref);
                }
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// GetObjectClass returns a local reference that dies with the current JNI frame, so it
            /// is promoted to a global reference for the wrapper's lifetime and the local one is
            /// deleted at once.
            /// </summary>
            public IDataReceiveListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                IntPtr localClass = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(localClass);
                JNIEnv.DeleteLocalRef(localClass);
            }

            /// <summary>
            /// Handler getter referenced by the interface's onReceive Register attribute; it is
            /// used when a managed class implements the listener and Java calls it.
            /// </summary>
            private static Delegate GetOnReceive_arrayBIHandler()
            {
                if (cb_onReceive_arrayBI == null)
                {
                    cb_onReceive_arrayBI = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLI_V(n_OnReceive_arrayBI));
                }
                return cb_onReceive_arrayBI;
            }

            /// <summary>
            /// Java-to-managed path for onReceive: the Java byte[] is copied, the managed
            /// implementation is called, and the array is copied back so any edits are visible to
            /// Java.
            /// </summary>
            private static void n_OnReceive_arrayBI(IntPtr jnienv, IntPtr native__this, IntPtr native_buffer, int length)
            {
                IDataReceiveListener self = GetObject<IDataReceiveListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                byte[] buffer = (byte[])JNIEnv.GetArray(native_buffer, JniHandleOwnership.DoNotTransfer, typeof(byte));
                self.OnReceive(buffer, length);
                if (buffer != null)
                {
                    JNIEnv.CopyArray(buffer, native_buffer);
                }
            }

            /// <summary>
            /// Managed-to-Java path: always a virtual call on the wrapped object, since the Java
            /// implementation is the only one there is.
            /// </summary>
            public unsafe void OnReceive(byte[] buffer, int length)
            {
                if (id_onReceive_arrayBI == IntPtr.Zero)
                {
                    id_onReceive_arrayBI = JNIEnv.GetMethodID(class_ref, "onReceive", "([BI)V");
                }
                // A new Java copy of buffer is made for the call; afterwards it is copied back and
                // its local reference freed only when buffer is non-null.
                IntPtr native_buffer = JNIEnv.NewArray(buffer);
                JValue* args = stackalloc JValue[2];
                args[0] = new JValue(native_buffer);
                args[1] = new JValue(length);
                JNIEnv.CallVoidMethod(Handle, id_onReceive_arrayBI, args);
                if (buffer != null)
                {
                    JNIEnv.CopyArray(native_buffer, buffer);
                    JNIEnv.DeleteLocalRef(native_buffer);
                }
            }
        }

        /// <summary>
        /// Event data for onReceive, holding the same array reference it was given rather than a
        /// copy, together with the length.
        /// </summary>
        public class DataReceiveEventArgs : EventArgs
        {
            private byte[] buffer;
            private int length;

            public DataReceiveEventArgs(byte[] buffer, int length)
            {
                this.buffer = buffer;
                this.length = length;
            }

            /// <summary>
            /// Returns the received buffer.
            /// </summary>
            public byte[] P0
            {
                get { return buffer; }
            }

            /// <summary>
            /// Returns the length that came with the buffer.
            /// </summary>
            public int P1
            {
                get { return length; }
            }
        }

        /// <summary>
        /// Managed listener whose Java peer is registered under its own class name, so Java can
        /// call onReceive on it and reach OnReceive below.
        /// </summary>
        [Register("mono/com/galravio/GnssInterface_DataReceiveListenerImplementor")]
        internal sealed class IDataReceiveListenerImplementor : Java.Lang.Object, IDataReceiveListener
        {
            /// <summary>
            /// Object reported as the sender of every event raised by this listener.
            /// </summary>
            private object sender;
            /// <summary>
            /// Public delegate field; several subscribers combine into it with +=, and when it is
            /// null, incoming data is dropped.
            /// </summary>
            public EventHandler<DataReceiveEventArgs> Handler;

            /// <summary>
            /// Creates the Java peer with its no-argument constructor ("()V") and gives the local
            /// reference to this wrapper; FinishCreateInstance completes the creation with the same
            /// signature once Handle is set.
            /// </summary>
            public IDataReceiveListenerImplementor(object sender)
                : base(JNIEnv.StartCreateInstance("mono/com/galravio/GnssInterface_DataReceiveListenerImplementor", "()V"), JniHandleOwnership.TransferLocalRef)
            {
                JNIEnv.FinishCreateInstance(Handle, "()V");
                this.sender = sender;
            }

            /// <summary>
            /// Reads Handler once into a local, so a subscriber removed by another thread between
            /// the null check and the call cannot cause a null dereference; the buffer and length
            /// are passed on unchanged in new event args.
            /// </summary>
            public void OnReceive(byte[] buffer, int length)
            {
                EventHandler<DataReceiveEventArgs> handler = Handler;
                if (handler != null)
                {
                    handler(sender, new DataReceiveEventArgs(buffer, length));
                }
            }

            /// <summary>
            /// True when no subscriber is attached; value itself must not be null.
            /// </summary>
            internal static bool __IsEmpty(IDataReceiveListenerImplementor value)
            {
                return value.Handler == null;
            }
        }

        /// <summary>
        /// The third Register argument names the invoker type, so wrapping a Java listener that has
        /// no managed object yields an IDataReceiveListenerInvoker.
        /// </summary>
        [Register("com/galravio/GnssInterface$DataReceiveListener", "", "Com.Galravio.GnssInterface/IDataReceiveListenerInvoker")]
        public interface IDataReceiveListener : IJavaObject, IDisposable
        {
            /// <summary>
            /// The connector string points at the handler getter in the invoker class, which a
            /// managed implementation uses to receive onReceive from Java.
            /// </summary>
            [Register("onReceive", "([BI)V", "GetOnReceive_arrayBIHandler:Com.Galravio.GnssInterface/IDataReceiveListenerInvoker, GnssOperate")]
            void OnReceive(byte[] buffer, int length);
        }

        #endregion

        #region SerialSeekBaudrateCallback

        /// <summary>
        /// Wraps a Java SerialSeekBaudrateCallback that has no managed counterpart, in the same way
        /// as the DataReceiveListener invoker, with one method ID per callback method.
        /// </summary>
        [Register("com/galravio/GnssInterface$SerialSeekBaudrateCallback", DoNotGenerateAcw = true)]
        internal class ISerialSeekBaudrateCallbackInvoker : Java.Lang.Object, ISerialSeekBaudrateCallback
        {
            private static IntPtr java_class_ref = JNIEnv.FindClass("com/galravio/GnssInterface$SerialSeekBaudrateCallback");
            private static Delegate cb_onTrying_I;
            private static Delegate cb_onValid_I;

            private IntPtr class_ref;
            /// <summary>
            /// Separate per-instance IDs for onTrying and onValid, each looked up on first use
            /// against the object's runtime class.
            /// </summary>
            private IntPtr id_onTrying_I;
            private IntPtr id_onValid_I;

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override Type ThresholdType
            {
                get { return typeof(ISerialSeekBaudrateCallbackInvoker); }
            }

            public static ISerialSeekBaudrateCallback GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return GetObject<ISerialSeekBaudrateCallback>(handle, transfer);
            }

            /// <summary>
            /// Rejects handles that are not instances of the callback interface before the base
            /// constructor adopts them.
            /// </summary>
            private static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                {
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.",
                        JNIEnv.GetClassNameFromInstance(handle), "com.galravio.GnssInterface.SerialSeekBaudrateCallback"));
                }
                return handle;
            }

            /// <summary>
            /// Releases the global class reference once, then the base releases the object handle.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                {
                    JNIEnv.DeleteGlobalRef(class_ref);
                }
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// Promotes the object's class to a global reference so class_ref stays valid after the
            /// constructing JNI frame ends.
            /// </summary>
            public ISerialSeekBaudrateCallbackInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                IntPtr localClass = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(localClass);
                JNIEnv.DeleteLocalRef(localClass);
            }

            private static Delegate GetOnTrying_IHandler()
            {
                if (cb_onTrying_I == null)
                {
                    cb_onTrying_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnTrying_I));
                }
                return cb_onTrying_I;
            }

            /// <summary>
            /// Java-to-managed path: Java's onTrying on a managed callback's peer reaches the
            /// managed OnTrying with the same int.
            /// </summary>
            private static void n_OnTrying_I(IntPtr jnienv, IntPtr native__this, int baudrate)
            {
                ISerialSeekBaudrateCallback self = GetObject<ISerialSeekBaudrateCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                self.OnTrying(baudrate);
            }

            /// <summary>
            /// Managed-to-Java path, passing the int to the wrapped Java object's onTrying with a
            /// virtual call.
            /// </summary>
            public unsafe void OnTrying(int baudrate)
            {
                if (id_onTrying_I == IntPtr.Zero)
                {
                    id_onTrying_I = JNIEnv.GetMethodID(class_ref, "onTrying", "(I)V");
                }
                JValue* args = stackalloc JValue[1];
                args[0] = new JValue(baudrate);
                JNIEnv.CallVoidMethod(Handle, id_onTrying_I, args);
            }

            private static Delegate GetOnValid_IHandler()
            {
                if (cb_onValid_I == null)
                {
                    cb_onValid_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_V(n_OnValid_I));
                }
                return cb_onValid_I;
            }

            /// <summary>
            /// Java-to-managed path for onValid; it has the same shape as n_OnTrying_I.
            /// </summary>
            private static void n_OnValid_I(IntPtr jnienv, IntPtr native__this, int baudrate)
            {
                ISerialSeekBaudrateCallback self = GetObject<ISerialSeekBaudrateCallback>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                self.OnValid(baudrate);
            }

            /// <summary>
            /// Passes the int to the wrapped Java object's onValid.
            /// </summary>
            public unsafe void OnValid(int baudrate)
            {
                if (id_onValid_I == IntPtr.Zero)
                {
                    id_onValid_I = JNIEnv.GetMethodID(class_ref, "onValid", "(I)V");
                }
                JValue* args = stackalloc JValue[1];
                args[0] = new JValue(baudrate);
                JNIEnv.CallVoidMethod(Handle, id_onValid_I, args);
            }
        }

        /// <summary>
        /// Register maps this interface to the nested Java interface and names
        /// ISerialSeekBaudrateCallbackInvoker as the wrapper for Java implementations.
        /// </summary>
        [Register("com/galravio/GnssInterface$SerialSeekBaudrateCallback", "", "Com.Galravio.GnssInterface/ISerialSeekBaudrateCallbackInvoker")]
        public interface ISerialSeekBaudrateCallback : IJavaObject, IDisposable
        {
            /// <summary>
            /// The connector points at the invoker's handler getter, through which Java reaches a
            /// managed implementation's OnTrying.
            /// </summary>
            [Register("onTrying", "(I)V", "GetOnTrying_IHandler:Com.Galravio.GnssInterface/ISerialSeekBaudrateCallbackInvoker, GnssOperate")]
            void OnTrying(int baudrate);

            /// <summary>
            /// Same connector arrangement for onValid.
            /// </summary>
            [Register("onValid", "(I)V", "GetOnValid_IHandler:Com.Galravio.GnssInterface/ISerialSeekBaudrateCallbackInvoker, GnssOperate")]
            void OnValid(int baudrate);
        }

        #endregion
    }
}
