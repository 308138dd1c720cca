namespace GalteTia.CalibrationSoftware.Library
{
    public class ListBoxItem
    {

        #region Constructor

        /// <summary>
        /// Constructor that assigns name (calibration unit's name or serial number depending on if has serial number or not) and tag (id # generated sequentially only to be used internally to calibration unit)
        /// </summary>
        /// <param name="strPName"></param>
        /// <param name="intPTag"></param>
        public ListBoxItem(string strPName, int intPTag)
        {
            this.Name = strPName;
            this.Tag = intPTag;
        }
        #endregion
        #region Properties
        public string Name { get; set; }
        public int Tag { get; set; }
        /// <summary>
        /// Never set by the constructor; it stays false unless the caller assigns it.
        /// </summary>
        public bool HasSerialNumber { get; set; }
        #endregion

        #region Overrides
        /// <summary>
        /// The list box shows this text, so a null Name throws here rather than showing a blank
        /// entry.
        /// </summary>
        public override string ToString()
        {
            return Name.ToString();
        }
        #endregion
    }
}
