using System;
using System.Runtime.InteropServices;

namespace FenleLor
{
    /// <summary>
    /// Implementation of a variation of the <see cref="IWPStream">IWPStream</see> interface
    /// that sits on top of any Stream.
    /// </summary>
    public class Stream2WPStream: IWPStream
    {
        /// <summary>
        /// Reference to the stream od IO.
        /// </summary>
        private System.IO.Stream myStream;
        /// <summary>
        /// typical buffer length.
        /// </summary>
        private int buflen;
        /// <summary>
        /// Memory pointer (handle) to the global character buffer. This uses <see cref="System.Runtime.InteropServices.Marshal.AllocCoTaskMem">Marshal.AllocCoTaskMem</see> and
        /// should released with the same function. Further buffer operations are time critical
        /// and done in unmanaged code.
        /// </summary>
        private IntPtr buffer;
        /// <summary>
        /// a managed character array which corresponds to the <see cref="buffer">unmanaged global buffer</see>.
        /// </summary>
        private byte[] charbuf;

        /// <summary>
        /// Holds only the message of the last exception caught by ReadData or WriteData. It stays
        /// null until one occurs and is not cleared by a later successful call.
        /// </summary>
        private string FLastException;

        /// <summary>
        /// Default constructor for a new Stream2WPStream object.
        /// </summary>
        /// <param name="stream">Reference to the stream object.</param>
        /// <remarks>
        /// <para>
        /// The default constructor initializes the internal buffer length
        /// with the typical buffer length.
        /// </para>
        /// </remarks>
        public Stream2WPStream(System.IO.Stream stream)
        {
            this.myStream = stream;
            // The engine is offered 32768 bytes until MakeBuffer raises the length.
            this.buflen = 32768;
        }

        /// <summary>
        /// Overloaded constructor for a new Stream2WPStream object.
        /// </summary>
        /// <param name="stream">Reference to the stream object.</param>
        /// <param name="Buflen">Length of the typical network buffer.</param>
        /// <remarks>
        /// <para>
        /// The overloaded form also initializes the internal buffer length.
        /// </para>
        /// </remarks>
        public Stream2WPStream(System.IO.Stream stream, Int32 Buflen)
        {
            this.myStream = stream;
            this.buflen = Buflen;
            // Any Buflen below 1024, including zero or a negative value, is raised to 1024.
            if (this.buflen < 1024) this.buflen = 1024;
        }
        /// <param name="DataPtr">
        /// Reference to an integer variable which at first receives the required buffer size <paramref name="DataMax"/>.
        /// Then the procedure which your are writing has to allocate a buffer and has to
        /// return its start as integer value in this variable.
        /// </param>
        /// <param name="DataMax">
        /// Reference to an integer variable which at first icontains the buffer length in <paramref name="DataPtr"/>.
        /// You can return smaller buffer lengths here if it required by your application.
        /// </param>
        public void MakeBuffer(ref Int32 DataPtr, ref Int32 DataMax)
        {
            // Get the required length: 
            if (DataMax > this.buflen)
            {
                // requests below 1MB are taken as they are:
                if (DataMax < 1048576) this.buflen = DataMax;
                else
                {
                    // for huge requests a buffer of at least 200KB is used
                    if (this.buflen < 204800) this.buflen = 204800;
                }
            }
            // allocate a buffer with the desired length:
            this.buffer = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(buflen + 16);
            // The managed mirror has the same length as the unmanaged block, so each Marshal.Copy
            // moves a whole chunk between them. Examples: a request of 50000 with buflen 32768
            // gives 50000; a request of 2000000 gives 204800, so both buffers hold 204816 bytes; a
            // request below buflen keeps buflen.
            this.charbuf = new byte[buflen + 16];

            // return the actual buffer settings:
            DataPtr = this.buffer.ToInt32();
            // The engine is told the usable length, which excludes the 16 spare bytes.
            DataMax = this.buflen;
        }
        /// <summary>
        /// Close the channel and release the object. 
        /// </summary>
        public void Close()
        {
            // The block came from AllocCoTaskMem and must be released with FreeCoTaskMem. Once
            // myStream is null, ReadData and WriteData catch the resulting exception and return
            // -1.
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(buffer);
            this.buflen = 0;
            this.myStream = null;
        }
        /// <summary>
        /// Read data from the stream.
        /// </summary>
        /// <param name="Len">Number of bytes to read.</param>
        /// <returns>Actual number of bytes read.</returns>
        /// <remarks>
        /// <para>
        /// This instance method is called from the DLL to read some data from the stream. It uses the 
        /// <see cref="System.IO.Stream.Read"/> function and then transfers the data into the unmanaged memory.
        /// </para>
        /// </remarks>
        public Int32 ReadData(Int32 Len)
        {
            try
            {
                // Read may return fewer bytes than Len, and 0 at the end of the stream. Only the
                // bytes actually read are copied to the unmanaged buffer.
                Int32 actual = this.myStream.Read(charbuf, 0, Len);
                System.Runtime.InteropServices.Marshal.Copy(this.charbuf, 0, this.buffer, actual);
                return actual;
            }
            catch (System.Exception x)
            {
                this.FLastException = x.Message;
                // -1 tells the engine the call failed; the message is available through
                // GetExceptionText.
                return -1;
            }
        }
        /// <summary>
        /// Write data to the stream.
        /// </summary>
        /// <param name="Len">Number of bytes to write.</param>
        /// <returns>Actual number of bytes written.</returns>
        /// <remarks>
        /// <para>
        /// This instance method is called from the DLL to write some data to the stream. It takes the
        /// data from the unmanaged memory and uses the 
        /// <see cref="System.IO.Stream.Write"/> function for writing the data.
        /// </para>
        /// </remarks>
        public Int32 WriteData(Int32 Len)
        {
            try
            {
                // The data must be pulled from unmanaged memory before the write, because the
                // engine has filled only the unmanaged buffer.
                System.Runtime.InteropServices.Marshal.Copy(this.buffer, this.charbuf, 0, Len);
                this.myStream.Write(this.charbuf, 0, Len);
                // Stream.Write either writes all Len bytes or throws, so Len is reported as
                // written.
                return Len;
            }
            catch (System.Exception x)
            {
                this.FLastException = x.Message;
                return -1;
            }
        }
        public Int32 Seek(Int32 Offset, Int32 Origin)
        {
            // Origin is cast straight to SeekOrigin: 0 is Begin, 1 is Current and 2 is End.
            return (Int32)this.myStream.Seek(Offset, (System.IO.SeekOrigin)Origin);
        }
        public Int32 GetSize ()
        {
            // Length throws on streams that cannot seek, and this call does not catch it.
            return (Int32)this.myStream.Length;
        }
        /// <summary>
        /// Return additional error information.
        /// </summary>
        /// <returns>Returns the exception text for <see cref="ReadData">ReadData</see> and <see cref="WriteData">WriteData</see>.</returns>
        public string GetExceptionText()
        {
            return this.FLastException;
        }
        public Int32 GetHGlobal ()
        {
            // Returns 0 because the data lives in a Stream, not in a global memory handle.
            return 0;
        }
    }
}
