#define D2D

using SharpDX;
using SharpDX.Direct2D1;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

namespace Ixmebex.UI
{
  /// <summary>
  /// Defines a pulsed acoustic path
  /// </summary>
  class PulsedAcousticPath : StaticPath
  {
    // The animation interval (milliseconds)
    public static readonly int ShortIntervalMillisecs = 50;
    /// <summary>
    /// With the short pair, a 25% step every 50 ms sweeps start to end in 4 steps, which is 200 ms.
    /// The long pair covers 100% in a single 200 ms step.
    /// </summary>
    public static readonly int LongIntervalMillisecs = 200;

    // The animation step size (percent from start to end)
    public static readonly int ShortStepSize = 25;
    public static readonly int LongStepSize = 100;

    /// <summary>
    /// Generic animation properties
    /// </summary>
    public static int AnimationPercentStepSize = ShortStepSize;

    /// <summary>
    /// The percent to be lit
    /// </summary>
    public int PercentAnimated
    {
      get;
      set;
    }


    /// <summary>
    /// Primary constructor
    /// </summary>
    /// <param name="srcUID"></param>
    /// <param name="srcType"></param>
    /// <param name="dstUID"></param>
    /// <param name="dstType"></param>
    /// <param name="state"></param>
    /// <param name="bShowArrow"></param>
    public PulsedAcousticPath(Int64 srcUID, ObjectType srcType, Int64 dstUID, ObjectType dstType, AcousticPathState state, float lineWidth, bool bShowArrow) :
      base(-1, srcUID, srcType, dstUID, dstType, state, lineWidth, bShowArrow)
    {
      // A new pulsed path starts with 33 percent lit, whatever step size is in force.
      PercentAnimated = 33;
    }
  }
}
