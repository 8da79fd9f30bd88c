/*
 * Parses SON1 telegrams into six motion values (Surge, Sway, Heave, Roll, Pitch, Heading) held by
 * one lazily created shared instance. GetCfg builds that instance and calls Initialise, which sets
 * up the telegram pattern through InitCommandResponses. When ParseMsg succeeds, the base class
 * calls ProcessCmd with the captured fields, each converted and scaled down by 1000. After a
 * successful parse, the static ListChangedEvent notifies subscribers.
 */
using Ixmebex.PageInterfaces;
using System.Windows.Forms;

namespace Ixmebex.SystemPage
{
    public class DynamicDisplayCfg : GenericCfg
    {
        /// <summary>
        /// Stays null until the first GetCfg call, then holds the single instance for every caller.
        /// </summary>
        static DynamicDisplayCfg s_config = null;
        public double Heading { get; set; }
        public double Heave { get; set; }
        public double Roll { get; set; }
        public double Pitch { get; set; }
        public double Surge { get; set; }
        public double Sway { get; set; }

        private DynamicDisplayCfg()
        {
        }

        /// <summary>
        /// Only the first call constructs the instance and runs Initialise; later calls return the
        /// same object without initialising again.
        /// </summary>
        public static DynamicDisplayCfg GetCfg()
        {
            if(s_config != null)
                return s_config;
            s_config = new DynamicDisplayCfg();
            s_config.Initialise();
            return s_config;
        }
        /// <summary>
        /// Static and raised with no arguments, so handlers must read the new values from GetCfg.
        /// </summary>
        static event GenericPage.PropertyChangedHandler ListChangedEvent;
        public static void SubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
        {
            ListChangedEvent += ev;
        }
        public static void UnsubscribeToListChanged(GenericPage.PropertyChangedHandler ev)
        {
            ListChangedEvent -= ev;
        }
        public static void FireListChanged()
        {
            ListChangedEvent?.Invoke();
        }

        protected override void InitCommandResponses()
        {
            InitSon1();
        }

        private void InitSon1()
        {
            // After a leading colon, each field is a space or minus followed by exactly six
            // digits, in the order Surge, Sway, Heave, Roll, Pitch, Heading.
            CommandSet s1 = new CommandSet(":(?<Surge>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])(?<Sway>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])(?<Heave>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])(?<Roll>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])(?<Pitch>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])(?<Heading>[\\s-][0-9][0-9][0-9][0-9][0-9][0-9])", "SON1 Telegram");
            // Add parameters 
            s1.m_lsParams.Add(new ParseCfgParam("Heading"));
            // These params are added in a different order from the regex groups, and ProcessCmd
            // picks each one by its name.
            s1.m_lsParams.Add(new ParseCfgParam("Surge"));
            s1.m_lsParams.Add(new ParseCfgParam("Sway"));
            s1.m_lsParams.Add(new ParseCfgParam("Roll"));
            s1.m_lsParams.Add(new ParseCfgParam("Pitch"));
            s1.m_lsParams.Add(new ParseCfgParam("Heave"));
            // Now add to the list
            m_lsRegEx.Add(s1);
        }

        /// <summary>
        /// Subscribers are notified only when the base parse reports success.
        /// </summary>
        public override bool ParseMsg(string sMsg)
        {
            bool bParsed = base.ParseMsg(sMsg);
            if (bParsed)
                FireListChanged();
            return bParsed;
        }

        protected override void ProcessCmd(CommandSet cs)
        {
            foreach(ParseCfgParam pcp in cs.m_lsParams)
            {
                switch(pcp.m_sName)
                {
                    case "Heading":
                        // For example, "-012345" parses to -12345 and is stored as -12.345, and a
                        // leading space gives a positive value. If parsing fails, the previous
                        // value is kept.
                        if(double.TryParse(pcp.Value, out double d))
                            Heading = d / 1000.0f;
                        break;
                    case "Surge":
                        if (double.TryParse(pcp.Value, out d))
                            Surge = d / 1000.0f;
                        break;
                    case "Sway":
                        if (double.TryParse(pcp.Value, out d))
                            Sway = d / 1000.0f;
                        break;
                    case "Roll":
                        if (double.TryParse(pcp.Value, out d))
                            Roll = d / 1000.0f;
                        break;
                    case "Pitch":
                        if (double.TryParse(pcp.Value, out d))
                            Pitch = d / 1000.0f;
                        break;
                    case "Heave":
                        if (double.TryParse(pcp.Value, out d))
                            Heave = d / 1000.0f;
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
