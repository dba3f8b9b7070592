/*
 * Gives managed code a typed view of a Java object that implements the ITimService interface, and
 * lets Java call back into managed implementations of the same interface. Each proxy member
 * converts managed strings to JNI strings, calls the Java method through a method ID that is
 * looked up on first use and then cached, and turns the returned reference back into a managed
 * string or wrapper. Each static handler builds a delegate, once, around an n_ callback. The
 * callback finds the managed object behind the Java reference, calls the matching member, and
 * returns the result as a new local JNI reference. Method IDs depend on class_ref, which the
 * constructor sets and Dispose releases, so no proxy call may run after disposal.
 */
using System;
using System.Text;

using Android.Runtime;
using Java.Interop;

namespace Com.Brimeto.Timservice {
	[global::Android.Runtime.Register ("com/brimeto/timservice/ITimService", DoNotGenerateAcw=true)]
	internal class ITimServiceInvoker : global::Java.Lang.Object, global::Com.Brimeto.Timservice.ITimService {
		/// <summary>
		/// Resolved once for the whole type and used only by ValidateObjectType to test handles
		/// against the interface.
		/// </summary>
		static readonly IntPtr java_class_ref = JNIEnv.FindClass ("com/brimeto/timservice/ITimService");

		/// <summary>
		/// Runs inside the base constructor call, so a handle whose object does not implement the
		/// interface throws InvalidCastException before the wrapper takes ownership of it.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2067:UnrecognizedReflectionPattern", Justification = "Reference type; trimmer can see the definition.")]
		static IntPtr ValidateObjectType (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.brimeto.timservice.ITimService"));
			return handle;
		}

		/// <summary>
		/// Releases the global class reference taken in the constructor before the base class
		/// releases the object handle itself.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroing the field makes a second Dispose skip the delete, so the same global
			// reference is never freed twice.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		/// <summary>
		/// Global reference to the runtime class of this particular object, not to the interface;
		/// every method ID below is looked up against it.
		/// </summary>
		IntPtr class_ref;

		public ITimServiceInvoker (IntPtr handle, JniHandleOwnership transfer) : base (ValidateObjectType (handle), transfer)
		{
			// GetObjectClass returns a local reference that is only valid in the current native
			// frame, so a global copy is kept and the local one freed at once.
			var __class = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (__class);
			JNIEnv.DeleteLocalRef (__class);
		}

		/// <summary>
		/// Hands the base Java.Lang.Object the class reference held by this wrapper.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (ITimServiceInvoker); }
		}

