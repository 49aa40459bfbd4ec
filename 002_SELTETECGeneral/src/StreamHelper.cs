using System;
using System.IO;
using System.Linq;


namespace SELTETEC.General
{
    /// <summary>
    /// A Helper class for Streams.
    /// </summary>
    public static class StreamHelper
    {


        /// <summary>
        /// Copies the rest of the stream into the destination stream.
        /// </summary>
        public static void CopyToStream(this Stream stream, Stream destination)
        {
            stream.CopyTo(destination);
        }

        /// <summary>
        /// Returns a byte-array with all data in the stream.
        /// </summary>
        public static byte[] ReadToByteArray(this Stream stream)
        {
            // On a seekable stream the whole content is read from position 0, whatever the
            // caller's position was; the finally block puts that position back.
            long originalPosition = 0;

            if (stream.CanSeek)
            {
                originalPosition = stream.Position;
                stream.Position = 0;
            }

            try
            {
                byte[] readBuffer = new byte[4096];


                //first we read from the stream
                int totalBytesRead = 0;
                int bytesRead;

                // Each read fills only the free tail of the buffer, and the loop ends when Read
                // returns 0.
                while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
                {
                    totalBytesRead += bytesRead;

                    //then we check if something is missing in the buffer.
                    if (totalBytesRead == readBuffer.Length)
                    {
                        //in this case, some data is left in the buffer.
                        //first, we test readinging 1 more byte.
                        int nextByte = stream.ReadByte();
                        // A full buffer does not yet show whether the stream has ended, so one
                        // probe byte decides it. For example, 4096 bytes plus a probed byte give
                        // an 8192-byte buffer, with the probe stored at index 4096.
                        if (nextByte != -1)
                        {
                            //if we got here, the array was not complete, there was more data to read.
                            //so, we moved all data to a bigger new array.
                            byte[] tempBuffer = new byte[readBuffer.Length * 2];
                            Buffer.BlockCopy(readBuffer, 0, tempBuffer, 0, readBuffer.Length);
                            Buffer.SetByte(tempBuffer, totalBytesRead, (byte)nextByte);
                            readBuffer = tempBuffer;

                            //then go out from there and repeat the cycle.
                            totalBytesRead++;
                        }
                    }
                }

                //if nothing left in the buffer, return it as is.
                byte[] buffer = readBuffer;
                // The result is trimmed to the bytes actually read. An empty stream gives a
                // zero-length array. A stream that exactly fills the buffer returns that buffer
                // without a copy.
                if (readBuffer.Length != totalBytesRead)
                {
                    //otherwise, we create a new array with the correct size
                    buffer = new byte[totalBytesRead];
                    Buffer.BlockCopy(readBuffer, 0, buffer, 0, totalBytesRead);
                }



                return buffer;
            }
            finally
            {
                if (stream.CanSeek)
                {
                    stream.Position = originalPosition;
                }
            }
        }


        


    }
}
