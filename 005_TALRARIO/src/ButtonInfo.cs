using System.Windows.Controls;
using System.Windows.Markup;
using NorleZa;
using CommonUtils;

namespace TALRARIO
{
    /// <summary>
    /// Holds caption, tooltip and image path for a ribbon BlockButton; the control itself is
    /// attached later through BlockButtonControl.
    /// </summary>
    class ButtonInfo                                                        
    {
        #region Member Variables

        private string m_Caption;
        private string m_ToolTipText;
        private string m_imagePath;
        private NorleZa.ButtonControls.BlockButton m_buttonControl; 

        #endregion

        #region Member Functions
        
        #region Properties

        /// <summary>
        /// Gets or sets the Caption for the BlockButton.
        /// </summary>
        /// <value>The Button caption.</value>
        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        /// <summary>
        /// Gets or sets the Tool Tip Text for the BlockButton.
        /// </summary>
        /// <value>The Button ToolTipText.</value>
        public string ToolTipText
        {
            get { return m_ToolTipText; }
            set { m_ToolTipText = value; }
        }

        /// <summary>
        /// Gets or sets the image path for the BlockButton.
        /// </summary>
        /// <value>The Button ImagePath.</value>
        public string ImagePath
        {
            get { return m_imagePath; }
            set { m_imagePath = value; }
        }

        /// <summary>
        /// Gets or sets the Button in the Ribbon
        /// </summary>
        public NorleZa.ButtonControls.BlockButton BlockButtonControl
        {
            get { return m_buttonControl; }
            set { m_buttonControl = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonInfo"/> class.
        /// </summary>
        /// <param name="strCaption">The caption for the BlockButton.</param>
        /// <param name="strToolTipText">The Tool Tip Text for the BlockButton</param>
        /// <param name="imagePath">The image path for the BlockButton.</param>
        public ButtonInfo(string strCaption, string strToolTipText, string imagePath)
        {
            this.Caption = strCaption;
            this.ToolTipText = strToolTipText;
            this.ImagePath = imagePath;
        }

        #endregion

        #endregion

	}
}
