/*
 * Turns an XML reply element into license details held in one shared static LicenseDetails object,
 * then notifies listeners. ParseDongleInfo reads attributes from a "GTDD" element and maps the
 * sensor number to SprintSensorType. It then derives one feature flag per tested bit of the aiding
 * mask and works out an expiry time from the expiry type and text, before raising the static
 * event. Listeners join that event through the SprintLicense constructor or
 * SubscribeToLicenseDetails. GetLicenseDetails hands out the same shared object at any time, so
 * holders see each parse's values in place.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.LicenseInfo
{
    public class SprintLicense
    {
        /// <summary>
        /// The handler is added to a static event, so it stays subscribed after this instance is
        /// gone, until it is removed with UnsubscribeToLicenseDetails.
        /// </summary>
        public SprintLicense(Action<LicenseDetails> ev = null)
        {
            if (ev != null)
                LicenseFeedbackHandler += ev;
        }
        
        /// <summary>
        /// The one details object that every call reads and writes; ParseDongleInfo overwrites its
        /// fields in place rather than replacing it, so references already handed out see the new
        /// values.
        /// </summary>
        private static readonly LicenseDetails  s__dLDetails = new LicenseDetails();
        private static event Action<LicenseDetails> LicenseFeedbackHandler;
        /// <summary>
        /// Every part is optional, so the pattern matches any string, at worst with an empty match
        /// at its start; counts are picked up only when they begin the text. The minutes part needs
        /// one more character after "mins". Example: "2 days 5 hrs 30 mins." gives Days 2, Hours 5
        /// and Mins 30.
        /// </summary>
        private static readonly Regex s_regexCountDown = new Regex(@"((?<Days>[0-9]+)[ ]*days[ ]*)?((?<Hours>[0-9]+)?[ ]*hrs[ ]*)?((?<Mins>[0-9]+)?[ ]*mins.)?", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        public static void SubscribeToLicenseDetails(Action<LicenseDetails> ev)
        {
            LicenseFeedbackHandler += ev;
        }

        public static void UnsubscribeToLicenseDetails(Action<LicenseDetails> ev)
        {
            if (LicenseFeedbackHandler != null)
                LicenseFeedbackHandler -= ev;
        }

        private static void FireEventHandler(LicenseDetails dLicenseDetails)
        {
            LicenseFeedbackHandler?.Invoke(dLicenseDetails);
        }

        /// <summary>
        /// Returns the shared object as it stands; before any parse it holds the constructor
        /// defaults: invalid, Unknown sensor, and both times set when the object was created.
        /// </summary>
        public static LicenseDetails GetLicenseDetails(Action<LicenseDetails> ev = null)
        {
            ev?.Invoke(s__dLDetails);

            return s__dLDetails;
        }

        /// <summary>
        /// Input that is not an XmlElement named "GTDD" leaves the details unchanged and raises no
        /// event.
        /// </summary>
        public static void ParseDongleInfo(object oParam)
        {
            XmlElement oXmlNode = oParam as XmlElement;

            if (oXmlNode != null && oXmlNode.Name == "GTDD")
            {
                s__dLDetails.m_bValid = Convert.ToBoolean(XMLHelper.LoadAttribute(oXmlNode, "Valid", ""));
                s__dLDetails.m_sErrMsg = XMLHelper.LoadAttribute(oXmlNode, "ReplyMsg", "");

                s__dLDetails.m_sExpires = XMLHelper.LoadAttribute(oXmlNode, "Expires", "");
                s__dLDetails.m_sExpiresInfo = XMLHelper.LoadAttribute(oXmlNode, "ExpiresInfo", "");
                s__dLDetails.m_sExpiresType = XMLHelper.LoadAttribute(oXmlNode, "ExpiresType", "");
                s__dLDetails.m_nAidingEnabled = Convert.ToUInt32(XMLHelper.LoadAttribute(oXmlNode, "AidingEnabled", ""));
                
                s__dLDetails.m_bDongleTampered = Convert.ToBoolean(XMLHelper.LoadAttribute(oXmlNode, "DongleTampered", ""));

                uint sensorType = Convert.ToUInt32(XMLHelper.LoadAttribute(oXmlNode, "SensorType", (int)SprintSensorType.Unknown));
                
                // Only 0, 1 and 2 map to a sensor model; any other number, such as 3 or 512, is
                // stored as Unknown.
                switch (sensorType)
                {
                    case ((uint)SprintSensorType.Sprint500):
                        s__dLDetails.ImuSensorType = SprintSensorType.Sprint500;
                        break;
                    case ((uint)SprintSensorType.Sprint700):
                        s__dLDetails.ImuSensorType = SprintSensorType.Sprint700;
                        break;
                    case ((uint)SprintSensorType.Sprint300):
                        s__dLDetails.ImuSensorType = SprintSensorType.Sprint300;
                        break;
                    default:
                        s__dLDetails.ImuSensorType = SprintSensorType.Unknown;
                        break;
                    

                }

                // Flags so we know what filters are supported
                s__dLDetails.Susbl = ((s__dLDetails.m_nAidingEnabled & 0x00000001) == 0x00000001) && s__dLDetails.m_bValid;
                // Each flag needs both its bit in the mask and a valid license, so an invalid
                // reply clears all of them. Example: mask 0x15 with Valid true sets Susbl, GPS and
                // Pressure; bits not tested here, such as 0x100, are ignored.
                s__dLDetails.LBL = ((s__dLDetails.m_nAidingEnabled & 0x00000002) == 0x00000002) && s__dLDetails.m_bValid;
                s__dLDetails.GPS = ((s__dLDetails.m_nAidingEnabled & 0x00000004) == 0x00000004) && s__dLDetails.m_bValid;
                s__dLDetails.DVL = ((s__dLDetails.m_nAidingEnabled & 0x00000008) == 0x00000008) && s__dLDetails.m_bValid;
                s__dLDetails.Pressure = ((s__dLDetails.m_nAidingEnabled & 0x00000010) == 0x00000010) && s__dLDetails.m_bValid;
                s__dLDetails.ZMD = ((s__dLDetails.m_nAidingEnabled & 0x00000020) == 0x00000020) && s__dLDetails.m_bValid;
                s__dLDetails.Zupt = ((s__dLDetails.m_nAidingEnabled & 0x00000040) == 0x00000040) && s__dLDetails.m_bValid;
                s__dLDetails.ExternalPosition = ((s__dLDetails.m_nAidingEnabled & 0x00000080) == 0x00000080) && s__dLDetails.m_bValid;
                s__dLDetails.Metrology = ((s__dLDetails.m_nAidingEnabled & 0x00010000) == 0x00010000) && s__dLDetails.m_bValid;
                s__dLDetails.Engineering = ((s__dLDetails.m_nAidingEnabled & 0x80000000) == 0x80000000) && s__dLDetails.m_bValid;

                // Update Expires Date
                DateTime expiryDate = DateTime.UtcNow;
                // The expiry starts at the current UTC time, so an expiry type not listed below
                // leaves ExpiredDate equal to the time of this parse.
                switch (s__dLDetails.m_sExpiresType)
                {
                    case "Never Expires":
                        // A license that never expires is reported as expiring 30 days from now, a
                        // date that moves forward with each parse.
                        expiryDate = DateTime.UtcNow.AddDays(30);
                        break;
                    case "Countdown":
                        // For these two states the remaining time is read from ExpiresInfo; in
                        // every other state the Expires text itself holds the countdown.
                        if (s__dLDetails.m_sExpires == "Uninitialised key" || s__dLDetails.m_sExpires == "Expired key")
                        {
                            if (s_regexCountDown.IsMatch(s__dLDetails.m_sExpiresInfo))
                            {
                                Match match = s_regexCountDown.Match(s__dLDetails.m_sExpiresInfo);
                                // Empty groups are skipped, so "4 hrs" alone adds only four hours;
                                // each count is converted to a number and added in its own unit.
                                if (!String.IsNullOrEmpty(match.Groups["Days"].Value))
                                    expiryDate = expiryDate.AddDays(Convert.ToDouble(match.Groups["Days"].Value));
                                if (!String.IsNullOrEmpty(match.Groups["Hours"].Value))
                                    expiryDate = expiryDate.AddHours(Convert.ToDouble(match.Groups["Hours"].Value));
                                if (!String.IsNullOrEmpty(match.Groups["Mins"].Value))
                                    expiryDate = expiryDate.AddMinutes(Convert.ToDouble(match.Groups["Mins"].Value));
                            }
                        }
                        else
                        {
                            if (s_regexCountDown.IsMatch(s__dLDetails.m_sExpires))
                            {
                                Match match = s_regexCountDown.Match(s__dLDetails.m_sExpires);
                                if (!String.IsNullOrEmpty(match.Groups["Days"].Value))
                                    expiryDate = expiryDate.AddDays(Convert.ToDouble(match.Groups["Days"].Value));
                                if (!String.IsNullOrEmpty(match.Groups["Hours"].Value))
                                    expiryDate = expiryDate.AddHours(Convert.ToDouble(match.Groups["Hours"].Value));
                                if (!String.IsNullOrEmpty(match.Groups["Mins"].Value))
                                    expiryDate = expiryDate.AddMinutes(Convert.ToDouble(match.Groups["Mins"].Value));
                            }
                        }
                        break;
                    case "Date From Activation":
                        // Text containing " (UTC)" is parsed as a date from the part before that
                        // marker. Other text must contain " days from activation", and the number
                        // before it is added to now, so "45 days from activation" gives now plus
                        // 45 days. If the needed marker is missing, IndexOf gives -1 and Substring
                        // throws ArgumentOutOfRangeException.
                        if (s__dLDetails.m_sExpiresInfo.Contains(" (UTC)"))
                        {
                            // DateTime.Parse follows the current culture and returns a value of
                            // Unspecified kind, not one marked as UTC.
                            expiryDate = DateTime.Parse(s__dLDetails.m_sExpiresInfo.Substring(0, s__dLDetails.m_sExpiresInfo.IndexOf(" (UTC)", StringComparison.Ordinal)));
                        }
                        else
                        {
                            string days = s__dLDetails.m_sExpiresInfo.Substring(0, s__dLDetails.m_sExpiresInfo.IndexOf(" days from activation", StringComparison.Ordinal));
                            expiryDate = DateTime.UtcNow.AddDays(Convert.ToDouble(days));
                        }
                        break;
                    case "Fixed Date":
                        // Same parse as the activation-date form above; this type has no
                        // days-from-activation variant.
                        expiryDate = DateTime.Parse(s__dLDetails.m_sExpiresInfo.Substring(0, s__dLDetails.m_sExpiresInfo.IndexOf(" (UTC)", StringComparison.Ordinal)));
                        break;
                }
                s__dLDetails.ExpiredDate = expiryDate;
                
                // Stamped with the current UTC time on each accepted parse, just before listeners
                // are told.
                s__dLDetails.TOV = DateTime.UtcNow;


                // Listeners get the shared object itself, so one that keeps it will also see the
                // values of later parses.
                FireEventHandler(s__dLDetails);
            }
        }


        
    }

    /// <summary>
    /// Holds the results of one license reply: the m_ fields keep raw attribute values, and
    /// ParseDongleInfo sets the properties from them.
    /// </summary>
    public class LicenseDetails
    {
        public LicenseDetails()
        {
            TOV = DateTime.UtcNow;
            ExpiredDate = DateTime.UtcNow;
            ImuSensorType = SprintSensorType.Unknown;
        }

        public bool Susbl { get; set; }
        public bool LBL { get; set; }
        public bool GPS { get; set; }
        public bool DVL { get; set; }
        public bool Pressure { get; set; }
        public bool ZMD { get; set; }
        public bool Zupt { get; set; }
        public bool ExternalPosition { get; set; }
        public bool Metrology { get; set; }
        public bool Engineering { get; set; }
        
        /// <summary>
        /// Bit mask read from AidingEnabled; each feature flag above comes from one bit of it,
        /// gated by m_bValid.
        /// </summary>
        public uint m_nAidingEnabled = 0;

        public bool m_bValid = false;
        public bool m_bDongleTampered = false;

        /// <summary>
        /// These keep the raw expiry text; ParseDongleInfo matches m_sExpiresType against fixed
        /// strings such as "Countdown" and "Fixed Date" to pick how to read the other two.
        /// </summary>
        public string m_sExpires = "";
        public string m_sExpiresType = "";
        public string m_sExpiresInfo = "";
        public string m_sErrMsg = "";
        public DateTime ExpiredDate { get; set; }
        
        public DateTime TOV { get; set; }

        public SprintSensorType ImuSensorType { get; set; }

        /// <summary>
        /// Gives the display name for a sensor type; Unknown and Unsupported both yield "Unknown".
        /// </summary>
        public static string GetSprintSensorType(SprintSensorType imuSensorType)
        {
            switch(imuSensorType)
            {
                case SprintSensorType.Sprint500:
                    return "SPRINT 500";
                case SprintSensorType.Sprint700:
                    return "SPRINT 700";
                case SprintSensorType.Sprint300:
                    return "SPRINT 300";
                default:
                    return "Unknown";
            }
        }
    }


    public enum SprintSensorType
    {
        Sprint500 = 0,
        Sprint700 = 1,
        Sprint300 = 2,
        /// <summary>
        /// Fallback for unrecognised sensor numbers; Unsupported, having no value of its own,
        /// becomes 513.
        /// </summary>
        Unknown = 512,
        /// <summary>
        /// The unit's sensor type before the unit has reported one.
        /// </summary>
        Unsupported
    }

}
