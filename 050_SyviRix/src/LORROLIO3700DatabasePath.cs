/*
 * Builds folder paths under the database root returned by GenConfigFile.GetDatabasePath. The
 * common, default and user-preference paths are computed once, on first use of the class.
 * Instrument paths are rebuilt on every call, and a new instrument database is made by copying the
 * Default folder.
 */
namespace SyviRix
{
    public static class ACA3700DatabasePath
    {
        // put the database path where it can be found by the access layer, use a static variable to hold it
        private static string m_strCommonDatabasePath;
        private static string m_strDefaultDatabasePath;
        private static string m_strUserPreferenceDatabasePath;

        public static string CommonDatabasePath
        {
            get
            {
                return m_strCommonDatabasePath;
            }
        }

        public static string DefaultDatabasePath
        {
            get
            {
                return m_strDefaultDatabasePath;
            }
        }

        public static string UserPreferenceDatabasePath
        {
            get
            {
                return m_strUserPreferenceDatabasePath;
            }
            set
            {
                m_strUserPreferenceDatabasePath = value;
            }
        }
        /// <summary>
        /// Runs once, before the first member access. If GetDatabasePath later returned a different
        /// root, these three fields would keep the old one.
        /// </summary>
        static ACA3700DatabasePath()
        {
            m_strCommonDatabasePath = GenConfigFile.GetDatabasePath() + "\\Common";
            m_strDefaultDatabasePath = GenConfigFile.GetDatabasePath() + "\\Default";
            m_strUserPreferenceDatabasePath = GenConfigFile.GetDatabasePath() + "\\Common\\UserPreference";
        }

        /// <summary>
        /// For ID "7" this gives the root followed by \Instrument_7. That is the same folder
        /// CreateDefaultInstrumentDatabase fills.
        /// </summary>
        static public string GetInstrumentDatabasePath(string strInstrumentID)
        {
            return GenConfigFile.GetDatabasePath() + "\\Instrument_" + strInstrumentID;
        }

        static public void CreateDefaultInstrumentDatabase(string strInstrumentID)
        {
            string strNewInstrumentDBPath = GenConfigFile.GetDatabasePath() + "\\Instrument_" + strInstrumentID;

            CommonUtils.GenUtil.CopyFolder(m_strDefaultDatabasePath, strNewInstrumentDBPath);
        }
    }
}
