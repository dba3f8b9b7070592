using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MilaTro.Core.WebServices.Interfaces
{
    /// <summary>
    /// Generic RestClient that will be used to return data from all web requests.
    /// It should be useable to GET, POST, DOWNLOAD and PUT.
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// Execute the get method with stipulated parameters.
        /// </summary>
        /// <param name="serverUri">The server URI.</param>
        /// <param name="getParams">The parameters.</param>
        /// <returns>string containing response from server</returns>
        Task<WebServiceResult<HttpResponseMessage>> ExecuteGetAsync(string serverUri, string getParams);

        /// <summary>
        /// Executes asynchronous call to download file from web to destination path specified.
        /// </summary>
        /// <param name="serverUri">Server URI plus root path (without file name segment)</param>
        /// <param name="getParams">Remaining URI segment including file name</param>
        /// <param name="destinationPath">Destination path ending with filename and extension</param>
        /// <param name="size">Download Size</param>
        /// <returns>Success/Failure of download response</returns>
        Task<WebServiceResult<DownloadCompletionResult>> DownloadToFileAsync(string serverUri, string getParams, string destinationPath, long size, Action<int> progressCallback);

        /// <summary>
        /// Execute the POST method with stipulated parameters and payload.
        /// </summary>
        /// <param name="serverUri">The server URI.</param>
        /// <param name="postParams">The parameters.</param>
        /// <param name="data">The data (payload) - already in Json</param>
        /// <param name="contentType">The content type attribute of the headers.</param>
        /// <returns>string containing response from server</returns>
        Task<WebServiceResult<HttpResponseMessage>> ExecuteSendAsync(string serverUri, string postParams, string data, string contentType);

        /// <summary>
        /// Execute the POST method with stipulated parameters and payload.
        /// </summary>
        /// <param name="serverUri">The server URI.</param>
        /// <param name="postParams">The parameters.</param>
        /// <param name="dicPayload">The body with the forms-urlencoded payload</param>
        /// <returns>string containing response from server</returns>
        Task<WebServiceResult<HttpResponseMessage>> ExecutePostWithPayloadAsync(string serverUri, string postParams, System.Collections.Generic.Dictionary<string, string> dicPayload);
    }
}
