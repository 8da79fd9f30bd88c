using SyviRix;
using FileDbHandler;
using PeakIntegrater;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Static class to handle the peak settings of the system
    /// </summary>
    public static class PeakSettingsHandler
    {
        /// <summary>
        /// Private member containing the peak Setting for all the channels
        /// </summary>
        private static PeakSettings m_peakSettings;

        /// <summary>
        /// Setter and getter for the peak settings 
        /// </summary>
        public static PeakSettings PeakSettings
        {
            get
            {
                // This returns the shared instance itself, so changes made through it affect every
                // caller but reach the file only on Save.
                return m_peakSettings;
            }

            set
            {
                // Setting this does not write to disk; call Save to keep the change.
                m_peakSettings = value;
            }
        }

        /// <summary>
        /// Static constructor to initialize the peak settings
        /// </summary>
        static PeakSettingsHandler()
        { 
            //initialize the peak settings
            m_peakSettings = new PeakSettings();

            //Load the settings from a cnfg file if it is there
            LoadPeakSettings(ref m_peakSettings);
        }

        /// <summary>
        /// Static method which will load the peak settings from a file at a given path
        /// </summary>
        /// <param name="strFileName">Containing the path of the file to load the settings from</param>
        /// <param name="peakSettingsData">Settings where to save the loaded settings in</param>
        /// <returns>returns if loading the peak settings file was successful (true) or not (false)</returns>
        private static bool LoadPeakSettingsProc(string strFileName, ref PeakSettings peakSettingsData)
        {
            // The file name is passed in, so this can load from any path, but the public
            // LoadPeakSettings always uses the default file path.
            BinaryData fileData = new BinaryData(strFileName);
            string errMsg = string.Empty;

            //load the settings
            bool success = fileData.Load(ref errMsg);

            // The file is read first and only then converted, so a read failure and a conversion
            // failure both end in the same false result, and errMsg is dropped.
            if (success)
            {
                //surround with a try and catch to prevent any problems when casting the data to the correct format
                try
                {
                    // Only the first entry of the loaded data list is used; an empty list or an
                    // object of another type throws here and is reported as a failed load.
                    peakSettingsData = (PeakSettings)fileData.DataList[0];
                }
                catch
                {
                    // On failure the ref argument is left as it was, so the static constructor
                    // keeps the default PeakSettings instance when the file is missing or
                    // unreadable.
                    success = false;
                }
            }             

            return success;
        }

        /// <summary>
        /// Method which will load the peak settings from the default location 
        /// </summary>
        /// <param name="peakSettingsData">Settings where to save the loaded settings in</param>
        /// <returns>returns if loading the peak settings file was successful (true) or not (false)</returns>
        public static bool LoadPeakSettings(ref PeakSettings peakSettingsData)
        {
            // Returning false is not an error at startup; the caller keeps whatever settings it
            // already had.
            return LoadPeakSettingsProc(GetPeakSettingsFilePath(), ref peakSettingsData);
        }

        /// <summary>
        /// Save method with file name 
        /// </summary>
        /// <param name="strFileName">File path where the data is to be saved</param>
        /// <param name="peakSettingsData">Peak settings data to be saved</param>
        /// <param name="errMsg">Error messages which occurred during the save</param>
        /// <returns>successfully saved</returns>
        private static bool Save(string strFileName, PeakSettings peakSettingsData, ref string errMsg)
        {
            //Create the new binary data container
            BinaryData newPeakSettingsData = new BinaryData(strFileName, peakSettingsData);

            //Return the status of the save
            return newPeakSettingsData.Save(ref errMsg);
        }

        /// <summary>
        /// Save method over the default method with file name and data saved in this class 
        /// </summary>
        /// <param name="errMsg">Error messages which occurred during the save</param>
        /// <returns>successfully saved</returns>
        public static bool Save(ref string errMsg)
        {
            // This always saves the whole set for all channels, not just the one that changed, and
            // it overwrites the file at the default path.
            return Save(GetPeakSettingsFilePath(), m_peakSettings, ref errMsg);
        }

        /// <summary>
        /// Save method over the default method with file name and data saved in this class 
        /// </summary>
        /// <param name="errMsg">Error messages which occurred during the save</param>
        /// <returns>successfully saved</returns>
        public static bool Save(PeakSettings peakSettingsData, ref string errMsg)
        {
            //Set the new settings
            PeakSettingsHandler.PeakSettings = peakSettingsData;

            //call the Save to file
            return Save(ref errMsg);
        }
        /// <summary>
        /// Method to get the peak settings file path
        /// </summary>
        /// <returns>string contaning the path for the peak settings file</returns>
        public static string GetPeakSettingsFilePath()
        {
            // The empty start value is always replaced before the return.
            string filePath = string.Empty;

            //get the directory path
            string directoryPath = GetPeakSettingsDirectory();

            //The file name for the settings
            string fileName = "PeakSettings.cnfg";

            //combine the directory path and the file name to create the final path
            filePath = directoryPath + fileName;
            // The directory always ends with a backslash, so plain concatenation gives a valid
            // path, for example "...\Config\PeakSettings.cnfg".
            return filePath;
        }

        /// <summary>
        /// Method to get the peak settings directory location for saving of the Peaksettings file
        /// </summary>
        /// <returns>string containing the directory where the Peak settings file has to be saved in</returns>
        public static string GetPeakSettingsDirectory()
        {
            // The empty start value is always replaced by the database config folder.
            string directoryPath = string.Empty;
            // The path depends on App.InstrumentId, so this handler must not be touched before the
            // instrument id is set, or the static constructor loads from the wrong folder.
            directoryPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Config\";
            return directoryPath;
        }

        /// <summary>
        /// Get the settings for a given channel
        /// </summary>
        /// <param name="channedIndex">index of the channel of which the the setting must be returned</param>
        /// <returns>peak settings for a given channel. Null is returned if the channel index is invalid</returns>
        public static ChannelPeakSettings GetPeakSettings(int channedIndex)
        {
            //Check if the channel index is valid
            if (channedIndex < 0 || channedIndex >= PeakSettings.ChPeakSettings.Length)
            {
                //invalid index
                return null;
            }

            //Return the particular channel
            return PeakSettings.ChPeakSettings[channedIndex];
           
        }

        /// <summary>
        /// Save a given valid ChannelPeakSettings with a valid Channel index
        /// </summary>
        /// <param name="channelPeakSettings">ChannelPeakSettings to be saved</param>
        /// <returns>Success status of the save</returns>
        public static bool SetPeakSettings(ChannelPeakSettings channelPeakSettings, ref string errMsg)
        {
            //sanity check
            if (channelPeakSettings == null)
            {
                //invalid channelPeakSettings
                return false;
            }


            // The cast can truncate a fractional or out-of-range ChannelIndex, so the range check
            // below tests the truncated value, not the one set on the object.
            int channelIndex = channelPeakSettings.ChannelIndex;
            //check if the ChannelIndex is valid
            if (channelIndex < 0 || channelIndex >= PeakSettings.ChPeakSettings.Length)
            {
                //invalid ChannelIndex
                return false;
            }

            //save the particular channel settings
            PeakSettings.ChPeakSettings[channelIndex] = channelPeakSettings;

            //save the settings
            return Save(ref errMsg);
        }
    }
}
