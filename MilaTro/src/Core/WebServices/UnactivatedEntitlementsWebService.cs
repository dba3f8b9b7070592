/*
 * Downloads the entitlements of a serial number that are not yet activated, with a GET on
 * activate.php using the unactivated query key. The query uses the same resource and parameter
 * names as the activation POST, but sends them in the URL instead of a payload.
 */
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;
using MvvmCross;
using Brimeto.Logging;

namespace MilaTro.Core.WebServices
{
	public class UnactivatedEntitlementsWebService : BaseWebService<UnactivatedEntitlements>
	{
		public UnactivatedEntitlementsWebService()
		{
			ServerUri = Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetWebActivationServiceUrl();
		}

		public async Task<WebServiceResult<UnactivatedEntitlements>> GetUnactivatedEntitlementsAsync(IRestClient restClient, string serialNumber, string product = "", string hardware = "")
		{
			// An omitted product or hardware leaves an empty value, e.g.
			// activate.php?unactivated&serial_no=123&product=&hardware=.
			var resource = string.Format("activate.php?unactivated&serial_no={0}&product={1}&hardware={2}", serialNumber, product, hardware);

			if (Log.Instance<UnactivatedEntitlementsWebService>(this).IsDebugEnabled)
			{
				Log.Instance<UnactivatedEntitlementsWebService>(this).DebugFormat("Downloading the List of Unactivated entitlements with request parameters {0}", resource);
			}

			return await BuildAndExecuteGetRequest(restClient, resource);
		}
	}
}
