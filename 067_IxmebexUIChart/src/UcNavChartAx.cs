/*
 * Wraps a hosted ActiveX navigation chart in a Windows Forms user control, so the rest of the
 * program works with a plain C# surface instead of the interop class. Every property and method
 * passes its arguments straight to the single chart instance created in InitializeComponent and
 * returns the chart's own result, with no caching or checks here. The constructor runs
 * InitializeComponent before any member can be used, and each member depends on that because it
 * dereferences the chart field. The chart's right-click event is relayed outward through a public
 * event of the same name, keeping the interop sender and arguments.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxNAVCHARTAXLib;


namespace Ixmebex.UIChart
{
	public class UcNavChartAx : UserControl
	{
		/// <summary>
		/// Container for designer-created components; Dispose disposes it only when it is not null.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The one chart instance that all members forward to. InitializeComponent creates, sizes
		/// and wires it up, and this control owns it by adding it to its Controls collection.
		/// </summary>
		private AxNavChartAX m_XPChart;

		/// <summary>
		/// Raised again from the chart's own event by m_XPChart_RightClickOnNonCentreObject, so
		/// subscribers attach here without reaching the inner control.
		/// </summary>
		public event AxNAVCHARTAXLib._DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler RightClickOnNonCentreObject;

		/// <summary>
		/// The info-text, visibility and colour properties below read and write the chart directly.
		/// A get therefore returns whatever the chart currently holds, not a value remembered by
		/// this control.
		/// </summary>
		public string InfoTextBottomRightValue
		{
			set
			{
				m_XPChart.InfoTextBottomRightValue = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomRightValue;
			}
		}

		public string InfoTextBottomLeftValue
		{
			set
			{
				m_XPChart.InfoTextBottomLeftValue = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomLeftValue;
			}
		}

		public string InfoTextTopLeftValue
		{
			set
			{
				m_XPChart.InfoTextTopLeftValue = value;
			}
			get
			{
				return m_XPChart.InfoTextTopLeftValue;
			}
		}

		public string InfoTextTopRightValue
		{
			set
			{
				m_XPChart.InfoTextTopRightValue = value;
			}
			get
			{
				return m_XPChart.InfoTextTopRightValue;
			}
		}

		public string InfoTextBottomLeftLabel
		{
			set
			{
				m_XPChart.InfoTextBottomLeftLabel = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomLeftLabel;
			}
		}

		public bool InfoTextBottomLeftVisible
		{
			set
			{
				m_XPChart.InfoTextBottomLeftVisible = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomLeftVisible;
			}
		}

		public string InfoTextTopLeftLabel
		{
			set
			{
				m_XPChart.InfoTextTopLeftLabel = value;
			}
			get
			{
				return m_XPChart.InfoTextTopLeftLabel;
			}
		}

		public bool InfoTextTopLeftVisible
		{
			set
			{
				m_XPChart.InfoTextTopLeftVisible = value;
			}
			get
			{
				return m_XPChart.InfoTextTopLeftVisible;
			}
		}

		public string InfoTextTopRightLabel
		{
			set
			{
				m_XPChart.InfoTextTopRightLabel = value;
			}
			get
			{
				return m_XPChart.InfoTextTopRightLabel;
			}
		}

		public bool InfoTextTopRightVisible
		{
			set
			{
				m_XPChart.InfoTextTopRightVisible = value;
			}
			get
			{
				return m_XPChart.InfoTextTopRightVisible;
			}
		}

		public string InfoTextBottomRightLabel
		{
			set
			{
				m_XPChart.InfoTextBottomRightLabel = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomRightLabel;
			}
		}

		public bool InfoTextBottomRightVisible
		{
			set
			{
				m_XPChart.InfoTextBottomRightVisible = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomRightVisible;
			}
		}

		public double RadarRange
		{
			set
			{
				m_XPChart.RadarRange = value;
			}
			get
			{
				return m_XPChart.RadarRange;
			}
		}

		public bool OffsetsVisible
		{
			set
			{
				m_XPChart.OffsetsVisible = value;
			}
			get
			{
				return m_XPChart.OffsetsVisible;
			}
		}

		public bool UseSingleShapeColour
		{
			set
			{
				m_XPChart.UseSingleShapeColour = value;
			}
			get
			{
				return m_XPChart.UseSingleShapeColour;
			}
		}

		/// <summary>
		/// Colours are plain ints handed to the chart unchanged. No conversion from
		/// System.Drawing.Color happens here, so callers must supply the integer form the chart
		/// expects.
		/// </summary>
		public int RadarTextColour
		{
			set
			{
				m_XPChart.RadarTextColour = value;
			}
			get
			{
				return m_XPChart.RadarTextColour;
			}
		}

		public bool ErrorEllipsesVisible
		{
			set
			{
				m_XPChart.ErrorEllipsesVisible = value;
			}
			get
			{
				return m_XPChart.ErrorEllipsesVisible;
			}
		}

		public double ErrorEllipseScaleFactor
		{
			set
			{
				m_XPChart.ErrorEllipseScaleFactor = value;
			}
			get
			{
				return m_XPChart.ErrorEllipseScaleFactor;
			}
		}

		/// <summary>
		/// Takes an integer object identifier of the same kind AddObject uses; this wrapper does
		/// not check that the identifier exists.
		/// </summary>
		public int CentreObject
		{
			set
			{
				m_XPChart.CentreObject = value;
			}
			get
			{
				return m_XPChart.CentreObject;
			}
		}

		public int InfoTextTopRightColour
		{
			set
			{
				m_XPChart.InfoTextTopRightColour = value;
			}
			get
			{
				return m_XPChart.InfoTextTopRightColour;
			}
		}

		public int InfoTextTopLeftColour
		{
			set
			{
				m_XPChart.InfoTextTopLeftColour = value;
			}
			get
			{
				return m_XPChart.InfoTextTopLeftColour;
			}
		}

		public int InfoTextBottomRightColour
		{
			set
			{
				m_XPChart.InfoTextBottomRightColour = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomRightColour;
			}
		}

		public int InfoTextBottomLeftColour
		{
			set
			{
				m_XPChart.InfoTextBottomLeftColour = value;
			}
			get
			{
				return m_XPChart.InfoTextBottomLeftColour;
			}
		}

		public int RadarCompassBkgndColour
		{
			set
			{
				m_XPChart.RadarCompassBkgndColour = value;
			}
			get
			{
				return m_XPChart.RadarCompassBkgndColour;
			}
		}

		/// <summary>
		/// Builds and configures the chart before returning, so properties and methods are usable
		/// right after construction.
		/// </summary>
		public UcNavChartAx()
		{
			InitializeComponent();
		}

		/// <summary>
		/// With no subscribers the chart's event is dropped. Otherwise the original sender, which
		/// is the inner chart and not this control, and the event arguments are passed on
		/// unchanged.
		/// </summary>
		private void m_XPChart_RightClickOnNonCentreObject(object sender, AxNAVCHARTAXLib._DNavChartAXEvents_RightClickOnNonCentreObjectEvent e)
		{
			if (this.RightClickOnNonCentreObject != null)
			{
				this.RightClickOnNonCentreObject(sender, e);
			}
		}

		/// <summary>
		/// Objects are keyed by caller-chosen integer UIDs that the later Set, Remove and
		/// range-line calls refer to; the bool result is the chart's own, passed through.
		/// </summary>
		public bool AddObject(int nUId, int nParentUID, int nType, string sName, double dPositionX, double dPositionY)
		{
			return m_XPChart.AddObject(nUId, nParentUID, nType, sName, dPositionX, dPositionY);
		}

		public bool SetObjectCourseMadeGoodVisible(int nUID, bool bVisible)
		{
			return m_XPChart.SetObjectCourseMadeGoodVisible(nUID, bVisible);
		}

		public bool SetObjectSnailTrailFading(int nUID, bool bFade)
		{
			return m_XPChart.SetObjectSnailTrailFading(nUID, bFade);
		}

		public bool SetObjectShapeVisible(int nUID, bool bVisible)
		{
			return m_XPChart.SetObjectShapeVisible(nUID, bVisible);
		}

		public bool RemoveObject(int nUID)
		{
			return m_XPChart.RemoveObject(nUID);
		}

		public bool RemoveRangeLine(int nUID)
		{
			return m_XPChart.RemoveRangeLine(nUID);
		}

		/// <summary>
		/// Joins two objects by their UIDs. The line carries its own UID, which is the value
		/// RemoveRangeLine takes.
		/// </summary>
		public bool AddRangeLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColor)
		{
			return m_XPChart.AddRangeLine(nUID, nObjectSourceUID, nObjectDestUID, nColor);
		}

		public bool SetObjectWatchCircleAttributes(int nUID, double dRadius, int nColour, int nLineStyle)
		{
			return m_XPChart.SetObjectWatchCircleAttributes(nUID, dRadius, nColour, nLineStyle);
		}

		public bool SetObjectWatchCircleVisible(int nUID, bool bVisible)
		{
			return m_XPChart.SetObjectWatchCircleVisible(nUID, bVisible);
		}

		public bool SetObjectName(int nUID, string sName)
		{
			return m_XPChart.SetObjectName(nUID, sName);
		}

		public bool SetObjectHeadingVisible(int nUID, bool bVisible)
		{
			return m_XPChart.SetObjectHeadingVisible(nUID, bVisible);
		}

		public bool SetObjectHeading(int nUID, double dHeading)
		{
			return m_XPChart.SetObjectHeading(nUID, dHeading);
		}

		public bool SetObjectShape(int nUID, string sShapePathName)
		{
			return m_XPChart.SetObjectShape(nUID, sShapePathName);
		}

		public bool SetObjectPosition(int nUId, double dPositionX, double dPositionY)
		{
			return m_XPChart.SetObjectPosition(nUId, dPositionX, dPositionY);
		}

		public bool SetObjectPositionHistoryLength(int nUID, int nLength)
		{
			return m_XPChart.SetObjectPositionHistoryLength(nUID, nLength);
		}

		public bool SetObjectErrorEllipseAttributes(int nUID, double dTheta, double dMinor, double dMajor)
		{
			return m_XPChart.SetObjectErrorEllipseAttributes(nUID, dTheta, dMinor, dMajor);
		}

		public bool SetObjectErrorEllipseVisible(int nUID, bool bVisible)
		{
			return m_XPChart.SetObjectErrorEllipseVisible(nUID, bVisible);
		}

		/// <summary>
		/// Unlike the object calls, this gives no result back to the caller.
		/// </summary>
		public void UpdateSecondarySurface()
		{
			m_XPChart.UpdateSecondarySurface();
		}

		public bool ResetSnailTrails()
		{
			return m_XPChart.ResetSnailTrails();
		}

		public bool AutoScaleNow()
		{
			return m_XPChart.AutoScaleNow();
		}

		/// <summary>
		/// Forwards to the chart's SetObjectCRPtoCentre. The wrapper's name is spelled differently,
		/// so a search for either name must include both spellings.
		/// </summary>
		public bool SetObjectCrptoCentre(int nUID, double dOffsetX, double dOffsetY)
		{
			return m_XPChart.SetObjectCRPtoCentre(nUID, dOffsetX, dOffsetY);
		}

		/// <summary>
		/// Clears the chart with one call instead of calling RemoveObject for each UID.
		/// </summary>
		public bool RemoveAllObjects()
		{
			return m_XPChart.RemoveAllObjects();
		}

		/// <summary>
		/// components is disposed only on an explicit dispose. base.Dispose then disposes the child
		/// controls, which include the hosted chart.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// BeginInit comes before OcxState and the other properties are set, and EndInit comes
		/// after, so the ActiveX control is created with the state restored from the resource file.
		/// The event handler is attached before EndInit. Layout is suspended while the chart is
		/// added and resumed without forcing an immediate layout pass. The chart is anchored on all
		/// four sides at the control's own size of 578 by 508, so it stretches with the user
		/// control.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcNavChartAx));
			this.m_XPChart = new AxNAVCHARTAXLib.AxNavChartAX();
			((System.ComponentModel.ISupportInitialize)(this.m_XPChart)).BeginInit();
			this.SuspendLayout();
			// 
			// m_XPChart
			// 
			this.m_XPChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_XPChart.Enabled = true;
			this.m_XPChart.Location = new System.Drawing.Point(0, 0);
			this.m_XPChart.Margin = new Padding(0);
			this.m_XPChart.Name = "m_XPChart";
			this.m_XPChart.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("m_XPChart.OcxState")));
			this.m_XPChart.Size = new Size(578, 508);
			this.m_XPChart.TabIndex = 1;
			this.m_XPChart.RightClickOnNonCentreObject += m_XPChart_RightClickOnNonCentreObject;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_XPChart);
			this.Name = "UcNavChartAx";
			this.Size = new System.Drawing.Size(578, 508);
			((System.ComponentModel.ISupportInitialize)(this.m_XPChart)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
