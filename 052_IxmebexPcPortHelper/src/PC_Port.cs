using System;
using Ixmebex.FeedPages;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;

namespace Ixmebex.PcPortHelper
{
    /// <summary>
    /// Sends a PC port with its pipes to the hub as one "AllInOne" command. Each pipe is (name, in,
    /// SPRINT port, telegram tag): an "in" pipe runs from the SPRINT port to the PC port, the others
    /// from the PC port to the SPRINT port. Port 0 stands for the PC port until the hub gives it
    /// its id.
    /// </summary>
    internal static class PC_Port
    {
        /// <summary>
        /// Returns true when the command was sent, false when the hub already has this port and
        /// pipes as they are (pcPrevious being the hub's current port of that name, or null).
        /// </summary>
        public static bool AllInOne(IManagementPort manager, IHubAccess hubAccess, IPortConfig pcPrevious, IPortConfig pc,
            StreamFormat format, byte[] terminators, string filter, Tuple<string, bool, ushort, ushort>[] pipes,
            InsHub_Command.ReplyHandler ev)
        {
            pc.SetFormat(format);
            IBaseFormat baseFormat = pc.GetIFormat();
            baseFormat.SetTerminators(terminators);
            if (!string.IsNullOrEmpty(filter))
                baseFormat.SetFilter(filter);

            string newConfig = StripUid(CreateXml(pc, pipes));

            if (pcPrevious != null)
            {
                var doc = new System.Xml.XmlDocument();
                IXmlSave x = XmlSupport.XmlSaveRoot(doc, "AllInOne");
                pcPrevious.SetConfig(x);
                x = x.GetChild("Pipes");
                foreach (PipeDrawer p in hubAccess.GetPipesFromPort(pcPrevious.Uid, true))
                    p.SetConfig(x);
                foreach (PipeDrawer p in hubAccess.GetPipesFromPort(pcPrevious.Uid, false))
                    p.SetConfig(x);
                string intended = newConfig.Replace("InPort=\"0\"", $"InPort=\"{pcPrevious.Uid}\"")
                                           .Replace("OutPort=\"0\"", $"OutPort=\"{pcPrevious.Uid}\"");
                if (StripUid(doc.InnerXml) == intended)
                    return false;
            }

            manager.ConfigurePortAndPipes(newConfig, ev);
            return true;
        }

        private static string CreateXml(IPortConfig pc, Tuple<string, bool, ushort, ushort>[] pipes)
        {
            var doc = new System.Xml.XmlDocument();
            IXmlSave x = XmlSupport.XmlSaveRoot(doc, "AllInOne");
            pc.SetConfig(x);
            x = x.GetChild("Pipes");
            foreach (var p in pipes)
            {
                var tag = new TelegramUid(p.Item4, false);
                var pipe = p.Item2 ? new PipeConfig(p.Item1, p.Item3, 0, tag) : new PipeConfig(p.Item1, 0, p.Item3, tag);
                pipe.Enabled = true;
                pipe.SetConfig(x);
            }
            return doc.InnerXml;
        }

        /// <summary>
        /// Drops the UID attributes, which the hub hands out, so configurations compare by content.
        /// </summary>
        private static string StripUid(string x)
        {
            return System.Text.RegularExpressions.Regex.Replace(x, " UID=\"[^\"]*\"", "");
        }
    }
}
