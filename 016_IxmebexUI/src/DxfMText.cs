using System.Drawing.Drawing2D;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;

namespace Ixmebex.UI
{
	/*!
	 * Renders a DXF mtext entity on the Direct2D rendering Target.
	 */
	public class DxfMText
	{
		/// <summary>
		/// This method draws nothing. Text entities are left out of the rendering.
		/// </summary>
		public static void Draw( SharpDX.Direct2D1.Factory d2DFactory,
								 SharpDX.Direct2D1.RenderTarget renderTarget,
								 DL_MTextData data,
								 double xOffset,
								 double yOffset,
								 double xScale,
								 double yScale)
		{
		}
	}
}