		/// <summary>
		/// Returns the managed peer for a handle; transfer decides whether the caller's reference
		/// is taken over or left alone.
		/// </summary>
		static public global::Com.Brimeto.Timservice.ITimService GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (handle, transfer);
		}

		/// <summary>
		/// Lazily created delegate around n_GetLicenseFile; once built it is kept for the life of
		/// the process and reused by later calls to the handler.
		/// </summary>
		static Delegate? cb_getLicenseFile;
		/// <summary>
		/// The first call builds the delegate with JNINativeWrapper.CreateDelegate, and later calls
		/// return the cached one.
		/// </summary>
		static Delegate GetGetLicenseFileHandler ()
		{
			if (cb_getLicenseFile == null)
				cb_getLicenseFile = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetLicenseFile);
			return cb_getLicenseFile;
		}

		/// <summary>
		/// Entry point for Java calling getLicenseFile on a managed implementation. The this
		/// reference is only borrowed (DoNotTransfer), and the string goes back to Java as a new
		/// local reference.
		/// </summary>
		static IntPtr n_GetLicenseFile (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.LicenseFile);
		}

		/// <summary>
		/// Per-instance cache of the method ID; IntPtr.Zero means it has not been looked up yet.
		/// </summary>
		IntPtr id_getLicenseFile;
		//
		// public abstract string getLicenseFile ();
		//
		public unsafe string LicenseFile {
			get {
				// The ID is resolved against class_ref on the first read, so class_ref must still
				// be live at that point.
				if (id_getLicenseFile == IntPtr.Zero)
					id_getLicenseFile = JNIEnv.GetMethodID (class_ref, "getLicenseFile", "()Ljava/lang/String;");
				// TransferLocalRef lets GetString take over the local reference returned by the
				// call and free it once the string is copied into managed memory.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLicenseFile), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Cached delegate for n_GetSerialNumber, built on first request in the same way as the
		/// getLicenseFile handler.
		/// </summary>
		static Delegate? cb_getSerialNumber;
		static Delegate GetGetSerialNumberHandler ()
		{
			if (cb_getSerialNumber == null)
				cb_getSerialNumber = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetSerialNumber);
			return cb_getSerialNumber;
		}

		/// <summary>
		/// Borrows the Java this reference, reads SerialNumber from the managed implementation and
		/// returns a new local Java string.
		/// </summary>
		static IntPtr n_GetSerialNumber (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.SerialNumber);
		}

		IntPtr id_getSerialNumber;
		//
		// public abstract string getSerialNumber ();
		//
		public unsafe string SerialNumber {
			get {
				// Looked up once per wrapper instance, then reused for every later read.
				if (id_getSerialNumber == IntPtr.Zero)
					id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Ljava/lang/String;");
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef)!;
			}
		}

		/// <summary>
		/// Cached delegate for the one-string-argument callback n_CanIRun_Ljava_lang_String_.
		/// </summary>
		static Delegate? cb_canIRun_Ljava_lang_String_;
		static Delegate GetCanIRun_Ljava_lang_String_Handler ()
		{
			if (cb_canIRun_Ljava_lang_String_ == null)
				cb_canIRun_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_CanIRun_Ljava_lang_String_);
			return cb_canIRun_Ljava_lang_String_;
		}

		/// <summary>
		/// Both incoming references belong to the Java caller, so they are read with DoNotTransfer.
		/// The LicenseState result goes back as a new local reference via ToLocalJniHandle.
		/// </summary>
		static IntPtr n_CanIRun_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.CanIRun (p0));
		}

		IntPtr id_canIRun_Ljava_lang_String_;
		//
		// public abstract com.brimeto.timservice.LicenseState canIRun (string p0);
		//
		public unsafe global::Com.Brimeto.Timservice.LicenseState? CanIRun (string? p0)
		{
			// The JNI signature pins the single String parameter and the LicenseState return type;
			// it has to match the Java method exactly or the lookup fails.
			if (id_canIRun_Ljava_lang_String_ == IntPtr.Zero)
				id_canIRun_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "canIRun", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			// The argument is copied into a new local Java string, which has to stay valid until
			// CallObjectMethod returns.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// The returned local reference is handed to GetObject with TransferLocalRef, so the
			// LicenseState wrapper takes ownership of it.
			var __rsval = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_canIRun_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// Frees the argument string only after the call, because Java reads it while the
			// method runs.
			JNIEnv.DeleteLocalRef (native_p0);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for n_GetApplicationDataForGUID_Ljava_lang_String_, created on first
		/// request.
		/// </summary>
		static Delegate? cb_getApplicationDataForGUID_Ljava_lang_String_;
		static Delegate GetGetApplicationDataForGUID_Ljava_lang_String_Handler ()
		{
			if (cb_getApplicationDataForGUID_Ljava_lang_String_ == null)
				cb_getApplicationDataForGUID_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetApplicationDataForGUID_Ljava_lang_String_);
			return cb_getApplicationDataForGUID_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the borrowed Java argument to a managed string, calls the managed
		/// implementation, and returns its string result to Java as a new local reference.
		/// </summary>
		static IntPtr n_GetApplicationDataForGUID_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.GetApplicationDataForGUID (p0));
		}

		IntPtr id_getApplicationDataForGUID_Ljava_lang_String_;
		//
		// public abstract string getApplicationDataForGUID (string p0);
		//
		public unsafe string? GetApplicationDataForGUID (string? p0)
		{
			if (id_getApplicationDataForGUID_Ljava_lang_String_ == IntPtr.Zero)
				id_getApplicationDataForGUID_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getApplicationDataForGUID", "(Ljava/lang/String;)Ljava/lang/String;");
			// Same argument pattern as CanIRun: one new local string in slot 0, freed after the
			// call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// The string result is copied out and its local reference freed by GetString through
			// TransferLocalRef.
			var __rsval = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getApplicationDataForGUID_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for n_GetLicenseTypeForGUID_Ljava_lang_String_, created on first
		/// request.
		/// </summary>
		static Delegate? cb_getLicenseTypeForGUID_Ljava_lang_String_;
		static Delegate GetGetLicenseTypeForGUID_Ljava_lang_String_Handler ()
		{
			if (cb_getLicenseTypeForGUID_Ljava_lang_String_ == null)
				cb_getLicenseTypeForGUID_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetLicenseTypeForGUID_Ljava_lang_String_);
			return cb_getLicenseTypeForGUID_Ljava_lang_String_;
		}

		/// <summary>
		/// Borrows the Java this and argument references and returns the managed result as a new
		/// local Java string.
		/// </summary>
		static IntPtr n_GetLicenseTypeForGUID_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.GetLicenseTypeForGUID (p0));
		}

		IntPtr id_getLicenseTypeForGUID_Ljava_lang_String_;
		//
		// public abstract string getLicenseTypeForGUID (string p0);
		//
		public unsafe string? GetLicenseTypeForGUID (string? p0)
		{
			// The method ID is cached per instance against this object's class.
			if (id_getLicenseTypeForGUID_Ljava_lang_String_ == IntPtr.Zero)
				id_getLicenseTypeForGUID_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getLicenseTypeForGUID", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __rsval = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLicenseTypeForGUID_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for n_GetWarrantyExpiryDate_Ljava_lang_String_, created on first
		/// request.
		/// </summary>
		static Delegate? cb_getWarrantyExpiryDate_Ljava_lang_String_;
		static Delegate GetGetWarrantyExpiryDate_Ljava_lang_String_Handler ()
		{
			if (cb_getWarrantyExpiryDate_Ljava_lang_String_ == null)
				cb_getWarrantyExpiryDate_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_GetWarrantyExpiryDate_Ljava_lang_String_);
			return cb_getWarrantyExpiryDate_Ljava_lang_String_;
		}

		/// <summary>
		/// Passes the converted argument to the managed GetWarrantyExpiryDate and returns its
		/// result as a new local Java string.
		/// </summary>
		static IntPtr n_GetWarrantyExpiryDate_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.NewString (__this.GetWarrantyExpiryDate (p0));
		}

		IntPtr id_getWarrantyExpiryDate_Ljava_lang_String_;
		//
		// public abstract string getWarrantyExpiryDate (string p0);
		//
		public unsafe string? GetWarrantyExpiryDate (string? p0)
		{
			if (id_getWarrantyExpiryDate_Ljava_lang_String_ == IntPtr.Zero)
				id_getWarrantyExpiryDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getWarrantyExpiryDate", "(Ljava/lang/String;)Ljava/lang/String;");
			// The argument string is created before the call and deleted after it, as in the other
			// one-argument proxies.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __rsval = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWarrantyExpiryDate_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef)!;
			JNIEnv.DeleteLocalRef (native_p0);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for the two-string callback
		/// n_IsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_.
		/// </summary>
		static Delegate? cb_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_;
		static Delegate GetIsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_L) n_IsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_);
			return cb_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts both borrowed arguments in parameter order (p0, then p1) before calling the
		/// managed implementation.
		/// </summary>
		static IntPtr n_IsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			string? p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.IsEntitlementDateValid (p0, p1));
		}

		IntPtr id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_;
		//
		// public abstract com.brimeto.timservice.LicenseState isEntitlementDateValid (string p0, string p1);
		//
		public unsafe global::Com.Brimeto.Timservice.LicenseState? IsEntitlementDateValid (string? p0, string? p1)
		{
			if (id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isEntitlementDateValid", "(Ljava/lang/String;Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			// Two local strings are created, and the array slots follow Java parameter order:
			// native_p0 in slot 0 and native_p1 in slot 1.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (native_p0);
			__args [1] = new JValue (native_p1);
			var __rsval = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			// Both argument references are freed only after the call has returned its result.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for n_UpdateLicenseFile_Ljava_lang_String_, created on first request.
		/// </summary>
		static Delegate? cb_updateLicenseFile_Ljava_lang_String_;
		static Delegate GetUpdateLicenseFile_Ljava_lang_String_Handler ()
		{
			if (cb_updateLicenseFile_Ljava_lang_String_ == null)
				cb_updateLicenseFile_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_UpdateLicenseFile_Ljava_lang_String_);
			return cb_updateLicenseFile_Ljava_lang_String_;
		}

		/// <summary>
		/// Forwards the converted string to the managed UpdateLicenseFile and returns the
		/// LicenseState as a new local reference.
		/// </summary>
		static IntPtr n_UpdateLicenseFile_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.UpdateLicenseFile (p0));
		}

		IntPtr id_updateLicenseFile_Ljava_lang_String_;
		//
		// public abstract com.brimeto.timservice.LicenseState updateLicenseFile (string p0);
		//
		public unsafe global::Com.Brimeto.Timservice.LicenseState? UpdateLicenseFile (string? p0)
		{
			if (id_updateLicenseFile_Ljava_lang_String_ == IntPtr.Zero)
				id_updateLicenseFile_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "updateLicenseFile", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			// Same sequence as CanIRun: create the argument string, call, wrap the result, then
			// free the argument.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			var __rsval = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_updateLicenseFile_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __rsval;
		}

		/// <summary>
		/// Cached delegate for the no-argument n_AsBinder callback.
		/// </summary>
		static Delegate? cb_asBinder;
		static Delegate GetAsBinderHandler ()
		{
			if (cb_asBinder == null)
				cb_asBinder = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AsBinder);
			return cb_asBinder;
		}

		/// <summary>
		/// Returns the managed implementation's binder to Java as a new local reference.
		/// </summary>
		static IntPtr n_AsBinder (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Brimeto.Timservice.ITimService __this = global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.ITimService> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.AsBinder ());
		}

		IntPtr id_asBinder;
		//
		// public abstract android.os.IBinder asBinder ();
		//
		public unsafe global::Android.OS.IBinder? AsBinder ()
		{
			if (id_asBinder == IntPtr.Zero)
				id_asBinder = JNIEnv.GetMethodID (class_ref, "asBinder", "()Landroid/os/IBinder;");
			// The local binder reference returned by Java is taken over by the managed IBinder
			// wrapper through TransferLocalRef.
			return global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (JNIEnv.CallObjectMethod  (Handle, id_asBinder), JniHandleOwnership.TransferLocalRef);
		}

	}
}
