/*
 * Loads a table of translated UI strings for one locale from a comma-separated file and maps fixed
 * English UI texts to translation keys. The locale, the language list, the INI path and the CSV
 * path all come from static fields set once when the type is first used. GetLocalizedHashTableData
 * fills the shared htData table through ReadLocalizedResourceData. GetLocalizedString and the
 * GetLocalized... mapping methods then read from htData. Until a load succeeds, every mapped
 * lookup returns an empty string, and after a failed load htData is null.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using FileDbHandler;

namespace SyviRix
{
    public static class LocalizedStrings
    {
        /// <summary>
        /// The INI file sits in the "General Config" folder of the common database path. This
        /// initializer must stay above m_strLocale and m_strLanguages, because static initializers
        /// run in text order and IniReadString reads this path; if it moved below them, the path
        /// would still be null when they run.
        /// </summary>
        private static string m_strIniFilePath = ACA3700DatabasePath.CommonDatabasePath + @"\General Config\AppACA3700.ini";
        /// <summary>
        /// Source of the translations: one row per string, key in column 1, one column per locale
        /// code named in the header row.
        /// </summary>
        private static string m_strSourceFileCSV = ACA3700DatabasePath.CommonDatabasePath + @"\General Config\LocalizationACA3700.csv";
        /// <summary>
        /// Read once when the type is initialized and never re-read from the INI. Later writes
        /// through IniWriteValue do not change it; only the LastSelectedLocale setter does.
        /// </summary>
        private static string m_strLocale = IniReadString("LOCALE", "LANGUAGE", "en-US");
        /// <summary>
        /// Raw language list, also read once. In the default value entries are separated by '|' and
        /// each entry is "code:display name", for example "en-US:English(US)".
        /// </summary>
        private static string m_strLanguages = IniReadString("LOCALE", "LANGUAGES", "en-US:English(US)|zh-CHT:Chinese (Traditional)");
        /// <summary>
        /// Shared cache of key to translated text for the current locale. ReadLocalizedResourceData
        /// loads the file only while this table is empty, and sets it to null when a load fails.
        /// </summary>
        private static Hashtable htData = new Hashtable();

        /// <summary>
        /// Gives callers direct access to the cache. Assigning an empty table or null makes the
        /// next GetLocalizedHashTableData call read the CSV again, for example after the locale
        /// changes.
        /// </summary>
        public static Hashtable LocalizedHashTable
        {
            get { return htData; }
            set { htData = value; }
        }

        /// <summary>
        /// In-memory locale only. Setting it neither writes the INI nor reloads htData; the new
        /// value takes effect on the next load that finds htData empty.
        /// </summary>
        public static string LastSelectedLocale
        {
            get { return m_strLocale; }
            set { m_strLocale = value; }
        }

        /// <summary>
        /// Returns an empty string, not the key, when the key is absent. Callers such as
        /// GetLocalizedMessageHeader therefore show a blank text for a key the CSV lacks. htData
        /// must not be null here, which holds only while no load has failed.
        /// </summary>
        public static string GetLocalizedString(string key)
        {
            String strText = String.Empty;
            if (htData.ContainsKey(key))
            {
                // The CSV stores line breaks as the two characters backslash and n. For example, a
                // stored "Line1\nLine2" comes back as two lines joined by Environment.NewLine.
                strText = htData[key].ToString();
                // Replace the \\n with environment.newline
                strText = strText.Replace("\\n", Environment.NewLine);
            }

            return strText;
        }

        /// <summary>
        /// Private pass-through to IniFile. It exists so the INI helpers below call one local name.
        /// </summary>
        private static int GetPrivateProfileString(string section, string key,
            string def, StringBuilder retVal, int size, string filePath)
        {
            return IniFile.GetPrivateProfileString(section, key, def, retVal, size, filePath);
        }

        /// <summary>
        /// Has no access modifier, so it is private. It forwards a single key write to IniFile and
        /// is used only by IniWriteValue.
        /// </summary>
        static long WritePrivateProfileString(string section, string key,
            string val, string filePath)
        {
            return IniFile.WritePrivateProfileString(section, key, val, filePath);
        }

        /// <summary>
        /// A null section or entry skips the file read and returns defaultValue as it is. Otherwise
        /// the result is whatever IniFile leaves in the 255-character buffer. The count that
        /// GetPrivateProfileString returns is ignored.
        /// </summary>
        public static string IniReadString(string section, string entry, string defaultValue)
        {
            string returnValue = defaultValue;

            if ((section != null) && (entry != null))
            {
                // The buffer capacity and the size argument are both 255, so the two numbers must
                // change together.
                StringBuilder sb = new StringBuilder(255);
                GetPrivateProfileString(section, entry, defaultValue, sb, 255, m_strIniFilePath);
                returnValue = sb.ToString();
            }

            return returnValue;
        }

        /// <summary>
        /// Entry point for loading translations. It first checks that the CSV can be opened
        /// exclusively, then loads it for m_strLocale. It returns htData, which is null when the
        /// check or the load fails. It also returns the already cached table unchanged when htData
        /// still has entries.
        /// </summary>
        public static Hashtable GetLocalizedHashTableData()
        {
            string strSourceCSV = m_strSourceFileCSV;
            FileInfo fileInfo = new FileInfo(strSourceCSV);
            // The exclusive-open probe runs before reading so that a file held by another process
            // is only logged and not read. IsLocalizationFileOpen closes its probe stream before
            // this read reopens the file.
            if (!IsLocalizationFileOpen(fileInfo))
            {
                htData = ReadLocalizedResourceData(m_strSourceFileCSV, m_strLocale);
            }
            else
            {
                DebugLog.Add("The Localization file is already open");
                // Clearing the cache here means later GetLocalizedString calls see a null table. A
                // later successful call rebuilds it, because ReadLocalizedResourceData recreates a
                // null htData.
                htData = null;
            }

            return htData;
        }

        /// <summary>
        /// Returns the raw INI string read at type initialization. Splitting it into codes and
        /// names is left to callers.
        /// </summary>
        public static string GetLanguagesString()
        {
            return m_strLanguages;
        }

        public static string GetLastSelectedLocale()
        {
            return LastSelectedLocale;
        }

        /// <summary>
        /// Trims the input before matching, so " Error " matches "Error". Matching is
        /// case-sensitive, and any text not listed comes back trimmed but untranslated. A null
        /// argument throws on Trim.
        /// </summary>
        public static string GetLocalizedMessageHeader(string messageHeader)
        {
            messageHeader = messageHeader.Trim();
            string returnValue = messageHeader;
            switch (messageHeader)
            {
                case "Error":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_ERROR");
                    break;
                case "Information":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_INFORMATION");
                    break;
                case "Confirmation":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CONFIRMATION");
                    break;
                case "YesNoCancel":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_YESNOCANCEL");
                    break;
                case "OkCancel":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_OKCANCEL");
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Unlike the other mapping methods, this one does not trim, so " Primary" is returned
        /// unchanged. The accepted spellings are "Aux 1" and "Aux 2", with a space.
        /// </summary>
        public static string GetLocalizedChasisName(string chasisName)
        {
            string returnValue = chasisName;
            switch (chasisName)
            {
                case "Primary":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_PRIMARY");
                    break;
                case "Aux 1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Aux1");
                    break;
                case "Aux 2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Aux2");
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Maps grid column headers and run-state names to their CSV keys. It trims the input, and
        /// text not listed comes back as the trimmed input. Each key must exist in the CSV for the
        /// current locale, or the header becomes an empty string.
        /// </summary>
        public static string GetLocalizedColumnHeader(string columnHeader)
        {
            columnHeader = columnHeader.Trim();
            string returnValue = columnHeader;
            switch (columnHeader)
            {
                case "Cup #":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP");
                    break;
                case "Sample Name":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM");
                    break;
                case "Rep #":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO");
                    break;
                case "Type":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP");
                    break;
                case "CupType":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_VIAL");
                    break;
                case "M-Dil":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL");
                    break;
                case "Spl ID":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID");
                    break;
                case "Batch Id":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID");
                    break;
                case "LIMS ID":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID");
                    break;
                case "User 1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1");
                    break;
                case "User 2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2");
                    break;
                case "A-Dil":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL");
                    break;
                case "Comment":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT");
                    break;
                case "Peak #":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USRPREF_PEAK");
                    break;
                case "Wt":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT");
                    break;
                case "Peak Response":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_PEAK_RESP");
                    break;
                case "Calc Conc":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_CONC");
                    break;
                case "Avg Response":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_RES");
                    break;
                case "Avg Calc Conc":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_CALC_CONC");
                    break;
                case "% RSD":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD");
                    break;
                case "Flags":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS");
                    break;
                case "Date/Time":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_DT_TIME");
                    break;
                // "None" here maps to IDS_STRING_NONE, while GetLocalizedCoMboBox maps the same
                // text to IDS_NONE. The same English text can therefore translate differently
                // depending on which method is called.
                case "Name":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_NM");
                    break;
                case "Std. Conc(mg/L)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_STD_CONC");
                    break;
                case "Avg Height":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_HT");
                    break;
                case "Avg Area":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_AREA");
                    break;
                case "Calc. Avg Conc(mg/L)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_AVG_CONC");
                    break;
                case "Calib. Date Time":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALIB_DT_TIME");
                    break;
                case "Sample1(mg/L)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SMPL1");
                    break;
                case "Sample2(mg/L)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SMPL2");
                    break;
                case "None":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_NONE");
                    break;
                case "StartUp":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_STARTUP");
                    break;
                case "AdjustAutoGain":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ADJUSTAUTOGAIN");
                    break;
                case "ZeroBaseline":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ZEROBASELINE");
                    break;
                case "WaitToStartSmpl":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_WAITTOSTARTSMPL");
                    break;
                case "StartSmpl":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_STARTSMPL");
                    break;
                case "WaitToStartRep":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_WAITTOSTARTREP");
                    break;
                case "StartRep":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_STARTREP");
                    break;
                case "AdvanceSampler":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ADVANCESAMPLER");
                    break;
                case "LoadSmpl":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_LOADSMPL");
                    break;
                case "InjectSmpl":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_INJECTSMPL");
                    break;
                case "EndOfRep":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ENDOFREP");
                    break;
                case "EndOfSmpl":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ENDOFSMPL");
                    break;
                case "WaitForDetect":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_WAITFORDETECT");
                    break;
                case "EndOfSeq":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_ENDOFSEQ");
                    break;
                case "Standby":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_STANDBY");
                    break;
                case "Idle":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_IDLE");
                    break;
                case "Ready":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_READY");
                    break;
                case "Running":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_RUNNING");
                    break;
                case "Paused":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_PAUSED");
                    break;
                case "Terminating":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_TERMINATING");
                    break;
                case "Pausing":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STRING_PAUSING");
                    break;
                case "Start":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Start");
                    break;
                case "Pause":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Pause");
                    break;
                case "Resume":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_RESUME");
                    break;
                case "Stop":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Stop");
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Maps combo-box item texts, such as sample types, curve fits, rack and cup sizes and
        /// detector types, to CSV keys. It trims first, and text not listed is returned trimmed.
        /// Item texts with parentheses or units must match character for character, for example "30
        /// mL (std rack only)".
        /// </summary>
        public static string GetLocalizedCoMboBox(string ComboboxText)
        {
            ComboboxText = ComboboxText.Trim();
            string returnValue = ComboboxText;
            switch (ComboboxText)
            {
                case "SPL":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SPL");
                    break;
                case "SYNC":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SYNC");
                    break;
                case "CO":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CO");
                    break;
                case "COHigh":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_COHigh");
                    break;
                case "COZero":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_COZero");
                    break;
                case "STD1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD1");
                    break;
                case "STD2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD2");
                    break;
                case "STD3":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD3");
                    break;
                case "STD4":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD4");
                    break;
                case "STD5":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD5");
                    break;
                case "STD6":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD6");
                    break;
                case "STD7":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD7");
                    break;
                case "STD8":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD8");
                    break;
                case "STD9":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD9");
                    break;
                case "STD10":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD10");
                    break;
                case "STD11":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD11");
                    break;
                case "STD12":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STD12");
                    break;
                case "ICV":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_ICV");
                    break;
                case "CCV1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CCV1");
                    break;
                case "CCV2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CCV2");
                    break;
                case "CCV3":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CCV3");
                    break;
                case "RL":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_RL");
                    break;
                case "CCB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CCB");
                    break;
                // This key contains a space, "IDS_EFF Chk", and so does "IDS_Manual RB" below. The
                // key column of the CSV must hold exactly these spellings.
                case "EFF Chk":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_EFF Chk");
                    break;
                case "LFB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_LFB");
                    break;
                case "MS":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_MS");
                    break;
                case "MSD":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_MSD");
                    break;
                case "MB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_MB");
                    break;
                case "LCS":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_LCS");
                    break;
                case "SPK":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SPK");
                    break;
                case "SDUP":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SDUP");
                    break;
                case "DUP":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_DUP");
                    break;
                case "RB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_RB");
                    break;
                case "User1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_User1");
                    break;
                case "User2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_User2");
                    break;
                case "ICB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_ICB");
                    break;
                case "Manual RB":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_Manual RB");
                    break;
                case "1st Order":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_1ST_ORDER");
                    break;
                case "Weighted Linear":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_WEIGHTED_LINEAR");
                    break;
                case "2nd Order":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_2ND_ORDER");
                    break;
                case "3rd Order":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_3RD_ORDER");
                    break;
                case "Flag and continue":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_FLAG_AND_CONTINUE");
                    break;
                case "Stop Run":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STOP_RUN");
                    break;
                case "Height":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_HEIGHT");
                    break;
                case "Area":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_AREA");
                    break;
                case "None":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_NONE");
                    break;
                case "Olympic":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_OLYMPIC");
                    break;
                case "Savitsky Golay":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SAVITSKY_GOLAY");
                    break;
                case "Moving Average":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_MOVING_AVERAGE");
                    break;
                case "Sync Peak Start as Baseline (Default)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SYNC_PEAK_START_AS_BASELINE_DEFAULT");
                    break;
                case "Use Advanced Baseline (Experimental)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_USE_ADVANCED_BASELINE_EXPERIMENTAL");
                    break;
                case "90-pos":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_90_POS");
                    break;
                case "60-pos":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_60_POS");
                    break;
                case "10-pos standard":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_10_POS_STANDARD");
                    break;
                case "12-pos standard":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_12_POS_STANDARD");
                    break;
                case "8 mL (90-pos rack only) (13mm Dia. x 100mm Ht)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_8_ML_90_POS_RACK_ONLY_13MM_DIA_X_100MM_HT");
                    break;
                case "2 mL (90-pos rack only) (12mm Dia. x 25mm Ht)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_2_ML_90_POS_RACK_ONLY_12MM_DIA_X_25MM_HT");
                    break;
                case "4 mL (60-pos rack only) (12mm Dia. x 40mm Ht)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_4_ML_60_POS_RACK_ONLY_12MM_DIA_X_40MM_HT");
                    break;
                case "12 mL (60-pos rack only) (16mm Dia. x 100mm Ht)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_12_ML_60_POS_RACK_ONLY_16MM_DIA_X_100MM_HT");
                    break;
                case "FIA":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_FIA");
                    break;
                case "SFA":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_SFA");
                    break;
                case "Photometric":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_PHOTOMETRIC");
                    break;
                case "Amperometric":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_AMPEROMETRIC");
                    break;
                case "ISE":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_ISE");
                    break;
                case "A/D":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_A_D");
                    break;
                case "Normal":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_NORMAL");
                    break;
                case "Inverted":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_INVERTED");
                    break;
                case "Cup1":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CUP1");
                    break;
                case "Cup2":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CUP2");
                    break;
                case "Cup3":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CUP3");
                    break;
                case "Cup4":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_CUP4");
                    break;
                case "STOCK":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_STOCK");
                    break;
                case "30 mL (std rack only)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_30_ML_STD_RACK_ONLY");
                    break;
                case "50 mL (std rack only)":
                    returnValue = LocalizedStrings.GetLocalizedString("IDS_50_ML_STD_RACK_ONLY");
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Writes straight to the INI file. It does not update m_strLocale, m_strLanguages or
        /// htData, which were read at startup. A locale change written here only shows on the next
        /// start, unless LastSelectedLocale is set and the cache emptied as well.
        /// </summary>
        public static void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, m_strIniFilePath);
        }

        /// <summary>
        /// Returns true only when the exclusive open throws an IOException. A missing file or
        /// denied access throws other exceptions, and those are not caught here, so they reach the
        /// caller. Opening for read only needs read permission on the file.
        /// </summary>
        private static bool IsLocalizationFileOpen(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                // FileShare.None asks for exclusive access. The open fails with a sharing
                // violation, an IOException, whenever another handle on the file is open.
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing file or folder also ends here and is reported as open.
                // UnauthorizedAccessException does not derive from IOException and still
                // propagates.
                return true;
            }
            finally
            {
                // The probe handle is released at once, so that it does not itself block the
                // StreamReader and File.ReadAllLines calls in ReadLocalizedResourceData.
                if (stream != null)
                    stream.Close();
            }
            return false;
        }

        /// <summary>
        /// Builds htData from the CSV for one locale column. It returns the existing table
        /// unchanged when htData already has entries, so a different strLanguage has no effect
        /// until the cache is emptied. Any exception, from opening the file to a short row,
        /// discards the partly built table. In that case both htData and the return value are null.
        /// </summary>
        private static Hashtable ReadLocalizedResourceData(string strSourceCSV, string strLanguage)
        {
            StreamReader reader = null;
            if (htData == null)
            {
                htData = new Hashtable();
            }
            if (htData.Count > 0)
            {
                return htData;
            }

            try
            {
                // This reader is used only to take the header row. The data rows come from
                // File.ReadAllLines, which opens the file a second time.
                reader = new StreamReader(strSourceCSV);
                // Reads the header line and analyze the index for the desired langugage
                int index;
                string strLine = reader.ReadLine();
                string[] splitEqualSign = strLine.Split(',');
                // Example: with the header "Index,Key,en-US,zh-CHT" and strLanguage "zh-CHT",
                // index is 3. An unknown locale gives -1, and the first splitAll[index] then
                // throws, so the whole load fails and returns null.
                index = Array.IndexOf(splitEqualSign, strLanguage);

                // Read all Lines in Localization
                foreach (var line in File.ReadAllLines(@strSourceCSV))
                {
                    // Fields are split on every comma, with no quote handling. A translation that
                    // contains a comma is cut at the comma, and its later pieces shift into the
                    // following columns.
                    string[] splitAll = line.Split(',');

                    //Skip reading Index
                    string key = splitAll[1];
                    // Every row, including the header row, must have at least index + 1 fields, or
                    // an IndexOutOfRangeException ends the load. The header row is read again
                    // here, so its column-1 text becomes a key mapped to the locale column's
                    // header name.
                    string text = splitAll[index];

                    //Check Key already exits
                    if (!htData.ContainsKey(key))
                    {
                        // For a duplicated key the first row wins, and later rows with the same
                        // key are ignored.
                        htData.Add(key, text);
                    }
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                // Logs the exception message and empties the cache. GetLocalizedHashTableData
                // passes the null on to its callers.
                DebugLog.Add("Error while reading LocalizationACA3700.csv File " + ex.Message);
                htData = null;
                return null;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

            // On success this returns the same object as htData, so callers and the lookup methods
            // share one table.
            return htData;
        }
    }
}
