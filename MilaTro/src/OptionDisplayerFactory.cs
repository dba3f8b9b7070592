/*
 * Picks the version checker for a target-version location from its type string and resolves
 * platform services from the MvvmCross IoC container. contextPath and keyMapper are read only when
 * a checker is created, so assigning them later does not reach checkers that already exist.
 */
using System;
using Android;
using MvvmCross;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;

internal class OptionDisplayerFactory
{
	#region fields
	public static License license = null;
	public static String contextPath = null;
	public static ReceiverOptionToKeyMapper keyMapper = null;
	#endregion

	public static ILatestVersionChecker CreateDisplayer (TargetVersionLocation tvl)
	{
		// A missing location gets a NullOptionDisplayer instead of null.
		if (tvl == null)
			return new NullOptionDisplayer ();
		switch (tvl.type) {
		case "android_version_code":
		case "android":
			return new ApkInstaller (Mvx.IoCProvider.Resolve<IPackageManager> ());
			
		case "special":
			return new FirmwareVersionChecker (Mvx.IoCProvider.Resolve<ILanguageLocaliser> (), Mvx.IoCProvider.Resolve<IPlatformSupport> (), contextPath);
			
		case "receiver_license":
		case "receiver_composite_key":
			return new ReceiverInstallChecker (keyMapper);
			
		case "local_csd":
		case "local_language":
		case "local_signature_file":
		case "local_version_file":
			return new ZipUnpacker (tvl.Value);
			
		case "local_antenna":
			return new FileCopier ();
	
		// An unrecognised type returns null, unlike a null location.
		default:
			return null;
	
		}
	}
}
