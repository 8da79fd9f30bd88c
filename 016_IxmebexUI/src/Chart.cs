/*
 * Provides colour and bitmap helpers for Direct2D brushes, plus a chart object that holds a fixed
 * array of position states. The primary state sits at index 0, and the additional states are
 * indexed by AdditionalType. Each state carries its own fill colour, history limit, position and
 * heading. ChartObject's constructor configures every state. CreateResources must then run with a
 * render target before any brush exists, and DestroyResources disposes the brushes again. Most
 * ChartObject members catch exceptions, log them through WindowsEvent.Log and return a default
 * value instead of throwing.
 */
using SharpDX;
using System;
using System.Collections.Generic;
using System.IO;

namespace Ixmebex.UI
{
	public class Utilities
	{
		/// <summary>
		/// The UID that stands for no object or shape (the -1 default of ChartObject's shape UID).
		/// </summary>
		public const long NULL_UID = -1;

		/// <summary>
		/// Color4 is a struct, so the copy read from the brush must be written back for the new
		/// alpha to reach the brush; red, green and blue are kept.
		/// </summary>
		public static void SetBrushTransparency(ref SharpDX.Direct2D1.SolidColorBrush brush, float alpha)
		{
			SharpDX.Color4 scrDX = brush.Color;

			scrDX.Alpha = alpha;
			brush.Color = scrDX;
		}

		/// <summary>
		/// Maps each 0–255 byte onto the 0–1 float range, e.g. 128 becomes about 0.502; the brush's
		/// alpha stays as it was.
		/// </summary>
		public static void SetBrushColor(ref SharpDX.Direct2D1.SolidColorBrush brush, byte r, byte g, byte b)
		{
			SharpDX.Color4 scrDX = brush.Color;

			scrDX.Red = r / 255.0F;
			scrDX.Green = g / 255.0F;
			scrDX.Blue = b / 255.0F;
			brush.Color = scrDX;
		}

		public static void SetBrushColor(ref SharpDX.Direct2D1.SolidColorBrush brush, SharpDX.Color4 color)
		{
			brush.Color = color;
		}

