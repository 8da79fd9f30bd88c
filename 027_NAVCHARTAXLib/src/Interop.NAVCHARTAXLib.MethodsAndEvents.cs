/*
 * Declares the managed, late-bound view of a charting control: one dispatch interface for calls
 * into the control, one for callbacks out of it, and delegate types that mirror those callbacks.
 * Calls into the control go through IDispatch, and each one is chosen by its DispId, so the
 * numbers bind each member, not the method names or their order. Most calls take an integer
 * identifier as their first argument, and that identifier is the one the caller passed to
 * AddObject. Getters hand their values back through ref parameters, while the bool result travels
 * separately as the dispatch return value.
 */
namespace NAVCHARTAXLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [ComImport]
    [Guid("CD997A0C-5997-4372-9D1C-2038594E3BB3")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public partial interface _DNavChartAX
    {
        /// <summary>
        /// Registers an object under the nUID the caller chooses; nParentUID, nType, sName and the
        /// two positions are passed on as dispatch arguments. The same nUID value is what the
        /// per-object calls below expect, so the caller must keep it to reach the object again.
        /// sName is sent as a COM BSTR.
        /// </summary>
        [DispId(50)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool AddObject(int nUID, int nParentUID, int nType, [MarshalAs(UnmanagedType.BStr)] string sName, double dPositionX, double dPositionY);
        
        [DispId(51)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveObject(int nUID);
        
        /// <summary>
        /// Takes no identifier, so unlike RemoveObject just above it cannot be aimed at a single
        /// object.
        /// </summary>
        [DispId(52)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveAllObjects();
        
        /// <summary>
        /// Like every getter here, the value comes back through a ref argument, so C# requires the
        /// variable to be assigned before the call. For example, int t = 0; GetObjectType(5, ref t)
        /// sends t by reference and leaves the control's value in t, with the bool reported
        /// separately.
        /// </summary>
        [DispId(53)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectType(int nUID, ref int pType);
        
        /// <summary>
        /// Bool arguments over IDispatch travel as VARIANT_BOOL, and the interop layer converts
        /// them to and from true and false. The parameter is spelled pMovable while the method
        /// names use Moveable.
        /// </summary>
        [DispId(54)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectMoveable(int nUID, bool pMovable);
        
        [DispId(55)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectMoveable(int nUID, ref bool pMovable);
        
        [DispId(56)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectShape(int nUID, [MarshalAs(UnmanagedType.BStr)] string szShapePathName);
        
        [DispId(57)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectWatchCircleVisible(int nUID, bool bVisible);
        
        [DispId(58)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectWatchCircleVisible(int nUID, ref bool pVisible);

        /// <summary>
        /// Radius, colour and line style are set in one call. GetObjectWatchCircleAttributes at
        /// DispId 60 returns the same three, in the same order, through ref arguments. Values read
        /// there can therefore be passed back here when only one of them is to change.
        /// </summary>
        [DispId(59)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectWatchCircleAttributes(int nUID, double dRadius, int nColour, int nLineStyle);
        
        [DispId(60)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectWatchCircleAttributes(int nUID, ref double pdRadius, ref int pnColour, ref int pnLineStyle);
        
        [DispId(61)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectShapeVisible(int nUID, bool bVisible);
        
        [DispId(62)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectShapeVisible(int nUID, ref bool pVisible);

        [DispId(63)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectNameVisible(int nUID, bool bVisible);

        [DispId(64)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectNameVisible(int nUID, ref bool pVisible);

        [DispId(65)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectName(int nUID, [MarshalAs(UnmanagedType.BStr)] string sName);

        /// <summary>
        /// The ref string is marshalled as a BSTR in both directions: the caller's current string
        /// goes in, and the runtime turns the BSTR the control leaves in its place back into a
        /// managed string.
        /// </summary>
        [DispId(66)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectName(int nUID, [MarshalAs(UnmanagedType.BStr)] ref string psName);

        [DispId(67)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectErrorEllipseVisible(int nUID, bool bVisible);

        [DispId(68)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectErrorEllipseVisible(int nUID, ref bool pVisible);

        /// <summary>
        /// Angle and both axis lengths are set together, in the order theta, minor, major, and the
        /// getter at DispId 70 uses the same order. All three are doubles, so swapping two
        /// arguments compiles without complaint and sends the values to the wrong slots.
        /// </summary>
        [DispId(69)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectErrorEllipseAttributes(int nUID, double dTheta, double dMinor, double dMajor);

        [DispId(70)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectErrorEllipseAttributes(int nUID, ref double pdTheta, ref double pdMinor, ref double pdMajor);
        
        /// <summary>
        /// Example: SetObjectPosition(7, 120.5, -30.0) is sent as DispId 71 with three arguments.
        /// GetObjectPosition at 72 hands the pair back through its two ref doubles, X first.
        /// </summary>
        [DispId(71)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectPosition(int nUID, double dPositionX, double dPositionY);

        [DispId(72)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectPosition(int nUID, ref double pnPositionX, ref double pnPositionY);

        /// <summary>
        /// Returns its answer as the bool result itself, unlike the getters, which put their value
        /// in a ref argument.
        /// </summary>
        [DispId(73)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool IsObjectPositionValid(int nUID);
        
        /// <summary>
        /// Sets an X and Y offset pair for one object; GetObjectCRPtoCentre at DispId 75 reads the
        /// same pair back through ref doubles.
        /// </summary>
        [DispId(74)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectCRPtoCentre(int nUID, double dOffsetX, double dOffsetY);

        [DispId(75)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectCRPtoCentre(int nUID, ref double pnOffsetX, ref double pnOffsetY);

        [DispId(76)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectSnailTrailFading(int nUID, bool bFade);

        [DispId(77)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectSnailTrailFading(int nUID, ref bool pFading);

        [DispId(78)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectSnailTrailVisible(int nUID, bool bVisible);

        [DispId(79)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectSnailTrailVisible(int nUID, ref bool pVisible);
        
        /// <summary>
        /// Takes no identifier, unlike the per-object trail setters at 76 to 79, so it cannot be
        /// limited to one object.
        /// </summary>
        [DispId(80)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool ResetSnailTrails();

        /// <summary>
        /// Course made good is governed by three independent setters: visibility at 81, a validity
        /// flag at 83 and the value at 85. Each has its getter on the next DispId, so the three
        /// settings are separate calls.
        /// </summary>
        [DispId(81)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectCourseMadeGoodVisible(int nUID, bool bVisible);

        [DispId(82)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectCourseMadeGoodVisible(int nUID, ref bool pVisible);

        [DispId(83)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectCourseMadeGoodValid(int nUID, bool bValid);

        [DispId(84)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectCourseMadeGoodValid(int nUID, ref bool pValid);

        [DispId(85)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectCourseMadeGood(int nUID, double dCourse);

        [DispId(86)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectCourseMadeGood(int nUID, ref double pCourse);
        
        /// <summary>
        /// Heading follows the same set-then-get pairing as course made good: validity at 87 and
        /// 88, visibility at 89 and 90, and the value at 91 and 92.
        /// </summary>
        [DispId(87)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectHeadingValid(int nUID, bool bValid);

        [DispId(88)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectHeadingValid(int nUID, ref bool pValid);

        [DispId(89)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectHeadingVisible(int nUID, bool bVisible);

        [DispId(90)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectHeadingVisible(int nUID, ref bool pVisible);

        [DispId(91)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectHeading(int nUID, double dHeading);

        [DispId(92)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectHeading(int nUID, ref double pHeading);

        /// <summary>
        /// Writes one slot of the object's history, chosen by nHistoryIndex. No bounds are applied
        /// on the managed side: the index and coordinates go straight into the dispatch call.
        /// </summary>
        [DispId(93)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectPositionHistory(int nUID, int nHistoryIndex, double dHistoryPositionX, double dHistoryPositionY);

        [DispId(94)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectPositionHistory(int nUID, int nHistoryIndex, ref double pdHistoryPositionX, ref double pdHistoryPositionY);

        /// <summary>
        /// Here the getter takes DispId 95 and the setter takes 96, the reverse of the set-then-get
        /// order used by the other pairs. A caller binding by number must not assume the pattern.
        /// </summary>
        [DispId(95)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetObjectPositionHistoryLength(int nUID, ref int pnLength);

        [DispId(96)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetObjectPositionHistoryLength(int nUID, int nLength);
        
        [DispId(97)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool AutoScaleNow();

        /// <summary>
        /// A range line gets its own nUID, separate from the two object identifiers passed as
        /// source and destination. For example, after AddRangeLine(100, 7, 8, c), RemoveRangeLine,
        /// SetRangeLineVisible and the colour calls are given 100, not 7 or 8.
        /// </summary>
        [DispId(98)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool AddRangeLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour);
        
        [DispId(99)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveRangeLine(int nUID);
        
        [DispId(100)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveAllRangeLines();

        [DispId(101)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetRangeLineVisible(int nUID, bool bVisible);

        [DispId(102)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetRangeLineVisible(int nUID, ref bool pnVisible);

        [DispId(103)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool SetRangeLineColour(int nUID, int nColour);

        [DispId(104)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool GetRangeLineColour(int nUID, ref int pnColour);

        /// <summary>
        /// Takes the same line identifier, endpoints and colour as AddRangeLine, plus a duration in
        /// milliseconds. Arguments are passed by position, so the spelling nObjectSourcdUID matters
        /// only to C# named-argument calls.
        /// </summary>
        [DispId(105)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool PulseRangeLine(int nUID, int nObjectSourcdUID, int nObjectDestUID, int nColour, int nMilliseconds);

        /// <summary>
        /// Way lines take a style on top of the range-line arguments. After creation, the calls for
        /// them here are RemoveWayLine and RemoveAllWayLines, which use the way line's own nUID.
        /// </summary>
        [DispId(106)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool AddWayLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour, int nStyle);
        
        [DispId(107)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveWayLine(int nUID);
        
        [DispId(108)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        bool RemoveAllWayLines();

        /// <summary>
        /// The only member that returns an int rather than a bool. It takes integer screen
        /// coordinates, unlike the object calls, which use double positions.
        /// </summary>
        [DispId(109)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int HitTestScreen(int nScreenCoordX, int nScreenCoordY);

        /// <summary>
        /// Declared void, so the caller gets no result back from it through this interface.
        /// </summary>
        [DispId(110)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UpdateSecondarySurface();
    }

    /// <summary>
    /// Each delegate below has the same parameter list as the method of the same name in
    /// _DNavChartAXEvents. ComVisible(false) keeps these types out of what COM sees, so they exist
    /// only on the managed side.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_OpenObjectPropertiesEventHandler(int nUID);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_OpenRadarPropertiesEventHandler();
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_OpenTextPropertiesEventHandler();
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_ChartRangeChangedEventHandler(double dRange);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_ObjectPositionChangedEventHandler(int nUID, double dPoxX, double dPosY);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_MouseWheelMovedEventHandler(double dDelta);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_LeftButtonDownEventHandler(int nX, int nY);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_LeftButtonUpEventHandler(int nX, int nY);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_RightClickOnRadarEventHandler(int nX, int nY);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_RightClickOnInfoTextEventHandler(int nX, int nY);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_RightClickOnCentreObjectEventHandler(int nX, int nY, int nUID);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler(int nX, int nY, int nUID);
    
    /// <summary>
    /// Unlike the button and right-click events, which pass integer screen coordinates, this one
    /// passes two doubles, the same type the position calls use.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_MouseMovedEventHandler(double dXMetres, double dYMetres);
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_ChartRecentredEventHandler();
    
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_AddWayPointEventHandler(double dX, double dY);

    /// <summary>
    /// This delegate and the six after it, down to FailedCreatingSecondarySurface, take no
    /// arguments. A handler therefore learns only which failure was raised, with no code or detail.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedCreatingDirectDrawObjectEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedSettingCooperativeLevelEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedCreatingClipperEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedSettingHWndEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedCreatingPrimarySurfaceEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedToSetClipperEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_FailedCreatingSecondarySurfaceEventHandler();

    [ComVisible(false)]
    public delegate void _DNavChartAXEvents_LineAddedEventHandler(int nFrom, int nTo);

    /// <summary>
    /// Callbacks from the control are declared here with DispIds 1 to 23. Delivery is by IDispatch,
    /// so an implementation is matched on these numbers, and renumbering one would send that
    /// callback to a different method. This interface sets FDispatchable but not FHidden, unlike
    /// the call interface above.
    /// </summary>
    [ComImport]
    [Guid("9C6CFDD1-4C43-4DD1-9D03-E35858F340E6")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DNavChartAXEvents
    {   
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OpenObjectProperties(int nUID);

        [DispId(2)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OpenRadarProperties();
        
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OpenTextProperties();
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ChartRangeChanged(double dRange);
        
        /// <summary>
        /// Reports the identifier and then two doubles, in the same order as SetObjectPosition's
        /// arguments, so a handler can pass them straight to that call.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ObjectPositionChanged(int nUID, double dPoxX, double dPosY);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseWheelMoved(double dDelta);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LeftButtonDown(int nX, int nY);
        
        [DispId(8)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LeftButtonUp(int nX, int nY);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RightClickOnRadar(int nX, int nY);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RightClickOnInfoText(int nX, int nY);
        
        /// <summary>
        /// Both right-click-on-object events pass the screen coordinates first and the object
        /// identifier last. This is the reverse of the identifier-first order used by the calls
        /// into the control.
        /// </summary>
        [DispId(11)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RightClickOnCentreObject(int nX, int nY, int nUID);
        
        [DispId(12)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RightClickOnNonCentreObject(int nX, int nY, int nUID);
        
        [DispId(13)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void MouseMoved(double dXMetres, double dYMetres);
        
        [DispId(14)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ChartRecentred();
        
        [DispId(15)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void AddWayPoint(double dX, double dY);

        /// <summary>
        /// The failure callbacks at DispIds 16 to 22 carry no arguments, matching the parameterless
        /// delegates declared above.
        /// </summary>
        [DispId(16)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedCreatingDirectDrawObject();

        [DispId(17)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedSettingCooperativeLevel();

        [DispId(18)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedCreatingClipper();

        [DispId(19)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedSettingHWnd();

        [DispId(20)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedCreatingPrimarySurface();

        [DispId(21)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedToSetClipper();

        [DispId(22)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void FailedCreatingSecondarySurface();

        /// <summary>
        /// The last callback, at DispId 23. It carries two integers, delivered in the declared
        /// order with nFrom first.
        /// </summary>
        [DispId(23)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void LineAdded(int nFrom, int nTo);
    }
}
