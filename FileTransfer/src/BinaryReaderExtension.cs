using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace FileTransfer
{
    internal static class BinaryReaderExtension
    {
        public static void SetTimeout(this BinaryReader reader, int timeout)
        {
            reader.BaseStream.ReadTimeout = timeout;
        }

        /// <summary>
        /// Reads byte by byte until the last bytes read match the sequence, or throws
        /// TimeoutException once the stream's ReadTimeout has elapsed; bytes before the match are
        /// consumed and lost.
        /// </summary>
        public static bool SeekForByteSequence(this BinaryReader reader, byte[] byteSequence)
        {
            var startLength = byteSequence.Length;
            var buffer = new Queue<byte>(startLength);
            var found = false;

            using(var timeout = new TimeoutManager(reader.BaseStream.ReadTimeout))
            {
                do
                {
                    if (reader.BaseStream.Length > 0)
                    {
                        // The window keeps only the newest sequence-length bytes; for a 3-byte
                        // sequence, reading A,B,C,D leaves B,C,D.
                        buffer.CircularEnqueue(reader.ReadByte(), startLength);

                        if (buffer.SequenceEqual(byteSequence))
                        {
                            found = true;
                        }
                    }
                }
                while (!found && !timeout.HasElapsed);

                // here we know that found is true or timeout has elapsed
                // thus if timeout has elapsed, the buffer does not contains
                // the expected sequence and we therefore report an error.
                if (timeout.HasElapsed)
                {
                    throw new TimeoutException("SeekForByteSequence has timed out.");
                }
            }

            return found;
        }

        /// <summary>
        /// Like SeekForByteSequence for several sequences; returns the index of the first listed
        /// sequence that ends the window. The window is as long as the longest sequence, so shorter
        /// ones are matched at its end. Throws on an empty list.
        /// </summary>
        public static int SeekForByteSequences(this BinaryReader reader, IEnumerable<byte[]> byteSequences)
        {
            var sequencesList = byteSequences.ToList();
            var startLength = sequencesList.Max(byteSequence => byteSequence.Length);
            var buffer = new Queue<byte>(startLength);
            var index = -1;

            using (var timeout = new TimeoutManager(reader.BaseStream.ReadTimeout))
            {
                do
                {
                    // Busy loop: while the stream is empty it spins until data comes or the
                    // timeout elapses.
                    if (reader.BaseStream.Length > 0)
                    {
                        buffer.CircularEnqueue(reader.ReadByte(), startLength);
                        index = sequencesList.FindIndex(byteSequence => buffer.EndsWith(byteSequence));
                    }
                }
                while (index == -1 && !timeout.HasElapsed);

                // here we know that found is true or timeout has elapsed
                // thus if timeout has elapsed, the buffer does not contains
                // the expected sequence and we therefore report an error.
                if (timeout.HasElapsed)
                {
                    throw new TimeoutException("SeekForByteSequences has timed out.");
                }
            }
            
            return index;
        }

        public static bool SeekForString(this BinaryReader reader, string text)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(text);
            return SeekForByteSequence(reader, buffer);
        }

        public static int SeekForStrings(this BinaryReader reader, params string[] textArray)
        {
            var buffer = textArray.Select(text => Encoding.ASCII.GetBytes(text));
            return SeekForByteSequences(reader, buffer);
        }

        /// <summary>
        /// Only checks the stream length; reads and consumes nothing.
        /// </summary>
        public static bool WaitForBytes(this BinaryReader reader, int count)
        {
            var found = false;

            using (var timeout = new TimeoutManager(reader.BaseStream.ReadTimeout))
            {
                do
                {
                    if (reader.BaseStream.Length >= count)
                    {
                        found = true;
                    }
                }
                while (!found && !timeout.HasElapsed);

                // here we know that found is true or timeout has elapsed
                // thus if timeout has elapsed, the buffer does not contains
                // the expected sequence and we therefore report an error.
                if (timeout.HasElapsed)
                {
                    throw new TimeoutException("WaitForBytes has timed out.");
                }
            }

            return found;
        }

        private static void CircularEnqueue(this Queue<byte> buffer, byte value, int capacity)
        {
            // remove the first bytes which not fit in the capacity
            while (buffer.Count >= capacity)
            {
                buffer.Dequeue();
            }

            // add the new bytes in the queue
            buffer.Enqueue(value);
        }

        /// <summary>
        /// Compares the last value.Count() bytes; a sequence shorter than value never matches.
        /// </summary>
        private static bool EndsWith(this IEnumerable<byte> sequence, IEnumerable<byte> value)
        {
            var sequenceCount = value.Count();

            return sequence.Reverse().Take(sequenceCount).Reverse().SequenceEqual(value);
        }
    }
}
