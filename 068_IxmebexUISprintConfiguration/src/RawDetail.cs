/*
 * Carries one name and detail string pair. It can be read from or written as Name and Detail
 * elements, or built directly, as StatusManager.AddDetails does from each XML attribute.
 */
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    public class RawDetail
    {
        #region Constructors

        internal RawDetail(IXmlLoad xl)
        {
            Name = xl.Load("Name", "");
            Detail = xl.Load("Detail", "");
        }

        public RawDetail(string name, string detail)
        {
            Name = name;
            Detail = detail;
        }

        #endregion

        #region Properties

        public string Name { get; }
        public string Detail { get; }
        
        #endregion

        /// <summary>
        /// Writes into the node it is given rather than creating a child, so the caller decides the
        /// enclosing element.
        /// </summary>
        internal void Save(IXmlSave xs)
        {
            xs.Save("Name", Name);
            xs.Save("Detail", Detail);
        }
    }
}
