using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace FileTransfer
{
    /// <summary>
    /// <para>
    /// Provides a mechanism to synchronously and asynchronously send a command and receive the response from a receiver.
    /// Use the <seealso cref="Send"/> method to initiate or perform the Request.
    /// This class is designed to meant to be used in the following fashion:
    /// </para>
    /// <para>
    /// To send a simple string command, use the following code:
    /// <code>
    /// var asyncRequest = new AsyncRequest(tcpConnection) { Command = "$PASHQ,PMAC\r" };
    /// 
    /// // Before you issue a command, you need to determine the approximate number of bytes (or one seconds worth of data).
    /// asyncRequest.RequestBytesToWait = 0: // Wait for a response for, at least the minimum timeout specified for the connection.
    /// // OR:
    /// asyncRequest.RequestBytesToWait = 13; // Wait for a response for at least 13 bytes of data.
    /// // OR:
    /// SetReceivedBytesToWait(asyncRequest, 650) // Not a reliable method but is suitable for high speed connections (e.g. Ethernet).
    /// 
    /// // Next, specify how much time to wait for the response in milliseconds.
    /// asyncRequest.RequestTimeOut = 2000; // Wait for 2 seconds for a response.
    /// 
    /// But, you might need to Specify a Async response handler just before you send the Request, or even execute synchronously if the timeout is relatively short..
    /// void AsyncResponseReceived(object sender, EventArgs e)
    /// {
    ///     var asyncRequest = sender as AsyncRequest;
    ///     if(asyncRequest != null)
    ///     {
    ///         if(asyncRequest.Failed)
    ///         {
    ///             // Handle the failed request.
    ///         }
    ///         else
    ///         {
    ///             // The request was successful... process response.
    ///             var responseText = asyncRequest.Response;
    ///         }
    ///         asyncRequest.Acknowledge();
    ///     }
    /// }
    /// 
    /// // To send a Request asynchronously, specify the event handler:
    /// asyncRequest.AsyncResponseReceived += AsyncResponseReceived;
    /// // Then, Call Send...
    /// asyncRequest.Send();
    /// 
    /// // And wait for the response...
    /// </code>
    /// </para>
    /// </summary>
    public class AsyncRequest
    {
        /// <summary>
        /// With an empty command and no binary content, the serial path still sends a bare "\r\n"
        /// and the stream path sends nothing.
        /// </summary>
        public AsyncRequest(AsyncConnection connection) : this(connection, string.Empty)
        { /* Empty */ }

        public AsyncRequest(AsyncConnection connection, string command)
        {
            Connection = connection;
            Command = command;
            BinaryCommand = new byte[0];
            Failed = false;
            TimedOut = false;
            this.FilWriteError = 0;
            // The default waits for 6 bytes, the length of "$PASHR", the header that begins a
            // receiver reply.
            RequestBytesToWait = "$PASHR".Length;
            RequestTimeOut = -1; // Infinite timeout
        }

        /// <summary>
        /// Returns a reference to the AsyncConnection object that will be used during this request.
        /// </summary>
        public AsyncConnection Connection { get; private set; }

        /// <summary>
        /// Specifies the command to send to the receiver.
        /// </summary>
        public string Command { get; protected set; }

        /// <summary>
        /// Where appropriate, specifes the raw binary command content to send.
        /// </summary>
        public Byte[] BinaryCommand { get; protected set; }

        /// <summary>
        /// Returns <b>true</b> if the request was successfull.
        /// </summary>
        public bool Succeeded { get { return !Failed; } }

        /// <summary>
        /// Returns <b>true</b> if the request failed or the Response to the request was not received in time.
        /// </summary>
        public bool Failed { get; protected set; }

        /// <summary>
        /// Returns <b>true</b> if the timeout expired with no response from the receiver.
        /// </summary>
        public bool TimedOut { get; protected set; }


        /// <summary>
        /// Returns the recorded file write error, if any.
        /// If no error occurred, returns ZERO.
        /// </summary>
        public int FilWriteError { get; protected set; }



        /// <summary>
        /// You can assign a specific stream to the RequestStream; otherwise, the Connection's InputStream property value is used
        /// </summary>
        public Stream ResponseStream { get; protected set; }

        /// <summary>
        /// Specifies the number of bytes (of at least of 0 bytes) that must be "received" before the AsyncRequest executes the AsyncResponseReceived event.
        /// <para>
        /// Eg:
        /// </para>
        /// <para>
        /// If you want to only notice that data has started being received, use  <b>asyncRequest.RequestBytesToWait = 0</b>.
        /// </para>
        /// <para>
        /// If you want to wait for a specific number of bytes to be "read", use <b>asyncRequest.RequestBytesToWait = 4096</b>.
        /// </para>
        /// </summary>

        public int RequestBytesToWait { get; set; }


        /// <summary>
        /// Specifies the number of millieconds to wait before the request timesout.
        /// </summary>
        public int RequestTimeOut { get; set; }

        /// <summary>
        /// Synchronously transmits the command to the receiver and waits until the receiver responds.
        /// <seealso cref="AsyncResponseReceived"/>
        /// </summary>
        public virtual void Send()
        {
            Failed = TimedOut = false;
            // The byte threshold is set before subscribing and writing, so it is already in place
            // when the first reply bytes arrive.
            Connection.SetReceivedBytesToWait(RequestBytesToWait);
            // This subscription stays until Acknowledge removes it. Each Send adds one more
            // handler, so without Acknowledge a later Send raises the response event more than
            // once.
            Connection.AsyncDataReceived += new EventHandler(Connection_AsyncDataReceived);
            try
            {
                // Serial connections write through ComPort, not OutputStream.
                if (Connection is SerialConnection)
                {
                    // NOTE: This might be an issue for other serial-port implementations.
                    var serialConnection = Connection as SerialConnection;
                    // A non-empty BinaryCommand always takes precedence over Command. The
                    // constructor sets an empty array, so text is the default.
                    if (BinaryCommand.Length == 0)
                    { // A String Command. Assume "\r\n" terminates the command.
                        Trace.WriteLine("AsyncRequest.Send > " + Command);
                        serialConnection.ComPort.NewLine = "\r\n";
                        // WriteLine appends the "\r\n" set just above.
                        serialConnection.ComPort.WriteLine(Command);
                    }
                    else
                    { // A Binary Command
                        // Only the byte count is traced, not the binary content.
                        Trace.WriteLine("AsyncRequest.Send binary command > " + BinaryCommand.Length);
                        serialConnection.ComPort.Write(BinaryCommand, 0, BinaryCommand.Length);
                    }
                }
                else
                {
                    if (BinaryCommand.Length == 0)
                    { // A String Command. Assume "\r\n" terminates the command.
                        // The writer is flushed and left undisposed, because disposing a
                        // StreamWriter also closes the connection's OutputStream.
                        StreamWriter textWriter = new StreamWriter(Connection.OutputStream);
                        textWriter.NewLine = "\r\n"; // NMEA! A Must!
                        // Write, not WriteLine, is used, so NewLine is never appended and the
                        // command goes out exactly as given. It must carry its own terminator,
                        // e.g. "$PASHQ,PMAC\r".
                        textWriter.Write(Command);
                        textWriter.Flush();
                    }
                    else
                    { // A Binary Command
                        Connection.OutputStream.Write(BinaryCommand, 0, BinaryCommand.Length);
                    }
                }
                // This blocks until the byte threshold or RequestTimeOut is reached, and -1 means
                // no limit. On success the event is raised through Connection_AsyncDataReceived,
                // not here.
                Connection.WaitForReceivedBytes(RequestTimeOut);
            }
            catch (TimeoutException)
            {
                GarviRo.Diagnostics.LogFile.Default.WriteLine("Request: Timeout: Command: {0}", Command);
                // A timeout sets both flags, and the event is still raised so the handler always
                // learns the outcome.
                Failed = TimedOut = true;
                OnAsyncResponseReceived();
            }
            catch (Exception e)
            {
                Trace.WriteLine("!!! ERROR AsyncRequest.Send : " + Command);
                GarviRo.Diagnostics.LogFile.Default.WriteLine("Request: Send: Failed: {0} Command: {1}", e.Message, Command);
                // Other failures leave TimedOut false, so handlers can tell an error from a
                // timeout.
                Failed = true;
                OnAsyncResponseReceived();
            }
        }

        /// <summary>
        /// This method must be called after you recieve a response from the receiver.
        /// </summary>
        public virtual void Acknowledge()
        {
            // Removing a new delegate works because delegates compare equal by target and method.
            // Call this once per Send.
            Connection.AsyncDataReceived -= new EventHandler(Connection_AsyncDataReceived);
        }

        /// <summary>
        /// Issued when a response to the "Send" is received from the receiver, 
        /// or an error occurs while attempting the "Send". 
        /// <para>
        /// If the <seealso cref="Failed"/> property is <b>true</b>, check the <seealso cref="TimedOut"/> property value.
        /// </para>
        /// <para>
        /// If the <see cref="Failed"/> property value is <b>false</b>, 
        /// you can use the <seealso cref="Command"/> property value to determine what type of data is available.
        /// </para>
        /// </summary>
        public event EventHandler AsyncResponseReceived;

        /// <summary>
        /// This is raised either by the connection's data event or by the catch blocks in Send.
        /// </summary>
        protected virtual void OnAsyncResponseReceived()
        {
            // With no subscriber nothing is raised, and Send still runs synchronously.
            if (AsyncResponseReceived != null)
            {
                AsyncResponseReceived(this, EventArgs.Empty);
            }
        }

        private void Connection_AsyncDataReceived(object sender, EventArgs e)
        {
            OnAsyncResponseReceived();
        }
    }
}
