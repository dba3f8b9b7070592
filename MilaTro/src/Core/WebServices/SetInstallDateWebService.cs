/*
 * Sends a set-install-date request. The constructor sets the server address from the resolved
 * localiser, and SetInstallDateAsync passes key/value pairs for activate.php to the inherited
 * payload helper.
 */
using Brimeto.Logging;
using Mvx = MvvmCross.Mvx;
using System.Collections.Generic;
using MilaTro.Core.Models;
using System.Threading.Tasks;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;

namespace MilaTro.Core.WebServices
{
    public class SetInstallDateWebService : BaseWebService<SetInstallDateResult>
    {
        public SetInstallDateWebService()
        {
            ServerUri = LicenseFolders.GetUriV3(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());
        }

        public async Task<WebServiceResult<SetInstallDateResult>> SetInstallDateAsync(IRestClient restClient,
            string serialNumber,
            string product,
            string hardware)
        {
            // With no format arguments, string.Format returns the text unchanged, so this is just
            // "activate.php".
            string url = string.Format("activate.php");
            // setinstalldate is sent with an empty value and works only as a marker. None of the
            // other values are validated before sending.
            var keyValuePairs = new Dictionary<string, string>
            {
                ["setinstalldate"] = "",
                ["serial_no"] = serialNumber,
                ["product"] = product,
                ["hardware"] = hardware
            };
            if (Log.Instance<SetInstallDateWebService>(this).IsDebugEnabled)
            {
                Log.Instance<SetInstallDateWebService>(this).DebugFormat("Setting install date request parameters {0}", keyValuePairs.ToString());
            }
            var resultResponse = await BuildAndExecutePostWithPayloadRequest(restClient, url, keyValuePairs);
            return resultResponse;
        }
    }
}
