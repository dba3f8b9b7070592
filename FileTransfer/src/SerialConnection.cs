/*
 * Wraps a serial port as an asynchronous connection by running two background threads while the
 * port is open. The producer thread copies whatever bytes the port has into an in-memory input
 * stream. The listener thread raises the data-received callback whenever that stream holds at
 * least the port's byte threshold. Writes go straight to the port's base stream.
 * SetReceivedBytesToWait and WaitForReceivedBytes let a caller pause the callback, set a new
 * threshold and poll until enough bytes have arrived, and Open must run first because it creates
 * the streams and threads.
 */
using System;
using System.Threading;
using SerialPortCrossPlatform;
using GarviRo.Diagnostics;

namespace FileTransfer
{
    public class SerialConnection : AsyncConnection
    {
        private Thread myDataProducer;
        private Thread myDataListener;
        /// <summary>
        /// While true the listener thread raises no data-received callbacks; SetReceivedBytesToWait
        /// sets it and WaitForReceivedBytes clears it once the threshold is met.
        /// </summary>
        private bool myDataReceivedSuspended;

        public SerialPort ComPort { get; private set; }

        public SerialConnection(string portName, int baudRate)
        {
            try
            {
                if (ComPort != null && ComPort.IsOpen)
                {
                    ComPort.Close();
                }

                if (!string.IsNullOrEmpty(portName))
                {
                    ComPort = new SerialPort(portName, baudRate);
                }

                ComPort.RtsEnable = true;
                ComPort.ReadTimeout = -1;
                ComPort.WriteTimeout = 4000;
                ComPort.ReadBufferSize = 65536; //65,536 64k Buffer size
            }
            catch
            {
            }
        }

        #region AsyncConnection

        public override bool IsOpen { get { return ComPort.IsOpen; } }

        public override void Open()
        {
            ComPort.Open();

            // The input stream must exist before the threads start, because both loops use it;
            // output needs no buffering and writes to the port directly.
            InputStream = new ProducerConsumerStream();
            OutputStream = ComPort.BaseStream;

            // Pausing and then discarding drops whatever bytes arrived while the port was
            // settling, so the first request parses only its own reply.
            Thread.Sleep(500);
            ComPort.DiscardInBuffer();

            myDataProducer = new Thread(ProduceDataReceived);
            myDataListener = new Thread(ConsumeDataReceived);

            // Callbacks start enabled for each new session, even if an earlier session left them
            // suspended.
            myDataReceivedSuspended = false;

            myDataProducer.Start();
            myDataListener.Start();
        }

        public override void Close()
        {
            ComPort.Close();

            // Both loops end once the port is closed; wait for them unless called from one.
            if (myDataListener != Thread.CurrentThread) myDataListener.Join();
            if (myDataProducer != Thread.CurrentThread) myDataProducer.Join();

            // Cleared only after both loops have stopped, so neither loop touches a null stream.
            InputStream = null;
            OutputStream = null;
        }

        public override void SetReceivedBytesToWait(int bytes)
        {
            // Raising the threshold and suspending together keeps the listener from firing on a
            // partial reply before the caller waits for it.
            ComPort.ReceivedBytesThreshold = bytes;
            myDataReceivedSuspended = true;
        }

        public override void WaitForReceivedBytes(int milliseconds)
        {
            // Polls every 20 ms until InputStream holds the threshold count, which resumes
            // callbacks. For example, after SetReceivedBytesToWait(100), 60 buffered bytes keep it
            // looping and reaching the time limit throws, leaving callbacks suspended, while 100
            // bytes end the loop at once. If callbacks were not suspended on entry, the loop body
            // never runs.
            using (var timer = new TimeoutManager(milliseconds))
            {
                while (myDataReceivedSuspended && !timer.HasElapsed)
                {
                    if (InputStream.Length >= ComPort.ReceivedBytesThreshold)
                    {
                        myDataReceivedSuspended = false;
                    }
                    else
                    {
                        Thread.Sleep(20);
                    }
                }

                if (timer.HasElapsed)
                {
                    throw new TimeoutException("WaitForReceivedBytes has timed out.");
                }
            }
        }
        #endregion //AsyncConnection

        #region DataReceived
        private void ProduceDataReceived()
        {
            var buffer = new byte[65536];
            try
            {
                // Spins while the port is open and reads only when bytes are waiting, so Read
                // returns promptly with up to 64 KiB; any exception is logged and closes the
                // connection, which also ends the listener loop.
                do
                {
                    if (ComPort.IsOpen)
                    {
                        if (ComPort.BytesToRead > 0)
                        {
                            var count = ComPort.BaseStream.Read(buffer, 0, buffer.Length);
                            InputStream.Write(buffer, 0, count);
                        }
                    }
                } while (ComPort.IsOpen);
            }
            catch (Exception e)
            {
                LogFile.Default.WriteLine("SerialConnection: ProduceDataReceived: {0}", e.Message);
                Close();
            }
        }

        private void ConsumeDataReceived()
        {
            try
            {
                do
                {
                    if (ComPort.IsOpen)
                    {
                        // A suspended listener does nothing even if data is buffered; callbacks
                        // resume only after WaitForReceivedBytes clears the flag.
                        if (!myDataReceivedSuspended && InputStream.Length >= ComPort.ReceivedBytesThreshold)
                        {
                            OnAsyncDataReceived();
                        }
                    }
                } while (ComPort.IsOpen);
            }
            catch (Exception e)
            {
                LogFile.Default.WriteLine("SerialConnection: ConsumeDataReceived: {0}", e.Message);
                Close();
            }
        }
        #endregion //DataReceived
    }
}
