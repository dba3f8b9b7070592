/*
 * Exposes a Java license-status enum to C# through JNI calls. Members first resolve the Java class
 * through class_ref, then look up a method or field ID the first time they are used and keep it in
 * a static IntPtr. Later calls reuse that ID. Instance members call into the Java object behind
 * Handle. Static members go through the class reference, and any Java object they return is
 * wrapped in a managed instance. Status values are read from Java static fields on each access,
 * and only the field IDs are cached.
 */
using System;
using Android.Runtime;

namespace Com.Brimeto.Timservice {
	/// <summary>
	///   <para>Return status codes </para>
	/// </summary>
	[global::Android.Runtime.Register ("com/brimeto/timservice/LicenseState", DoNotGenerateAcw=true)]
	public sealed class LicenseState : global::Java.Lang.Enum, global::Android.OS.IParcelable {

		/// <summary>
		/// Cached class handle; it is passed by ref to FindClass, so the lookup result can be
		/// stored here and reused by every member below.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get { return JNIEnv.FindClass ("com/brimeto/timservice/LicenseState", ref java_class_handle); }
		}

		/// <summary>
		/// Gives the base Java.Lang.Object the Java class that this binding stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (LicenseState); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer tells the base class who owns that handle and
		/// whether it must be released.
		/// </summary>
		internal LicenseState (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_getStatuscode;
		/// <summary>
		/// Reads the Java getStatuscode() result as an int on every access; only the method ID is
		/// cached.
		/// </summary>
		public int Statuscode {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.brimeto.timservice']/class[@name='LicenseState']/method[@name='getStatuscode' and count(parameter)=0]"
			[Register ("getStatuscode", "()I", "")]
			get {
				// An ID of zero means it has not been looked up yet; after the first lookup, calls
				// skip GetMethodID.
				if (id_getStatuscode == IntPtr.Zero)
					id_getStatuscode = JNIEnv.GetMethodID (class_ref, "getStatuscode", "()I");
				return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getStatuscode);
			}
		}

