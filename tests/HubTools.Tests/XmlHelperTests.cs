using System.Globalization;
using System.Threading;
using System.Xml;
using Ixmebex.HubHelper;
using Xunit;

namespace HubTools.Tests
{
    /// <summary>
    /// The protected GetXmlVal loaders of 038 XmlHelper, reached through a subclass as the
    /// configuration classes reach them.
    /// </summary>
    public class XmlHelperTests
    {
        class Loader : XmlHelper
        {
            public override void SetConfig(XmlDocument doc, XmlElement cEl) { }
            public decimal Load(XmlElement e, decimal d) => GetXmlVal(e, "Missing", d);
            public double Load(XmlElement e, double d) => GetXmlVal(e, "Missing", d);
            public float Load(XmlElement e, float d) => GetXmlVal(e, "Missing", d);
        }

        // A missing attribute gives the default, also where '.' is the group separator (de-DE).
        [Fact]
        public void GetXmlVal_MissingAttribute_ReturnsFractionalDefault_InDotGroupCulture()
        {
            CultureInfo old = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                XmlElement e = new XmlDocument().CreateElement("Cfg");
                var loader = new Loader();
                Assert.Equal(1.5m, loader.Load(e, 1.5m));
                Assert.Equal(1.5, loader.Load(e, 1.5));
                Assert.Equal(1.5f, loader.Load(e, 1.5f));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = old;
            }
        }
    }
}
