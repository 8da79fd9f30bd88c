/*
 * Wraps one inner sampler control, ctrlSampler, and passes everything through to it. The
 * constructor fills its tray, cup-type and standard-position options from ACA3700Config. Assigning
 * DataSource hands the MethodPrimary straight to it. The save and change checks return whatever
 * the inner control reports.
 */
using System.Windows.Controls;
using RSTReader;

namespace TALRARIO
{
    /// <summary>
    /// ControlBlockSampler.xaml 的交互逻辑
    /// </summary>
    public partial class ControlBlockSampler : UserControl
    {
        /// <summary>
        /// Member variable for DataSource
        /// </summary>
        private MethodPrimary m_dataSource = null;

        #region Properties
        /// <summary>
        /// plate data
        /// </summary>
        public MethodPrimary DataSource
        {
            get { return m_dataSource; }
            set 
            { 
                m_dataSource = value;
                // Every assignment, including null or the same object, is pushed into ctrlSampler
                // again.
                Initialize();
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlBlockSampler()
        {
            // InitializeComponent has to run first so that ctrlSampler exists before its option
            // lists are set.
            InitializeComponent();
            // Initialization
            ctrlSampler.TraySamplerOptions = ACA3700Config.TraySamplerOption;
            ctrlSampler.DefaultCupTypes = ACA3700Config.CupType;

            // stadard position
            ctrlSampler.StandardPos = ACA3700Config.StandardPositionOptions;
        }
        /// <summary>
        ///  初始化
        /// </summary>
        private void Initialize()
        {
            // set the data source
            ctrlSampler.DataSource = m_dataSource;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="strErrMsg">错误信息</param>
        /// <returns>成功保存返回true，否则返回false</returns>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            // strErrMsg is filled only by the inner control; nothing is added to it here.
            if (!ctrlSampler.SaveToDataSource(ref strErrMsg))
            {
                
                return false;
            }
            return true;
        }

        public bool IsDataChanged()
        {
            if (!ctrlSampler.IsDataChanged())
            {
                return false;
            }
            return true;
        }
    }
}
