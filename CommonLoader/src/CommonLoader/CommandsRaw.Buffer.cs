using System;

namespace CommonLoader
{
    public partial class CommandsRaw
    {
        /// <summary>
        /// Appends a read chunk behind the bytes not yet consumed; nothing on the app's paths decodes
        /// SBF, so the bytes are only kept.
        /// </summary>
        private void ProcessBuffer(byte[] buffer, int length)
        {
            PurgeBuffer();
            int count = Math.Min(length, Buffer.Length - BufferLength);
            Array.Copy(buffer, 0, Buffer, BufferLength, count);
            BufferLength += count;
        }
    }
}
