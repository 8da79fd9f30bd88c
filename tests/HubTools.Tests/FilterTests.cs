/*
 * Checks two filter plug-ins through the ITgFilter interface alone: the regex filter maps a
 * sentence to a TelegramUid, and the trim filter cuts bytes only from messages whose id it maps.
 * Each test builds its filter from inline mapping elements, so both plug-in DLLs must sit in the
 * test's base directory.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Xunit;

namespace HubTools.Tests
{
    /// <summary>
    /// The filter plug-ins, loaded the way a port's format loads them: a Filter element naming the
    /// DLL, handed to TgFilter.LoadFilter, which builds the first ITgFilter and initialises it.
    /// </summary>
    public class FilterTests
    {
        static ITgFilter LoadFilter(string sDll, string sMaps)
        {
            var doc = new XmlDocument();
            // sMaps goes in as raw child XML, so it must be well-formed markup.
            doc.LoadXml(string.Format("<Filter Path=\"{0}\">{1}</Filter>", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sDll), sMaps));
            var loaded = TgFilter.LoadFilter(XmlSupport.XmlLoad(doc.DocumentElement));
            // A null result fails here, before Item2 (the filter instance) is read.
            Assert.NotNull(loaded);
            return loaded.Item2;
        }

        [Fact]
        public void RegexFilterMapsMessageToItsId()
        {
            ITgFilter filter = LoadFilter("Ixmebex.RegexFilter.dll",
                "<MapToId LeverArm=\"1\" MsgType=\"5\" Expression=\"^\\$GPGGA,\" />" +
                "<MapToId LeverArm=\"2\" MsgType=\"7\" Expression=\"^\\$GP\" />");

            // "$GPGGA," matches both expressions, and the expected id is (1, 5), the first listed
            // mapping.
            Assert.True(filter.IsMatch(Encoding.ASCII.GetBytes("$GPGGA,123519,4807.038,N*47\r\n"), out TelegramUid gga));
            Assert.Equal(new TelegramUid(1, 5), gga);
            // ZDA matches only "^\$GP", so it gets the second mapping's id (2, 7).
            Assert.True(filter.IsMatch(Encoding.ASCII.GetBytes("$GPZDA,201530.00,04,07,2002,00,00*60\r\n"), out TelegramUid zda));
            Assert.Equal(new TelegramUid(2, 7), zda);
            // "$HE" matches neither expression, so IsMatch returns false.
            Assert.False(filter.IsMatch(Encoding.ASCII.GetBytes("$HEHDT,274.07,T*03\r\n"), out _));
        }

        [Fact]
        public void TrimFilterTrimsMappedMessageOnly()
        {
            ITgFilter filter = LoadFilter("Ixmebex.TrimFilter.dll",
                "<MessageMap TrimFromStart=\"true\" Offset=\"1\" BytesToRemove=\"2\" MessageToTrim=\"5\" />" +
                "<MessageMap TrimFromStart=\"false\" Offset=\"1\" BytesToRemove=\"2\" MessageToTrim=\"6\" />");
            byte[] message = { 0, 1, 2, 3, 4, 5 };

            Assert.True(filter.HasProcess);
            // From the start: offset 1, remove 2 drops indices 1 and 2, so {0,1,2,3,4,5} becomes
            // {0,3,4,5}.
            Assert.Equal(new byte[] { 0, 3, 4, 5 }, filter.Process(message, new TelegramUid(0, 5)));
            // From the end: offset 1 back from the last byte, remove 2 drops indices 3 and 4,
            // giving {0,1,2,5}.
            Assert.Equal(new byte[] { 0, 1, 2, 5 }, filter.Process(message, new TelegramUid(0, 6)));
            // Message type 9 has no MessageMap, so the bytes come back unchanged.
            Assert.Equal(message, filter.Process(message, new TelegramUid(0, 9)));
        }
    }
}
