/*
 * Hands the method data's MethodCalibration object to two child calibration controls and sets both
 * to read-only together. It raises its own OnDataChanged event whenever the quantitation control
 * reports a change. It saves the curve fitting control first and the quantitation control second.
 * Because DataSource pushes the same object into both children, each edits one shared calibration
 * object.
 */
using GraphControl;
using PeakIntegrater;
using RSTReader;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlCalibration.xaml
    /// </summary>
    public partial class ControlCalibration : Grid
    {
        /// <summary>
        /// Raised with this panel as sender, passing on the field name and value from
        /// ucCalibQuantitation; the constructor subscribes only to the quantitation control, so
        /// changes made in ucCalibCurveFitting do not raise it.
        /// </summary>
        public event OnDataChanged OnDataChanged;
        public ControlCalibration()
        {
            InitializeComponent();
            this.ucCalibQuantitation.OnDataChanged += ucCalibQuantitation_OnDataChanged;
        }

       

        public bool IsReadOnly
        {
            get
            {
                // Reads only the quantitation control; the setter below keeps both children in
                // step, so this reflects both when set through this property.
                return this.ucCalibQuantitation.IsReadOnly;
            }
            set
            {
                this.ucCalibQuantitation.IsReadOnly = value;
                this.ucCalibCurveFitting.IsReadOnly = value;
            }
        }

        private ACA3700MethodData m_dataSource;
        public ACA3700MethodData DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;
                // The assigned value must not be null, because OnUpdateDataSource reads its
                // MethodCalibration straight away and would throw a NullReferenceException.
                OnUpdateDataSource();
            }
        }

        private void ucCalibQuantitation_OnDataChanged(object sender, string fieldName, object value)
        {
            if (this.OnDataChanged != null)
            {
                this.OnDataChanged.Invoke(this, fieldName, value);
            }
        }

        private void OnUpdateDataSource()
        {
            this.ucCalibCurveFitting.DataSource = this.DataSource.MethodCalibration;
            this.ucCalibQuantitation.DataSource = this.DataSource.MethodCalibration;
        }

        /// <summary>
        /// Returns true only when both children report success; on false, errMsg holds whatever the
        /// failing child left in it.
        /// </summary>
        public bool SaveToDataSource(ref string errMsg)
        {
            // Curve fitting saves before quantitation, which runs only if curve fitting succeeds;
            // both are given the same errMsg reference.
            if (!this.ucCalibCurveFitting.SaveToDataSource(ref errMsg))
            {
                return false;
            }
            if (!this.ucCalibQuantitation.SaveToDataSource(ref errMsg))
            {
                return false;
            }
            return true;
        }
    }
}
