using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using CommonUtils;
using FileDbHandler;
using TALRARIO.View.Controls.Maintenance.Common.SelfTest;
using TALRARIO.Controller.StateMachine;
using LocalStrings = SyviRix.LocalizedStrings;

namespace TALRARIO.Controller.SelfTest
{
    /// <summary>
    /// Holds the display state of one self-test check item: its caption, its enum identity, the
    /// screen control that shows it, two untyped starting values, and the latest status, result and
    /// message.
    /// </summary>
    public class SelfTestSecItemInfo
    {
        #region Members

        /// <summary>
        /// Name of the item as shown in Caption - this item is used to search the respectiv SelfTestItem
        /// </summary>
        private string m_itemCaption;

        /// <summary>
        /// SelfTestItem name
        /// </summary>
        private SelfTestController.SanityCheckItems m_itemName;

        /// <summary>
        /// Control displayed in the screen for the item
        /// </summary>
        private ControlSelfTestSecItem m_secControl;

        /// <summary>
        /// Initial Value
        /// </summary>
        private object m_initialValue1;
        /// <summary>
        /// Initial Value
        /// </summary>
        private object m_initialValue2;
        /// <summary>
        /// check status
        /// </summary>
        private SelfTestController.SanityCheckStatus m_status;
        /// <summary>
        /// check result
        /// </summary>
        private SelfTestController.SanityCheckResult m_result;

        /// <summary>
        /// Error message
        /// </summary>
        private string m_message;

        #endregion

        #region properties

        /// <summary>
        /// Get/set ItemCaption
        /// </summary>
        public string ItemCaption
        {
            // The caption is the key used to find the matching item, so two items with the same
            // caption cannot be told apart by it.
            get { return m_itemCaption; }
            set { m_itemCaption = value; }
        }

        /// <summary>
        /// Get/set item name
        /// </summary>
        internal SelfTestController.SanityCheckItems ItemName
        {
            get { return m_itemName; }
            set { m_itemName = value; }
        }

        public ControlSelfTestSecItem SecControl
        {
            get { return m_secControl; }
            set { m_secControl = value; }
        }
        /// <summary>
        /// These are untyped, so whoever reads them must cast back to the type that was stored.
        /// </summary>
        public object InitialValue1
        {
            get { return m_initialValue1; }
            set { m_initialValue1 = value; }
        }
        public object InitialValue2
        {
            get { return m_initialValue2; }
            set { m_initialValue2 = value; }
        }

        public SelfTestController.SanityCheckStatus Status
        {
            get { return m_status; }
            set { m_status = value; }
        }
        public SelfTestController.SanityCheckResult Result
        {
            get { return m_result; }
            set { m_result = value; }
        }
        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        #endregion

        /// <summary>
        /// Only the caption and item name are set here. Status and Result start at their enums'
        /// default values, and the control, initial values and message start as null until
        /// assigned.
        /// </summary>
        public SelfTestSecItemInfo(string caption, SelfTestController.SanityCheckItems item)
        {
            ItemCaption = caption;
            ItemName = item;
        }
    }
}
