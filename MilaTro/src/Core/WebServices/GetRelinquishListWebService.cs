using System;
using System.Threading.Tasks;

using MvvmCross;

using Brimeto.Logging;

using MilaTro.Core.Models;
using MilaTro.Core.WebServices.Interfaces;
using MilaTro.Core.Utils.Interfaces;

/*
    File Name       -   GetRelinquishListWebService.cs
    File Type       -   C#
    Description     -   Class that provides services to check the list of parts that can be relinqished
    Audit Trail     -   Date of Creation:3/01/21, Initial version.
*/

namespace MilaTro.Core.WebServices
{
    /// <summary>
    /// Class that provides services to check the list of parts that can be relinqished.
    /// </summary>
    public class GetRelinquishListWebService : BaseWebService<RelinquishParts>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public GetRelinquishListWebService()
        {
            //As it is the first time TIM will try to reach the server to download any content, retrieve the correct
            //server address from assets.
            ServerUri = LicenseFolders.serverUri(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());
        }

        /// <summary>
        /// Asynchronously getting the parts that can be relinqished from TID. We are getting the exception 
        /// in the calling function
        /// </summary>
        /// <returns> The parts that can be relinquished, as available from the server</returns>
        /// <param name="restClient">RestClient instance to hit the URL to get the list</param>
        /// <param name="serial">Serial number of the part.</param>
        /// <param name="product">Product of the part</param>
        /// <param name="harware">Hardware of the part</param>
        /// <param name="userID">UserID of the given user</param>
        /// <param name="tidUniqueID">Unique ID of the user.</param> 

        public async Task<WebServiceResult<RelinquishParts>> GetRelinquishParts(IRestClient restClient, String serial, String product, String harware, String userID, String tidUniqueID)
        {

            // tidUniqueID is not checked, so a null or empty value still produces a request with
            // an empty contactid parameter.
            if ((restClient == null) || (string.IsNullOrEmpty(serial))      || (string.IsNullOrEmpty(product)) || 
                (string.IsNullOrEmpty(harware)) || (string.IsNullOrEmpty(userID)))
            {
                // The message is passed as the parameter-name argument of ArgumentNullException,
                // so it appears as the parameter name rather than as the message text.
                throw new ArgumentNullException("One or more parameters of GetRelinquishParts is null or empty");
            }
            // The five values fill placeholders 0 to 4 in this order: serial, product, hardware,
            // user ID, then contact ID. None is URL-escaped.
            string stUrl = string.Format("relinquish_licenses.php?list&serial_no={0}&product={1}&hardware={2}&userid={3}&contactid={4}", 
                                                serial, product, harware, userID, tidUniqueID);

            // The check skips building the formatted log message when debug logging is off. The
            // logged string holds the user ID and contact ID.
            if (Log.Instance<GetRelinquishListWebService>(this).IsDebugEnabled)
            {
                Log.Instance<GetRelinquishListWebService>(this).DebugFormat("Getting the list of parts that can be relinqished with request parameters {0}", stUrl);
            }
            // Any exception raised while sending or reading the request is left for the caller to
            // handle.
            var webResult = await BuildAndExecuteGetRequest(restClient, stUrl);

            return webResult;

        }
    }
}
