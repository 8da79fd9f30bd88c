using System;
using System.Security.Permissions;

using Ixmebex.Security.DDS;

namespace Ixmebex.WeltaVio
{
    //Delegate Definitions
    public delegate void SMSRaisedEvent(ProductInfo dProductInfo, bool bEnabled);
}
