/*
 * Grid control that rotates as a whole around its center: the constructor installs a
 * RotateTransform as the RenderTransform and hooks SizeChanged. RotateAngle keeps the angle in a
 * field. Only the SizeChanged handler copies it to the transform and resets CenterX and CenterY to
 * half the actual size, so angle and pivot are refreshed together on each resize.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorleZa.ArrowButtonControls
{
    /// <summary>
    /// Interaction logic for DoubleArrow.xaml
    /// </summary>
    public partial class DoubleArrow : Grid
    {
        #region Fields
        #region private

        private double m_rotateAngle;
        private RotateTransform m_rotTrans;

        #endregion
        #endregion
        #region Properties
        #region public
        public double RotateAngle
        {
            get
            {
                return m_rotateAngle;
            }

            set
            {
                m_rotateAngle = value;

            }
        }



        #endregion
        #endregion
        #region Constructor
        public DoubleArrow()
        {
            InitializeComponent();
            m_rotTrans = new RotateTransform();

            this.RenderTransform = m_rotTrans;

            SizeChanged += new SizeChangedEventHandler(DoubleArrow_SizeChanged);
        }

        #endregion

        #region Methods
        #region private / protected

        void DoubleArrow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            m_rotTrans.Angle = m_rotateAngle;

            // ActualWidth is the laid-out size, so a control 30 wide pivots at x = 15.
            m_rotTrans.CenterX = this.ActualWidth / 2.0;
            m_rotTrans.CenterY = this.ActualHeight / 2.0;
        }
        #endregion

        private void myButton_Click(object sender, RoutedEventArgs e)
        {
            
        }
        #endregion
    }
}
