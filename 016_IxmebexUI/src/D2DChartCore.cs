/*
 * Declares the fields, constants and configuration properties of a Windows Forms UserControl that
 * draws a chart with Direct2D, DirectWrite and WIC through SharpDX. It holds the factories, render
 * targets, brushes, text formats, stroke styles, geometries, cursors and context menus used for
 * drawing, plus hover and drag state for chart objects, range/bearing lines and run-line
 * templates. Most setters store the new value and then call RefreshAll inside a try/catch that
 * logs to WindowsEvent.Log rather than letting the exception reach the caller. Font-height setters
 * rebuild their TextFormat from m_DirectWriteFactory and ignore the value until that factory
 * exists. Colour setters always keep the colour but only push it into a brush, and refresh, once
 * that brush exists.
 */
namespace Ixmebex.UI
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Windows.Forms;

	using SharpDX;
	using SharpDX.DXGI;
	using SharpDX.DirectWrite;
	using SharpDX.Direct2D1;
	using SharpDX.WIC;

	[System.ComponentModel.LicenseProvider(typeof(CLP))]
	public sealed partial class D2DChartCore : UserControl
	{
		#region Constants

		const int InfoTextMargin = 3;
		const float PinMarkerRadius = 8f;
		const float HitTestTolerance = 12f;
		const float MouseCoordFontHeight = 16f;
		const float ObjectFontHeight = 16f;
		const float RangeBearingFontHeight = 18f;
		const float RangeBearingFontHeightLarger = 28f;
		const float m_MinRingScaleFontHeight = 12f;
		const float GridFontHeight = 10f;
		const float BannerFontHeight = 160f;
		const int GridMarkerSize = 5;
		const int NumberOfBeaconAnimationFrames = 4;

		#endregion	//	Constants

		#region Fields

		/// <summary>
		/// Public and writable by any caller, so the instance in use can be swapped from outside
		/// the control at any time.
		/// </summary>
		public IGeodesyHelper m_IGeodesyHelper;

		public bool DumpRequired;


		double m_dChartHeading;

		// Direct2D Resources
		Geometry m_BackdropGeometry;

		/// <summary>
		/// Direct2D brushes belong to the render target they were created on. The colour properties
		/// below treat null here as "not yet created" and skip both the brush update and the
		/// refresh in that case.
		/// </summary>
		SolidColorBrush m_BackgroundBrush;
		SolidColorBrush m_BackgroundBrushTransparent;
		SolidColorBrush m_BackdropGeometryBrush;
		SolidColorBrush m_MouseCoordTextLabelBrush;
		SolidColorBrush m_TopLeftInfoTextLabelBrush;
		SolidColorBrush m_TopRightInfoTextLabelBrush;
		SolidColorBrush m_BottomLeftInfoTextLabelBrush;
		SolidColorBrush m_BottomRightInfoTextLabelBrush;
		SolidColorBrush m_TopLeftInfoTextDataBrush;
		SolidColorBrush m_TopRightInfoTextDataBrush;
		SolidColorBrush m_BottomLeftInfoTextDataBrush;
		SolidColorBrush m_BottomRightInfoTextDataBrush;
		SolidColorBrush m_ObjectTextBrush;
		SolidColorBrush m_HighlightBrush;
		SolidColorBrush m_PinBrush;

		SolidColorBrush m_BeaconBodyBrush;
		SolidColorBrush m_BeaconTopBottomBrush;

		SolidColorBrush m_VehicleCRPBrush;
		SolidColorBrush m_WayPointBrush;

		SolidColorBrush m_FixPointAcceptedBrush;
		SolidColorBrush m_FixPointRejectedBrush;

		SolidColorBrush m_VehicleReferencePointBrush;

		SolidColorBrush m_GridLineBrush;
		SolidColorBrush m_GridTextBrush;
		SolidColorBrush m_CompassRingBrush;
		SolidColorBrush m_NorthSymbolBrush;
		SolidColorBrush m_NorthRingBrush;
		SolidColorBrush m_BannerBrush;
		SolidColorBrush m_RangeBearingBrush;

		SolidColorBrush m_HitRegionBrush;
		SolidColorBrush m_RegionBrush;
		SolidColorBrush m_HitRegionFillBrush;
		SolidColorBrush m_RegionFillBrush;

		SolidColorBrush m_RunLineActiveBrush;
		SolidColorBrush m_RunLineInActiveBrush;

		SolidColorBrush m_WatchCircleNotTriggeredBrush;
		SolidColorBrush m_WatchCircleNotTriggeredFillBrush;

		SolidColorBrush m_WatchCircleWarningBrush;
		SolidColorBrush m_WatchCircleAlarmBrush;
		SolidColorBrush m_WatchCircleWarningLineBrush;
		SolidColorBrush m_WatchCircleAlarmLineBrush;

		SolidColorBrush m_ErrorEllipseBrush;

		SolidColorBrush m_RangeLineTxBrush;
		SolidColorBrush m_RangeLineRxNotUsedBrush;
		SolidColorBrush m_RangeLineRxGoodBrush;
		SolidColorBrush m_RangeLineRxSoSoBrush;
		SolidColorBrush m_RangeLineRxBadBrush;
		SolidColorBrush m_RangeLineInformationBrush;

		/// <summary>
		/// Backing flags for the Show* properties that are not declared next to the other flags.
		/// The property setters write these directly and do not check whether the value actually
		/// changed.
		/// </summary>
		bool m_bShowScaleBar;
		bool m_bShowCourseMadeGoodArrows;
		bool m_bShowRangeBearingLargeFont;
		bool m_bShowPolarGrid;
		bool m_bShowPolarCompassRing;
		bool m_bShowPolarNSEWAxes;
		bool m_bShowRawAcousticPositions;
		bool m_bShowCurvedAcousticPaths;

		bool m_bAnimatableBeaconExists;
		bool m_bActiveDepthAlarmExists;

		/// <summary>
		/// Holds a Direct2D drawing state block, which captures a render target's transform,
		/// antialias modes and tags so they can be saved and restored.
		/// </summary>
		DrawingStateBlock m_DrawingStateBlock;

		GridStyle m_GridStyle;
		UIMode m_InteractionMode;
		System.Windows.Forms.Cursor m_CursorBeforePan;

		// The object currently under the mouse for hit testing
		ChartObject m_HoveredObject;
		// The object currently being dragged (if any)
		ChartObject m_MovingObject;
		// The range line currently under the mouse for hit testing
		RangeBearingLine m_HitRangeBearingLine;
		// The range line currently being dragged (if any)
		RangeBearingLine m_CurrentDraggedRangeLine;
		// The run line currently under the mouse for hit testing
		RunLineTemplate m_HitRunLineTemplate;
		// The run line currently being dragged (if any)
		RunLineTemplate m_CurrentDraggedRunLineTemplate;

		PolyRegion m_HitRegion;
		PolyRegion m_CurrentRegion;
		bool m_bPanning;

		int m_CalibrateBeaconAnimationIndex;
		long m_DepthAlarmAnimationIndex;

		// Used for thread sync
		object m_RenderSyncObject;
		// Factories
		SharpDX.Direct2D1.Factory m_D2DFactory;	// Direct2D
		ImagingFactory m_ImagingFactory;		// Direct2DWIC
		SharpDX.DirectWrite.Factory m_DirectWriteFactory;// DirectWrite

		// The hardware rendertarget for the HWND
		WindowRenderTarget m_HwndRenderTarget;	// Direct2D
		
		// Software rendertarget for rendering to an image buffer
		SharpDX.Direct2D1.BitmapRenderTarget m_BitmapRenderTarget;// Direct2D

		// The DeviceContextRenderTarget primarily used for printing
		DeviceContextRenderTarget m_DCRenderTarget;

		// The render target currently in use.
		RenderTarget m_CurrentRenderTarget;

		/// <summary>
		/// These are field-like events, so each one is null until a handler is attached; any code
		/// that raises them has to check for null or use a null-conditional invoke.
		/// </summary>
		public event ObjectCreatedDelegate ObjectCreatedEvent;
		public event ObjectMovedDelegate ObjectMovedEvent;
		public event ObjectFinishedMoveDelegate ObjectFinishedMoveEvent;
		public event ContextMenuDelegate ContextMenuEvent;
		public event ZoomChangeDelegate ZoomChangeEvent;
		public event PinnedObjectChangedDelegate PinnedObjectChangedEvent;
		public event UIInteractionCompleteDelegate UIInteractionCompleteEvent;

		/// <summary>
		/// A ManualResetEvent stays signalled after Set until Reset is called, so every waiter sees
		/// it, not just the first.
		/// </summary>
		ManualResetEvent m_KillThreadEvent;
		RenderModes m_RenderMode;
		/// <summary>
		/// Separate flags for "initialized" and "initializing" let code tell a finished setup apart
		/// from one that is still running.
		/// </summary>
		bool m_bIsInitialized;
		bool m_bIsInitializing;
		bool m_bDisposed;

		/// <summary>
		/// A DirectWrite TextFormat's font family, weight and size are fixed once it is created.
		/// For that reason the font-height setters below dispose and recreate these objects instead
		/// of modifying them.
		/// </summary>
		TextFormat m_TopLeftInfoTextLabelFormat;
		TextFormat m_TopRightInfoTextLabelFormat;
		TextFormat m_BottomLeftInfoTextLabelFormat;
		TextFormat m_BottomRightInfoTextLabelFormat;

		TextFormat m_TopLeftInfoTextDataFormat;
		TextFormat m_TopRightInfoTextDataFormat;
		TextFormat m_BottomLeftInfoTextDataFormat;
		TextFormat m_BottomRightInfoTextDataFormat;

		TextFormat m_MouseCoordTextLabelFormat;
		TextFormat m_ObjectTextFormat;
		TextFormat m_RangeBearingTextFormat;


		TextFormat m_RangeBearingTextFormatLarger;
		TextFormat m_GridTextFormat;
		TextFormat m_BannerTextFormat;

		Layer m_Layer;					// Direct2D
		SharpDX.Direct2D1.Bitmap m_BackgroundBitmap;		// Direct2D
		Cursor m_HandCursor;
		Cursor m_AddWPCursor;
		Cursor m_RangeBearingCursor;
		Cursor m_RunLineCursor;
		Cursor m_CrossCursor;
		Cursor m_MoveCursor;
		StrokeStyle m_WatchCircleStrokeStyle;
		StrokeStyle m_RangeBearingStrokeStyle;
		StrokeStyle m_RunLineStrokeStyleSolid;
		StrokeStyle m_RunLineStrokeStyleDotted;
		StrokeStyle m_HitTestStrokeStyle;
		StrokeStyle m_NorthSymbolStrokeStyle;

		Geometry m_NorthSymbolGeometryOutLine;
		Geometry m_NorthSymbolGeometryFill;
		Geometry m_NorthNGeometryOutLine;

		Geometry m_MobileBeaconGeometry;
		Geometry m_ReferenceBeaconGeometry;

		ContextMenuStrip m_DeleteRangeBearingLineContextMenu;
		ToolStripMenuItem m_DeleteRangeBearingLineMenuItem;

		ContextMenuStrip m_DeleteRunLineTemplateContextMenu;
		ToolStripMenuItem m_DeleteRunLineTemplateMenuItem;

		ContextMenuStrip m_DeleteRegionContextMenu;
		ToolStripMenuItem m_DeleteRegionMenuItem;

		/// <summary>
		/// Holds the licence object obtained for this control type, which is marked with the
		/// LicenseProvider attribute above.
		/// </summary>
		System.ComponentModel.License m_Lc;

		DxfModel m_BackdropDxfModel;

		#endregion	//	Fields

		#region Commands

		/// <summary>
		/// Returns the control's own list rather than a copy, so callers that add or remove regions
		/// change what the chart holds.
		/// </summary>
		public List<PolyRegion> Regions
		{
			get
			{
				return m_Regions;
			}
		}

		/// <summary>
		/// Plain pass-through with no validation and no RefreshAll call. A zero or negative value
		/// is stored exactly as given.
		/// </summary>
		public double MinObjectSpanMetresWhenZoomingToFit
		{
			get
			{
				return m_minObjectSpanMetresWhenZoomingToFit;
			}
			set
			{
				m_minObjectSpanMetresWhenZoomingToFit = value;
			}
		}

		#endregion	//	Commands

		#region Properties

		/// <summary>
		/// Auto-property that has no side effects in the code here.
		/// </summary>
		public int MaxSliderRange { get; set; }

		/// <summary>
		/// Like the property above, this only stores the value. It neither validates it nor redraws
		/// the chart.
		/// </summary>
		public double ZoomToFitDistanceRelativeToPinnedObject
		{
			get
			{
				return m_ZoomToFitDistanceMetresRelativeToPinnedObject;
			}
			set
			{
				m_ZoomToFitDistanceMetresRelativeToPinnedObject = value;
			}
		}

		/// <summary>
		/// Unlike the colour and Show* properties, the font-height setters never call RefreshAll,
		/// so text drawn earlier keeps its old size until something else triggers a redraw.
		/// </summary>
		public float TopLeftInfoTextDataFontHeight
		{
			get
			{
				return m_TopLeftInfoTextDataFontHeight;
			}
			set
			{
				// If the DirectWrite factory has not been created yet, the whole assignment is
				// skipped, including the backing field. Setting 20 before initialization therefore
				// leaves the getter returning the old height.
				if (null != m_DirectWriteFactory)
				{
					m_TopLeftInfoTextDataFontHeight = value;
					if (null != m_TopLeftInfoTextDataFormat)
					{
						// The old format holds native DirectWrite resources, so it is disposed
						// before the field is reassigned; otherwise it would stay alive until
						// finalization.
						m_TopLeftInfoTextDataFormat.Dispose();
						m_TopLeftInfoTextDataFormat = null;
					}
					// Recreated with Arial, bold, normal style and medium stretch. Only the height
					// comes from the caller.
					m_TopLeftInfoTextDataFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_TopLeftInfoTextDataFontHeight);
					// Leading alignment means left-aligned text for left-to-right reading order.
					m_TopLeftInfoTextDataFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		/// <summary>
		/// Follows the same guard, dispose and recreate sequence as the top-left data height, with
		/// the same bold Arial settings.
		/// </summary>
		public float TopRightInfoTextDataFontHeight
		{
			get
			{
				return m_TopRightInfoTextDataFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_TopRightInfoTextDataFontHeight = value;
					if (null != m_TopRightInfoTextDataFormat)
					{
						m_TopRightInfoTextDataFormat.Dispose();
						m_TopRightInfoTextDataFormat = null;
					}
					m_TopRightInfoTextDataFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_TopRightInfoTextDataFontHeight);
					m_TopRightInfoTextDataFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		/// <summary>
		/// Same rebuild pattern again, this time for the bottom-left data text format.
		/// </summary>
		public float BottomLeftInfoTextDataFontHeight
		{
			get
			{
				return m_BottomLeftInfoTextDataFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_BottomLeftInfoTextDataFontHeight = value;
					if (null != m_BottomLeftInfoTextDataFormat)
					{
						m_BottomLeftInfoTextDataFormat.Dispose();
						m_BottomLeftInfoTextDataFormat = null;
					}
					m_BottomLeftInfoTextDataFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_BottomLeftInfoTextDataFontHeight);
					m_BottomLeftInfoTextDataFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		/// <summary>
		/// Same rebuild pattern, with one difference: this format is created at normal weight
		/// instead of bold.
		/// </summary>
		public float BottomRightInfoTextDataFontHeight
		{
			get
			{
				return m_BottomRightInfoTextDataFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_BottomRightInfoTextDataFontHeight = value;
					if (null != m_BottomRightInfoTextDataFormat)
					{
						m_BottomRightInfoTextDataFormat.Dispose();
						m_BottomRightInfoTextDataFormat = null;
					}
					m_BottomRightInfoTextDataFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Normal,
						FontStyle.Normal,
						FontStretch.Medium,
						m_BottomRightInfoTextDataFontHeight);
					m_BottomRightInfoTextDataFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		/// <summary>
		/// The four label font-height setters follow the data ones exactly. Each rebuilds a bold
		/// Arial format at the new height and does nothing while the DirectWrite factory is null.
		/// </summary>
		public float TopLeftInfoTextLabelFontHeight
		{
			get
			{
				return m_TopLeftInfoTextLabelFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_TopLeftInfoTextLabelFontHeight = value;
					if (null != m_TopLeftInfoTextLabelFormat)
					{
						m_TopLeftInfoTextLabelFormat.Dispose();
						m_TopLeftInfoTextLabelFormat = null;
					}
					m_TopLeftInfoTextLabelFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_TopLeftInfoTextLabelFontHeight);
					m_TopLeftInfoTextLabelFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		public float TopRightInfoTextLabelFontHeight
		{
			get
			{
				return m_TopRightInfoTextLabelFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_TopRightInfoTextLabelFontHeight = value;
					if (null != m_TopRightInfoTextLabelFormat)
					{
						m_TopRightInfoTextLabelFormat.Dispose();
						m_TopRightInfoTextLabelFormat = null;
					}
					m_TopRightInfoTextLabelFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_TopRightInfoTextLabelFontHeight);
					m_TopRightInfoTextLabelFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		public float BottomLeftInfoTextLabelFontHeight
		{
			get
			{
				return m_BottomLeftInfoTextLabelFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_BottomLeftInfoTextLabelFontHeight = value;
					if (null != m_BottomLeftInfoTextLabelFormat)
					{
						m_BottomLeftInfoTextLabelFormat.Dispose();
						m_BottomLeftInfoTextLabelFormat = null;
					}
					m_BottomLeftInfoTextLabelFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_BottomLeftInfoTextLabelFontHeight);
					m_BottomLeftInfoTextLabelFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		public float BottomRightInfoTextLabelFontHeight
		{
			get
			{
				return m_BottomRightInfoTextLabelFontHeight;
			}
			set
			{
				if (null != m_DirectWriteFactory)
				{
					m_BottomRightInfoTextLabelFontHeight = value;
					if (null != m_BottomRightInfoTextLabelFormat)
					{
						m_BottomRightInfoTextLabelFormat.Dispose();
						m_BottomRightInfoTextLabelFormat = null;
					}
					m_BottomRightInfoTextLabelFormat = new TextFormat(
						m_DirectWriteFactory,
						"Arial",
						FontWeight.Bold,
						FontStyle.Normal,
						FontStretch.Medium,
						m_BottomRightInfoTextLabelFontHeight);

					m_BottomRightInfoTextLabelFormat.TextAlignment = TextAlignment.Leading;
				}
			}
		}

		/// <summary>
		/// The new limit is copied to every chart object currently in m_ChartObjects, and then the
		/// chart is refreshed.
		/// </summary>
		public int MaximumHistoryForAllObjects
		{
			get
			{
				return m_nMaximumHistoryForAllObjects;
			}
			set
			{
				try
				{
					// The field is assigned before the loop runs. If an object throws partway
					// through, the getter already reports the new value while later objects keep
					// their old limit; the exception is only logged.
					m_nMaximumHistoryForAllObjects = value;
					foreach (ChartObject chartObject in m_ChartObjects.Values)
					{
						chartObject.MaximumHistory = m_nMaximumHistoryForAllObjects;
					}
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// The colour is stored even when the brush is null, but in that case RefreshAll is not
		/// called either.
		/// </summary>
		public SharpDX.Color4 BannerColor
		{
			get
			{
				return m_BannerColor;
			}
			set
			{
				try
				{
					m_BannerColor = value;
					if (null != m_BannerBrush)
					{
						// The brush field is passed by ref, so the helper is able to replace the
						// brush instance held in the field, not just change its colour.
						Utilities.SetBrushColor(ref m_BannerBrush, m_BannerColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Same store, update-brush-if-present and refresh sequence as BannerColor, applied to the
		/// top-left label brush.
		/// </summary>
		public SharpDX.Color4 TopLeftInfoTextLabelColor
		{
			get
			{
				return m_TopLeftInfoTextLabelColor;
			}
			set
			{
				try
				{
					m_TopLeftInfoTextLabelColor = value;
					if (null != m_TopLeftInfoTextLabelBrush)
					{
						Utilities.SetBrushColor(ref m_TopLeftInfoTextLabelBrush, m_TopLeftInfoTextLabelColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Each colour property from here onward follows the BannerColor sequence, each one bound
		/// to its own brush field.
		/// </summary>
		public SharpDX.Color4 TopLeftInfoTextDataColor
		{
			get
			{
				return m_TopLeftInfoTextDataColor;
			}
			set
			{
				try
				{
					m_TopLeftInfoTextDataColor = value;
					if (null != m_TopLeftInfoTextDataBrush)
					{
						Utilities.SetBrushColor(ref m_TopLeftInfoTextDataBrush, m_TopLeftInfoTextDataColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Color4 TopRightInfoTextDataColor
		{
			get
			{
				return m_TopRightInfoTextDataColor;
			}
			set
			{
				try
				{
					m_TopRightInfoTextDataColor = value;
					if (null != m_TopRightInfoTextDataBrush)
					{
						Utilities.SetBrushColor(ref m_TopRightInfoTextDataBrush, m_TopRightInfoTextDataColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Color4 BottomLeftInfoTextDataColor
		{
			get
			{
				return m_BottomLeftInfoTextDataColor;
			}
			set
			{
				try
				{
					m_BottomLeftInfoTextDataColor = value;
					if (null != m_BottomLeftInfoTextDataBrush)
					{
						Utilities.SetBrushColor(ref m_BottomLeftInfoTextDataBrush, m_BottomLeftInfoTextDataColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Color4 BottomRightInfoTextDataColor
		{
			get
			{
				return m_BottomRightInfoTextDataColor;
			}
			set
			{
				try
				{
					m_BottomRightInfoTextDataColor = value;
					if (null != m_BottomRightInfoTextDataBrush)
					{
						Utilities.SetBrushColor(ref m_BottomRightInfoTextDataBrush, m_BottomRightInfoTextDataColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Color4 GridTextColor
		{
			get
			{
				return m_GridTextColor;
			}
			set
			{
				try
				{
					m_GridTextColor = value;
					if (null != m_GridTextBrush)
					{
						Utilities.SetBrushColor(ref m_GridTextBrush, m_GridTextColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public SharpDX.Color4 GridLineColor
		{
			get
			{
				return m_GridLineColor;
			}
			set
			{
				try
				{
					m_GridLineColor = value;
					if (null != m_GridLineBrush)
					{
						Utilities.SetBrushColor(ref m_GridLineBrush, m_GridLineColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Compass ring colour, handled exactly like the grid colours above.
		/// </summary>
		public SharpDX.Color4 CompassRingColor
		{
			get
			{
				return m_CompassRingColor;
			}
			set
			{
				try
				{
					m_CompassRingColor = value;
					if (null != m_CompassRingBrush)
					{
						Utilities.SetBrushColor(ref m_CompassRingBrush, m_CompassRingColor);
						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// This is the only setter here that compares against the current value. Assigning the same
		/// Unit again skips RefreshAll, while every Show* toggle refreshes on every assignment.
		/// </summary>
		public Unit Unit
		{
			get
			{
				return m_Unit;
			}
			set
			{
				try
				{
					if (m_Unit != value)
					{
						m_Unit = value;

						RefreshAll();
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Stores the flag and refreshes unconditionally. Reading the flag is left to the drawing
		/// code.
		/// </summary>
		public bool HighQualityRendering
		{
			get
			{
				return m_bHighQualityRendering;
			}
			set
			{
				try
				{
					m_bHighQualityRendering = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Each boolean Show* property below has the same shape: assign the flag, call RefreshAll,
		/// and log any exception instead of throwing it.
		/// </summary>
		public bool ShowPinSymbol
		{
			get
			{
				return m_bShowPinSymbol;
			}
			set
			{
				try
				{
					m_bShowPinSymbol = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowBannerMessage
		{
			get
			{
				return m_bShowBannerMessage;
			}
			set
			{
				try
				{
					m_bShowBannerMessage = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowBackdrop
		{
			get
			{
				return m_bShowBackdrop;
			}
			set
			{
				try
				{
					m_bShowBackdrop = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowHistory
		{
			get
			{
				return m_bShowHistory;
			}
			set
			{
				try
				{
					m_bShowHistory = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowInfoText
		{
			get
			{
				return m_bShowInfoText;
			}
			set
			{
				try
				{
					m_bShowInfoText = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowCourseMadeGoodArrows
		{
			get
			{
				return m_bShowCourseMadeGoodArrows;
			}
			set
			{
				try
				{
					m_bShowCourseMadeGoodArrows = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowHeadingArrows
		{
			get
			{
				return m_bShowHeadingArrows;
			}
			set
			{
				try
				{
					m_bShowHeadingArrows = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowRegions
		{
			get
			{
				return m_bShowRegions;
			}
			set
			{
				try
				{
					m_bShowRegions = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowRangeBearingLines
		{
			get
			{
				return m_bShowRangeBearingLines;
			}
			set
			{
				try
				{
					m_bShowRangeBearingLines = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowRangeBearingLargeFont
		{
			get
			{
				return m_bShowRangeBearingLargeFont;
			}
			set
			{
				try
				{
					m_bShowRangeBearingLargeFont = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// The pulsed and plain acoustic-path toggles are separate flags, each with its own
		/// refresh.
		/// </summary>
		public bool ShowPulsedAcousticPaths
		{
			get
			{
				return m_bShowPulsedAcousticPaths;
			}
			set
			{
				try
				{
					m_bShowPulsedAcousticPaths = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowAcousticPaths
		{
			get
			{
				return m_bShowAcousticPaths;
			}
			set
			{
				try
				{
					m_bShowAcousticPaths = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowWatchCircles
		{
			get
			{
				return m_bShowWatchCircles;
			}
			set
			{
				try
				{
					m_bShowWatchCircles = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowWayPoints
		{
			get
			{
				return m_bShowWayPoints;
			}
			set
			{
				try
				{
					m_bShowWayPoints = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowFixPoints
		{
			get
			{
				return m_bShowFixPoints;
			}
			set
			{
				try
				{
					m_bShowFixPoints = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowVehicleReferencePoints
		{
			get
			{
				return m_bShowVehicleReferencePoints;
			}
			set
			{
				try
				{
					m_bShowVehicleReferencePoints = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowRunLines
		{
			get
			{
				return m_bShowRunLines;
			}
			set
			{
				try
				{
					m_bShowRunLines = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// This setter, like the polar toggles and ShowRangeBearingLargeFont, writes one of the
		/// flags declared together in the Fields region.
		/// </summary>
		public bool ShowScaleBar
		{
			get
			{
				return m_bShowScaleBar;
			}
			set
			{
				try
				{
					m_bShowScaleBar = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowPolarGrid
		{
			get
			{
				return m_bShowPolarGrid;
			}
			set
			{
				try
				{
					m_bShowPolarGrid = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowPolarCompassRing
		{
			get
			{
				return m_bShowPolarCompassRing;
			}
			set
			{
				try
				{
					m_bShowPolarCompassRing = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowPolarNSEWAxes
		{
			get
			{
				return m_bShowPolarNSEWAxes;
			}
			set
			{
				try
				{
					m_bShowPolarNSEWAxes = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowMiniNorthUpSymbol
		{
			get
			{
				return m_bShowMiniNorthUpSymbol;
			}
			set
			{
				try
				{
					m_bShowMiniNorthUpSymbol = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		public bool ShowRawAcousticPositions
		{
			get
			{
				return m_bShowRawAcousticPositions;
			}
			set
			{
				try
				{
					m_bShowRawAcousticPositions = value;
					RefreshAll();
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// A private event, so only this class can attach to it or raise it. It is null until a
		/// handler is added.
		/// </summary>
		private event RenderHandler m_BackgroundRenderHandler;

		#endregion	//	Properties
	}
}
