/*
 * Contract for looking up setting properties with defaults and holding a job name.
 */
namespace Ixmebex.Helpers
{
    public interface IProductSettings
    {
        string GetSettingsData(string sName, string sProperty, string sDefaultValue);
        string JobName { get; set; }
    }
}
