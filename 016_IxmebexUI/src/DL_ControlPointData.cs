/*
 * Holds a serializable three-coordinate point whose X, Y and Z stay writable after construction.
 */
using System;
using System.Windows;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;

namespace Ixmebex.UI
{
    [Serializable]
    public class DL_ControlPointData
    {
        /// <summary>
        /// The only constructor, so every instance starts with all three coordinates given.
        /// </summary>
        public DL_ControlPointData(double px, double py, double pz) { X = px; Y = py; Z = pz; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