		/// <summary>
		/// Shifts the HSL luminance by amountBrighter and clamps it to 0–1, keeping the input's
		/// alpha; e.g. a luminance of 0.7 plus 0.5 clamps to 1.0, giving white. A negative amount
		/// darkens. If the conversion throws, the error is logged and Red is returned.
		/// </summary>
		public static System.Drawing.Color GetBrightenedColor(System.Drawing.Color drawingColor, double amountBrighter)
		{
			System.Drawing.Color brighterColor = System.Drawing.Color.Red;

			try
			{
				HSL hslColor = ColorSpace.RGBtoHSL(drawingColor);

				double newLuminance = hslColor.Luminance + amountBrighter;

				if (newLuminance > 1.0)
				{
					newLuminance = 1.0;
				}
				else if (newLuminance < 0.0)
				{
					newLuminance = 0.0;
				}

				hslColor.Luminance = newLuminance;
				RGB temp2 = ColorSpace.HSLtoRGB(hslColor);
				brighterColor = System.Drawing.Color.FromArgb(drawingColor.A, temp2.Red, temp2.Green, temp2.Blue);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return brighterColor;
		}

		/// <summary>
		/// The new colour is derived from originalColorF rather than from the brush's current
		/// colour, so repeated calls with the same amount give the same result instead of
		/// compounding; on failure the brush is set to opaque red.
		/// </summary>
		public static void SetBrushBrightness(SharpDX.Color4 originalColorF, ref SharpDX.Direct2D1.SolidColorBrush brush, double amountBrighter)
		{
			// Default to Red if we throw an exception.
			SharpDX.Color4 brighterColorF = new SharpDX.Color4(1.0F, 0.0F, 0.0F, 1.0F);

			try
			{
				HSL hslColor = ColorSpace.RGBtoHSL(ToColor(originalColorF));
				
				double newLuminance = hslColor.Luminance + amountBrighter;

				if (newLuminance > 1.0)
				{
					newLuminance = 1.0;
				}
				else if (newLuminance < 0.0)
				{
					newLuminance = 0.0;
				}

				hslColor.Luminance = newLuminance;
				RGB temp2 = ColorSpace.HSLtoRGB(hslColor);
				// Converts the byte channels back to 0–1 floats and restores the original alpha,
				// which the HSL round trip does not carry.
				brighterColorF = new SharpDX.Color4((float)temp2.Red / 255.0F, (float)temp2.Green / 255.0F, (float)temp2.Blue / 255.0F, originalColorF.Alpha);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			brush.Color = brighterColorF;
		}

		/// <summary>
		/// Converts the brush colour to bytes first, because the YUV conversion works on
		/// System.Drawing.Color.
		/// </summary>
		public static float GetBrushBrightness(SharpDX.Direct2D1.SolidColorBrush brush)
		{
			// Return a value between 0.0 and 1.0, where 1.0 is white.
			YUVColor temp2 = ColorSpace.RGBtoYUV(ToColor(brush.Color));

			return (float)temp2.Y;
		}

		public static SharpDX.Color4 ToColorF(System.Drawing.Color c)
		{
			return new SharpDX.Color4((float)c.R / 255.0F, (float)c.G / 255.0F, (float)c.B / 255.0F, (float)c.A / 255.0F);
		}

		public static System.Drawing.Color ToColor(SharpDX.Color4 cf)
		{
			// Each channel is scaled by 255 and rounded with Math.Round's default to-even rule,
			// e.g. 0.5 gives 127.5, which rounds to 128. A channel outside 0–1 yields a value
			// outside 0–255, which FromArgb rejects with an exception.
			return System.Drawing.Color.FromArgb((int)Math.Round(cf.Alpha * 255.0F, 0), (int)Math.Round(cf.Red * 255.0F, 0), (int)Math.Round(cf.Green * 255.0F, 0), (int)Math.Round(cf.Blue * 255.0F, 0));
		}

		/// <summary>
		/// The decoder is disposed once the Direct2D bitmap exists; the returned bitmap belongs to
		/// the caller, who must dispose it.
		/// </summary>
		public static SharpDX.Direct2D1.Bitmap LoadBitmapFromFile(SharpDX.Direct2D1.RenderTarget renderTarget, SharpDX.WIC.ImagingFactory wicFactory, string fileName)
		{
			SharpDX.WIC.BitmapDecoder decoder = new SharpDX.WIC.BitmapDecoder(wicFactory, fileName, SharpDX.IO.NativeFileAccess.Read, SharpDX.WIC.DecodeOptions.CacheOnLoad);

			SharpDX.Direct2D1.Bitmap newBitmap = CreateBitmapFromDecoder(renderTarget, wicFactory, decoder);

			decoder.Dispose();

			return newBitmap;
		}

		public static SharpDX.Direct2D1.Bitmap LoadBitmapFromStream(SharpDX.Direct2D1.RenderTarget renderTarget, SharpDX.WIC.ImagingFactory wicFactory, System.IO.Stream ioStream)
		{
			// The stream is handed to the decoder as is, so it must already be positioned at the
			// image data.
			SharpDX.WIC.BitmapDecoder decoder = new SharpDX.WIC.BitmapDecoder(wicFactory, ioStream, SharpDX.WIC.DecodeOptions.CacheOnLoad);

			SharpDX.Direct2D1.Bitmap newBitmap = CreateBitmapFromDecoder(renderTarget, wicFactory, decoder);

			decoder.Dispose();

			return newBitmap;
		}

		/// <summary>
		/// Only frame 0 is used, so any further frames of an animated or multi-page image are
		/// ignored. The frame is converted to premultiplied 32-bit BGRA before the Direct2D bitmap
		/// is built from it.
		/// </summary>
		public static SharpDX.Direct2D1.Bitmap CreateBitmapFromDecoder(SharpDX.Direct2D1.RenderTarget renderTarget, SharpDX.WIC.ImagingFactory wicFactory, SharpDX.WIC.BitmapDecoder decoder)
		{
			SharpDX.WIC.BitmapFrameDecode frame = decoder.GetFrame(0);

			SharpDX.WIC.FormatConverter converter = new SharpDX.WIC.FormatConverter(wicFactory);

			converter.Initialize(frame, SharpDX.WIC.PixelFormat.Format32bppPBGRA);

			SharpDX.Direct2D1.Bitmap newBitmap = SharpDX.Direct2D1.Bitmap.FromWicBitmap(renderTarget, converter);

			// The converter and frame are released only after FromWicBitmap has copied the pixels
			// into the render target's bitmap.
			converter.Dispose();
			frame.Dispose();

			return newBitmap;
		}
	}

	internal class ChartObject
	{
		/// <summary>
		/// Index of the state behind every Primary* member; the AdditionalType values cast to int
		/// elsewhere must also fall within 0 to StateCount - 1.
		/// </summary>
		private const int PrimaryState = 0;
		private const int StateCount = 3;

		public ChartObject(Int64 uid, ObjectType type, string name, Point2D absPosMetres, Int64 shapeUID = -1)
		{
			try
			{
				UID = uid;
				Name = name;
				NameVisible = true;
				ObjectType = type;
				ScalableShapeUID = shapeUID;
				CrpToCentreMetres = new Point2D(0.0, 0.0);

				// Holds four colours, but the loop below runs StateCount times, so only the first
				// three are assigned.
				System.Drawing.Color[] historyColors = new System.Drawing.Color[]
					{
						System.Drawing.Color.Coral,
						System.Drawing.Color.Yellow,
						System.Drawing.Color.Cyan,
						System.Drawing.Color.LimeGreen,
					};

				for (int pos = 0; pos < StateCount; pos++)
				{
					m_ChartStates[pos] = new ChartObjectState();

					// The four moving object types keep up to 200 history points per state, while
					// every other type keeps just one.
					if ((ObjectType == ObjectType.SurfaceVehicle) || (ObjectType == ObjectType.SubseaVehicle) || (ObjectType == ObjectType.CalibratingBeacon) || (ObjectType == ObjectType.MobileBeacon))
					{
						m_ChartStates[pos].MaximumHistory = 200;
					}
					else
					{
						m_ChartStates[pos].MaximumHistory = 1;
					}

					// Casts the state index straight to HistoryStyle, so state 0 gets style 0, and
					// so on.
					m_ChartStates[pos].RenderStyle = (HistoryStyle)pos;

					m_ChartStates[pos].FillColor = Utilities.ToColorF(historyColors[pos]);
				}

				// Runs after the states are created, because the setter reads the primary state's
				// current position to keep its Z.
				PrimaryPositionMetres = absPosMetres;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Brushes exist only after this call; until then LineBrush and PrimaryFillBrush return
		/// whatever the fields hold, which for the line brush is null.
		/// </summary>
		public void CreateResources(SharpDX.Direct2D1.RenderTarget renderTarget)
		{
			try
			{
				m_LineBrush = new SharpDX.Direct2D1.SolidColorBrush(renderTarget, m_LineColor);

				for (int pos = 0; pos < StateCount; pos++)
				{
					m_ChartStates[pos].CreateResources(renderTarget);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void DestroyResources()
		{
			try
			{
				// Nulling the field makes a repeated call harmless and tells the LineColor setter
				// there is no brush to update.
				if (m_LineBrush != null)
				{ 
					m_LineBrush.Dispose(); 
					m_LineBrush = null; 
				}

				for (int pos = 0; pos < StateCount; pos++)
				{
					m_ChartStates[pos].DestroyResources();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void ResetPositionHistory()
		{
			try
			{
				for (int pos = 0; pos < StateCount; pos++)
				{
					m_ChartStates[pos].ResetPositionHistory();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void ClearPositionHistory()
		{
			try
			{
				// Clear() is called on every state; the separate ResetPositionHistory() is a
				// different state operation and is not interchangeable with it.
				foreach (ChartObjectState state in m_ChartStates)
				{
					state.Clear();
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public void SetBrightness(double amountBrighter)
		{
			try
			{
				// Brightens from the stored m_LineColor, so the offset is always relative to the
				// configured colour rather than to the brush's last value.
				Utilities.SetBrushBrightness(m_LineColor, ref m_LineBrush, amountBrighter);

				for (int pos = 0; pos < StateCount; pos++)
				{
					m_ChartStates[pos].SetBrightness(amountBrighter);
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public Int64 UID { get; set; }
		public Int64 ScalableShapeUID { get; set; }
		/// <summary>
		/// The initial capacity of 5 only presizes the list; it does not limit the number of
		/// alarms.
		/// </summary>
		public List<long> DepthAlarms { get; internal set; } = new List<long>(5); // Relationship to alarms currently in use


		// Main properties
		private readonly ChartObjectState[] m_ChartStates = new ChartObjectState[StateCount];

		public ObjectType ObjectType { get; set; }
		public string Name { get; set; }
		public bool NameVisible { get; set; }

		private SharpDX.Color4 m_LineColor = new SharpDX.Color4(0.980392158F, 0.501960814F, 0.447058827F, 1.0F);
		/// <summary>
		/// Setting the colour before CreateResources only stores it, and the brush picks it up when
		/// created; after creation the live brush is recoloured too.
		/// </summary>
		public SharpDX.Color4 LineColor
		{
			get { return m_LineColor; }
			set
			{
				try
				{
					m_LineColor = value;
					
					if (m_LineBrush != null)
					{ 
						Utilities.SetBrushColor(ref m_LineBrush, m_LineColor); 
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}
		private SharpDX.Direct2D1.SolidColorBrush m_LineBrush;
		public SharpDX.Direct2D1.SolidColorBrush LineBrush
		{
			get { return m_LineBrush; }
		}

		public SharpDX.Color4 PrimaryFillColor
		{
			get { return m_ChartStates[PrimaryState].FillColor; }
			set
			{
				try
				{
					m_ChartStates[PrimaryState].FillColor = value;
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Direct2D1.SolidColorBrush PrimaryFillBrush
		{
			get { return m_ChartStates[PrimaryState].FillBrush; }
		}

		public ChartObjectState[] State
		{
			get { return m_ChartStates; }
		}

		/// <summary>
		/// The getter reports only the primary state's limit, while the setter writes the same
		/// limit to all three states, overriding the per-type values set in the constructor.
		/// </summary>
		public int MaximumHistory
		{
			get { return m_ChartStates[PrimaryState].MaximumHistory; }
			set
			{
				foreach (ChartObjectState state in m_ChartStates)
				{
					state.MaximumHistory = value;
				}
			}
		}

		/// <summary>
		/// The getter drops Z and returns the origin if reading the state throws.
		/// </summary>
		public Point2D PrimaryPositionMetres
        {
            get
            {
                Point3D currentPosition = new Point3D(0.0, 0.0, 0.0);

                try
                {
                    currentPosition = m_ChartStates[PrimaryState].CurrentPosition;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

				return new Point2D(currentPosition.X, currentPosition.Y);
            }
            // The setter keeps the existing Z, or uses 0 when there is no current position, so a
            // 2D update never changes the stored depth.
            set
            {
                try
                {
                    Point3D currentPosition = m_ChartStates[PrimaryState].CurrentPosition;

                    double z = 0.0;

                    if (currentPosition != null)
                    {
                        z = currentPosition.Z;
                    }

                    Point3D newPosition = new Point3D(value.X, value.Y, z);

                    m_ChartStates[PrimaryState].CurrentPosition = newPosition;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

		/// <summary>
		/// Keeps Z the same way as the PrimaryPositionMetres setter, but stores the point through
		/// the state's method that skips the history update.
		/// </summary>
		public void SetPrimaryPositionMetres_WithoutHistoryUpdate(Point2D posMetres)
		{
			try
			{
				Point3D currentPosition = m_ChartStates[PrimaryState].CurrentPosition;
				
				double z = 0.0;
				
				if (currentPosition != null)
				{
					z = currentPosition.Z;
				}
				
				Point3D newPosition = new Point3D(posMetres.X, posMetres.Y, z);
				
				m_ChartStates[PrimaryState].SetPositionMetres_WithoutHistoryUpdate(newPosition);
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public Point3D PrimaryPosition3DMetres
        {
            get
            {
                // The origin is returned only on an exception; if the state holds no position,
                // null is returned.
                Point3D currentPosition = new Point3D(0.0, 0.0, 0.0);

                try
                {
                    currentPosition = m_ChartStates[PrimaryState].CurrentPosition;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                return currentPosition;
            }
            set
            {
                try
                {
                    m_ChartStates[PrimaryState].CurrentPosition = value;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

		public double PrimaryHeading
		{
			get
			{
				double currentHeading = 0.0;

                try
                {
                    currentHeading = m_ChartStates[PrimaryState].Heading;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

				return currentHeading;
			}
			set
			{
				try
				{
					m_ChartStates[PrimaryState].Heading = value;
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool PrimaryHeadingValid
		{
			get
			{
				bool valid = false;

                try
                {
                    valid = m_ChartStates[PrimaryState].HeadingValid;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                return valid;
			}
			set
			{
				try
				{
					m_ChartStates[PrimaryState].HeadingValid = value;
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool HeadingVisible { get; set; }

		public bool MovableByMouse { get; set; }

		public string SingleWatchCircleLabel { get; set; }

		public double SingleWatchCircleRadiusMetres { get; set; }

		public bool SingleWatchCircleVisible { get; set; }
		
		public WatchStatus SingleWatchCircleStatus { get; set; }

		public string DoubleWatchCircleLabel1 { get; set; }
		public string DoubleWatchCircleLabel2 { get; set; }

		public double DoubleWatchCircleRadius1Metres { get; set; }
		public double DoubleWatchCircleRadius2Metres { get; set; }

		public bool DoubleWatchCircleVisible { get; set; }

		public WatchStatus DoubleWatchCircleInnerStatus { get; set; }
		public WatchStatus DoubleWatchCircleOuterStatus { get; set; }

		public double ErrorEllipseMajorMetres { get; set; }
		public double ErrorEllipseMinorMetres { get; set; }

		public double ErrorEllipseTheta { get; set; }

		public bool ErrorEllipseVisible { get; set; }

		public double CourseMadeGood { get; set; }
		public bool CourseMadeGoodValid { get; set; }
		public bool CourseMadeGoodVisible { get; set; }

		public SharpDX.Direct2D1.Geometry ScalableShape { get; set; }
		public bool ScalableShapeVisible { get; set; }

		public SharpDX.RectangleF ScalableShapeBounds { get; set; }

		public SizeD ScalableShapeRequiredSizeMetres { get; set; }

		public bool IsHit { get; set; }
		public bool IsRejected { get; set; }
		public Point2D CrpToCentreMetres { get; set; }

		/// <summary>
		/// Unlike its neighbours this has no try/catch, so a posType outside the state array throws
		/// to the caller.
		/// </summary>
		public SharpDX.Direct2D1.SolidColorBrush GetAdditionalFillBrush(AdditionalType posType)
		{
			return m_ChartStates[(int)posType].FillBrush;
		}

		public SharpDX.Color4 GetAdditionalColor(AdditionalType posType)
		{
			// Opaque black is returned only if reading the state's colour throws.
			SharpDX.Color4 color = new SharpDX.Color4(0.0F, 0.0F, 0.0F, 1.0F);

			try
			{
				color = m_ChartStates[(int)posType].FillColor;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return color;
		}

		public void SetAdditionalColor(AdditionalType posType, SharpDX.Color4 color)
		{
			try
			{
				m_ChartStates[(int)posType].FillColor = color;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Returns null when the chosen state has no position yet, and the origin only when an
		/// exception is caught.
		/// </summary>
		public Point2D GetAdditionalPositionMetres(AdditionalType posType)
		{
			Point2D posMetres = new Point2D(0.0, 0.0);

			try
			{
				Point3D currentPosition = m_ChartStates[(int)posType].CurrentPosition;

				if (currentPosition != null)
				{
					posMetres = new Point2D(currentPosition.X, currentPosition.Y);
				}
				else
				{
					posMetres = null;
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return posMetres;
		}

		public void SetAdditionalPositionMetres(AdditionalType posType, Point2D posMetres)
		{
			try
			{
				// Z is read from the primary state rather than from posType's state, so an
				// additional position set in 2D takes the primary object's depth.
				Point3D currentPosition = m_ChartStates[PrimaryState].CurrentPosition;

				double z = 0.0;

				if (currentPosition != null)
				{
					z = currentPosition.Z;
				}

				Point3D newPosition = new Point3D(posMetres.X, posMetres.Y, z);

				m_ChartStates[(int)posType].CurrentPosition = newPosition;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public Point3D GetAdditionalPosition3DMetres(AdditionalType posType)
		{
			// As with PrimaryPosition3DMetres, the origin covers only a caught exception; a state
			// without a position yields null.
			Point3D currentPosition = new Point3D(0.0, 0.0, 0.0);

			try
			{
				currentPosition = m_ChartStates[(int)posType].CurrentPosition;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return currentPosition;
		}

		public void SetAdditionalPosition3DMetres(AdditionalType posType, Point3D posMetres)
		{
			try
			{
				m_ChartStates[(int)posType].CurrentPosition = posMetres;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public double GetAdditionalHeading(AdditionalType posType)
		{
			// Returns 0 only when reading the state throws; the stored heading is passed through
			// unchanged otherwise.
			double heading = 0.0;

			try
			{
				heading = m_ChartStates[(int)posType].Heading;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return heading;
		}

		public void SetAdditionalHeading(AdditionalType posType, double value)
		{
			try
			{
				m_ChartStates[(int)posType].Heading = value;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		public bool GetAdditionalHeadingValid(AdditionalType posType)
		{
			// Reports false when the lookup throws, so callers cannot tell a bad posType from an
			// invalid heading.
			bool valid = false;

			try
			{
				valid = m_ChartStates[(int)posType].HeadingValid;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}

			return valid;
		}

		public void SetAdditionalHeadingValid(AdditionalType posType, bool value)
		{
			try
			{
				m_ChartStates[(int)posType].HeadingValid = value;
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
	}
}
