using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseDevice.Common
{
    /// <summary>
    /// This data structure encapsulates the data records of a firmware text file.
    /// </summary>
    public abstract class FirmwareTextRecords : List<FirmwareDataBlock>
    {
        #region	Member Data
        private uint m_u32DataBlockSize;
        private string m_strFilename;
        #endregion

        public string Filename
        {
            get { return this.m_strFilename; }
        }
        #region	Constructor(s)
        protected FirmwareTextRecords(uint u32DatBlockSize)
        {
            this.m_u32DataBlockSize = u32DatBlockSize;
        }
        #endregion
        #region	Member Functions
        protected void AddToAlignedBlockSize( FirmwareDataBlock ADataBlock, byte bInitialValue )
        {
            // A block size of 0 means no alignment is done, and each record is stored as it
            // arrives.
            if ( m_u32DataBlockSize == 0 )
            {
                this.Add( ADataBlock );
                return;
            }
            // Rounds the address down to a block boundary. Example: with a size of 256, address
            // 0x1234 starts its block at 0x1200, at offset 0x34.
            uint u32StartAddress = ADataBlock.Address / this.m_u32DataBlockSize * this.m_u32DataBlockSize;
            uint u32DataOffset = ADataBlock.Address - u32StartAddress;
            // The binary search assumes the blocks are sorted by address. New blocks are inserted
            // at their sorted position so that order holds for any record order.
            int i32Index = FirmwareTextRecords.GetBaseAddressIndex( u32StartAddress, this );
            if ( i32Index == -1 )
            {
                // A new block is filled with bInitialValue so any gaps between records keep that
                // fill value.
                byte[] ByteArray = new byte[m_u32DataBlockSize];
                for (int i=0;i < m_u32DataBlockSize;i++)
                {
                    ByteArray[i] = bInitialValue;
                }
                i32Index = this.FindIndex( b => b.Address > u32StartAddress );
                if ( i32Index == -1 )
                {
                    i32Index = this.Count;
                }
                this.Insert( i32Index, new FirmwareDataBlock( 0, u32StartAddress, ByteArray ) );
            }
            // Later records overwrite earlier bytes at the same address. A record that crosses the
            // end of a block makes Array.Copy throw.
            Array.Copy(  ADataBlock.DataBlock, 0, this[ i32Index ].DataBlock, u32DataOffset, ADataBlock.DataBlock.Length );
        }

        private static int GetBaseAddressIndex( uint u32Address, List<FirmwareDataBlock> records )
        {
            int Start = 0;
            int Finish = records.Count - 1;
            int Mid = ( Start + Finish ) / 2;

            //Array is ordered from lowest base address to highest
            while ( Finish >= Start )
            {
                FirmwareDataBlock tblockValue = records[ Mid ];
                if ( tblockValue.Address > u32Address )
                    Finish = Mid - 1;
                else if ( records[ Mid ].Address  < u32Address )
                    Start = Mid + 1;
                else return Mid;
                Mid = ( Finish + Start ) / 2;
            }
            //Error Value the address lies not within this structure.
            return -1; 
        }
        #endregion

        /// <summary>
        /// This method parses and loads all the strings int he firmware file
        /// </summary>
        /// <param name="strFileName">The firmware file to load</param>
        /// <returns>The number of records</returns>
        public int LoadFromFile( string strFileName )
        {
            //Get All the strings
            string[] strings = System.IO.File.ReadAllLines( strFileName );
            //Get rid of the old data
            if (strings.Count() > 0)
            {
                // Old records are only cleared when the file has lines, so an empty file keeps the
                // previous data and returns its count.
                this.Clear();
            }
            //Process all of the Strings
            foreach (string strDataLine in strings)
            {
                this.ProcessALine(strDataLine);
            }
            //store the filename
            this.m_strFilename = strFileName;
            //Return the record Count
            return this.Count();
        }


        /// <summary>
        /// This method processes a single string from the firmware Text Records file
        /// </summary>
        /// <param name="strDataLine">The string to process</param>
        protected abstract void ProcessALine(string strDataLine);

    }
}
