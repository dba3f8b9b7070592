using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Serialization;

using MvvmCross;

using MilaTro.Core.Models;
using MilaTro.Core.WebServices.Interfaces;

using Brimeto.Logging;
using MilaTro.Core.Utils.Interfaces;

/*
    File Name       -   AvailableLicensedAppVersionWebService.cs
    File Type       -   C#
    Description     -   Class that provides services to check the availability of the latest licensed 
                        Android Installation Manager from the server
    Audit Trail     -   Date of Creation:13/05/20, Initial version.
*/

namespace MilaTro.Core.WebServices
{
    /// <summary>
    /// Class that provides services to check the availability of Android Installation Manager from the server
    /// </summary>
    public class AvailableLicensedAppVersionWebService : BaseWebService<LatestAndroidLicensedVersion>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AvailableLicensedAppVersionWebService()
        {
            //As it is the first time TIM will try to reach the server to download any content, retrieve the correct
            //server address from assets.
            ServerUri = LicenseFolders.serverUri(Mvx.IoCProvider.Resolve<ILanguageLocaliser>());
        }
        /// <summary>
        /// Asynchronously getting the Android Installation Manager details from TID. We are getting the exception 
        /// in the calling function
        /// </summary>
        /// <returns> TIM details which is available from the server</returns>
        /// <param name="restClient">RestClient instance to hit the URL to get the available TIM details</param>
        /// <param name="serialNumber">Local device serial number</param>

        public async Task<WebServiceResult<LatestAndroidLicensedVersion>> GetCurrentAvailableLicensedVersion(IRestClient restClient, string serialNumber)
        {

            // Both values are required: a null client cannot send the request and an empty serial
            // would yield a query with no device. Note this throws ArgumentException, not
            // ArgumentNullException.
            if ((restClient == null) || string.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("One or more function parameters of GetCurrentAvailableVersion is null and empty");
            }
            // The platform parameter is fixed to android so the server answers only for this
            // build's installer. The serial is inserted unescaped, so reserved URL characters in
            // it would alter the query.
            string stUrl = string.Format("check_updated_installer.php?installationmanager&serial={0}&taim_platform=android", serialNumber);

            // Logs the base address and the relative request separately; the full address is their
            // combination.
            Log.Instance<AvailableLicensedAppVersionWebService>(this).TraceFormat("Hitting the URL {0} with request parameters {1} to get the current available licensed application version", ServerUri, stUrl);

            // Exceptions from the request are not caught here and reach the calling function.
            var webResult = await BuildAndExecuteGetRequest(restClient, stUrl);

            return webResult;

        }
    }
}
