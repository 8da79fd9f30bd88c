using System.Collections.Generic;
using Ixmebex.HubHelper;

namespace Ixmebex.RegexFilter
{
    /// <summary>
    /// One mapping rule: a message whose text matches Expression gets the telegram id Id. Tests are
    /// sample messages that Validate checks the expression against.
    /// </summary>
    interface IMapToId
    {
        TelegramUid Id { get; set; }
        string Expression { get; set; }
        IEnumerable<string> Tests { get; }
        void AddTest(string test);
        void RemoveTest(string test);
        bool IsMatch(string message);
        bool Validate();
    }
}
