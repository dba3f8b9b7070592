/*
 * Downloads server files for a serial number by first asking a checksum service for the file's
 * size and MD5, then requesting download.php from offset 0 for exactly that size.
 * DownloadPackageXML returns the GET response typed as T, while DownloadInstallEntryFromServer
 * writes the file into the temp downloads folder and returns its local path. Both public methods
 * throw ArgumentException for a null client or an empty filename or serial, and they return a
 * checksum failure as the error of their own result.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Brimeto.Logging;
using MilaTro.Core.Application;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Utils;
using MilaTro.Core.WebServices.Interfaces;
using MvvmCross;

namespace MilaTro.Core.WebServices
{
	public class PackageListDownloadWebService<T> : BaseWebService<T>
	{
		//T is the return type of this web service
		private string downloadsFolder;
		/// <summary>
		/// Resolves the downloads folder through the MvvmCross IoC container, so IApplicationPaths
		/// must be registered before this service is constructed.
		/// </summary>
		public PackageListDownloadWebService(String serverUri)
		{
			this.ServerUri = serverUri;
			IApplicationPaths applicationPaths = Mvx.IoCProvider.Resolve<IApplicationPaths>();
			this.downloadsFolder = applicationPaths.TempDownloadsAbsolutePath;
		}

		public async Task<WebServiceResult<T>> DownloadPackageXML(IRestClient restClient, string serial, string filename = "downloads/xml")
		{
			if ((restClient != null) && !string.IsNullOrEmpty(filename) && string.IsNullOrEmpty(serial) == false)
			{
				// The checksum query has to run first because its reported size decides how many
				// bytes the download request asks for.
				WebServiceResult<Mdtp> checkResult = await this.DownloadChecksum(restClient, filename, serial);
				if (checkResult.Error != null)
				{
					return new WebServiceResult<T>() { Error = checkResult.Error };
				}

				long offset = 0;
				// The whole file is requested in one call, e.g. a reported size of 2048 gives
				// offset=0&size=2048.
				long size = Convert.ToInt64(checkResult.Result.checksum.size);
				String actualUri = string.Format("download.php?file={0}&serial_no={1}&offset={2}&size={3}", filename, serial, offset, size);
				Log.Instance(this).TraceFormat("Hitting the URL {0} with request parameters {1} to get the list of Packages available for download", this.ServerUri, actualUri);
				WebServiceResult<T> result = await this.BuildAndExecuteGetRequest(restClient, actualUri);

				return result;
			}
			else
			{
				var message = string.Format("One or more parameters are Invalid. RestClient={0}, fileName={1}, serialNumber={2}", restClient, filename, serial);
				throw new ArgumentException(message);
			}
		}


		private String GetLocalPathAndCreateFolderIfRequired(String fileName)
		{
			// Only the last path segment is kept, so "downloads/xml" is saved as "xml" directly
			// inside downloadsFolder and server subfolders are never recreated locally.
			var splitFile = fileName.Split('/');
			if (splitFile.Length > 1)
			{
				fileName = splitFile[splitFile.Length - 1];
			}
			if (Directory.Exists(downloadsFolder) == false)
			{
				Directory.CreateDirectory(downloadsFolder);
			}

			var localPath = Path.Combine(downloadsFolder, fileName);

			return localPath;
		}

		public async Task<WebServiceResult<String>> DownloadInstallEntryFromServer(IRestClient restClient, String filename, String serial, Action<int> progressCallback)
		{
			if ((restClient != null) && !string.IsNullOrEmpty(filename) && string.IsNullOrEmpty(serial) == false)
			{
				var checkResult = await this.DownloadChecksum(restClient, filename, serial);
				if (checkResult.Error != null)
				{
					return new WebServiceResult<string>() { Error = checkResult.Error };
				}

				long offset = 0;
				long completeFileSize = Convert.ToInt64(checkResult.Result.checksum.size);
				String checksum = checkResult.Result.checksum.md5;
				String localPath = GetLocalPathAndCreateFolderIfRequired(filename);

				FileInfo localFile = new FileInfo(localPath);
				bool alreadyDownloaded = false;
				// A missing local file leaves alreadyDownloaded false, which forces a download.
				if (localFile.Exists)
				{
					alreadyDownloaded = completeFileSize == localFile.Length;
				}

				// Because of short-circuit evaluation, the MD5 of the local file is only computed
				// when its length already equals the server size, which avoids hashing files that
				// clearly differ.
				if (alreadyDownloaded && checksum == ComputeMD5Utils.ComputeMD5(localPath))
				{
					return new WebServiceResult<String>() { Result = localPath };
				}

				// A size or MD5 mismatch starts a full download from offset 0 rather than resuming
				// from the existing local bytes.
				var result = await this.DownloadFileFromServer(restClient, filename, serial, offset, completeFileSize, progressCallback);
				return result;
			}
			else
			{
				var message = string.Format("One or more parameters are Invalid. RestClient={0}, fileName={1}, serialNumber={2}", restClient, filename, serial);
				throw new ArgumentException(message);
			}
		}

		/*
		 * File Packages Download
		 */

		private async Task<WebServiceResult<Mdtp>> DownloadChecksum(IRestClient restClient, String filename, String serial)
		{
			// A new checksum service is created on each call, using this service's ServerUri.
			CheckSumWebService request = new CheckSumWebService(this.ServerUri);
			WebServiceResult<Mdtp> result = await request.QueryChecksum(restClient, filename, serial);

			return result;
		}

		private async Task<WebServiceResult<String>> DownloadFileFromServer(IRestClient restClient, String fileName, String serialNumber, long offset, long size, Action<int> progressCallback)
		{
			// A reported size of zero fails this check, so an empty server file ends in
			// ArgumentException instead of a result.
			if (size > 0 && offset >= 0)
			{
				String actualUri = string.Format("download.php?file={0}&serial_no={1}&offset={2}&size={3}", fileName, serialNumber, offset, size);

				String localPath = GetLocalPathAndCreateFolderIfRequired(fileName);
				Log.Instance(this).TraceFormat("Hitting the URL {0} with request parameters {1} to download the file {2}", this.ServerUri, actualUri, fileName);

				var completionResult = await restClient.DownloadToFileAsync(this.ServerUri, actualUri, localPath, size, progressCallback);

				if (completionResult.Result == DownloadCompletionResult.DOWNLOAD_SUCCESSFUL)
				{
					return new WebServiceResult<String>() { Result = localPath };
				}

				if (completionResult.Result == DownloadCompletionResult.DOWNLOAD_ERROR)
				{
					return new WebServiceResult<string>() { Error = completionResult.Error };
				}

				// Any completion state other than success or error yields null, so callers of
				// DownloadInstallEntryFromServer must handle a null result as well as an Error.
				return null;
			}
			else
			{
				var message = string.Format("One or more parameters are Invalid. RestClient={0}, fileName={1}, serialNumber={2}, offset={3}, size={4}", restClient, fileName, serialNumber, offset, size);
				throw new ArgumentException(message);
			}
		}
	}
}