		static IntPtr id_describeContents;
		[Register ("describeContents", "()I", "")]
		public int DescribeContents ()
		{
			if (id_describeContents == IntPtr.Zero)
				id_describeContents = JNIEnv.GetMethodID (class_ref, "describeContents", "()I");
			// Calls the Java describeContents() on this instance and returns its int unchanged.
			return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_describeContents);
		}

		static IntPtr id_valueOf_Ljava_lang_String_;
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "")]
		public static unsafe global::Com.Brimeto.Timservice.LicenseState ValueOf (string p0)
		{
			if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
				id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;");
			// Creates a Java string from p0 as a local reference, which must be deleted once the
			// call is done.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The one JNI argument lives in stack memory, so it needs no heap allocation or
				// cleanup.
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// TransferLocalRef hands the returned local reference to the managed wrapper, so
				// it is not deleted separately here.
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.CallStaticObjectMethod (class_ref, id_valueOf_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs even if the Java call throws, so the temporary Java string never leaks.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static IntPtr id_values;
		[Register ("values", "()[Lcom/brimeto/timservice/LicenseState;", "")]
		public static global::Com.Brimeto.Timservice.LicenseState[] Values ()
		{
			if (id_values == IntPtr.Zero)
				id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[Lcom/brimeto/timservice/LicenseState;");
			// GetArray turns the Java array from values() into a managed LicenseState array and
			// takes ownership of its local reference.
			return (global::Com.Brimeto.Timservice.LicenseState[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::Com.Brimeto.Timservice.LicenseState));
		}

		static IntPtr id_writeToParcel_Landroid_os_Parcel_I;
		[Register ("writeToParcel", "(Landroid/os/Parcel;I)V", "")]
		public unsafe void WriteToParcel (global::Android.OS.Parcel p0, [global::Android.Runtime.GeneratedEnum] global::Android.OS.ParcelableWriteFlags p1)
		{
			if (id_writeToParcel_Landroid_os_Parcel_I == IntPtr.Zero)
				id_writeToParcel_Landroid_os_Parcel_I = JNIEnv.GetMethodID (class_ref, "writeToParcel", "(Landroid/os/Parcel;I)V");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue ((global::Android.Runtime.IJavaObject) p0);
			// The flags enum is passed as its underlying int, matching the (Landroid/os/Parcel;I)V
			// signature.
			__args [1] = new JValue ((int) p1);
			JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_writeToParcel_Landroid_os_Parcel_I, __args);
			// Keeps the parcel wrapper reachable until the Java call has returned, so its handle
			// stays valid during the native call.
			global::System.GC.KeepAlive (p0);
		}

		static IntPtr CREATOR_jfieldId;
		[global::Android.Runtime.Register ("CREATOR")]
		public static global::Android.OS.IParcelableCreator Creator {
			get {
				if (CREATOR_jfieldId == IntPtr.Zero)
					CREATOR_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "CREATOR", "Landroid/os/Parcelable$Creator;");
				// Reads the static CREATOR field each time and wraps it as IParcelableCreator.
				return global::Java.Lang.Object.GetObject<global::Android.OS.IParcelableCreator> (JNIEnv.GetStaticObjectField (class_ref, CREATOR_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Each status property below follows the same pattern: cache the static field ID, then
		/// read and wrap the field's current object on every access.
		/// </summary>
		static IntPtr E_LICENSINGXML_EXPIRED_jfieldId;
		[global::Android.Runtime.Register ("E_LICENSINGXML_EXPIRED")]
		public static global::Com.Brimeto.Timservice.LicenseState ELicensingxmlExpired {
			get {
				if (E_LICENSINGXML_EXPIRED_jfieldId == IntPtr.Zero)
					E_LICENSINGXML_EXPIRED_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSINGXML_EXPIRED", "Lcom/brimeto/timservice/LicenseState;");
				// A new wrapper is requested on each access, so compare values with Equals or
				// Statuscode rather than by reference.
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, E_LICENSINGXML_EXPIRED_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSINGXML_INVALID_jfieldId;
		[global::Android.Runtime.Register ("E_LICENSINGXML_INVALID")]
		public static global::Com.Brimeto.Timservice.LicenseState ELicensingxmlInvalid {
			get {
				if (E_LICENSINGXML_INVALID_jfieldId == IntPtr.Zero)
					E_LICENSINGXML_INVALID_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSINGXML_INVALID", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, E_LICENSINGXML_INVALID_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSINGXML_MISSING_jfieldId;
		[global::Android.Runtime.Register ("E_LICENSINGXML_MISSING")]
		public static global::Com.Brimeto.Timservice.LicenseState ELicensingxmlMissing {
			get {
				if (E_LICENSINGXML_MISSING_jfieldId == IntPtr.Zero)
					E_LICENSINGXML_MISSING_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSINGXML_MISSING", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, E_LICENSINGXML_MISSING_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr E_LICENSINGXML_PENDING_jfieldId;
		[global::Android.Runtime.Register ("E_LICENSINGXML_PENDING")]
		public static global::Com.Brimeto.Timservice.LicenseState ELicensingxmlPending {
			get {
				if (E_LICENSINGXML_PENDING_jfieldId == IntPtr.Zero)
					E_LICENSINGXML_PENDING_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "E_LICENSINGXML_PENDING", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, E_LICENSINGXML_PENDING_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// The status fields fall into two name groups, E_ and S_; their meaning is not defined by
		/// this class.
		/// </summary>
		static IntPtr S_LICENSINGXML_BADTIME_jfieldId;
		[global::Android.Runtime.Register ("S_LICENSINGXML_BADTIME")]
		public static global::Com.Brimeto.Timservice.LicenseState SLicensingxmlBadtime {
			get {
				if (S_LICENSINGXML_BADTIME_jfieldId == IntPtr.Zero)
					S_LICENSINGXML_BADTIME_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "S_LICENSINGXML_BADTIME", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, S_LICENSINGXML_BADTIME_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr S_LICENSINGXML_DEMO_ONLY_jfieldId;
		[global::Android.Runtime.Register ("S_LICENSINGXML_DEMO_ONLY")]
		public static global::Com.Brimeto.Timservice.LicenseState SLicensingxmlDemoOnly {
			get {
				if (S_LICENSINGXML_DEMO_ONLY_jfieldId == IntPtr.Zero)
					S_LICENSINGXML_DEMO_ONLY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "S_LICENSINGXML_DEMO_ONLY", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, S_LICENSINGXML_DEMO_ONLY_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr S_LICENSINGXML_VALID_jfieldId;
		[global::Android.Runtime.Register ("S_LICENSINGXML_VALID")]
		public static global::Com.Brimeto.Timservice.LicenseState SLicensingxmlValid {
			get {
				// The ID is looked up once with the enum's own type signature; after that, each
				// access goes straight to GetStaticObjectField.
				if (S_LICENSINGXML_VALID_jfieldId == IntPtr.Zero)
					S_LICENSINGXML_VALID_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "S_LICENSINGXML_VALID", "Lcom/brimeto/timservice/LicenseState;");
				return global::Java.Lang.Object.GetObject<global::Com.Brimeto.Timservice.LicenseState> (JNIEnv.GetStaticObjectField (class_ref, S_LICENSINGXML_VALID_jfieldId), JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
