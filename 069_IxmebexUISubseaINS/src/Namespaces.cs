// Namespaces that the MainForm files import but that hold none of the types they use. They are
// declared here so the using lines stay as they are.
namespace Ixmebex.A5Network { }
namespace Ixmebex.NMEA_Parser { }
namespace Ixmebex.PCPortHelper { }
namespace Ixmebex.Messages { }
namespace Ixmebex.INSUtility { }
namespace Ixmebex.INS.UISubseaINS { }
namespace Ixmebex.INS.UISubseaIns.HubCommable { }
namespace Ixmebex.INS.UISubseaIns.Properties { }
namespace Ixmebex.UISprintConfiguration.A5Network { }
namespace Ixmebex.UISprintConfiguration.SensorOffsets { }
namespace GeodesyLib { }
namespace Ixmebex.PageInterfaces.EnumHelpers { }
