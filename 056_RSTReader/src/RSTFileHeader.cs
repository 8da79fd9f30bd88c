/*
 * Holds the header section of an RST file, which the base section tags "[RST]": a format version,
 * a name, creation and last-modified timestamps, an OID and an instrument ID. Initialize resets
 * every field to empty, with the version set to the current format. ExchangeData runs the base
 * section's exchange first. When writing, it then stamps the version and timestamps. It then
 * passes each field by name to the base exchange in a fixed order.
 */
using System;

namespace RSTReader
{
    public class RSTFileHeader : RSTSection
    {
        private const int FILE_VERSION_OID = 103;
        private const int FILE_VERSION_2 = 111;
        public const int FILE_VERSION_3 = 200;
        /// <summary>
        /// Points at version 3, so Initialize and a write both set Version to 200.
        /// </summary>
        public const int FILE_VERSION = FILE_VERSION_3;
        private int m_nVersion;
        private string m_strName;
        private string m_strCreatedOn;
        private string m_strLastModifiedOn;
        private string m_oID;
        private string m_InstrumentID;
        public RSTFileHeader()
            : base("[RST]")
        {
        }

        /// <summary>
        /// Fields start as empty strings rather than null, so a new header has a blank CreatedOn
        /// that the first write fills in.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_nVersion = FILE_VERSION;
            m_strName = "";
            m_strCreatedOn = "";
            m_strLastModifiedOn = "";
            m_oID = "";
            m_InstrumentID = "";
        }

        public int Version
        {
            get
            {
                return m_nVersion;
            }
            set
            {
                m_nVersion = value;
            }
        }

        public string Name
        {
            set
            {
                m_strName = value;
            }
            get
            {
                return m_strName;
            }
        }

        public string CreatedOn
        {
            set
            {
                m_strCreatedOn = value;
            }
            get
            {
                return m_strCreatedOn;
            }
        }

        public string LastModifiedOn
        {
            set
            {
                m_strLastModifiedOn = value;
            }
            get
            {
                return m_strLastModifiedOn;
            }
        }

        public string OID
        {
            set
            {
                m_oID = value;
            }
            get
            {
                return m_oID;
            }
        }
        public string InstrumentID
        {
            set
            {
                m_InstrumentID = value;
            }
            get
            {
                return m_InstrumentID;
            }
        }
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            // Only writing changes these fields; reading keeps whatever values were read.
            if (direction == ExchangeDirection.ToRST)
            {
                m_nVersion = FILE_VERSION_3;
                // A header whose CreatedOn is already set keeps it on rewrite, while a freshly
                // initialized header gets the current local time on its first write.
                if (m_strCreatedOn == null || m_strCreatedOn == "")
                {
                    m_strCreatedOn = DateTime.Now.ToString();
                }
                // Set again on every write, in the current culture's default DateTime format.
                m_strLastModifiedOn = DateTime.Now.ToString();
            }
            // Each string matches one of this class's property names.
            ExchangeData(direction, "Version");
            ExchangeData(direction, "Name");
            ExchangeData(direction, "CreatedOn");
            ExchangeData(direction, "LastModifiedOn");
            ExchangeData(direction, "OID");
            ExchangeData(direction, "InstrumentID");
        }

        // Protected implementation of Dispose pattern.
        protected override void Dispose(bool Disposing)
        {
            // This class holds no resources of its own, so disposal is left entirely to the base
            // section.
            base.Dispose(Disposing);
        }
        ~RSTFileHeader()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool Disposing) above.
            Dispose(false);
        }

    }
}
