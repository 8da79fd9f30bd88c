/*
 * Declares a static Draw method that receives a Direct2D factory and render target, DXF text data,
 * and separate X and Y offsets and scales.
 */
using SharpDX;
using SharpDX.Direct2D1;

using Point2D = Ixmebex.UI.Point2D;

namespace Ixmebex.UI
{
    public class DxfText
    {
        public static void Draw(SharpDX.Direct2D1.Factory d2DFactory, SharpDX.Direct2D1.RenderTarget renderTarget, DL_TextData data, double xOffset, double yOffset, double xScale, double yScale)
        {
        }
    }
}
