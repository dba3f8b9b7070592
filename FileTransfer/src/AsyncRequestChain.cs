using System;
using System.Collections.Generic;
using System.Linq;

namespace FileTransfer
{
    /// <summary>
    /// Runs several commands one after another as a single request; each command becomes its own
    /// request and only the next is sent once the previous one has answered.
    /// </summary>
    public class AsyncRequestChain : AsyncRequest
    {
        public AsyncRequestChain(AsyncConnection connection)
            : this(connection, new string[] {} )
        { }

        public AsyncRequestChain(AsyncConnection connection, params string[] commands)
            : base(connection)
        {
            AllRequests = new List<AsyncRequest>();
            PendingRequests = new Queue<AsyncRequest>();
            RunningRequest = null;
            Add(commands);
        }

        protected List<AsyncRequest> AllRequests { get; private set; }
        protected Queue<AsyncRequest> PendingRequests { get; private set; }

        public AsyncRequest RunningRequest { get; private set; }
                
        public void Add(params string[] commands)
        {
            foreach (var command in commands)
            {
                var newRequest = new AsyncRequest(Connection, command);
                AllRequests.Add(newRequest);

                PendingRequests.Enqueue(newRequest);
            }
        }

        public override void Send()
        {
            // Stops sending on the first failure, so the chain's Failed, TimedOut and
            // FilWriteError hold the values of the request that failed.
            if (!Failed && PendingRequests.Any())
            {
                // Send first pending request
                RunningRequest = PendingRequests.Dequeue();

                // Copy parameters from concatenated request to first pending request
                RunningRequest.RequestBytesToWait = this.RequestBytesToWait;
                // Every request in the chain gets the same byte count and timeout as the chain
                // itself.
                RunningRequest.RequestTimeOut = this.RequestTimeOut;

                // Subscribe to completition event to sending of next pending request or termination of chain request
                RunningRequest.AsyncResponseReceived += RunningRequest_AsyncResponseReceived;
                RunningRequest.Send();
            }
            else if (RunningRequest == null)
            {
                // Only a chain that sent nothing answers here; otherwise the event has already
                // been raised for the last request that ran
                OnAsyncResponseReceived();
            }
        }

        /// <summary>
        /// Runs once per finished request: copies its error state, acknowledges it, raises the
        /// chain's event, then sends the next one.
        /// </summary>
        private void RunningRequest_AsyncResponseReceived(object sender, EventArgs e)
        {
            // The request is acknowledged before the chain raises its event, and the chain raises
            // its event once per finished request, so subscribers see it once per command.
            var request = sender as AsyncRequest;

            // Update the values of the error indicators (only to show the last error if any occurs, if none occurs, use the last request values)
            this.FilWriteError = request.FilWriteError;
            this.Failed = request.Failed;
            this.TimedOut = request.TimedOut;

            // Let someone interested access received response
            request.Acknowledge();

            // Move completition event to sending of next pending request or termination of chain request
            OnAsyncResponseReceived();

            // Send next pending request
            Send();
        }
    }
}
