using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading;


namespace GalteTia.Device.Interface.Devices
{
    /// <summary>
    /// Container for Water Tank Updates.  
    /// This is primarily a wrapper around a List<WaterTankUpdate> object. Primary differences are Add method, GetLatest, and Text
    /// </summary>
    public class ReadingCollection : System.Collections.Generic.List<WaterTankUpdate>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReadingCollection()
        {
            
        }
        /// <summary>
        /// Only GetLatest takes this lock. Add and the other members do not take it.
        /// </summary>
        private Object m_lock = new Object();
        /// <summary>
        /// -1 means nothing has been fetched yet, so the first GetLatest returns every reading
        /// whose Sequence is 0 or more.
        /// </summary>
        private int m_iPreviouslyRetrievedSequenceNumber = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="collection">Collection to initialize the collection with</param>
        /// <param name="iStart">Starting data sequence</param>
        /// <param name="iEnd">Ending data sequence</param>
        public ReadingCollection(ReadingCollection collection,int iStart,int iEnd)
        {
            for (int i = 0 ; i < collection.Count; i++)
            {
                WaterTankUpdate reading = collection[i];
                if ((reading.Sequence >= iStart) && (reading.Sequence <= iEnd))
                {
                    Add(reading);
                }
            }
        }

        /// <summary>
        /// True if any reading reports move complete, whether or not a move was seen first.
        /// </summary>
        public bool MoveComplete
        {
            get
            {
                bool blnComplete = false;
                foreach (WaterTankUpdate reading in this)
                {
                    if (reading.Update.Is3DSMoveComplete)
                    {
                        blnComplete = true;
                        break;
                    }
                }
                return blnComplete;
            }
        }

        /// <summary>
        /// Readings before the first moving reading are ignored. After that, the result is the
        /// completion state of the last reading, so a later reading that is not complete makes this
        /// false.
        /// </summary>
        public bool HasMovedAndIsComplete
        {
            get
            {
                bool blnComplete = false;
                bool blnMoved = false;
                foreach (WaterTankUpdate reading in this)
                {
                    if (!blnMoved)
                    {
                        blnMoved = reading.Update.Is3DSMoving;
                    }
                    if (blnMoved)
                    {
                        blnComplete = reading.Update.Is3DSMoveComplete;
                    }
                }
                return blnComplete;
            }
        }

        /// <summary>
        /// Adds a reading to the collection.
        /// </summary>
        /// <param name="reading"></param>
        public new void Add(WaterTankUpdate reading)
        {
            base.Add(reading);
            // Parent is set after the base add, so a reading always ends up pointing at the
            // collection it was most recently added to.
            reading.Parent = this;
        }
        /// <summary>
        /// Returns readings since the last get latest.
        /// </summary>
        /// <returns></returns>
        public ReadingCollection GetLatest()
        {
            ReadingCollection ReadingColl = new ReadingCollection();
           
            lock(m_lock)
            {
                // Filters on the stored sequence, not on list position.
                var result = from reading in this
                             where reading.Sequence > m_iPreviouslyRetrievedSequenceNumber
                             select reading;
                try
                {
                    ReadingColl.AddRange(result.AsEnumerable<WaterTankUpdate>().ToList<WaterTankUpdate>());
                    // The marker becomes the Sequence of the last item in list order. If sequences
                    // are not ascending in the list, readings with a lower sequence that come
                    // earlier may never be returned.
                    if (ReadingColl.Count != 0)
                        m_iPreviouslyRetrievedSequenceNumber = ReadingColl.Last().Sequence;
                }
                catch
                {
 
                }
            }
            return ReadingColl;
        }
        
        /// <summary>
        /// Updates the delta times between readings
        /// </summary>
        /// <returns></returns>
        public bool UpdateDeltaPrevious()
        {
            bool blnHasTimeDiscrepency = false;

            foreach (WaterTankUpdate reading in this)
            {
                // Each reading calculates its own delta.
                reading.CalculateDeltaTime();
            }
            return blnHasTimeDiscrepency;
        }

        /// <summary>
        /// Determines whether a reading exists based on the PCE Timer Values.
        /// </summary>
        /// <param name="reading"></param>
        /// <returns></returns>
        public bool Exists(ThreeDSUpdate reading)
        {
            bool blnExists = false;
            // Elements are cast to ThreeDSUpdate while iterating. The first PCETimer match ends
            // the search.
            foreach (ThreeDSUpdate update in this)
            {
                if (update.Update.PCETimer == reading.Update.PCETimer)
                {
                    blnExists = true;
                    break;
                }
            }
            return blnExists;
        }

        /// <summary>
        /// Returns the reading whose sequence precedes the given sequence.
        /// </summary>
        /// <param name="intSequence"></param>
        /// <returns></returns>
        public WaterTankUpdate GetPrevious(int intSequence)
        {
            WaterTankUpdate reading = null;

            foreach (WaterTankUpdate readingCheck in this)
            {
                // Matches only a sequence exactly one lower. Returns null if there is no such
                // reading.
                if (readingCheck.Sequence == intSequence - 1)
                {
                    reading = readingCheck;
                    break;
                }
            }
            return reading;
        }

        /// <summary>
        /// Writes a tab delimited text file
        /// </summary>
        /// <param name="PathAndFileName">Directory and file name that you want to write to.</param>
        public void WriteTextFile(string PathAndFileName)
        {
            // Creates or overwrites the file. The header comes from the first reading, so an empty
            // collection throws here.
            StreamWriter sw = File.CreateText(PathAndFileName);
            sw.WriteLine(this[0].Header);
            foreach (WaterTankUpdate reading in this)
            {
                sw.WriteLine(reading.Text);
            }
            sw.Flush();
            sw.Close();
        }

        
    }
}
