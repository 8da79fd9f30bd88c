/*
 * WPF user control for viewing and editing the X and Y corrections of two entries in a TrayOffset,
 * OI90427_60_60 and OI90419_01_90. Assigning DataSource copies the four numbers into text boxes.
 * SaveToDataSource converts the text back with GenUtil.ToInt and writes it into the same Offset
 * entries. Focusing any of the four boxes selects all its text.
 */
using static TALRARIO.Model.TrayOffsetConfig;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPos6090.xaml
    /// </summary>
    public partial class ControlPos6090 : UserControl
    {
        private string m_strCupTypeText;
        public string CupTypeText
        {
            get { return m_strCupTypeText; }
            set
            {
                m_strCupTypeText = value;
                // The setter pushes the value straight into tbTrayType and raises no change
                // notification.
                this.tbTrayType.Text = m_strCupTypeText;
            }
        }
        public ControlPos6090()
        {
            InitializeComponent();

            this.tbex60PosXCorrect.GotFocus += TbexPosXYCorrect_GotFocus;
            this.tbex60PosYCorrect.GotFocus += TbexPosXYCorrect_GotFocus;
            this.tbex90PosXCorrect.GotFocus += TbexPosXYCorrect_GotFocus;
            this.tbex90PosYCorrect.GotFocus += TbexPosXYCorrect_GotFocus;
        }

        /// <summary>
        /// Selecting the whole text on focus means typing replaces the old value rather than
        /// appending to it.
        /// </summary>
        private void TbexPosXYCorrect_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectionStart = 0;
            (sender as TextBox).SelectionLength = (sender as TextBox).Text.Length;
        }

        private TrayOffset m_dataSource;
        public TrayOffset DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;
                // Assignment refreshes the boxes at once. Assigning null leaves the boxes showing
                // the previous values.
                SetDataSource();
            }
        }
        private void SetDataSource()
        {
            if (DataSource == null) return;
            this.tbex60PosXCorrect.Text = DataSource.Offset[(int)TrayOffsetIndex.OI90427_60_60].X.ToString();
            this.tbex60PosYCorrect.Text = DataSource.Offset[(int)TrayOffsetIndex.OI90427_60_60].Y.ToString();
            this.tbex90PosXCorrect.Text = DataSource.Offset[(int)TrayOffsetIndex.OI90419_01_90].X.ToString();
            this.tbex90PosYCorrect.Text = DataSource.Offset[(int)TrayOffsetIndex.OI90419_01_90].Y.ToString();
        }
        /// <summary>
        /// strErrMsg is not written here. The result is false only when DataSource is null.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (!SaveToDataSource()) return false;
            return true;
        }
        private bool SaveToDataSource()
        {
            if (DataSource == null) return false;
            // The values are written into the assigned TrayOffset object itself, so whoever holds
            // that instance sees the change.
            DataSource.Offset[(int)TrayOffsetIndex.OI90427_60_60].X = CommonUtils.GenUtil.ToInt(this.tbex60PosXCorrect.Text);
            DataSource.Offset[(int)TrayOffsetIndex.OI90427_60_60].Y = CommonUtils.GenUtil.ToInt(this.tbex60PosYCorrect.Text);
            DataSource.Offset[(int)TrayOffsetIndex.OI90419_01_90].X = CommonUtils.GenUtil.ToInt(this.tbex90PosXCorrect.Text);
            DataSource.Offset[(int)TrayOffsetIndex.OI90419_01_90].Y = CommonUtils.GenUtil.ToInt(this.tbex90PosYCorrect.Text);
            return true;
        }
    }
}
