using System.Collections.Generic;
using System.IO;

namespace GalteTia.Device.Interface.Devices {
	/// <summary>
	/// Summary description for PCEReadingCollection.
	/// Just a list of PCEUpdates with some added functions to access, save and
	/// copy the values.
	/// </summary>
	public class PCEReadingCollection: List<PCEUpdate> {
        public PCEReadingCollection() {
        }

        /// <summary>
        /// iStart and iEnd are not used; every element of collection is added in order. The
        /// PCEUpdate references are shared, so the objects themselves are not duplicated.
        /// </summary>
        public PCEReadingCollection(PCEReadingCollection collection, int iStart, int iEnd) {
            for (int i = 0; i < collection.Count; i++) {
                PCEUpdate r=collection[i];
                Add(r);
            }
        }

        internal bool IsCopied {
            get;
            set;
        }

        /// <summary>
        /// Returns true if the reading exists in this collection.
        /// </summary>
        /// <param name="reading"></param>
        /// <returns></returns>
        public bool Exists(PCEUpdate reading) {
            // Two readings count as the same when they have equal PCETimerMilliSeconds; no other
            // field is compared. An empty collection returns false.
            bool retVal=false;

            foreach(PCEUpdate collectionReading in this) {
                if(collectionReading.PCETimerMilliSeconds==reading.PCETimerMilliSeconds) {
                    retVal=true;
                    break;
                }
            }
            return retVal;
        }

        public void WriteTextFile(string PathAndFileName) {
            // open file, overwriting any existing one
            StreamWriter stream = File.CreateText(PathAndFileName);
			// The header is taken from the first reading, so an empty collection throws before any
			// row is written and leaves an empty file behind.
			stream.WriteLine(this[0].Header);
            // start writing stuff out
            foreach (PCEUpdate reading in this) {
                stream.WriteLine(reading.Text);
            }

            // close the file
            stream.Flush();
            stream.Close();
    }
	}
}
