using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Serialization;

using MvvmCross;

using MilaTro.Core.Models;
using MilaTro.Core.WebServices.Interfaces;
using MilaTro.Core.Utils.Interfaces;

using Brimeto.Logging;

using MvvmCross.Plugin.Messenger;
using ICSharpCode.SharpZipLib.Zip;

/*
    File Name       -   CheckSumWebService.cs
    File Type       -   C#
    Description     -   Class that provides services to query the checksum of a file from the server
    Audit Trail     -   Date of Creation:18/11/16, Initial version.
*/

namespace MilaTro.Core.WebServices
{
    /// <summary>
    /// Class that provides services to query the checksum of a file from the server
    /// </summary>
    public class CheckSumWebService : BaseWebService<Mdtp>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serverUri">providing a server address to download the image</param>
        public CheckSumWebService(string serverUri)
        {
            // Stored base address that the relative request string built in QueryChecksum is
            // appended to; it is logged alongside that string before each request.
            ServerUri = serverUri;
        }

        /// <summary>
        /// Asynchronously getting the CheckSum value for a given serial number and file from server.
        /// We are getting the exceptions in the calling function
        /// </summary>
        /// <returns> CheckSum value for the given serial number and MDTP </returns>
        /// <param name="restClient">RestClient instance to hit the URL to get the CheckSum value</param>
        /// <param name="fileName">The file name(MDTP) for which the CheckSum is required.</param>
        /// <param name="serialNumber">The device serial number that we need to register</param>
        public async Task<WebServiceResult<Mdtp>> QueryChecksum(IRestClient restClient, string fileName,  string serialNumber)
        {
            // Neither argument is escaped, so a file name or serial containing '&', '=' or '#'
            // would split or cut off the query string. No null check is made here; a null argument
            // formats as an empty value.
            string stUrl = string.Format("download.php?checksum&file={0}&serial_no={1}", fileName, serialNumber);
            Log.Instance<CheckSumWebService>(this).TraceFormat("Hitting the URL {0} with request parameters {1} to get the CheckSum Value", ServerUri, stUrl);
            // Any failure from the request propagates to the caller, which is expected to catch
            // it.
            var webResult = await BuildAndExecuteGetRequest(restClient, stUrl);
            return webResult;
        }
    }
}
