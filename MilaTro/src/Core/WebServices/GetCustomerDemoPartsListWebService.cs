/*
 * Fetches the list of demo parts that a serial and product can claim. The constructor sets the
 * server address from the resolved localiser. GetCustomerDemoParts builds a relative query URL,
 * logs it at debug level and returns whatever the inherited GET helper yields.
 */
using System;
using System.Threading.Tasks;
using Brimeto.Logging;
using Mvx = MvvmCross.Mvx;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;

namespace MilaTro.Core.WebServices
{
    public class GetCustomerDemoPartsListWebService : BaseWebService<CustomerDemoParts>
    {
        public GetCustomerDemoPartsListWebService()
        {
            ServerUri = LicenseFolders.GetUriV3(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());
        }

        public async Task<WebServiceResult<CustomerDemoParts>> GetCustomerDemoParts(IRestClient restClient, string serial, string product, string hardware)
        {
            // the hardware is hardcoded because the web service fails if you send windows mobile
            hardware = "Android";

            // Because hardware was just set to a literal, only restClient, serial or product can
            // fail this check, and the caller's hardware argument never reaches the URL.
            if (restClient == null ||
                string.IsNullOrEmpty(serial) ||
                string.IsNullOrEmpty(product) ||
                string.IsNullOrEmpty(hardware))
            {
                throw new ArgumentNullException("One or more parameters of GetCustomerDemoParts is null or empty");
            }

            var url = string.Format("claim_demos.php?list&serial_no={0}&product={1}&hardware={2}", serial, product, hardware);

            // The debug check skips formatting the message when debug logging is off.
            if (Log.Instance<GetCustomerDemoPartsListWebService>(this).IsDebugEnabled)
            {
                Log.Instance<GetCustomerDemoPartsListWebService>(this).DebugFormat("Getting the list of customer demo parts that can be claimed {0}", url);
            }

            var resultResponse = await BuildAndExecuteGetRequest(restClient, url);
            return resultResponse;
        }
    }
}
