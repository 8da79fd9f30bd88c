/*
 * Base machinery for text telegram parsers. A subclass fills ParamList with names that match its
 * regex's named groups and calls ConfigureDecoder. Decode then reads the payload as ASCII, applies
 * the regex and copies each non-empty group into the entry of the same name, flagging it set. The
 * getters look an entry up by name, ignore unset ones and convert the text, each with its own
 * fallback for missing or unparsable values. Binary parsers bypass the regex and write ParamList
 * directly.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Text;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;

namespace Ixmebex.MessageParser
{

    /// <summary>
    /// Class that holds the Key of the parsed message structure name and the respecive value e.g. depth of 200 m
    /// the class matches messages with more complex variances of the same telegram e.g. variable $PSONnav messages.
    /// </summary>
    public class CmdParams
    {
        /// <summary>
        /// Getters treat an entry as absent unless this is true, so a stale m_sValue from an
        /// earlier telegram is ignored once a later Decode clears the flag.
        /// </summary>
        public bool m_bSet;
        public List<byte> m_byValue;
        public string m_sName;
        public string m_sValue = "";

        public CmdParams(string sName)
        {
            m_sName = sName;
        }
        public CmdParams(string sName, string sValue)
        {
            m_sName = sName;
            m_sValue = sValue;
            m_bSet = true;
        }
    }

    public class TelegramParser : ITelegramParser
    {
		public const double m_convertKiloPascaltoMetre = 0.0993871;

		#region Public Members

		public List<CmdParams> ParamList { get; protected set; }
        public TelegramUid m_teleUID;

		#endregion

		#region Protected Members

		protected bool m_isValid;

		protected Regex CommandParser { get; private set; }

		#endregion

		#region Public Access Methods

		/// <summary>
		/// IgnoreCase lets [A-F] hex classes accept lowercase, and Singleline lets . cross line
		/// breaks. IgnorePatternWhitespace drops literal spaces outside character classes, which is
		/// why the patterns spell spaces as \s, \x20 or [ ].
		/// </summary>
		public void ConfigureDecoder(string sRegularExpressionDecode)
		{
			this.CommandParser = new Regex(sRegularExpressionDecode, RegexOptions.IgnoreCase |
																RegexOptions.Multiline |
																RegexOptions.Compiled |
																RegexOptions.Singleline |
																RegexOptions.IgnorePatternWhitespace |
																RegexOptions.CultureInvariant);
		}

		public virtual bool Decode(ref A5Wrapper.TelegramWrapper tw)
		{
            // Bytes above 127 become '?' under ASCII decoding. The regex is not anchored, so the
            // first match anywhere in the string is used.
            string str = Encoding.ASCII.GetString(tw.m_data);
            if (this.CommandParser == null)
            {
                return false;
            }
            if (!this.CommandParser.IsMatch(str))
            {
                return false;
            }

            var match = this.CommandParser.Match(str);
            foreach (var param in this.ParamList)
            {
                var grp = match.Groups[param.m_sName];
                // A group name absent from the regex yields an empty, failed group, so that entry
                // is simply marked unset while m_sValue keeps its old text.
                if (grp != null && !string.IsNullOrEmpty(grp.Value))
                {
                    param.m_sValue = grp.Value;
                    param.m_bSet = true;
                }
                else
                {
                    param.m_bSet = false;
                }
            }
            return true;
        }
        
		public virtual string GetParam(string sName)
		{
			string sRet = "";

			foreach (CmdParams param in this.ParamList)
			{
				if (param.m_sName == sName && param.m_bSet == true)
				{
					sRet = param.m_sValue;
					break;
				}
			}

			return sRet;
		}

		public virtual List<byte> GetParamAsBytes(string sName)
		{
			List<byte> retVal = new List<byte>();
			foreach (CmdParams param in this.ParamList)
			{
				if (param.m_sName == sName && param.m_bSet == true)
				{
					// Returns the entry's own list as is, which is null unless something assigned
					// m_byValue; Decode never does.
					retVal = param.m_byValue;
					break;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Missing, unset and unparsable values all give 0.0, so a real 0 cannot be told apart from
		/// absence; the out overload below can. Parsing uses the current culture.
		/// </summary>
		public virtual double DGetParam(string sName)
		{
			string sRet = "0.0";
			double dRet;

			foreach (CmdParams param in this.ParamList)
			{
				if (param.m_sName == sName && param.m_bSet == true)
				{
					sRet = param.m_sValue;
					break;
				}
			}


			if (double.TryParse(sRet, out dRet) == false)
				return 0.0;
			else
				return dRet;
		}

        public virtual double DGetParam(string sName, out bool bValid)
        {
            string sRet = "";
            double dRet;

            foreach (CmdParams param in this.ParamList)
            {
                if (param.m_sName == sName && param.m_bSet == true)
                {
                    sRet = param.m_sValue;
                    break;
                }
            }

            // TryParse leaves dRet at 0 on failure, so a missing field returns 0 with bValid
            // false.
            bValid = double.TryParse(sRet, out dRet);
            return dRet;
		}

		public virtual long I64GetParam(string sName)
		{
			string sRet = "0";
			double dTemp;
			bool bSuccess;
			long iRet;

			foreach (CmdParams param in this.ParamList)
			{
				if (param.m_sName == sName && param.m_bSet == true)
				{
					sRet = param.m_sValue;
					break;
				}
			}

			bSuccess = double.TryParse(sRet, out dTemp);
			iRet = 0;
			try
			{
				// The bounds exclude the limits of long. Inside them Convert.ToInt64 rounds to
				// nearest with ties to even, so "12.7" gives 13 and "2.5" gives 2.
				if (bSuccess == true &&
					dTemp < 9.223372036854776E+18 && // Max Value of long + 1
					dTemp > -9.223372036854776E+18) // Min Value of long - 1
				{
					iRet = Convert.ToInt64(dTemp);
				}
			}
			catch (Exception)
			{
				iRet = 0;
			}

			return iRet;
		}

		public virtual UInt16 U16GetParam(string sName)
		{
			string sRet = "0";
			double dTemp;
			bool bSuccess;
			UInt16 uiRet;

			foreach (CmdParams param in this.ParamList)
			{
				if (param.m_sName == sName && param.m_bSet == true)
				{
					sRet = param.m_sValue;
					break;
				}
			}

			bSuccess = double.TryParse(sRet, out dTemp);
			uiRet = 0;
			try
			{
				// Only values strictly between 0 and 65535 convert, rounded to nearest. 65535
				// itself, negatives and anything larger yield 0.
				if (bSuccess == true &&
					dTemp < UInt16.MaxValue &&
					dTemp > UInt16.MinValue)
				{
					uiRet = System.Convert.ToUInt16(dTemp);
				}
			}
			catch (Exception)
			{
				uiRet = 0;
			}

			return uiRet;
		}

        public bool TryGetUInt16(string name, out UInt16 retVal)
        {
            retVal = 0;
            if (ParamList.Exists(x => x.m_bSet && x.m_sName == name))
            {
                // Unlike U16GetParam, this parses integers only, so "12.0" fails and returns
                // false.
                return UInt16.TryParse(ParamList.Find(x => x.m_sName == name).m_sValue, out retVal);
            }
            return false;
        }
        public bool TryGetDouble(string name, out double retVal)
        {
            retVal = 0;
            if (ParamList.Exists(x => x.m_bSet && x.m_sName == name))
            {
                // Returns false when the entry is missing, unset or unparsable, cases in which
                // DGetParam would return 0.
                return Double.TryParse(ParamList.Find(x => x.m_sName == name).m_sValue, out retVal);
            }
            return false;
        }

        /// <summary>
        /// Returns the telegram quality status
        /// </summary>
        public bool IsValid()
        {
            return m_isValid;
        }

        #endregion
    }
}
