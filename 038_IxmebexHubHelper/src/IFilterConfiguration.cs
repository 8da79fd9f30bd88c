/*
 * Declares the contract for a pluggable telegram filter and its settings dialog. A filter tests
 * raw bytes and yields a TelegramUid, may transform matched bytes, saves and loads its settings
 * through XML, and offers a modal configuration form.
 */
using System.Windows.Forms;
using Ixmebex.Helpers;

namespace Ixmebex.HubHelper {
    public interface IFilterConfiguration
    {
        DialogResult ShowModal();
    }

    public interface ITgFilter
    {
        bool IsMatch(byte[] bytes, out TelegramUid messageId);
        bool HasProcess { get; }
        byte[] Process(byte[] bytes, TelegramUid messageId);
        void SetConfig(IXmlSave xs);
        void Initialise(IXmlLoad xl);
        IFilterConfiguration ConfigurationForm();
    }
}
