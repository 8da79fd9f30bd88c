/*
 * Edits the four cup-type depth configurations and the STOCK cup size of a MethodPrimary.
 * Assigning DataSource stores its CupTypesnDepthsConfigs in four local slots, hands slots 0 to 3
 * to ctrlCupType1 to ctrlCupType4, and selects the STOCK combo entry from the enum value.
 * SaveToDataSource has each cup control save in turn and stops at the first refusal. It then
 * writes the slots back into the source array and the combo position back as the enum, so the
 * option order from ACA3700Config.STOCKcupSizes must follow the enum order.
 */
using SyviRix;
using CommonUtils;
using RSTReader;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TALRARIO;
namespace TALRARIO
{ 

    public partial class DialogCupTypesDepths : UserControl
    {
        CupTypesnDepthsConfig[] m_arrCupTypesnDepthsConfig;
        private CupTypesnDepthsConfig[] m_dataSource1;

        public CupTypesnDepthsConfig[] DataSource1
        {
            get { return m_dataSource1; }
            set { m_dataSource1 = value; }
        }
        private MethodPrimary m_dataSource;
        public MethodPrimary DataSource
        {
            get { return m_dataSource; }
            set 
            { 
                // Setting the source immediately loads it into the controls; a null source leaves
                // the controls unchanged.
                m_dataSource = value;
                SetDataSource();
            }
        }

        IEnumerable<DropListOption> m_lstSTOCKcupSizesOptions;
        public IEnumerable<DropListOption> STOCKcupSizesOptions
        {
            get { return m_lstSTOCKcupSizesOptions; }
            set
            {
                m_lstSTOCKcupSizesOptions = value;
                UpdateSTOCKcupSizesOptions();
            }
        }
       
        public DialogCupTypesDepths()
        {
            InitializeComponent();
            SetLocalizedStrings();
            // Default objects fill all four slots, so each is non-null before any source is
            // assigned.
            m_arrCupTypesnDepthsConfig = new CupTypesnDepthsConfig[] {
                new CupTypesnDepthsConfig(),
                new CupTypesnDepthsConfig(),
                new CupTypesnDepthsConfig(),
                new CupTypesnDepthsConfig()
            };

            ctrlCupType1.CupTypesnDepthsOptions = ACA3700Config.CupTypenDeth;
            ctrlCupType2.CupTypesnDepthsOptions = ACA3700Config.CupTypenDeth;
            ctrlCupType3.CupTypesnDepthsOptions = ACA3700Config.CupTypenDeth;
            ctrlCupType4.CupTypesnDepthsOptions = ACA3700Config.CupTypenDeth;

            // The combo is filled here, before a DataSource can be set, so the SelectedIndex
            // assigned in SetDataSource refers to existing items.
            STOCKcupSizesOptions = ACA3700Config.STOCKcupSizes;

            SelectDefaultCupType(0);

            ctrlCupType1.OnSelectionChange += new ControlSamplerCupTypes._OnSelectionChange(ctrlCupType1_OnSelectionChange);
            ctrlCupType2.OnSelectionChange += new ControlSamplerCupTypes._OnSelectionChange(ctrlCupType2_OnSelectionChange);
            ctrlCupType3.OnSelectionChange += new ControlSamplerCupTypes._OnSelectionChange(ctrlCupType3_OnSelectionChange);
            ctrlCupType4.OnSelectionChange += new ControlSamplerCupTypes._OnSelectionChange(ctrlCupType4_OnSelectionChange);
        }
        private void SetLocalizedStrings()
        {
            ctrlCupType1.CupTypeText = LocalizedStrings.GetLocalizedString("IDS_Type1");
            ctrlCupType2.CupTypeText = LocalizedStrings.GetLocalizedString("IDS_Type2");
            ctrlCupType3.CupTypeText = LocalizedStrings.GetLocalizedString("IDS_Type3");
            ctrlCupType4.CupTypeText = LocalizedStrings.GetLocalizedString("IDS_Type4");
            lblCupSTOCK.Content = LocalizedStrings.GetLocalizedString("IDS_STOCK") + ":";
        }
        public void SelectDefaultCupType(int index)
        {

        }
        private int GetDefaultCupType()
        {
            // Returns the index of the first checked control, so with controls 2 and 4 both
            // checked the result is 1; with none checked it falls back to 0.
            if (ctrlCupType1.IsChecked)
            {
                return 0;
            }
            else if (ctrlCupType2.IsChecked)
            {
                return 1;
            }
            else if (ctrlCupType3.IsChecked)
            {
                return 2;
            }
            else if (ctrlCupType4.IsChecked)
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }
        private void SetDataSource()
        {
            if (DataSource == null)
            {
                return;
            }

            // DataSource1 holds the same array object as the source's CupTypesnDepthsConfigs,
            // which is why SaveToDataSource can write the slots back into it.
            DataSource1 = DataSource.CupTypesnDepthsConfigs;
            if (DataSource1 == null)
            {
                return;
            }
            // The loop runs over the source length and stores each entry in the slot of the same
            // index; a source with fewer than four entries leaves the remaining slots holding
            // their previous objects.
            for (int i = 0; i < m_dataSource1.Length; i++)
            {
                this.m_arrCupTypesnDepthsConfig[i] = this.m_dataSource1[i];
            }

            this.ctrlCupType1.DataSource = this.m_arrCupTypesnDepthsConfig[0];
            this.ctrlCupType2.DataSource = this.m_arrCupTypesnDepthsConfig[1];
            this.ctrlCupType3.DataSource = this.m_arrCupTypesnDepthsConfig[2];
            this.ctrlCupType4.DataSource = this.m_arrCupTypesnDepthsConfig[3];

            // The enum cast to int gives the combo position; when the index changes, this raises
            // cmbSTOCKcupsizes_SelectionChanged, which writes the same value back to DataSource.
            cmbSTOCKcupsizes.SelectedIndex = (int)DataSource.STOCKcupSize;
        }

