/*
 * Port configuration with logging settings plus a readable and writable email address.
 */
namespace Ixmebex.HubComms
{
    public interface IEmailConfig : IPortConfig, ILogging
    {
        string GetEmail();
        void SetEmail(string sEmail);
    }
}
