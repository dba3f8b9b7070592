/*
 * Carries raw byte traffic between a caller and the radio on a serial port. EventArgs<T> wraps one
 * value for an event, and CommandsSFRL uses it to pass SharedBuffer copies through
 * BufferReceivedEvent. WriteToRadioGetAnswer writes the caller's bytes as given and waits with the
 * inherited GetAnswer. The two WriteUnsollicitedDataToSFRL overloads copy received bytes into a
 * new SharedBuffer and raise the event only when there is a subscriber and a non-zero length.
 */
using System;
using SerialPortCrossPlatform;

namespace CommonLoader
{
    public class EventArgs<T> : EventArgs
    {
        public T Message { get; private set; } // readonly
        public EventArgs(T message)
        {
            Message = message;
        }
    }

	public class CommandsSFRL : Commands
	{

        public event EventHandler<EventArgs<SharedBuffer>> BufferReceivedEvent;

        public CommandResultsEnum WriteToRadioGetAnswer(SerialPort serialPort, byte[] buffer, uint length)
        {
            // The answer buffer and its length are cleared before the write, so the zero-length
            // test below can detect that nothing new was stored.
            for (int i = 0; i < myAnswer.Length; i++)
            {
                myAnswer[i] = 0;
            }
            myAnswerLength = 0;
            if (serialPort.IsOpen)
            {
                myCommandStatus = CommandStatusEnum.Sent;
                // length is cast to int, and buffer must hold at least that many bytes.
                serialPort.Write(buffer, 0, (int)length);
                MyErrorMessage = "";
            }
            else
            {
                System.Diagnostics.Debug.WriteLine("Write to radio. COM is closed.");
                return CommandResultsEnum.SendFailed;
            }
            if (false == GetAnswer(false, 20, false, null))
            {
                return CommandResultsEnum.NoAnswer;
            }
            // Even when GetAnswer returns true, an empty answer is reported as NoAnswer.
            if (myAnswerLength == 0)
            {
                return CommandResultsEnum.NoAnswer;
            }
            return CommandResultsEnum.OK;
        }
        public bool GetUnsollicitedEvents(ref byte[] unsollicitedAnswer, ref long unsollicitedAnswerLength)
        {
            return false;
        }
        public void WriteUnsollicitedDataToSFRL(byte[] answer, long answerLength)
        {
            // Send new unsolicited messages if required
            if ((BufferReceivedEvent != null) && (answerLength != 0))
            {

                // A fresh array is filled so the handler gets data that the zeroing of myAnswer
                // below does not touch.
                SharedBuffer shared = new SharedBuffer();
                shared.Data = new byte[answerLength];
                Array.Copy(answer, 0, shared.Data, 0, answerLength);
                shared.Length = (int)answerLength;
                for (int i = 0; i < answerLength; i++)
                {
                    myAnswer[i] = 0;
                }
                answerLength = 0;
                Console.WriteLine(string.Format("WriteUnsollicitedDataToSFRL {0}", answerLength));
                BufferReceivedEvent(this, new EventArgs<SharedBuffer>(shared));

            }

        }

        /// <summary>
        /// Same as the overload above, but takes its data from myAnswer and myAnswerLength.
        /// myAnswerLength is reset to 0 before the event is raised, so a handler reading it sees 0.
        /// </summary>
        public void WriteUnsollicitedDataToSFRL()
        {
            // Send new unsolicited messages if required
            if ((BufferReceivedEvent != null) && (myAnswerLength != 0))
            {

                SharedBuffer shared = new SharedBuffer();
                shared.Data = new byte[myAnswerLength];
                Array.Copy(myAnswer, 0, shared.Data, 0, myAnswerLength);
                shared.Length = (int)myAnswerLength;
                for (int i = 0; i < myAnswerLength; i++)
                {
                    myAnswer[i] = 0;
                }
                myAnswerLength = 0;
                Console.WriteLine(string.Format("WriteUnsollicitedDataToSFRL {0}", myAnswerLength));
                BufferReceivedEvent(this, new EventArgs<SharedBuffer>(shared));

            }

        }
    }

	
	
}
