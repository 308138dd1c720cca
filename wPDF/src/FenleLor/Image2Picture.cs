/*
 * Adapts a System.Drawing.Image to the IWPPicture interface so it can be handed over as an encoded
 * data block. GetDataType maps the image's RawFormat to a DataBlockKind code. The size, resolution
 * and pixel-format queries read straight from the Image. The bytes move in two calls: GetDataLen
 * encodes the image into myStream and returns its length, then GetData copies them into an
 * unmanaged buffer, so GetDataLen must run first.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace FenleLor
{
    public class Image2Picture : IWPPicture
    {
        protected Image myImage;
        /// <summary>
        /// Holds the encoding made by the latest GetDataLen call, and each call replaces it;
        /// GetData copies nothing while it is null.
        /// </summary>
        protected MemoryStream myStream;

        public Image2Picture(Image image)
        {
            this.myImage = image;
        }

        public Int32 GetDataType()
        {
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp)) return (Int32)DataBlockKind.dbkBMP;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf)) return (Int32)DataBlockKind.dbkEMF;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Gif)) return (Int32)DataBlockKind.dbkGIF;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Icon)) return (Int32)DataBlockKind.dbkICO;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg)) return (Int32)DataBlockKind.dbkJPG;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png)) return (Int32)DataBlockKind.dbkPNG;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.MemoryBmp)) return (Int32)DataBlockKind.dbkEMBED_BMP;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf)) return (Int32)DataBlockKind.dbkWMF;
            if (this.myImage.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Tiff)) return (Int32)DataBlockKind.dbkTIFF;
            // Any other format, such as Exif, yields -1.
            return (-1);
        }
        public Int32 GetDataLen()
        {
            this.myStream = new MemoryStream();
            // MemoryBmp is the raw format of bitmaps built in memory and cannot be used as a save
            // encoder, so such images are written as BMP, while GetDataType still reports
            // dbkEMBED_BMP for them.
            ImageFormat saveFormat = this.myImage.RawFormat.Equals(ImageFormat.MemoryBmp) ? ImageFormat.Bmp : this.myImage.RawFormat;
            this.myImage.Save(this.myStream, saveFormat);
            return (Int32)this.myStream.Length;
        }
        /// <param name="Buffer">UNMANAGED POINTER TO BYTE BUFFER, SIZE AT LEAST (BUFFERSIZE+1)</param>
        /// <param name="BufferSize">MAXIMUM NUMBER OF BYTES, WRITTEN TO THE ASCII BUFFER</param>
        public void GetData([In] IntPtr Buffer, [In] Int32 BufferSize)
        {
            if (myStream != null)
            {
                // Copies at most the encoded length: with 500 encoded bytes and BufferSize 1000,
                // only 500 bytes are copied.
                if (BufferSize > myStream.Length) BufferSize = (int)myStream.Length;
                byte[] bb = myStream.ToArray();
                Marshal.Copy(bb, 0, Buffer, BufferSize);
            }
        }

        public bool DataSaveStream([In] IntPtr Stream)
        {
            return false;
        }
        public Int32 ScanlineWidth()
        {
            // The cast truncates any fractional size toward zero; for bitmaps PhysicalDimension is
            // in pixels.
            return (Int32)this.myImage.PhysicalDimension.Width;
        }
        public Int32 ScanlineCount()
        {
            return (Int32)this.myImage.PhysicalDimension.Height;
        }
        public Int32 HorizontalResolution()
        {
            return (Int32)this.myImage.HorizontalResolution;
        }
        public Int32 VerticalResolution()
        {
            return (Int32)this.myImage.VerticalResolution;
        }
        public Int32 PixelFormat()
        {
            return (Int32)this.myImage.PixelFormat;
        }

    }
}
