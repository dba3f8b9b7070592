/*
 * Fetches organisation details for a device serial by sending a GET for a relative drp2.php path
 * on ServerUri, and returns the base service's result typed as DRP.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MilaTro.Core.WebServices;
using MilaTro.Core.WebServices.Interfaces;
using MilaTro.Core.Models;

namespace MilaTro.Core.WebServices
{
    public class GetOrganisationWebService : BaseWebService<DRP>
    {
        #region Constructors
        /// <summary>
        /// The caller supplies the server URI at construction, so it must be set before
        /// GetProxyServerDetails runs.
        /// </summary>
        public GetOrganisationWebService(string serverUri)
        {
            ServerUri = serverUri;
        }
        #endregion


        #region Methods
        public async Task<WebServiceResult<DRP>> GetProxyServerDetails(IRestClient restClient, string serial)
        {
            // A null client or empty serial throws ArgumentException before any request, and both
            // values go into the message.
            if (restClient == null || string.IsNullOrEmpty(serial))
            {
                var exceptionMsg = string.Format("One or more input parameters are not valid restClient={0},serial={1}",restClient,serial);
                throw new ArgumentException(exceptionMsg);
            }

            // The organisation flag has no value, so serial 1234 gives
            // drp2.php?organisation&serial=1234.
            var requestParameters = string.Format("drp2.php?organisation&serial={0}", serial);
            Logger.TraceFormat("Hitting the URL {0} with request parameters {1} to get the Organisation Details", ServerUri, requestParameters);
            var webServiceResult = await BuildAndExecuteGetRequest(restClient, requestParameters);
            return webServiceResult;
        }

        #endregion
    }
}
