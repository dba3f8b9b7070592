using MilaTro.Core.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace MilaTro.Core.WebServices.Interfaces
{
    /// <summary>
    /// Interface for return objects from the many web services.
    /// </summary>
    /// <typeparam name="T">Type of the class that we process the response as.</typeparam>
    public interface IWebService<T>
    {
        /// <summary>
        /// Asynchronous interface call that process the Http response after the web service is invoked.
        /// </summary>
        /// <param name="response">Http response containing data from web service.</param>
        /// <returns>WebServiceResult containing success/failure of response.</returns>
        Task<WebServiceResult<T>> processResponse(WebServiceResult<HttpResponseMessage> response);
    }
}
