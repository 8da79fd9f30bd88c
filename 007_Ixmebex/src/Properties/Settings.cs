// User settings of the alarm page (ApplicationSettingsBase, stored in user.config):
// AlarmAudioEnabled turns the alarm button's looping sound on or off.
using System.Configuration;

namespace Ixmebex.UISettings.Properties
{
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings s_default = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return s_default; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool AlarmAudioEnabled
        {
            get { return (bool)this["AlarmAudioEnabled"]; }
            set { this["AlarmAudioEnabled"] = value; }
        }
    }
}
