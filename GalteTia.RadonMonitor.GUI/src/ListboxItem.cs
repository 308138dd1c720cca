using System;

namespace GalteTia.RadonMonitor.GUI
{
    /// <summary>
    /// Container class that allows one to store in each item of a listbox both an integer
    /// and a String.
    /// </summary>
    /// <remarks>Required since the combobox only lets you store integer.</remarks>
    public class ListBoxItem
    {
        /// <summary>
        /// Name and Value both read and write this single field, so setting either one changes the
        /// other.
        /// </summary>
        private string m_strName;

        /// <summary>
        /// Item to add to a list box that can contain both a string and an int.
        /// Will return the string when ToString is executed.
        /// </summary>
        /// <param name="strPName">String to display in the list.</param>
        /// <param name="intPTag">Associated integer.</param>
        public ListBoxItem(string strPName, int intPTag)
        {
            // Set member variables
            this.Name = strPName;
            // HasSerialNumber is not set here and stays false until the caller assigns it.
            this.Tag = intPTag;
        }

        /// <summary>
        /// Name to display in list.
        /// </summary>
        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Name to display in list.
        /// </summary>
        public string Value
        {
            // Alias of Name that reads and writes the same backing field.
            get { return m_strName; }
            set { m_strName = value; }
        }

        /// <summary>
        /// Associated integer.
        /// </summary>
        public int Tag { get; set; }

        /// <summary>
        /// Whether the item has a serial number.
        /// </summary>
        public bool HasSerialNumber { get; set; }

        /// <summary>
        /// Returns the string to display.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // The list control shows this text, so a null Name displays as an empty entry.
            return Name;
        }
    }
    
}
