/*
 * Holds one pipe's settings (name, in and out ports, telegram filter, enabled and timestamp flags)
 * plus a ushort id drawn from a static SafeUid pool shared by every instance. The plain
 * constructors take a fresh id from the pool, while the XML constructor keeps a stored nonzero id
 * and reserves it there. FreeUnusedUids hands the pool the ids of the pipes still present.
 * SetConfig writes the values under a "Pipe" child, and CvtCfgToStream wraps that in a
 * "PipeConfiguration" document saved to a stream.
 */
#region ... Using ...
using System;
using System.IO;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.HubHelper;
using System.Linq;
#endregion

namespace Ixmebex.HubConfig
{
    public class PipeConfig : IPipeConfig
    {
        /// <summary>
        /// Static, so GetUid, ReserveUid and FreeUnusedUids in every instance act on this one pool.
        /// </summary>
        private static readonly SafeUid s_safeUid=new SafeUid(debug: false);

        public String       Name         { get; set; }
        public ushort       InPort       { get; set; }
        public ushort       OutPort      { get; set; }
        public TelegramUid  Filter       { get; set; }
        public Boolean      Enabled      { get; set; }
        /// <summary>
        /// Get-only, so only the XML constructor sets it; the other constructors leave it false.
        /// </summary>
        public Boolean      AddTimestamp { get; }

        public ushort       Uid          { get; }

        public static void FreeUnusedUids(IPipeConfig[] pipes)
        {
            // Free any UIDs that are no longer in use.
            s_safeUid.FreeUnusedUids(pipes.Select(p => p.Uid).ToArray());
        }

        public PipeConfig()
        {
            Uid          = s_safeUid.GetUid();
            InPort       = 0;
            OutPort      = 0;
            Filter       = TelegramUid.Filter_None();
            Enabled      = false;
        }

        ~PipeConfig()
        {

        }

        public PipeConfig (String name, ushort inPort, ushort outPort, TelegramUid filter)
        {
            Uid = s_safeUid.GetUid();

            Name    = name;
            InPort  = inPort;
            OutPort = outPort;
            Filter  = filter;
            Enabled = false;
        }

        public PipeConfig(IXmlLoad xl, Boolean ignoreUid = false)
        {
            // 0 is both the default and the "no id" marker, so a stored UID of 0 also gets a fresh
            // id.
            Uid = xl.Load("UID", (ushort)0);

            if (Uid == 0 || ignoreUid)
            {
                // Either it has no UID in its configuration or it is request to ignore it.
                Uid = s_safeUid.GetUid();
            }
            else
            {
                // Re-reserve its configured UID so that it's not re-used by another pipe.
                s_safeUid.ReserveUid(Uid);
            }

            // Defaults use the values already held: Name becomes e.g. "Pipe 7" when Uid is 7, and
            // the ports fall back to 0.
            Name         = xl.Load("Name",         $"Pipe {Uid}");
            InPort       = xl.Load("InPort",       InPort);
            OutPort      = xl.Load("OutPort",      OutPort);
            Filter       = new TelegramUid(xl);
            // A loaded pipe defaults to enabled, unlike the other constructors, which set false.
            Enabled      = xl.Load("Enabled",      true);
            AddTimestamp = xl.Load("AddTimestamp", false);
        }

        public void SetConfig(IXmlSave xs)
        {
            // On entry xs refers to 'PipeConfiguration'.

            xs = xs.GetChild("Pipe");
            xs.Save("UID",         Uid);
            xs.Save("Name",        Name);
            xs.Save("InPort",      InPort);
            xs.Save("OutPort",     OutPort);
            // The filter writes its own values into the same "Pipe" node.
            Filter.SetConfig(xs);
            xs.Save("Enabled",     Enabled);
            xs.Save("AddTimestamp",this.AddTimestamp);
        }

        public void CvtCfgToStream(ref Stream s)
        {
            var xmlDoc = new XmlDocument();

            var xmlSaveRoot = XmlSupport.XmlSaveRoot(xmlDoc, "PipeConfiguration");

            this.SetConfig(xmlSaveRoot);
            xmlDoc.Save(s);
        }
    }
}
