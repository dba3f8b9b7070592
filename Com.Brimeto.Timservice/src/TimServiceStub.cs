/*
 * Gives managed code an abstract class to subclass for the Java Binder class registered below,
 * whose members are the TIM service's license and device queries. A subclass supplies every
 * abstract member; AsBinder returns the object itself, because the Stub is the Binder. The Java
 * class handle is looked up on first use and kept in a static field, and ThresholdClass and
 * ThresholdType report that class and this managed type to the Android runtime.
 */
using System;
using Android.Runtime;

namespace Com.Brimeto.Timservice {
	// Binding of com.brimeto.timservice.ITimService$Stub, the Binder that implements the TIM service interface.
	[global::Android.Runtime.Register ("com/brimeto/timservice/ITimService$Stub", DoNotGenerateAcw=true)]
	public abstract class TimServiceStub : global::Android.OS.Binder, global::Com.Brimeto.Timservice.ITimService {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			// FindClass fills java_class_handle on the first call and returns the stored handle
			// after that, so the class is looked up once per process.
			get { return JNIEnv.FindClass ("com/brimeto/timservice/ITimService$Stub", ref java_class_handle); }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TimServiceStub); }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer states whether this peer takes over
		/// javaReference or leaves it with the caller.
		/// </summary>
		protected TimServiceStub (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public abstract string LicenseFile { get; }

		public abstract string SerialNumber { get; }

		public abstract global::Com.Brimeto.Timservice.LicenseState CanIRun (string p0);

		public abstract string GetApplicationDataForGUID (string p0);

		public abstract string GetLicenseTypeForGUID (string p0);

		public abstract string GetWarrantyExpiryDate (string p0);

		public abstract global::Com.Brimeto.Timservice.LicenseState IsEntitlementDateValid (string p0, string p1);

		public abstract global::Com.Brimeto.Timservice.LicenseState UpdateLicenseFile (string p0);

		// The Stub is the Binder itself.
		[Register ("asBinder", "()Landroid/os/IBinder;", "")]
		public global::Android.OS.IBinder AsBinder ()
		{
			return this;
		}
	}
}
