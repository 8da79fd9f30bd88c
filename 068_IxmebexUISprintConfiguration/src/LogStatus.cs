/*
 * Decides whether logging is still making progress and turns that into a status level for the
 * "Logging" component, using the level fields it inherits from Status. One shared instance is
 * fetched through GetLogStatus. Each UpdateStatus call compares the new total size and the
 * folder's file count with the values stored on the previous call, and the first call only records
 * that baseline. Thresholds and codes are read from the Logging details bundle in StatusManager.
 * The final level is the highest of the drive-space, checksum and logging levels.
 */
using System;
using Ixmebex.LodestarTime;

namespace Ixmebex.UISprintConfiguration
{
    [Serializable]
    public class LogStatus:Status
    {
        /// <summary>
        /// These baselines come from the previous UpdateStatus call; each later call measures
        /// change against them and then replaces them.
        /// </summary>
        private DateTime m_timeAtLastUpdate = DateTime.UtcNow;

        /// <summary>
        /// Logging's own level starts at 1, the same value a good sample restores, and it keeps its
        /// last value between calls.
        /// </summary>
        private int m_logLevel = 1;

        private double m_sizeAtLastUpdate;
   
        private DateTime m_timeAtLastErrorFound = DateTime.UtcNow;

        private int m_logDescription;
        private int m_driveLevel;
        private int m_driveDescription;
        private int m_lastNoOfFiles;

        private LogStatus(){ }

        private static LogStatus s_logStatus;
        /// <summary>
        /// Creates the instance on first use and returns the same one afterwards; the private
        /// constructor leaves this as the only way to get one.
        /// </summary>
        public static LogStatus GetLogStatus()
        {
            return s_logStatus ?? (s_logStatus = new LogStatus());
        }
        
        public void UpdateStatus(int rx, double actualSize, string logFolder)
        {
            m_bUsePCTime = true;
            LSTime lsTime = LSTime.TimeObj;
            if (lsTime.m_bInitialised)
            {
                // Telegram and update time come from LSTime once it is initialised, otherwise from
                // the PC clock in UTC. m_bUsePCTime is set to true in both cases.
                m_telegramTOV = m_updateTime = LSTime.GetDateTimeFromMicroSecs(lsTime.GetCurrentLSTime());
            }
            else
            {
                m_telegramTOV = m_updateTime = DateTime.UtcNow;
            }
            m_componentName = "Logging";
            // With no earlier sample there is nothing to compare, so the first call stores size,
            // file count and times and returns without setting a level.
            if (Initialised == false)
            {
                m_timeAtLastErrorFound = m_timeAtLastUpdate = DateTime.UtcNow;
                m_sizeAtLastUpdate = actualSize;
                m_lastNoOfFiles = System.IO.Directory.GetFiles(logFolder).Length;
                Initialised = true;
                return;
            }
            TimeSpan elapsedTime = DateTime.UtcNow - m_timeAtLastUpdate;
            double actualSizeChange = actualSize - m_sizeAtLastUpdate;
            int noOfFiles = System.IO.Directory.GetFiles(logFolder).Length;
            bool filesEqual = m_lastNoOfFiles == noOfFiles;
            // Adding the elapsed span to the old timestamp gives the UtcNow value read above, so
            // the baseline moves forward to this call.
            m_timeAtLastUpdate = m_timeAtLastUpdate + elapsedTime;
            m_sizeAtLastUpdate = actualSize;
            m_lastNoOfFiles= noOfFiles;
            // Counts as stalled when rx exceeds the size growth while the file count is unchanged,
            // when rx is 0, or when the size moved by less than 0.0001. Example: rx 50, growth 20
            // and the same file count is stalled. With growth 20 and one more file it passes,
            // because only the first clause needs filesEqual.
            if (((rx > actualSizeChange) && filesEqual) || rx == 0 || Math.Abs(actualSizeChange) < 0.0001)
            {
                //Logging has failed, but is it time to let us know?
                if ((DateTime.UtcNow - m_timeAtLastErrorFound).TotalSeconds >= 15.0)
                {
                    // Once 15 s have passed since the last good sample, the level and code are
                    // read from LogSizeLevel and LogSizeDesc; before that the previous m_logLevel
                    // stays. The error time is not reset here, so every stalled call after the
                    // window reloads these values.
                    IDetailsBundle bundle = StatusManager.GetComponentStatusSingleton().GetStatusDetails(m_componentName);
                    m_logLevel = Convert.ToInt32(bundle.GetDetail("LogSizeLevel"));
                    m_logDescription = Convert.ToInt32(bundle.GetDetail("LogSizeDesc"));
                }
            }
            else
            {
                // A good sample returns logging to level 1 and code 0 and restarts the 15-second
                // window.
                m_logLevel = 1;
                m_logDescription = 0;
                m_timeAtLastErrorFound = DateTime.UtcNow;
            }
            // Drive space is checked on every call after the first, so the drive level is
            // refreshed even while logging looks healthy.
            CheckLogFolderSize(logFolder);
            // Drive space wins a tie with either of the other sources, and checksum wins a tie
            // with logging. Example: drive 1, checksum 3, log 3 selects checksum.
            // m_bStatusHasChanged is only set to true here, and only when the level or code
            // actually differs.
            if ((m_driveLevel >= m_logLevel) && (m_driveLevel >= m_checksumErrorLevel))
            {
                if (StatusLevel != m_driveLevel || m_descriptionCode != m_driveDescription)
                {
                    m_bStatusHasChanged = true;
                    StatusLevel = m_driveLevel;
                    m_descriptionCode = m_driveDescription;
                }
            }
            else if (m_checksumErrorLevel >= m_logLevel)
            {
                if (StatusLevel != m_checksumErrorLevel || m_descriptionCode != m_checksumErrorDescriptionCode)
                {
                    m_bStatusHasChanged = true;
                    StatusLevel = m_checksumErrorLevel;
                    m_descriptionCode = m_checksumErrorDescriptionCode;
                }
            }
            else if (StatusLevel != m_logLevel || m_descriptionCode != m_logDescription)
            {
                m_bStatusHasChanged = true;
                StatusLevel = m_logLevel;
                m_descriptionCode = m_logDescription;
            }
        }

        /// <summary>
        /// An empty folder path leaves the previous drive level in place. Otherwise free space on
        /// the folder's root drive is compared with MinSpaceLimit. Below the limit, MinSpaceLevel
        /// and MinSpaceDesc apply; otherwise level 1 and code 0 apply. A missing MinSpaceLimit
        /// converts to 0, which no free-space figure is below.
        /// </summary>
        private void CheckLogFolderSize(string logFolder)
        {
            if (string.IsNullOrEmpty(logFolder))
            {
                return;
            }
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(logFolder);
            System.IO.DriveInfo freeSpace = new System.IO.DriveInfo(di.Root.ToString());
            IDetailsBundle masterBundle = StatusManager.GetComponentStatusSingleton().GetStatusDetails(m_componentName);
            long minSpace = Convert.ToInt64(masterBundle.GetDetail("MinSpaceLimit"));
            if (freeSpace.AvailableFreeSpace < minSpace)
            {
                m_driveLevel = Convert.ToInt32(masterBundle.GetDetail("MinSpaceLevel"));
                m_driveDescription = Convert.ToInt32(masterBundle.GetDetail("MinSpaceDesc"));
            }
            else
            {
                m_driveLevel = 1;
                m_driveDescription = 0;
            }
        }
    }
}
