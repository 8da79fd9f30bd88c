/*
 * Describes the ASCII stream format. On top of the shared BaseFormat settings it keeps an optional
 * transmit terminator string with its ASCII bytes, saves it into the same Format node, and checks
 * whether a buffer ends with that terminator.
 */
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public class AsciiFormat : BaseFormat, IAsciiFormat
  {
    protected byte[] m_baTerminatingBytes;
    public string TransmitTerminator
    {
      get { return m_sTransmitTerminator; }
      set
      {
        m_sTransmitTerminator = value;
        // The bytes are null for an empty terminator, which is safe only because IsTerminated then
        // runs its loop zero times.
        m_baTerminatingBytes = m_sTransmitTerminator.Length > 0 ? System.Text.Encoding.ASCII.GetBytes(m_sTransmitTerminator) : null;
      }
    }
    protected string m_sTransmitTerminator = "";

    public AsciiFormat() : base()
    {
      m_sf = StreamFormat.eAscii;
      m_lsTerminators.Add((byte)'\n');
      m_lsTerminators.Add((byte)0x0d);
    }
    public AsciiFormat(IXmlLoad xl) : base(xl)
    {
      TransmitTerminator = xl.Load("TransmitTerminator", "");
    }
    public override void SetConfig(IXmlSave xs)
    {
      xs = MakeRoot(xs);
      xs.Save("TransmitTerminator", m_sTransmitTerminator);
    }
    public byte[] GetTerminatingArray()
    {
      return m_baTerminatingBytes;
    }
    /// <summary>
    /// The buffer must be strictly longer than the terminator and end with its bytes. With "\r\n",
    /// a 3-byte buffer ending 0x0d 0x0a passes, but a buffer of exactly those 2 bytes does not.
    /// </summary>
    public bool IsTerminated(byte[] bytes)
    {
      int n = m_sTransmitTerminator.Length;
      bool bRes = bytes.Length > n;
      for(int i = 0; bRes && i < n; i++)
      {
        bRes = (bytes[bytes.Length - n + i] == m_baTerminatingBytes[i]);
      }
      return bRes;
    }
  }
}
