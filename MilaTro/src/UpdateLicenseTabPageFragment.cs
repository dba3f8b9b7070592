/*
 * Builds a tabbed pager of licence-related child fragments for one product and piece of hardware
 * held by the view model. OnCreateView makes sure a view model exists, then creates the three
 * child fragments and fills their argument bundles from view-model fields. It then places the
 * first tab, attaches the adapter and links the TabLayout. More tabs arrive later through the view
 * model's AddAdditionalTabs event, and AddTabIfMissing keeps repeated events from adding
 * duplicates. The event subscription made in OnCreateView is removed in OnDestroyView.
 */
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.App;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V7.App;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.ViewModels;
using MilaTro.Droid;
using MilaTro.Droid.Views.Fragments;
using System;

[MvxFragmentPresentation(FragmentHostViewType = typeof(AvailableVersionsFragment), FragmentContentId = Resource.Id.content_frame)]
[Android.Runtime.Register("milaTro.droid.views.UpdateLicenseTabPageView")]
//The default Register attribute calculates the name to use when exposing the type via JNI, which results in invalid characters 
//Using an explicit Register attribute with a valid name fixes random run-time crashes when viewing certain screens
internal class UpdateLicenseTabPageFragment : BaseFragment<UpdateLicenseTabPageViewModel>
{
	private ViewPager pager;
	private TabLayout tabLayout;

	/// <summary>
	/// The same three instances are handed to the adapter, so SetupTabs must create them and set
	/// their arguments before any tab is added.
	/// </summary>
	private PackageListFragment updateLicenseTabView;
	private RelinquishLicenseFragment resendLicensesTabView;
	private CreateCustomerDemoFragment recreateLicensesTabView;

	private UpdateLicenseTabsAdapter adapter;

	public override View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
	{
		var view=base.OnCreateView(inflater, container, savedInstanceState);
		// When no view model was supplied, one is loaded directly with null request parameters and
		// no saved state.
		if (ViewModel == null)
		{
			var viewModelLoader = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();
			ViewModel = viewModelLoader.LoadViewModel(new MvxViewModelRequest(typeof(UpdateLicenseTabPageViewModel), null, null), null, null) as UpdateLicenseTabPageViewModel;
		}
		var v = this.BindingInflate(Resource.Layout.UpdateLicenseTabPageView, null);

		pager = v.FindViewById<ViewPager>(Resource.Id.pager);

		// Order matters: SetupTabs builds the fragments, and the adapter must exist before
		// SetupViewPager adds tabs to it. The adapter uses ChildFragmentManager because the tabs
		// are fragments nested inside this one.
		SetupTabs();

		adapter = new UpdateLicenseTabsAdapter(ChildFragmentManager);

		SetupViewPager();

		tabLayout = v.FindViewById<TabLayout>(Resource.Id.tabLayout);

		tabLayout.SetupWithViewPager(pager);

		// Unsubscribed in OnDestroyView so that a torn-down view no longer receives tab changes.
		ViewModel.AddAdditionalTabs += OnAddAdditionalTabs;

		RetainInstance = true;

		return v;
	}

	public override void OnDestroyView()
	{
		UpdateLicenseTabPageViewModel viewModel = (UpdateLicenseTabPageViewModel)ViewModel;
		viewModel.AddAdditionalTabs -= OnAddAdditionalTabs;
		base.OnDestroyView();
	}

	private void SetupViewPager()
	{
		// This adds at most one tab. The install tab is used unless it is disabled; otherwise the
		// recreate tab is used, but only when the hardware supports customer demos. If neither
		// applies, the pager starts with no pages.
		if (!ViewModel._product.Config.DisableInstallTabForClaimDemo)
		{
			adapter.AddTab(updateLicenseTabView, Application.Context.Resources.GetString(Resource.String.tabItem_UpdateLicenses));
		}
		else if (ViewModel._product.Config.CreateCustomerDemoSupportedForHardware(ViewModel._hardware))
		{
			adapter.AddTab(recreateLicensesTabView, Application.Context.Resources.GetString(Resource.String.tabItem_RecreateOrUpdateLicenses));
		}

		pager.Adapter = adapter;
		// Keeps two pages on each side of the current one alive, so with at most three tabs every
		// tab stays loaded.
		pager.OffscreenPageLimit = 2;
	}

	private void OnAddAdditionalTabs()
	{
		// The recreate tab is added here only when the install tab exists. When the install tab is
		// disabled, SetupViewPager may already have made the recreate tab the first page.
		if (!ViewModel._product.Config.DisableInstallTabForClaimDemo)
		{
			if (ViewModel._product.Config.CreateCustomerDemoSupportedForHardware(ViewModel._hardware) && !ViewModel._product.Config.AdditionalTabsHidden)
			{
				adapter.AddTabIfMissing(recreateLicensesTabView, Application.Context.Resources.GetString(Resource.String.tabItem_RecreateOrUpdateLicenses));
			}
		}

		// The resend tab does not depend on the install flag. It is suppressed by either
		// AdditionalTabsHidden or RelinquishTabHidden.
		if (ViewModel._product.Config.RelinquishLicensesSupported && !ViewModel._product.Config.AdditionalTabsHidden && !ViewModel._product.Config.RelinquishTabHidden)
		{
			adapter.AddTabIfMissing(resendLicensesTabView, Application.Context.Resources.GetString(Resource.String.tabItem_ResendLicenses));
		}

		// Tells the pager, and through it the linked TabLayout, that pages were added.
		adapter.NotifyDataSetChanged();
	}

