/*
 * Holds the state of one request and reply over a serial port: a 65535-byte answer buffer with a
 * fill count, a status that moves from None to Sent and then to Received or Error, and an error
 * message. A subclass writes a command and marks the status Sent. ReadAnswer appends incoming
 * bytes and marks Received. GetAnswer polls that status until it changes or its count runs out.
 * Initialize and Clear empty the buffer between exchanges.
 */
using System;
using System.Diagnostics;
using System.Threading;

using SerialPortCrossPlatform;

namespace CommonLoader
{
    public class Commands
    {
        protected string myErrorMessage;
        /// <summary>
        /// Outcome of a whole command exchange, as opposed to CommandStatusEnum, which tracks where
        /// the current buffer stands.
        /// </summary>
        public enum CommandResultsEnum
        {
            SendFailed,
            NoAnswer,
            BadAnswer,
            GeoFence,
            OK,
        };



        public CommandStatusEnum MyCommandStatus
        {
            get { return myCommandStatus; }
            set { myCommandStatus = value; }
        }

        public string MyErrorMessage
        {
            get { return myErrorMessage; }
            set { myErrorMessage = value; }
        }

        public Byte[] MyAnswer
        {
            get { return myAnswer; }
            set { myAnswer = value; }
        }

        public Int64 MyAnswerLength
        {
            get { return myAnswerLength; }
            set { myAnswerLength = value; }
        }

        public Boolean MyIsBetaBomb
        {
            get { return myIsBetaBomb; }
            set { myIsBetaBomb = value; }
        }

        protected CommandStatusEnum myCommandStatus = CommandStatusEnum.None;
        /// <summary>
        /// The fixed capacity caps ReadAnswer: once myAnswerLength reaches 65535, any further bytes
        /// are left unread in the port.
        /// </summary>
        protected Byte[] myAnswer = new Byte[65535];
        protected long myAnswerLength = 0;
        protected Boolean myIsBetaBomb = false;

        public Commands()
        {
            myCommandStatus = CommandStatusEnum.None;
            myAnswerLength = 0;
            myErrorMessage = "";
            myIsBetaBomb = false;
        }

        /// <summary>
        /// Unlike Clear, this also puts the status back to None, so a later GetAnswer will not wait
        /// on a stale Sent.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            myAnswerLength = 0;
            myCommandStatus = CommandStatusEnum.None;
        }

        /// <summary>
        /// Leaves myCommandStatus as it is, so a pending Sent still makes GetAnswer wait.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < myAnswer.Length; i++)
                myAnswer[i] = 0;

            myAnswerLength = 0;
        }

        /// <summary>
        /// Bytes go in at myAnswerLength, so repeated calls extend the same answer until a send
        /// resets the count. When the port runs dry, it sleeps waitTimeout ms and keeps reading if
        /// more bytes arrived in the meantime, which joins a reply that comes in pieces. With a
        /// waitTimeout of 0, reading ends at the first gap. It returns true only if this call added
        /// at least one byte.
        /// </summary>
        public Boolean ReadAnswer(SerialPort stream, int waitTimeout = 200) 
                                   
        {
            Boolean result = false;

            // Remembered so the finally block can tell whether this call added anything, rather
            // than bytes from an earlier call.
            Int64 last = myAnswerLength;

            if (stream.IsOpen)
            {

                try
                {
                    if (stream.BytesToRead > 0 && myAnswerLength < myAnswer.Length)
                    {
                        do
                        {
                            if (stream.IsOpen)
                                myAnswer[myAnswerLength++] = (byte)stream.ReadByte();
                            else
                                break;

                            if (stream.BytesToRead == 0 )
                            {
                                if( waitTimeout != 0 )
                                    Thread.Sleep(waitTimeout);
                            }

                        } while (stream.BytesToRead > 0 && (myAnswerLength < myAnswer.Length));
                    }
                }
                catch (InvalidOperationException e1)
                {
                    // Only InvalidOperationException is caught here; any other exception
                    // propagates. Even after an error, the finally block still sets Received if
                    // some bytes were stored first.
                    MyErrorMessage = e1.Message;
                    myCommandStatus = CommandStatusEnum.Error;
                }
                finally
                {
                    if (myAnswerLength != 0 && myAnswerLength > last)
                    {
                        result = true;
                        myCommandStatus = CommandStatusEnum.Received;
                    }
                }
                return result;
            }
            else
            {
                Debug.WriteLine("ReadAnswer failed. COM is closed.");
                return false;
            }

            

        }

        public enum CommandStatusEnum
        {
            None,
            Sent,
            Received,
            Error,
        };

        /// <summary>
        /// Sleeps 50 ms per pass and always sleeps at least once, so a count of 20 waits about one
        /// second at most. The loop ends early only when something else, such as ReadAnswer, moves
        /// the status off Sent. It returns true only for Received; None, Error, or a status still
        /// at Sent when the count runs out give false.
        /// </summary>
        public Boolean GetAnswer(Boolean isCancel, int count = 20, Boolean tryAgain = false, SerialPort serialPort = null)
        {

            do
            {
                System.Threading.Thread.Sleep(50);
                count--;
            }
            while ((myCommandStatus == CommandStatusEnum.Sent || myCommandStatus == CommandStatusEnum.Sent) && (count > 0)
                     && !isCancel);

            if (myCommandStatus == CommandStatusEnum.Received)
            {

                if (tryAgain)  // read once more to pick up the rest of the answer
                {
                    tryAgain = false;
                    if (serialPort != null)
                    {
                        // Its result is ignored, so GetAnswer returns true whether or not this
                        // extra read found more bytes.
                        ReadAnswer(serialPort);
                    }
                }

                return true;
            }
            else
                return false;
        }


    }



}
