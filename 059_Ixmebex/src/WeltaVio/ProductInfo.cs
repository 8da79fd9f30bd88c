/*
 * Mutable record that SMS.DongleValid and its helpers fill with expiry texts, an error message,
 * validity, aiding permission bits, a tamper flag and a sensor type that defaults to 512.
 */
using Microsoft.Win32.SafeHandles;
using Ixmebex.Security.DDS;

namespace Ixmebex.WeltaVio
{
   public   class ProductInfo
    {
       public string m_sExpires = "";
       public string m_sExpiresType = "";
       public string m_sExpiresInfo = "";
       public string m_sErrMsg = "";
       public bool m_bValid;
       public uint m_nAidingEnabled;
       public bool m_bDongleTampered;
       public uint m_sensorType = 512u;
    }
}
