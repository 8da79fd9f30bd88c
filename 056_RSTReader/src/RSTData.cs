/*
 * Holds the sections of an RST file and maps them to and from four typed parts: file header,
 * sample table, method and result. Assigning RSTSections, directly or through the constructor, at
 * once pushes the sections into each part through ExchangeData(FromRST). PrepareSections runs the
 * other way, clearing the list and letting each part append its sections in a fixed order. The
 * header is exchanged first because, when reading, its version decides whether the other parts are
 * read at all. Dispose releases the sections, parts and channel data and sets them to null, so
 * calls after disposal find these fields null.
 */
using System;
using System.Collections.Generic;

namespace RSTReader
{
    public class RSTData : IDisposable
    {
        #region member variable
        public enum Format
        {
            Hexadecimal = 1
        }

        private List<RSTSection> listRstSection = new List<RSTSection>();
        /// <summary>
        /// Setting this property is more than an assignment: it runs the FromRST exchange, so the
        /// four parts reflect the new list at once.
        /// </summary>
        public List<RSTSection> RSTSections
        {
            get
            {
                return listRstSection;
            }
            set
            {
                listRstSection = value;
                this.PopulateData();
            }
        }

        /// <summary>
        /// Set at the end of Dispose(bool) so that a second call, from Dispose or the finalizer,
        /// does no further work.
        /// </summary>
        private bool m_bIsDisposed;
        public RSTFileHeader m_RSTFileHeader = new RSTFileHeader();
        public Result m_Result = new Result();
        public SampleTable m_SampleTable = new SampleTable();
        public RSTMethod m_Method = new RSTMethod();
        #endregion

        #region constructor/destructor
        public RSTData()
        {
            this.Initialize();
        }

        public RSTData(List<RSTSection> sections)
        {
            // Initialize runs first so the parts and lists start cleared before the setter fills
            // the parts from the given sections.
            this.Initialize();
            this.RSTSections = sections;
        }
        ~RSTData()
        {
            this.Dispose(false);
        }
        #endregion

        #region public methods
        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion

        #region protected functions
        /// <summary>
        /// The same cleanup runs whether it is called from Dispose or from the finalizer, since the
        /// Disposing flag is not consulted.
        /// </summary>
        protected void Dispose(bool Disposing)
        {
            if (!m_bIsDisposed)
            {
                if (listRstSection != null)
                {
                    for (int i = 0; i < listRstSection.Count; i++)
                    {
                        if (listRstSection[i] != null)
                        {
                            // Each section is disposed and its slot set to null before the list
                            // itself is dropped; null entries are skipped.
                            listRstSection[i].Dispose();
                            listRstSection[i] = null;
                        }
                    }
                    listRstSection = null;
                }


                if (m_RSTFileHeader != null)
                {
                    m_RSTFileHeader.Dispose();
                    m_RSTFileHeader = null;
                }

                if (m_Result != null)
                {
                    m_Result.Dispose();
                    m_Result = null;
                }

                if (m_SampleTable != null)
                {
                    m_SampleTable.Dispose();
                    m_SampleTable = null;
                }

                if (m_Method != null)
                {
                    m_Method.Dispose();
                    m_Method = null;
                }

                if (channelsData != null)
                {
                    for (int i = 0; i < channelsData.Count; i++)
                    {
                        if (channelsData[i] != null)
                        {
                            channelsData[i].Dispose();
                            channelsData[i] = null;
                        }
                    }
                    channelsData = null;
                }
            }
            m_bIsDisposed = true;
        }
        #endregion

        /// <summary>
        /// channelsData is non-null here even though it is declared further down, because field
        /// initializers run before any constructor body.
        /// </summary>
        public void Initialize()
        {

            m_Result.Initialize();
            m_RSTFileHeader.Initialize();
            m_SampleTable.Initialize();
            m_Method.Initialize();
            CommonUtils.GenUtil.ClearList<RSTSection>(this.listRstSection);
            CommonUtils.GenUtil.ClearList<ChannelData>(this.channelsData);
        }
        /// <summary>
        /// GetRSTFieldValue
        /// get the fields of a section
        /// </summary>
        /// <param name="strSectionName">section name, i.e. "[FileHeader]"</param>
        /// <returns>fields of the section, empty list if not found</returns>
        public List<RSTField> GetRSTFieldValue(string strSectionName)
        {
            // Returns the field list of the first section whose name matches exactly, as the
            // section's own list rather than a copy, so changes to it change the section; with no
            // match a new empty list is returned.
            try
            {
                List<RSTField> fieldlist = new List<RSTField>();
                foreach (RSTSection section in listRstSection)
                {
                    if (section.SectionName == strSectionName)
                    {
                        fieldlist = section.RstFields;
                        break;
                    }
                }
                return fieldlist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the Values list of the first field whose Key equals key under ordinal,
        /// case-sensitive string equality; if no field matches, a new empty list is returned.
        /// </summary>
        public List<string> GetValue(List<RSTField> listRstField, string key)
        {
            List<string> values = new List<string>();
            for (int i = 0; i < listRstField.Count; i++)
            {
                if (listRstField[i].Key == key)
                {
                    values = listRstField[i].Values;
                    break;
                }
            }
            return values;
        }
        public List<ChannelData> ChannelsData
        {
            get
            {
                return this.channelsData;
            }
            set
            {
                this.channelsData = value;
            }
        }
        private List<ChannelData> channelsData = new List<ChannelData>();

        public void ExchangeData(ExchangeDirection direction)
        {
            if (direction == ExchangeDirection.FromRST)
            {
                // Data sources are set only when reading; when writing, each part keeps whatever
                // values it already holds.
                m_RSTFileHeader.SetDataSource(listRstSection);
                m_SampleTable.SetDataSource(listRstSection);
                m_Method.SetDataSource(listRstSection);
                m_Result.SetDataSource(listRstSection);
            }
            this.m_RSTFileHeader.ExchangeData(direction);

            // Only the header is read when the version is below both FILE_VERSION_3 and 110; for
            // example, version 100 returns here whenever it is also below FILE_VERSION_3, leaving
            // the sample table, method and result untouched.
            if (direction == ExchangeDirection.FromRST && this.m_RSTFileHeader.Version < RSTFileHeader.FILE_VERSION_3 && this.m_RSTFileHeader.Version < 110)
            {
                return; // not ver 1.1
            }

            this.m_SampleTable.ExchangeData(direction);
            this.m_Method.ExchangeData(direction);
            this.m_Result.ExchangeData(direction);

            if (direction == ExchangeDirection.ToRST)
            {
                // The list is emptied and rebuilt in the order header, sample table, method,
                // result; passing it by ref allows a part to replace the list object itself.
                listRstSection.Clear();
                this.m_RSTFileHeader.AppendSections(ref this.listRstSection);
                this.m_SampleTable.AppendSections(ref this.listRstSection);
                this.m_Method.AppendSections(ref this.listRstSection);
                this.m_Result.AppendSections(ref this.listRstSection);
            }
        }

        private void PopulateData()
        {
            this.ExchangeData(ExchangeDirection.FromRST);
        }

        /// <summary>
        /// Rebuild the sections from the current data
        /// </summary>
        public void PrepareSections()
        {
            // Call after changing the parts so that RSTSections reflects their values.
            this.ExchangeData(ExchangeDirection.ToRST);
        }
    }
}
