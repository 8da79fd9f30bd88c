namespace Ixmebex.RegistryEntries.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BackupFolder {
            get { return ((string)(this["BackupFolder"])); }
            set { this["BackupFolder"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ResourcesFileRoot {
            get { return ((string)(this["ResourcesFileRoot"])); }
            set { this["ResourcesFileRoot"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastConfigFilePathUI {
            get { return ((string)(this["LastConfigFilePathUI"])); }
            set { this["LastConfigFilePathUI"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HubPath {
            get { return ((string)(this["HubPath"])); }
            set { this["HubPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UIPath {
            get { return ((string)(this["UIPath"])); }
            set { this["UIPath"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SPRINTVersion {
            get { return ((string)(this["SPRINTVersion"])); }
            set { this["SPRINTVersion"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint SprintCommandReplyWaitTime {
            get { return ((uint)(this["SprintCommandReplyWaitTime"])); }
            set { this["SprintCommandReplyWaitTime"] = value; }
        }
    }
}
