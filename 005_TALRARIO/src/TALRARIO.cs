using CydaLor;

namespace TALRARIO
{
    /// <summary>
    /// Defines enum HardwareConnectionStatus.
    /// </summary>
    public enum HardwareConnectionStatus
    {
        /// <summary>
        /// hardware is connected.
        /// </summary>
        Connected,

        /// <summary>
        /// hardware is not connected.
        /// </summary>
        NotConnected
    }

    /// <summary>
    /// Printable interface definition.
    /// </summary>
    public interface IPrintable
    {
        /// <summary>
        /// Do printing.
        /// </summary>
        /// <param name="printer">printer instance</param>
        /// <param name="errMsg">error message if any.</param>
        /// <returns>true for success, false for not</returns>
        bool Print(PrinterExporterBase printer, ref string errMsg);
    }

    /// <summary>
    /// Data changed event handler definition.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="fieldName">data field name.</param>
    /// <param name="value">new data value.</param>
    public delegate void OnDataChanged(object sender, string fieldName, object value);

    /// <summary>
    /// Maintenance field enumeration.
    /// </summary>
    internal enum MthFieldEnum
    {
        /// <summary>
        /// None is 0, so an unset or default MthFieldEnum field reads as None rather than as a real
        /// field kind.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each kind carries an explicit number, so inserting or reordering members leaves existing
        /// values unchanged. Editing a number changes what any integer cast to this enum maps to.
        /// </summary>
        IntegerEditField = 1,
        DoubleEditField = 2,
        TextEditField = 3,
        DropList = 4,
        /// <summary>
        /// The values run 1 to 7 without gaps. Code that treats 1..7 as the valid range must be
        /// widened if a kind is added after Label.
        /// </summary>
        CheckBox = 5,
        RadioButtonField = 6,
        /// <summary>
        /// Label is the highest value; new kinds should take 8 onward.
        /// </summary>
        Label = 7
    }

    /// <summary>
    /// TabItem index enumeration.
    /// </summary>
    internal enum TabItemIndex
    {
        /// <summary> none selected.</summary>
        None = -1,

        /// <summary>Primary chassis loading.</summary>
        PrimaryChassis = 0,

        /// <summary>Sampler.</summary>
        Sampler = 1,

        /// <summary>Pump.</summary>
        Pump = 2,

        /// <summary>Detector.</summary>
        Detector = 3,

        /// <summary>Dilutor.</summary>
        Dilutor = 4,

    }

    #region MaintainTabSupport - 3.1.7.1
    //********************** 3.1.7.1 Application Event Handling ******************

    /// <summary>
    /// Fire when active configuration changed.
    /// </summary>
    public delegate void _OnActiveConfigChanged(object sender, ACA3700Config configData);

    #endregion



}
