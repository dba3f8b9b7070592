using System;
using SerialPortCrossPlatform;

namespace CommonLoader
{
	public partial class CommandsRaw : Commands
	{
        // Processing raw maximum bytes length of an SBF message
        // This value is more than enough to process div-polled SBF logs and communication with external (Copycat) receivers
        private const int BufferMax = 10240;
        private byte[] Buffer;
        private int BufferLength;
        private int BufferIndex;
        private int BufferPreviousIndex;

        private enum Decoder_State
        {
            None = 0,
            Begin,
            Complete,
            Rejected
        };

        public CommandsRaw() {
            // Capacity is twice BufferMax, so a partial message can stay in the buffer while
            // another full read is appended.
            Buffer = new byte[BufferMax*2];
            ResetBuffer();
        }

        /// <summary>
        /// Each processed chunk resets myAnswerLength, so the next read starts from empty.
        /// </summary>
        public void ProcessAnswer(byte[] buffer, int length)
        {
            ProcessBuffer(buffer, length);
            myAnswerLength = 0;
        }

        /*
         * Reset pointers
         */
        private void ResetBuffer()
        {
            BufferIndex = 0;
            BufferLength = 0;
            BufferPreviousIndex = 0;
        }
        /*
         * Purge buffer before every read
         */
        private void PurgeBuffer()
        {
            int i = 0;
            // Moves the unread bytes to the front. For example, with length 100 and index 40, 60
            // bytes move, and length becomes 60 with index 0.
            while(BufferIndex+i < BufferLength)
            {
                Buffer[i] = Buffer[BufferIndex+i];
                i++;
            }
            BufferLength -= BufferIndex;
            BufferIndex = 0;
            BufferPreviousIndex = 0;
        }
    }
    
}
