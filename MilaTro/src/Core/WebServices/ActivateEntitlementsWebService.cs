/*
 * Activates a device's entitlements by posting a serial number, with optional product and
 * hardware, to the activate.php resource of the web activation service. The constructor takes the
 * server address from the localiser resolved through the MvvmCross container. The base class
 * builds, sends and parses the request into the typed result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;
using MvvmCross;
using Brimeto.Logging;

namespace MilaTro.Core.WebServices
{
	public class ActivateEntitlementsWebService : BaseWebService<ActivateEntitlementsResult>
	{
		public ActivateEntitlementsWebService()
		{
			ServerUri = Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetWebActivationServiceUrl();
		}

		public async Task<WebServiceResult<ActivateEntitlementsResult>> ActivateEntitlementsAsync(IRestClient restClient, string serialNumber, string product = "", string hardware = "")
		{
			var resource = string.Format("activate.php");
			var requestParams = new Dictionary<string, string>
			{
				{"activate", ""},
				{"serial_no", serialNumber},
				{"product", product},
				{"hardware", hardware}
			};

			// The joined key=value text is only built when debug logging is on.
			if (Log.Instance<ActivateEntitlementsWebService>(this).IsDebugEnabled)
			{
				Log.Instance<ActivateEntitlementsWebService>(this).DebugFormat("Activating unactivated entitlements with request parameters {0}", string.Join("&", requestParams.Select(p => p.Key + "=" + p.Value)));
			}

            return await BuildAndExecutePostWithPayloadRequest(restClient, resource, requestParams);
		}
	}
}
