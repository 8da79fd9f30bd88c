using SyviRix;

namespace SyneTra
{
    /// <summary>
    /// Test stand-in for the upgrader's WPF App class (which Mono cannot load): holds the instrument
    /// id and the PC settings that App.Application_Startup loads from the instrument list.
    /// </summary>
    public static class App
    {
        public static string InstrumentId { get; set; }
        public static PCSettingsConfig PCSettings { get; set; }
    }
}
