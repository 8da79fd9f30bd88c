/*
 * Grid control combining an image and a caption over an inner button, with the caption styled in
 * code. Setting MethodButtonImageSource or Caption stores the string and immediately pushes it
 * into the image or text element. Clicks on the inner button are forwarded through the public
 * Click event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorleZa.ButtonControls
{
    /// <summary>
    /// Interaction logic for MethodButtonControl.xaml
    /// </summary>
    public partial class MethodButtonControl : Grid
    {
        #region Fields

        #region private / protected

        private string m_strMethodButtonImageSource = "";
        private string m_strMethodButtonCaption = "";
         

        #endregion

        #endregion
        #region Constructor
        public MethodButtonControl()
        {
            InitializeComponent();            

            // Caption style is fixed here: size 15 Times New Roman in RGB(42, 160, 190).
            txtCaption.FontSize = 15;
            txtCaption.FontFamily = new FontFamily("Times New Roman");
            txtCaption.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
        }
        #endregion
        #region Delegates

        #region public
        public delegate void ButtonClick(object sender, RoutedEventArgs e);

        #endregion
        #endregion
        #region Events

        #region public
        public event ButtonClick Click;
         

        #endregion
        #endregion

        #region Properties

        #region public
        public string MethodButtonImageSource
        {
            set
            {
                m_strMethodButtonImageSource = value;
                // Loads right away, so the string must already be a valid source.
                SetButtonImageSource();
            }
            get { return m_strMethodButtonImageSource; }
        }

        public string Caption
        {
            get
            {
                return m_strMethodButtonCaption;
            }
            set
            {
                m_strMethodButtonCaption = value;
                SetButtonContent();
            }
        }
        #endregion

        #endregion

        #region Methods

        #region public
        public void SetButtonImageSource()
        {            
            // Uri(string) accepts only absolute URIs, so a relative path throws UriFormatException
            // here; callers can also invoke this directly to reload the current source.
            btnContentImage.Source = new BitmapImage(new Uri(m_strMethodButtonImageSource));
        }

        public void SetButtonContent()
        {
            txtCaption.Text = m_strMethodButtonCaption;
        }

        #endregion

        #region private / protected
        private void btnMethods_Click(object sender, RoutedEventArgs e)
        {
            // Passes along the inner button's sender and args, so subscribers see that button as
            // sender rather than this control.
            if (Click != null)
                Click(sender, e);
        }

        #endregion

        #endregion
    }
}
