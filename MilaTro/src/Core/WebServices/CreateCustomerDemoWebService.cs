/*
 * Claims a customer demo. The constructor sets the server address from the localiser resolved
 * through MvvmCross. CreateCustomerDemo checks its arguments, builds a relative claim URL from
 * them, and hands that URL to the inherited send helper with the demo string as a JSON body. It
 * returns that helper's result unchanged.
 */
using Brimeto.Logging;
using Mvx = MvvmCross.Mvx;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;
using System;
using System.Threading.Tasks;

namespace MilaTro.Core.WebServices
{
    public class CreateCustomerDemoWebService : BaseWebService<CreateCustomerDemoResult>
    {
        public CreateCustomerDemoWebService()
        {
            // Resolving ILanguageLocaliser here means the IoC container must already hold it when
            // this service is constructed.
            ServerUri = LicenseFolders.GetUriV3(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());
        }

        public async Task<WebServiceResult<CreateCustomerDemoResult>> CreateCustomerDemo(IRestClient restClient,
            string serial,
            string product,
            string demo,
            string hardware,
            string userID,
            string tidUniqueID)
        {
            // tidUniqueID is not checked here; if it is null, string.Format writes it as an empty
            // contactid value.
            if (restClient == null ||
                string.IsNullOrEmpty(serial) ||
                string.IsNullOrEmpty(product) ||
                string.IsNullOrEmpty(demo) ||
                string.IsNullOrEmpty(hardware) ||
                string.IsNullOrEmpty(userID))
            {
                throw new ArgumentException("One or more function parameters of CreateCustomerDemo are empty");
            }
            var url = string.Format("claim_demos.php?claim=&serial_no={0}&product={1}&hardware={2}&userid={3}&contactid={4}", serial, product, hardware, userID, tidUniqueID);


            var resultResponse = await BuildAndExecuteSendRequest(restClient, url, demo, "application/json");
            return resultResponse;
        }
    }
}