	private void SetupTabs()
	{
		updateLicenseTabView = new PackageListFragment();

		resendLicensesTabView = new RelinquishLicenseFragment();

		recreateLicensesTabView = new CreateCustomerDemoFragment();

		AddTabs();
	}

	private void AddTabs()
	{
		var viewModel = ViewModel;

		// Each tab gets its own Bundle of string keys. The install tab receives the full set of
		// product and configuration values, while the other two receive only identity fields.
		var versionTabPageViewModelParameterMap = new Bundle();
		versionTabPageViewModelParameterMap.PutString("versionKey", viewModel._versionKey);
		versionTabPageViewModelParameterMap.PutString("serial", viewModel._serial);
		versionTabPageViewModelParameterMap.PutString("productDemoLicense", viewModel._product.Config.ProductDemoLicenseName);
		versionTabPageViewModelParameterMap.PutString("hardware", viewModel._hardware);
		versionTabPageViewModelParameterMap.PutString("releaseNotesURL", viewModel._product.Config.ReleaseNotesURL);
		versionTabPageViewModelParameterMap.PutBoolean("issueAPKInstallWarningForProduct", viewModel._product.Config.IssueAPKLoadWarning);

		versionTabPageViewModelParameterMap.PutBoolean("issueAPKInstallWarningToCompleteLicensingForProduct", viewModel._product.Config.IsLicensedRequiringPreInstallCompleteLicensingMessage());

		versionTabPageViewModelParameterMap.PutString("deviceTypeStr", MilaTro.Core.Models.Enums.DeviceTypeEnumUtils.DeviceTypeAsString(viewModel._deviceType));

		// The minimum firmware key is set only on devices that connect to a receiver, so readers must allow it to
		// be absent.
		if (Mvx.IoCProvider.Resolve<IPlatformSupport>().DeviceSupportsConnectionsToReceiver)
		{
			versionTabPageViewModelParameterMap.PutString("minimumFirmwareVersionRequiredForProduct", viewModel._product.Config.MinimumMB2FirmwareVersionRequired);
		}

		versionTabPageViewModelParameterMap.PutBoolean("expandTreeNodesByDefault", viewModel._product.Config.ExpandTreeNodesByDefault);

		versionTabPageViewModelParameterMap.PutBoolean("isLicensedForProduct", viewModel._product.Config.IsLicensedForProduct);
		versionTabPageViewModelParameterMap.PutString("productType", viewModel._product.Key);
		versionTabPageViewModelParameterMap.PutString("productName", viewModel._product.Display);
		versionTabPageViewModelParameterMap.PutBoolean("doLanguagePackCheck", viewModel._product.Config.DoLanguagePackCheck);
		versionTabPageViewModelParameterMap.PutString("licensesToCheckForGenericAndroidHardwareOverride", viewModel._product.Config.LicensesToCheckForGenericAndroidHardwareOverride);
		versionTabPageViewModelParameterMap.PutString("divisionRootUrl", viewModel._product.DivisionRootUrl);
		versionTabPageViewModelParameterMap.PutBoolean("hardwareIsForProductAndroidBYODSubscriptionsOnly", viewModel._product.Config.HardwareIsForProductAndroidBYODSubscriptionsOnly(viewModel._hardware));

		Bundle viewModelParameterMap2 = new Bundle();
		viewModelParameterMap2.PutString("serial", viewModel._serial);
		viewModelParameterMap2.PutString("productType", viewModel._product.Key);
		viewModelParameterMap2.PutString("productName", viewModel._product.Display);
		viewModelParameterMap2.PutString("hardware", viewModel._hardware);
		viewModelParameterMap2.PutString("divisionRootUrl", viewModel._product.DivisionRootUrl);
		// Arguments are assigned here, before SetupViewPager adds the fragments, because a
		// fragment's arguments cannot be replaced once it is attached and its state has been
		// saved.
		updateLicenseTabView.Arguments = versionTabPageViewModelParameterMap;

		recreateLicensesTabView.Arguments = viewModelParameterMap2;
		Bundle viewModelParameterMap3 = new Bundle();
		viewModelParameterMap3.PutString("serial", viewModel._serial);
		viewModelParameterMap3.PutString("hardware", viewModel._hardware);
		viewModelParameterMap3.PutString("productType", viewModel._product.Key);
		viewModelParameterMap3.PutString("divisionRootUrl", viewModel._product.DivisionRootUrl);
		resendLicensesTabView.Arguments = viewModelParameterMap3;
	}
}
