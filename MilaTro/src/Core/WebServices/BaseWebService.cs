/*
 * Provides a generic base for web service clients that send a GET, a send or a payload POST
 * through a supplied rest client against ServerUri and turn the HTTP reply into a WebServiceResult
 * of T. Each request helper awaits the client and then hands the wrapped response to
 * processResponse, which subclasses may override. processResponse compares the server's Date
 * header with the device clock and, on a successful status, deserialises the XML body into T.
 * Otherwise it fills Error with a localised title and a message, and logs any error before
 * returning.
 */
namespace MilaTro.Core.WebServices;

public abstract class BaseWebService<T>
    : Interfaces.IWebService<T>
{
    /// <summary>
    /// Only subclasses can set this, and each request helper passes it to the rest client, so it
    /// must be set before any request is built.
    /// </summary>
    public string ServerUri { get; protected set; }

    protected Brimeto.Logging.ILogger Logger { get; }

    private readonly Utils.Interfaces.ILanguageLocaliser _languageLocaliser;

    /// <summary>
    /// Kept as a field rather than a local. It is reset to false on each successful response before
    /// the clock check, and read afterwards to decide whether the body is deserialised.
    /// </summary>
    private bool _useDateError;

    public BaseWebService()
    {
        // Resolved in the constructor, so the localiser must already be registered in the
        // MvvmCross container when a subclass is created.
        _languageLocaliser = MvvmCross.Mvx.IoCProvider.Resolve<Utils.Interfaces.ILanguageLocaliser>();
        Logger = Brimeto.Logging.Log.Instance(GetType());
    }

    /// <summary>
    /// The three helpers differ only in which client call they make. Each passes ServerUri and
    /// requestParams and leaves all shaping of the result to processResponse.
    /// </summary>
    protected async System.Threading.Tasks.Task<Models.WebServiceResult<T>> BuildAndExecuteGetRequest(Interfaces.IRestClient restClient, string requestParams)
    {
        Models.WebServiceResult<T> result;
        Models.WebServiceResult<System.Net.Http.HttpResponseMessage> response =
            await restClient.ExecuteGetAsync(this.ServerUri, requestParams);

        result = await this.processResponse(response);

        return result;
    }

    protected async System.Threading.Tasks.Task<Models.WebServiceResult<T>> BuildAndExecuteSendRequest(Interfaces.IRestClient restClient, string requestParams, string data, string contentType)
    {
        Models.WebServiceResult<T> result;
        Models.WebServiceResult<System.Net.Http.HttpResponseMessage> response =
            await restClient.ExecuteSendAsync(this.ServerUri, requestParams, data, contentType);

        result = await this.processResponse(response);

        return result;
    }

    protected async System.Threading.Tasks.Task<Models.WebServiceResult<T>> BuildAndExecutePostWithPayloadRequest(Interfaces.IRestClient restClient, string requestParams, System.Collections.Generic.Dictionary<string, string> dicPayload)
    {
        Models.WebServiceResult<T> result;
        Models.WebServiceResult<System.Net.Http.HttpResponseMessage> response =
            await restClient.ExecutePostWithPayloadAsync(this.ServerUri, requestParams, dicPayload);

        result = await this.processResponse(response);

        return result;
    }

    /// <summary>
    /// The input's Result takes precedence over its Error. If both are null, the returned result
    /// has neither Result nor Error set.
    /// </summary>
    public virtual async System.Threading.Tasks.Task<Models.WebServiceResult<T>> processResponse(Models.WebServiceResult<System.Net.Http.HttpResponseMessage> responseMessage)
    {
        Models.WebServiceResult<T> result = new Models.WebServiceResult<T>();

        if (responseMessage.Result != null)
        {
            System.Net.Http.HttpResponseMessage rspMsg = responseMessage.Result;

            System.Console.WriteLine("API Response {0} {1}", rspMsg.StatusCode.ToString(), rspMsg.Content);
            if (rspMsg.IsSuccessStatusCode)
            {
                Brimeto.Logging.Log.Instance(this).TraceFormat("API Response {0} {1}", rspMsg.StatusCode.ToString(), rspMsg.Content);
                _useDateError = false;
                try
                {
                    // check response date against this device's date. Throw a wobbler if they differ.
                    System.DateTime? serverDate = responseMessage.Result.Headers.Date?.UtcDateTime;
                    if (serverDate != null)
                    {
                        var deviceDate = System.DateTime.UtcNow;

                        // Math.Abs below treats the device being ahead or behind alike. Device at
                        // noon on day 2 against server 06:00 on day 1 gives 1.25 days, which flags
                        // a mismatch; a gap of exactly one day passes.
                        System.TimeSpan? diff = deviceDate - serverDate;
                        double? daysDiff = diff?.TotalDays;

                        if (daysDiff != null && System.Math.Abs((double)daysDiff) > 1)
                        {
                            _useDateError = true;
                            Brimeto.Logging.Log.Instance(this).TraceFormat("ERROR: Time mismatch between server and device.");
                            result.Error = new Models.Error();
                            result.Error.Name = _languageLocaliser.Localise("Communication_Error_Title");
                            result.Error.Message = _languageLocaliser.Localise("Communication_Error_Time_Mismatch");
                        }
                    }
                }

                catch (System.FormatException)
                {
                    Brimeto.Logging.Log.Instance(this).TraceFormat("EXCEPTION: Getting server time.");
                }

                // On a clock mismatch the body is never read, and the result carries only the time
                // error, with Result left at its default.
                if (_useDateError)
                {
                    // return the date error result.
                }
                else
                {
                    
                    // Built per call for typeof(T). This constructor sits outside the try, so an
                    // exception from it for a type it cannot serialise propagates to the caller.
                    System.Xml.Serialization.XmlSerializer xmlDeserializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

                    System.IO.Stream stream = await rspMsg.Content.ReadAsStreamAsync();
                    try
                    {
                        // DTDs are prohibited and no resolver is set, so a reply that declares a
                        // DTD fails like any malformed reply: the serializer wraps the reader's
                        // XmlException in InvalidOperationException, reported as an XML error.
                        result.Result = (T)xmlDeserializer.Deserialize(System.Xml.XmlReader.Create(stream, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }));
                    }
                    catch (System.InvalidOperationException ex)
                    {
                        System.Console.Write(ex.StackTrace);
                        result.Error = new Models.Error();
                        result.Error.Name = _languageLocaliser.Localise("Generic_Xml_Exception_Title");
                        result.Error.Message = ex.Message;
                    }
                    xmlDeserializer = null;
                }
            }
            else
            {
                // For a non-success status the body is not read, and the message is just the
                // status name, such as NotFound.
                result.Error = new Models.Error();
                result.Error.Name = _languageLocaliser.Localise("Generic_Http_Exception_Title");
                result.Error.Message = rspMsg.StatusCode.ToString();
            }
        }
        else if (responseMessage.Error != null)
        {
            result.Error = responseMessage.Error;
        }

        if (result.Error != null)
        {
            // This single logging point covers HTTP status, XML, clock mismatch and passed-through
            // client errors.
            Brimeto.Logging.Log.Instance(this).Error(string.Format(ExtensionMethods.Error.GetMessage(result.Error)));
        }

        return result;
    }
}
