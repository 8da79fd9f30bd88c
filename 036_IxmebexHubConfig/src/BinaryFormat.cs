/*
 * Extends the shared format settings with a maximum size and delay, reachable only through
 * IBinaryFormat and stored in the same Format node. Without XML, MaxSize starts at 1 and MaxDelay
 * at 0.
 */
using Ixmebex.HubComms;
using Ixmebex.Helpers;

namespace Ixmebex.HubConfig
{
  public class BinaryFormat : BaseFormat, IBinaryFormat
  {
    public BinaryFormat() : base()
    {
      m_sf = StreamFormat.eSFBinary;
      m_nMaxSize = 1;
    }

    int IBinaryFormat.MaxSize { get => m_nMaxSize; set { m_nMaxSize = value; } }
    int IBinaryFormat.MaxDelay { get => m_nMaxDelay; set {  m_nMaxDelay = value; } }

    protected int m_nMaxSize;
    protected int m_nMaxDelay;


    public BinaryFormat(IXmlLoad xl) : base(xl)
    {
      m_nMaxDelay = xl.Load("MaxDelay", 0);
      m_nMaxSize = xl.Load("MaxSize", 1);
    }

    public override void SetConfig(IXmlSave xs)
    {
      xs = MakeRoot(xs);
      xs.Save("MaxDelay", m_nMaxDelay);
      xs.Save("MaxSize", m_nMaxSize);
    }
  }
}
