using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Xunit;

namespace HubTools.Tests
{
    /// <summary>
    /// A port's format saved and loaded back the way PortConfig saves it (SetConfig writes the
    /// "Format" child) and reads it at start (CreateFormat on that child).
    /// </summary>
    public class HubConfigTests
    {
        // Flags set on the port (strip-empty cleared, local mux set) come back on reload.
        [Fact]
        public void FormatFlags_SurviveSaveAndReload()
        {
            BaseFormat format = BaseFormat.CreateFormat(StreamFormat.eAscii);
            format.SetFormatFlags(FormatFlags.eLocalMux);

            var doc = new XmlDocument();
            format.SetConfig(XmlSupport.XmlSaveRoot(doc, "Serial"));
            Assert.True(XmlSupport.XmlLoad(doc.DocumentElement).TryGetChild(BaseFormat.m_cName, out IXmlLoad xl));

            Assert.Equal(FormatFlags.eLocalMux, BaseFormat.CreateFormat(xl).GetFormatFlags());
        }
    }
}
