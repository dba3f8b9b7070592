/*
 * Fetches the list of products a serial number may install, with a GET on versionselection.php
 * against the activation URL set at construction. The query always names the android platform and
 * the current IM flavour from the platform support service. By default it uses the standard
 * licensing method and asks only for licensed products.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;
using MvvmCross;
using Brimeto.Logging;

namespace MilaTro.Core.WebServices
{
	public class AvailableProductsWebService : BaseWebService<AvailableProducts>
	{
		public AvailableProductsWebService()
		{
			ServerUri = Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetWebActivationServiceUrl();
		}

		public async Task<WebServiceResult<AvailableProducts>> GetAvailableProductsAsync(IRestClient restClient, string serialNumber, string windowsVersion = "", string hardware = "", 
			string licensingMethod = "standard", bool showLicensedOnly = true)
		{
			var resource = string.Format("versionselection.php?availableproductsalldivisions&serial={0}&hardware={1}&windows_version={2}&licensing_method={3}&taim_platform=android&im_brand={4}", 
				serialNumber, hardware, windowsVersion, licensingMethod, Mvx.IoCProvider.Resolve<IPlatformSupport>().CurrentIMFlavour.ToString());

			// With the default true, the flag is appended as a bare key with no value, e.g.
			// ...&im_brand=X&show_licensed_only, and passing false leaves it off.
			if (showLicensedOnly)
			{
				resource += "&show_licensed_only";
			}

			if (Log.Instance<AvailableProductsWebService>(this).IsDebugEnabled)
			{
				Log.Instance<AvailableProductsWebService>(this).DebugFormat("Downloading the List of Available products with request parameters {0}", resource);
			}

			return await BuildAndExecuteGetRequest(restClient, resource);
		}
	}
}
