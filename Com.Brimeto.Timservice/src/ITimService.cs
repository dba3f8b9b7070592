using System;

internal delegate bool _JniMarshal_PPILLI_Z (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, IntPtr p2, int p3);
internal delegate IntPtr _JniMarshal_PPLL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate IntPtr _JniMarshal_PPL_L (IntPtr jnienv, IntPtr klass, IntPtr p0);
internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);

namespace Com.Brimeto.Timservice {
	/// <summary>
	///   <para>Binder interface of the service to allow clients to bind to it and get all the informations like licensed features and their validity.</para>
	/// </summary>
	/// <java-name>
	///   com/brimeto/timservice/ITimService
	/// </java-name>
	[global::Android.Runtime.Register ("com/brimeto/timservice/ITimService", "", "Com.Brimeto.Timservice.ITimServiceInvoker")]
	public interface ITimService : global::Android.OS.IInterface {
		/// <summary>
		///   <para>Request The License State For Requested Feature/Product.</para>
		/// </summary>
		/// <java-name>
		///   canIRun
		/// </java-name>
		[global::Android.Runtime.Register ("canIRun", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetCanIRun_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		global::Com.Brimeto.Timservice.LicenseState CanIRun (string p0);
		/// <summary>
		///   <para>Get information bundled with the license for a certain GUID, e.g. like a GIS client might need</para>
		/// </summary>
		/// <java-name>
		///   getApplicationDataForGUID
		/// </java-name>
		[global::Android.Runtime.Register ("getApplicationDataForGUID", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetApplicationDataForGUID_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		string GetApplicationDataForGUID (string p0);
		/// <summary>
		///   <para>Get information of the license for a certain GUID</para>
		/// </summary>
		/// <java-name>
		///   getLicenseTypeForGUID
		/// </java-name>
		[global::Android.Runtime.Register ("getLicenseTypeForGUID", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetLicenseTypeForGUID_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		string GetLicenseTypeForGUID (string p0);
		/// <java-name>
		///   getWarrantyExpiryDate
		/// </java-name>
		[global::Android.Runtime.Register ("getWarrantyExpiryDate", "(Ljava/lang/String;)Ljava/lang/String;", "GetGetWarrantyExpiryDate_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		string GetWarrantyExpiryDate (string p0);
		/// <java-name>
		///   isEntitlementDateValid
		/// </java-name>
		[global::Android.Runtime.Register ("isEntitlementDateValid", "(Ljava/lang/String;Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetIsEntitlementDateValid_Ljava_lang_String_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		global::Com.Brimeto.Timservice.LicenseState IsEntitlementDateValid (string p0, string p1);
		/// <summary>
		///   <para>Update the license file.</para>
		/// </summary>
		/// <java-name>
		///   updateLicenseFile
		/// </java-name>
		[global::Android.Runtime.Register ("updateLicenseFile", "(Ljava/lang/String;)Lcom/brimeto/timservice/LicenseState;", "GetUpdateLicenseFile_Ljava_lang_String_Handler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
		global::Com.Brimeto.Timservice.LicenseState UpdateLicenseFile (string p0);
		/// <summary>
		/// Read-only property that maps to the Java getter getLicenseFile with no arguments. Each
		/// read makes a call to the Java side.
		/// </summary>
		string LicenseFile {
			[global::Android.Runtime.Register ("getLicenseFile", "()Ljava/lang/String;", "GetGetLicenseFileHandler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
			get;
		}
		/// <summary>
		/// Maps to getSerialNumber. Like LicenseFile, it has no setter because the Java interface
		/// declares only the getter.
		/// </summary>
		string SerialNumber {
			[global::Android.Runtime.Register ("getSerialNumber", "()Ljava/lang/String;", "GetGetSerialNumberHandler:Com.Brimeto.Timservice.ITimServiceInvoker, AIDLService")]
			get;
		}
	}
}