        private void ctrlCupType1_OnSelectionChange(object sender, bool bIsChecked)
        {
            // The number passed is the control's position, 0 for ctrlCupType1 up to 3 for
            // ctrlCupType4.
            SelectDefaultCupType(0);
        }

        private void ctrlCupType2_OnSelectionChange(object sender, bool bIsChecked)
        {
            SelectDefaultCupType(1);
        }

        private void ctrlCupType3_OnSelectionChange(object sender, bool bIsChecked)
        {
            SelectDefaultCupType(2);
        }

        private void ctrlCupType4_OnSelectionChange(object sender, bool bIsChecked)
        {
            SelectDefaultCupType(3);
        }

        public bool IsDataChanged()
        {
            return false;
        }

        /// <summary>
        /// Returns false when no source has been loaded or a cup control rejects its input.
        /// strErrMsg is left as passed.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (!SaveToDataSource())
            {
                return false;
            }  
            return true;

        }
        private bool SaveToDataSource()
        {
            // With no source array there is nothing to write into, so the save reports failure
            // before any control is asked.
            if (this.DataSource1== null)
            {
                return false;
            }
            // Each control gets its own message buffer. A control that rejects its input, such
            // as a needle depth that is not a number, stops the save.
            string strErrMsgg = " ";
            if (!this.ctrlCupType1.SaveToDataSource(ref strErrMsgg)) return false;
            strErrMsgg = " ";
            if (!this.ctrlCupType2.SaveToDataSource(ref strErrMsgg)) return false;
            strErrMsgg = " ";
            if (!this.ctrlCupType3.SaveToDataSource(ref strErrMsgg)) return false;
            strErrMsgg = " ";
            if (!this.ctrlCupType4.SaveToDataSource(ref strErrMsgg)) return false;

            // Slots are written back only after all four controls accept their input; the loop
            // stops at the shorter array, so for a three-entry source the fourth slot is not
            // written.
            for (int i = 0; i < m_arrCupTypesnDepthsConfig.Length && i < m_dataSource1.Length; i++)
            {
                this.m_dataSource1[i] = this.m_arrCupTypesnDepthsConfig[i];
            }

            if (DataSource!=null)
            {
                // The combo position is cast to the enum, so position 2 becomes the enum member
                // with value 2.
                DataSource.STOCKcupSize = (enSTOCKcupSizes)cmbSTOCKcupsizes.SelectedIndex;
            }
            
            return true;
        }

        private void UpdateSTOCKcupSizesOptions()
        {
            if (m_lstSTOCKcupSizesOptions == null)
            {
                return;
            }
            cmbSTOCKcupsizes.Items.Clear();
            foreach (DropListOption option in STOCKcupSizesOptions)
            {
                // Items are added in the list's order, which fixes the position-to-enum mapping
                // used on load and save.
                cmbSTOCKcupsizes.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(option.Text));
            }
        }

        private void cmbSTOCKcupsizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection change is written straight to the source, so the STOCK size updates
            // even if SaveToDataSource is never called or fails.
            if (DataSource != null )
            {
                DataSource.STOCKcupSize = (enSTOCKcupSizes)cmbSTOCKcupsizes.SelectedIndex;
            }
        }

    }


}
