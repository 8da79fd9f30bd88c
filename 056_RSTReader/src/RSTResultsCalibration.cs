/*
 * Stores a channel's calibration settings in a "[Results.Ch_N.Calibrations]" section, namely the
 * calibration count and a static flag. It also owns two CalibrationComponent sections, numbered 0
 * and 1, plus one CalibrationComponentStandard built with number 0. Exchange, data-source binding
 * and section appending all visit these in the same order: component 0, then the standard, then
 * component 1. The constructor fills the component list that the two-entry loops below index
 * directly.
 */
using System.Collections.Generic;

using CommonUtils;

namespace RSTReader
{
    /// <summary>
    /// Calibration section of RST File.
    /// </summary>
    public class RSTResultsCalibration : RSTSection
    {
        #region Calibrations information
        /// <summary>
        /// Written and read as "NumCalibrations"; nothing here ties it to the number of components
        /// held.
        /// </summary>
        private int m_nNumCalibrations = 0;
        public int NumCalibrations
        {
            get { return m_nNumCalibrations; }
            set { m_nNumCalibrations = value; }
        }
        
        private bool m_bUseStatic = false;
        public bool UseStatic
        {
            get { return m_bUseStatic; }
            set { m_bUseStatic = value; }
        }
        #endregion Calibrations information

        #region Calibrations Component_Sample & Calibrations Component_Buffer    
        private int m_channelIndex;
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }

        private List<CalibrationComponent> listCalibrationComponent = new List<CalibrationComponent>();
        public List<CalibrationComponent> ListCalibrationComponent
        {
            get { return listCalibrationComponent; }
            set { listCalibrationComponent = value; }
        }

        private CalibrationComponentStandard calibrationComponentStandard;
        public CalibrationComponentStandard CalibrationComponentStandard
        {
            get { return calibrationComponentStandard; }
            set { calibrationComponentStandard = value; }
        }

        /// <summary>
        /// Channel index 0 gives "[Results.Ch_1.Calibrations]".
        /// </summary>
        public RSTResultsCalibration(int channelIndex) :
            base("[Results.Ch_" + (channelIndex + 1) + ".Calibrations]")
        {
            // Initialize clears the component list and zeroes the channel index, so it must run
            // before the index is set and the components are built.
            Initialize();
            ChannelIndex = channelIndex;

            for (int index = 0; index < 2; index++)
            {
                // Components are built from m_channelIndex, which by now holds the constructor
                // argument.
                CalibrationComponent calibrationComponent = new CalibrationComponent(this.m_channelIndex, index);
                ListCalibrationComponent.Add(calibrationComponent);

                if(index == 0)
                {
                    CalibrationComponentStandard 
                        = new CalibrationComponentStandard(m_channelIndex, index);
                }
            }
        }
        #endregion Calibrations Component_Sample & Calibrations Component_Buffer

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            ExchangeData(direction, "NumCalibrations");
            ExchangeData(direction, "UseStatic");

            // The bound of 2 is fixed, so the list must hold at least two components when this
            // runs, otherwise indexing throws.
            for(int index = 0; index < 2; index++)
            {
                ListCalibrationComponent[index].ExchangeData(direction);

                if(index == 0)
                {
                    // The standard is exchanged right after component 0, matching the order used
                    // by SetDataSource and AppendSections.
                    CalibrationComponentStandard.ExchangeData(direction);
                }
            }
        }

        public override void SetDataSource(List<RSTSection> sectionList)
        {
            // Each component and the standard look up their own section names in this same list.
            base.SetDataSource(sectionList);

            for(int index = 0; index < 2; index++)
            {
                ListCalibrationComponent[index].SetDataSource(sectionList);

                if(index == 0)
                {
                    calibrationComponentStandard.SetDataSource(sectionList);
                }
            }
        }

        public override void Initialize()
        {
            // After this the component list is empty, while ExchangeData and SetDataSource index
            // two entries, so components must be present again before either runs.
            m_nNumCalibrations = 0;
            m_bUseStatic = false;

            listCalibrationComponent.Clear();
            m_channelIndex = 0;
        }

        public override void AppendSections(ref List<RSTSection> sections)
        {
            base.AppendSections(ref sections);

            // Unlike ExchangeData, this loop follows the list's actual count, and the standard is
            // appended only when the list has a first entry.
            for(int index = 0; index < ListCalibrationComponent.Count; index++)
            {
                ListCalibrationComponent[index].AppendSections(ref sections);

                if(index == 0)
                {
                    calibrationComponentStandard.AppendSections(ref sections);
                }
            }
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    // Components are disposed and nulled one by one, then the list and the
                    // standard are dropped.
                    if(listCalibrationComponent != null)
                    {
                        for(int index = 0; index  < this.listCalibrationComponent.Count; index++)
                        {
                            if(this.listCalibrationComponent[index] != null)
                            {
                                this.listCalibrationComponent[index].Dispose();
                                this.listCalibrationComponent[index] = null;
                            }
                        }

                        this.listCalibrationComponent = null;
                    }
                    if(calibrationComponentStandard != null)
                    {
                        calibrationComponentStandard.Dispose();
                        this.calibrationComponentStandard = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }

        ~RSTResultsCalibration()
        {
            this.Dispose(false);
        }
    }
}
