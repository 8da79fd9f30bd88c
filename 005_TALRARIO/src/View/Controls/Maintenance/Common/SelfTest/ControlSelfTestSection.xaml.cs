/*
 * Shows one self-test section: a heading plus one row control per test item in the section's info.
 * Assigning Info builds the rows and links the info back to this control. Later, UpdateDisplay
 * routes an item's refresh to its row control. Info has to be set before UpdateDisplay is called,
 * because UpdateDisplay relies on the list that CreateFields creates.
 */
using SyviRix;
using TALRARIO.Controller.SelfTest;
using CommonUtils;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace TALRARIO.View.Controls.Maintenance.Common.SelfTest
{
    /// <summary>
    /// Interaction logic for ControlSelfTestSection.xaml
    /// </summary>
    public partial class ControlSelfTestSection : UserControl
    {
        private SelfTestSectionInfo m_info;
        /// <summary>
        /// Setting Info rebuilds the item rows at once; the value and its ItemList must be
        /// non-null, as CreateFields reads both.
        /// </summary>
        internal SelfTestSectionInfo Info
        {
            get { return m_info; }
            set
            {
                m_info = value;
                CreateFields();
            }
        }

        /// <summary>
        /// Writes go straight to the heading, but a later Info assignment overwrites them with
        /// SectionCaption.
        /// </summary>
        public string SectionTitle
        {
            get { return ctlSectionHeading.Text; }
            set
            {
                ctlSectionHeading.Text = value;
            }

        }


        private List<ControlSelfTestSecItem> m_itemControls;


        public ControlSelfTestSection()
        {
            InitializeComponent();
            this.SizeChanged += ControlSmartStartSection_SizeChanged;
        }
        private void ControlSmartStartSection_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateSpinnerPositions();
        }

        private void CreateFields()
        {
            m_itemControls = new List<ControlSelfTestSecItem>();

            ctlSectionHeading.Text = m_info.SectionCaption;
            // Gives the info a reference back to this control, tying each info object to the last
            // section built from it.
            m_info.SecControl = this;


            ctlSecProgress.Minimum = 0;
            // The progress bar runs from 0 to the item count, one step per item, and starts
            // hidden.
            ctlSecProgress.Maximum = m_info.ItemList.Count;
            ctlSecProgress.Value = 0;
            ctlSecProgress.Visibility = Visibility.Hidden;


            // Item rows start at grid row 1, and row 0 isn't filled here. Each item spans four
            // columns at a fixed height of 20, matching the 20 per item that DialogSelfTest
            // allows.
            int iCnt = 1;

            foreach (SelfTestSecItemInfo item in m_info.ItemList)
            {
                ControlSelfTestSecItem v = new ControlSelfTestSecItem();
                v.ItemInfo = item;
                m_itemControls.Add(v);
                RowDefinition header = new RowDefinition() { };
                grid.RowDefinitions.Add(header);

                grid.Children.Add(v);
                v.SetValue(Grid.RowProperty, iCnt);
                v.SetValue(Grid.ColumnSpanProperty, 4);
                v.Height = 20;
                iCnt++;
            }
        }

        private void UpdateSpinnerPositions()
        {
            double scaleProportion = 0.0;
            Rect rect = new Rect(0.0 + scaleProportion + grid.ColumnDefinitions[0].ActualWidth, 0.0 + scaleProportion, imgStatus.ActualWidth - scaleProportion, imgStatus.ActualHeight - scaleProportion);
        }


        private void ctlSecStatus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_WIP_MSG_FROM_SECTION"));
        }

        public void UpdateDisplay(SelfTestController.SanityCheckItems SelfTestSecItem)
        {
            foreach (ControlSelfTestSecItem v in m_itemControls)
            {
                // Only the first row whose item name matches is refreshed; an item that isn't in
                // this section is ignored.
                if (v.ItemInfo.ItemName == SelfTestSecItem)
                {
                    v.UpdateDisplay();
                    break;
                }
            }
        }
    }
}
