using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileTransfer
{
    /// <summary>
    /// In-memory FIFO: Write appends and Read removes from the front, both under a lock so one
    /// thread can produce while another consumes. Length is the count of bytes not yet read.
    /// </summary>
    class ProducerConsumerStream : System.IO.Stream
    {
        List<byte> myBytes;
        public ProducerConsumerStream()
        {
         myBytes = new List<byte>(65536);
        }

        public override bool CanRead
        {
         get { return true; }
        }

        public override bool CanSeek
        {
         get { return false; }
        }

        public override bool CanWrite
        {
         get { return true; }
        }

        public override long Length
        {
         get { return myBytes.Count; }
        }

        public override long Position
        {
         get
         {
             throw new NotImplementedException();
         }
         set
         {
             throw new NotImplementedException();
         }
        }

        public override void Flush()
        {
         throw new NotImplementedException();
        }

        /// <summary>
        /// Returns at once with fewer than count bytes, or 0 if empty; it never blocks, so
        /// ReadTimeout is only stored for callers such as the BinaryReader extensions to use.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (myBytes)
            {
                var tempBuffer = myBytes
                                .Take(count) // take max count bytes in the buffer
                                .ToArray();  // convert it to an array of bytes

                // remove the bytes we are going to copy from the buffer
                myBytes.RemoveRange(0, tempBuffer.Length);
                
                // copy the read bytes into the output buffer
                // starting at the offset position
                Array.Copy(tempBuffer, 0, buffer, offset, tempBuffer.Length);
                return tempBuffer.Length;
            }
        }

        public override int ReadTimeout { get; set; }
        public override long Seek(long offset, SeekOrigin origin)
        {
         throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
         throw new NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (myBytes)
            {
                myBytes.AddRange(buffer
                                .Skip(offset) // skip offset bytes in the buffer
                                .Take(count)  // take max count bytes in the buffer
                                );            // add them to the end of our queue
            }
        }
    }
}
