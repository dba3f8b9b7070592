/*
 * Asks the licensing server to relinquish licences for a list of part numbers. The constructor
 * takes the server URI from the ILanguageLocaliser resolved through the MvvmCross IoC container,
 * so that service must be registered first. RelinquishLicense checks its inputs, builds a JSON
 * body of part numbers by hand, puts the other identifiers in the query string, and sends both
 * through the base class with a JSON content type.
 */
using System;
using System.Text;
using Brimeto.WebUI;
using Newtonsoft.Json;
using System.Collections.Generic;
using MvvmCross;
using System.Threading.Tasks;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MilaTro.Core.WebServices.Interfaces;
using MilaTro.Core.Models;

namespace MilaTro.Core.WebServices
{
    public class RelinquishProdroctsLicenseWebService : BaseWebService<RelinquishLicenseResult>
    {
        #region Constructors
        public RelinquishProdroctsLicenseWebService()
        {
            ServerUri = Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetLicensingServerURI();
        }
        #endregion

        #region Methods
        public async Task<WebServiceResult<RelinquishLicenseResult>> RelinquishLicense(IRestClient restClient, string serial, string product, List<string> productList, string hardware, string userID, string tidUniqueID)
        {
            // tidUniqueID is not checked, so a null value is formatted as an empty contactid.
            if (restClient == null || string.IsNullOrEmpty(serial) || string.IsNullOrEmpty(product) || productList == null || productList.Count == 0 || string.IsNullOrEmpty(hardware) || string.IsNullOrEmpty(userID))
            {
                 throw new ArgumentException("One or more function parameters of RelinquishLicense are empty");
            }

            StringBuilder postStringBuilder = new StringBuilder("{ \"partNumbers\" : [");
            // The separator is empty for the first item and a comma after it, so a list of A and B
            // gives { "partNumbers" : ["A","B"] }.
            var prodStringPrepend = "";
            foreach (var stringValue in productList)
            {
                postStringBuilder.Append(prodStringPrepend + "\"" + stringValue + "\"");
                prodStringPrepend = ",";
            }

            postStringBuilder.Append("] }");
            
            // The relinquish flag is empty, and tidUniqueID is sent as contactid.
            var requestParameters = string.Format("relinquish_licenses.php?relinquish=&serial_no={0}&product={1}&hardware={2}&userid={3}&contactid={4}", serial, product, hardware, userID, tidUniqueID);
            Logger.TraceFormat("Hitting the URL {0} with request parameters {1} to relinquish product licence", ServerUri, requestParameters);
            // execute the web service
            var webServiceResult = await BuildAndExecuteSendRequest(restClient, requestParameters, postStringBuilder.ToString(), "application/json");

            return webServiceResult;
        }
        #endregion
    }
}
