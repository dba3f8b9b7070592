/*
 * Wraps a single HttpClient for GETs, string-body POSTs, form-encoded POSTs and streamed file
 * downloads, packing each outcome into a WebServiceResult whose Error is built by HandleException
 * from localised strings. Requests read a shared cancellation token. CancelDownload, run by the
 * messenger when an AbortMessage arrives, cancels that token and installs a fresh one.
 * DownloadToFileAsync races the streaming download against a TaskCompletionSource tied to that
 * token, so an abort ends the wait even while a read is blocked. MakeFinalUri builds every request
 * URL and must succeed before any request is made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using MvvmCross;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Brimeto.Logging;
using Brimeto.WebUI;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;
using MilaTro.Core.Models.Messages;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MilaTro.Core.WebServices.Interfaces;

namespace MilaTro.Core.WebServices
{
    public class RestClient : IRestClient
    {
        /// <summary>
        /// One client serves every request from this instance, so Accept values added in
        /// ExecuteSendAsync stay on it for later calls too.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Read by each request when it starts; CancelDownload swaps it, so requests already
        /// running keep watching the old, cancelled token.
        /// </summary>
        private CancellationToken _cancellationToken;
        private CancellationTokenSource _cancellationTokenSource;
        private readonly IMvxMessenger _messenger;
        private readonly ILanguageLocaliser _languageLocaliser;
        /// <summary>
        /// Kept so the finalizer can unsubscribe this instance's AbortMessage handler.
        /// </summary>
        private readonly MvxSubscriptionToken _token;

        /// <summary>
        /// Resolves the messenger and localiser from the Mvx IoC container, so both must be
        /// registered before a RestClient is created.
        /// </summary>
        public RestClient()
        {
            _httpClient = new HttpClient();
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _languageLocaliser = Mvx.IoCProvider.Resolve<ILanguageLocaliser>();
            _token = _messenger.Subscribe<AbortMessage>(CancelDownload);
        }

        ~RestClient()
        {
            _messenger.Unsubscribe<AbortMessage>(_token);
        }

        private void CancelDownload(AbortMessage obj)
        {
            // One token serves every request on this instance, so an abort also cancels GETs made
            // with it. A fresh source is made after each abort so later requests can still run.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
        }

        private string MakeFinalUri(string serverUri, string requestParams)
        {
            if (!string.IsNullOrEmpty(serverUri) && !string.IsNullOrEmpty(requestParams))
            {
                return serverUri + requestParams;
            }
            else
            {
                throw new ArgumentNullException("ServerUri and RequestParams should not be null or empty.");
            }
        }

        /// <summary>
        /// Catches every exception, so callers read the outcome from Result (successful, error or
        /// cancelled) rather than from a thrown exception.
        /// </summary>
        public async Task<WebServiceResult<DownloadCompletionResult>> DownloadToFileAsync(string serverUri, string requestParams,
                                                             string destinationPath, long size, Action<int> progressCallback)
        {
            WebServiceResult<DownloadCompletionResult> result = null;
            TaskCompletionSource<WebServiceResult<DownloadCompletionResult>> taskCompletionSource = null;
            try
            {
                taskCompletionSource = new TaskCompletionSource<WebServiceResult<DownloadCompletionResult>>();
                // Binds to the token current at this moment; cancelling it cancels the completion
                // source, which lets WhenAny return before the HTTP work notices.
                _cancellationToken.Register(() => taskCompletionSource.TrySetCanceled());
                var webServiceResultTask = DownloadToFileInternalAsync(serverUri, requestParams, destinationPath, size, progressCallback);
                // WhenAny does not throw; it only reports which task finished first.
                Task completedFirst = await Task.WhenAny(webServiceResultTask, taskCompletionSource.Task);
                if (completedFirst == webServiceResultTask)
                {
                    var taskRes = await webServiceResultTask;
                    // TrySetResult does nothing if an abort has already cancelled the source, in
                    // which case the await below throws.
                    taskCompletionSource.TrySetResult(taskRes);

                }
                // On abort this await throws TaskCanceledException, which maps to
                // DOWNLOAD_CANCELLED.
                var finalTaskRes = await taskCompletionSource.Task;
                result = finalTaskRes;
            }
            catch (TaskCanceledException ex)
            {
                result = new WebServiceResult<DownloadCompletionResult>();
                result.Result = DownloadCompletionResult.DOWNLOAD_CANCELLED;
            }
            catch (Exception ex)
            {
                // Any other failure, including a bad URL from MakeFinalUri or a file I/O error,
                // ends here as DOWNLOAD_ERROR with a localised Error.
                result = new WebServiceResult<DownloadCompletionResult>();
                result.Result = DownloadCompletionResult.DOWNLOAD_ERROR;
                Log.Instance<RestClient>(this).Debug(ex.StackTrace);
                result.Error = HandleException(ex);

            }
            return result;
        }

        /// <summary>
        /// Maps the four listed Java network and SSL exception types to the localised internet
        /// error; every other exception keeps its own message under the generic error name.
        /// </summary>
        public Error HandleException(Exception ex)
        {
            Error error = new Error();
            if (ex is Java.Net.UnknownHostException ||
                ex is Java.Net.ConnectException ||
                ex is Java.Net.SocketTimeoutException ||
                ex is Javax.Net.Ssl.SSLPeerUnverifiedException)
            {
                error.Name = _languageLocaliser.InternetError;
                error.Message = _languageLocaliser.ThereWasAProblemEstablishingTrustedConnection;
            }
            else
            {
                error.Name = _languageLocaliser.Error;
                error.Message = ex.Message;
            }

            return error;
        }

        private async Task<WebServiceResult<DownloadCompletionResult>> DownloadToFileInternalAsync(string serverUri, string requestParams,
                                                                        string destinationPath, long size, Action<int> progressCallback)
        {

            WebServiceResult<DownloadCompletionResult> result = null;
            var reqUri = MakeFinalUri(serverUri, requestParams);
            Log.Instance<RestClient>(this).DebugFormat("Hitting the URL {0} to download the file", reqUri);
            // A local copy, so replacing the field mid-download leaves this download watching the
            // token that the abort cancelled.
            var cancellationToken = _cancellationToken;
            // ResponseHeadersRead returns once headers arrive, letting the body stream to disk in
            // chunks instead of being buffered whole.
            using (var response = await _httpClient.GetAsync(reqUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
            {
                using (var _stream = await response.Content.ReadAsStreamAsync())
                {
                    // FileMode.Create overwrites any existing file at the destination.
                    using (var fileStream = System.IO.File.Open(destinationPath, System.IO.FileMode.Create))
                    {
                        int bytesRead = 0;
                        long totalRead = 0;
                        var buffer = new byte[2048];
                        fileStream.Seek(0, SeekOrigin.Begin);
                        do
                        {
                            // A read of 0 bytes marks the end of the stream; that final pass
                            // writes nothing and reports the last progress value again.
                            bytesRead = await _stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
                            await fileStream.WriteAsync(buffer, 0, bytesRead, cancellationToken);
                            totalRead += bytesRead;
                            if (progressCallback != null)
                            {
                                // Integer percent of the expected size, e.g. 2048 bytes read of
                                // 10000 gives 204800 / 10000 = 20.
                                long progressPercentage = (totalRead * 100) / size;
                                progressCallback?.Invoke((int)progressPercentage);
                            }
                        }
                        while (bytesRead > 0);

                        result = new WebServiceResult<DownloadCompletionResult>();
                        // Success depends only on the byte count matching the expected size; e.g.
                        // 9000 bytes read of 10000 gives DOWNLOAD_ERROR with the FileCorrupted
                        // message.
                        if (size == totalRead)
                            result.Result = DownloadCompletionResult.DOWNLOAD_SUCCESSFUL;
                        else
                        {
                            result.Result = DownloadCompletionResult.DOWNLOAD_ERROR;
                            result.Error = new Error();
                            result.Error.Name = _languageLocaliser.Error;
                            result.Error.Message = _languageLocaliser.FileCorrupted;
                        }
                    }
                }
            }

            return result;
        }




        /// <summary>
        /// Any HTTP status, error codes included, comes back as Result; only exceptions fill Error
        /// and leave Result null. A bad URL throws before the try, so it faults the returned task.
        /// </summary>
        public async Task<WebServiceResult<HttpResponseMessage>> ExecuteGetAsync(string serverUri, string requestParams)
        {
            WebServiceResult<HttpResponseMessage> result = null;

            var reqUri = MakeFinalUri(serverUri, requestParams);
            Log.Instance<RestClient>(this).DebugFormat("Hitting the URL {0} to perform a GET Request", reqUri);
            result = new WebServiceResult<HttpResponseMessage>();
            try
            {
                var res = await _httpClient.GetAsync(reqUri, _cancellationToken);//No need to do .ConfigureAwait(false) since we are not touching UI after await.
                result.Result = res;
            }
            catch (Exception ex)
            {
                result.Error = HandleException(ex);
            }

            return result;
        }

        /// <summary>
        /// The argument checks throw outside the try, so they fault the returned task instead of
        /// filling Error.
        /// </summary>
        public async Task<WebServiceResult<HttpResponseMessage>> ExecuteSendAsync(string serverUri, string postParams, string data, string contentType)
        {
            WebServiceResult<HttpResponseMessage> result = null;
            var reqUri = MakeFinalUri(serverUri, postParams);
            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException("One or more of the function parameters of ExecutePostAsync is null or empty");
            }

            var request = new HttpRequestMessage(HttpMethod.Post, reqUri);
            // The same contentType labels the UTF-8 body and is added to the client's Accept
            // header below.
            request.Content = new StringContent(data, Encoding.UTF8, contentType);

            _httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(contentType));
            result = new WebServiceResult<HttpResponseMessage>();
            try
            {
                // Sent without the shared token, so an AbortMessage does not cancel this request.
                var response = await _httpClient.SendAsync(request);
                result.Result = response;
            }
            catch (Exception ex)
            {
                result.Error = HandleException(ex);
            }
            return result;
        }

        public async Task<WebServiceResult<HttpResponseMessage>> ExecutePostWithPayloadAsync(string serverUri, string postParams, Dictionary<string, string> dicPayload)
        {
            WebServiceResult<HttpResponseMessage> result = null;
            var reqUri = MakeFinalUri(serverUri, postParams);
            // Encodes the pairs as application/x-www-form-urlencoded; this runs before the try, so
            // a null dictionary throws to the caller.
            var formContent = new FormUrlEncodedContent(dicPayload);
            result = new WebServiceResult<HttpResponseMessage>();
            try
            {
                // As with the other senders, any status code is returned in Result and only
                // exceptions are turned into Error.
                var response = await _httpClient.PostAsync(reqUri, formContent);
                result.Result = response;
            }
            catch (Exception ex)
            {
                result.Error = HandleException(ex);
            }

            return result;
        }
    }
}
