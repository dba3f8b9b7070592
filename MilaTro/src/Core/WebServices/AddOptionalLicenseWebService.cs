/*
 * Adds an optional licence to a serial number with a GET on optional_licenses.php, whose query
 * carries the serial, the part number and a fixed contact id. The base class sends it to the
 * activation URL set at construction.
 */
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices.Interfaces;
using MvvmCross;
using Brimeto.Logging;

namespace MilaTro.Core.WebServices
{
	public class AddOptionalLicenseWebService : BaseWebService<AddOptionalLicenseResult>
	{
		public AddOptionalLicenseWebService()
		{
			ServerUri = Mvx.IoCProvider.Resolve<ILanguageLocaliser>().GetWebActivationServiceUrl();
		}
		public async Task<WebServiceResult<AddOptionalLicenseResult>> AddOptionalLicenseAsync(IRestClient restClient, string serialNumber, string partNumber)
		{
			var resource = string.Format("optional_licenses.php?add&serial_no={0}&partnumber={1}&contactid={2}", serialNumber, partNumber, "TIM-A");
			// Escaping the whole formatted string turns a space inside a value into %20 but leaves
			// the ?, & and = separators intact.
			resource = System.Uri.EscapeUriString(resource); //escape special characters

			if (Log.Instance<AddOptionalLicenseWebService>(this).IsDebugEnabled)
			{
				Log.Instance<AddOptionalLicenseWebService>(this).DebugFormat("Adding Optional license with request params {0}", resource);
			}

            return await BuildAndExecuteGetRequest(restClient, resource);
		}
	}
}
