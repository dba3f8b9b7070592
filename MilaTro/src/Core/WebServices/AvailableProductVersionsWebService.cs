/*
 * Asks a server which product versions are available for a given serial, product and hardware
 * combination. The caller supplies the REST client. This code builds the query path, logs it, and
 * passes it to the inherited GET helper, which returns the typed result.
 */
using System;
using System.Threading.Tasks;
using Brimeto.Logging;
using MilaTro.Core.Models;
using MilaTro.Core.WebServices.Interfaces;

namespace MilaTro.Core.WebServices
{
    public class AvailableProductVersionsWebService : BaseWebService<AvailableProductVersions>
    {
        public AvailableProductVersionsWebService(string serverUri)
        {
			ServerUri = serverUri;
        }

        public async Task<WebServiceResult<AvailableProductVersions>> FetchProductVersions(IRestClient restclient, string serial, string product, string hardware, string additionalhardware)
        {
			// Missing hardware filters are sent as empty query values, so both parameters always
			// appear in the path.
			if (hardware == null) hardware = String.Empty;
			if (additionalhardware == null) additionalhardware = String.Empty;

			string relativePath = String.Format("versionselection.php?availableversionsforproduct&serial={0}&product={1}&hardware={2}&additional_hardware_filter={3}", serial,
				product,
				hardware,
				additionalhardware);
			Log.Instance<AvailableProductVersionsWebService>(this).DebugFormat("Hitting the URL {0} with request parameters {1} to get the available product versions", ServerUri, relativePath);
            return await BuildAndExecuteGetRequest(restclient, relativePath);
		}
    }
}
