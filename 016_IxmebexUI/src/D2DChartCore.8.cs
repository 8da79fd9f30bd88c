using System.Windows.Forms;

using SharpDX;
using WIC = SharpDX.WIC;
using D2D = SharpDX.Direct2D1;
using DirectWrite = SharpDX.DirectWrite;

using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Ixmebex.UI
{
	public sealed partial class D2DChartCore : UserControl
	{
	}
}
