/*
 * Wraps a Java ITimService stub instance so managed code can call its eight service members
 * through JNI. Each override resolves its method ID on first use against the class_ref inherited
 * from TimServiceStub, stores it in a static field shared by all instances, and calls the Java
 * method on this object's handle. Arguments are created as local Java strings and freed in a
 * finally block, so they are released even when the call throws.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Brimeto.Timservice {
	[global::Android.Runtime.Register ("com/brimeto/timservice/ITimService$Stub", DoNotGenerateAcw=true)]
	internal class TimServiceStubInvoker : global::Com.Brimeto.Timservice.TimServiceStub {
		/// <summary>
		/// Method IDs are static, so the first lookup by any instance serves every later instance
		/// of this type.
		/// </summary>
		static IntPtr id_getLicenseFile;
		static IntPtr id_getSerialNumber;
		static IntPtr id_canIRun_Ljava_lang_String_;
		static IntPtr id_getApplicationDataForGUID_Ljava_lang_String_;
		static IntPtr id_getLicenseTypeForGUID_Ljava_lang_String_;
		static IntPtr id_getWarrantyExpiryDate_Ljava_lang_String_;
		static IntPtr id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_;
		static IntPtr id_updateLicenseFile_Ljava_lang_String_;

		/// <summary>
		/// Passes the handle and ownership straight to TimServiceStub, with no type check of its
		/// own.
		/// </summary>
		public TimServiceStubInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		/// <summary>
		/// Reports this wrapper type to the base Java.Lang.Object.
		/// </summary>
		protected override Type ThresholdType {
			get { return typeof (TimServiceStubInvoker); }
		}

		public unsafe override string LicenseFile {
			// The attribute links the Java getter name and signature to the named handler method
			// that supplies the callback delegate.
			[global::Android.Runtime.Register ("getLicenseFile", "()Ljava/lang/String;", "GetGetLicenseFileHandler")]
			get {
			if (id_getLicenseFile == IntPtr.Zero)
				id_getLicenseFile = JNIEnv.GetMethodID (class_ref, "getLicenseFile", "()Ljava/lang/String;");
			// The returned local string reference is taken over and freed by GetString.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLicenseFile), JniHandleOwnership.TransferLocalRef)!;
		} }

		public unsafe override string SerialNumber {
			[global::Android.Runtime.Register ("getSerialNumber", "()Ljava/lang/String;", "GetGetSerialNumberHandler")]
			get {
			if (id_getSerialNumber == IntPtr.Zero)
				id_getSerialNumber = JNIEnv.GetMethodID (class_ref, "getSerialNumber", "()Ljava/lang/String;");
			return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getSerialNumber), JniHandleOwnership.TransferLocalRef)!;
		} }

		/// <summary>
		/// Ties canIRun with its exact JNI signature to GetCanIRun_Ljava_lang_String_Handler. The
		/// signature here must stay identical to the one used in GetMethodID below.
		/// </summary>
		[global::Android.Runtime.Register ("canIRun", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetCanIRun_Ljava_lang_String_Handler")]
		public unsafe override global::Com.Brimeto.Timservice.LicenseState? CanIRun (string? p0)
		{
			if (id_canIRun_Ljava_lang_String_ == IntPtr.Zero)
				id_canIRun_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "canIRun", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			// The finally block frees native_p0 whether the Java call returns normally or throws.
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// LicenseState takes ownership of the returned local reference via
				// TransferLocalRef.
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_canIRun_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("getApplicationDataForGUID", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetApplicationDataForGUID_Ljava_lang_String_Handler")]
		public unsafe override string? GetApplicationDataForGUID (string? p0)
		{
			if (id_getApplicationDataForGUID_Ljava_lang_String_ == IntPtr.Zero)
				id_getApplicationDataForGUID_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getApplicationDataForGUID", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Unlike the property getters, this result is returned without a non-null
				// assertion, so a null Java string comes back as null.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getApplicationDataForGUID_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("getLicenseTypeForGUID", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetLicenseTypeForGUID_Ljava_lang_String_Handler")]
		public unsafe override string? GetLicenseTypeForGUID (string? p0)
		{
			if (id_getLicenseTypeForGUID_Ljava_lang_String_ == IntPtr.Zero)
				id_getLicenseTypeForGUID_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getLicenseTypeForGUID", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same one-argument pattern: the ID is cached statically and the argument string
				// is freed in finally.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getLicenseTypeForGUID_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("getWarrantyExpiryDate", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetWarrantyExpiryDate_Ljava_lang_String_Handler")]
		public unsafe override string? GetWarrantyExpiryDate (string? p0)
		{
			if (id_getWarrantyExpiryDate_Ljava_lang_String_ == IntPtr.Zero)
				id_getWarrantyExpiryDate_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getWarrantyExpiryDate", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_getWarrantyExpiryDate_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("isEntitlementDateValid", "(Ljava/lang/String;Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetIsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_Handler")]
		public unsafe override global::Com.Brimeto.Timservice.LicenseState? IsEntitlementDateValid (string? p0, string? p1)
		{
			if (id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isEntitlementDateValid", "(Ljava/lang/String;Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			// Both strings are created before the try block, so the finally block can free both of
			// them.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_isEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		/// <summary>
		/// Links updateLicenseFile to its handler. The returned LicenseState is wrapped and the
		/// argument freed, the same way as in CanIRun.
		/// </summary>
		[global::Android.Runtime.Register ("updateLicenseFile", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetUpdateLicenseFile_Ljava_lang_String_Handler")]
		public unsafe override global::Com.Brimeto.Timservice.LicenseState? UpdateLicenseFile (string? p0)
		{
			if (id_updateLicenseFile_Ljava_lang_String_ == IntPtr.Zero)
				id_updateLicenseFile_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "updateLicenseFile", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallObjectMethod  (Handle, id_updateLicenseFile_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
