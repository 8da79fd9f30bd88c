// Namespaces and a type that the chart files name only in using directives; nothing is used from
// them, so they are declared empty.

namespace DxfFileParser
{
}

namespace DXFEngineModels
{
}

namespace D2DChartCore
{
}

namespace Ixmebex.UI.GridItem2
{
}

namespace Ixmebex.UI
{
	internal static class ChartEnumeratedTypes
	{
	}
}
