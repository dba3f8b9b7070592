/*
 * Tells the server which version is selected for a device serial number by sending a GET request
 * to versionselection.php, relative to the ServerUri given at construction. Arguments are checked
 * first, then the request is logged and passed to the base class's BuildAndExecuteGetRequest,
 * whose result is returned unchanged.
 */
using System;
using Brimeto.Logging;
using Brimeto.WebUI;
using MilaTro.Core.Models;
using MilaTro.Core.WebServices.Interfaces;
using System.Threading.Tasks;

namespace MilaTro.Core.WebServices
{
    public class VersionSelectionWebService : BaseWebService<VersionSelection>
    {
        public VersionSelectionWebService(String serverUri)
        {
            this.ServerUri = serverUri;
        }

        public async Task<WebServiceResult<VersionSelection>> SetSelectedVersionAsync(
            IRestClient restClient, string serial, string version)
        {
            // A null or empty serial or version, or a null client, throws ArgumentException before
            // any request is sent. The message lists all three values.
            if (String.IsNullOrEmpty(serial) ||
                String.IsNullOrEmpty(version) ||
                restClient == null)
            {
                throw new ArgumentException(
                    String.Format("Invalid arguments" +
                    ": restClient:{0}, serial={1}, version={2}",
                    restClient, serial, version));
            }

            // For example, serial "A1" and version "2.0" give
            // "versionselection.php?setversion&serial=A1&version=2.0", with both values inserted
            // as given.
            String requestString = String.Format(
                "versionselection.php?setversion&serial={0}&version={1}",
                serial, version);

            Log.Instance<VersionSelectionWebService>(this).TraceFormat("Hitting the URL {0} with request parameters {1} to set the version in the server", this.ServerUri, requestString);
            var result = await this.BuildAndExecuteGetRequest(restClient, requestString);
            return result;
        }
    }
}
