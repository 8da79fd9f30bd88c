/*
 * Wraps a licensed ActiveX chart control as a creatable COM class. Managed code uses it to add
 * objects identified by integer UIDs, to set and read their display features, to draw range and
 * way lines between objects, and to hit-test screen points. Each member is an extern stub with a
 * fixed DispId, and the runtime routes the call into the COM object, so no managed logic runs
 * here. The caller supplies each UID when it adds an object or line and passes the same number
 * back on later calls. Setters and getters come in pairs with matching parameters, and getters
 * return values through ref arguments. Events raised by the control come through the source
 * interface named in ComSourceInterfaces, a null-separated list that ends in a double null.
 */
namespace NAVCHARTAXLib
{

    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("6FD92FDB-984A-4597-BCE0-7407C82D3D61")]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate | System.Runtime.InteropServices.TypeLibTypeFlags.FLicensed | System.Runtime.InteropServices.TypeLibTypeFlags.FControl)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComSourceInterfaces("NAVCHARTAXLib._DNavChartAXEvents\0\0")]
    public partial class NavChartAXClass : _DNavChartAX, NavChartAX, _DNavChartAXEvents_Event
    {
        /// <summary>
        /// Passes the caller's nUID, a parent UID and a type code, with sName marshalled as a BSTR
        /// and two doubles for the start position. PreserveSig hands the bool back as declared
        /// instead of turning failures into exceptions, so callers must test it. DispIds start at
        /// 50 here and rise by one per member down to 110.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(50)]
        public virtual extern bool AddObject(int nUID, int nParentUID, int nType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sName, double dPositionX, double dPositionY);


        /// <summary>
        /// Takes only the UID, the same integer key that AddObject accepted, and reports its
        /// outcome through the bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(51)]
        public virtual extern bool RemoveObject(int nUID);


        /// <summary>
        /// Takes no arguments, so its bool is the only thing it returns.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(52)]
        public virtual extern bool RemoveAllObjects();


        /// <summary>
        /// pType is a ref int. C# requires it to be assigned before the call, and the control
        /// writes an int type code of the same kind as AddObject's nType into it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(53)]
        public virtual extern bool GetObjectType(int nUID, ref int pType);


        /// <summary>
        /// The flag named pMovable is passed by value here, so the control reads it; the getter
        /// below passes its flag by ref.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(54)]
        public virtual extern bool SetObjectMoveable(int nUID, bool pMovable);


        /// <summary>
        /// Reads the movable flag back through a ref bool, which COM interop marshals as a
        /// VARIANT_BOOL by default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(55)]
        public virtual extern bool GetObjectMoveable(int nUID, ref bool pMovable);


        /// <summary>
        /// The path string is converted to a BSTR for the duration of the call; the bool reports
        /// the outcome.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(56)]
        public virtual extern bool SetObjectShape(int nUID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string szShapePathName);


        /// <summary>
        /// Sets one visibility flag for the watch circle of the object with this UID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(57)]
        public virtual extern bool SetObjectWatchCircleVisible(int nUID, bool bVisible);


        /// <summary>
        /// Output-only use of a ref bool, so any value assigned beforehand is just a placeholder to
        /// satisfy definite assignment.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(58)]
        public virtual extern bool GetObjectWatchCircleVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Sets three values in one call: a double radius plus int colour and int line style, in
        /// that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(59)]
        public virtual extern bool SetObjectWatchCircleAttributes(int nUID, double dRadius, int nColour, int nLineStyle);


        /// <summary>
        /// Mirrors the setter's parameter order, filling the radius, colour and line style through
        /// three ref arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(60)]
        public virtual extern bool GetObjectWatchCircleAttributes(int nUID, ref double pdRadius, ref int pnColour, ref int pnLineStyle);


        /// <summary>
        /// Toggles the shape's visibility separately from the shape path given to SetObjectShape.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(61)]
        public virtual extern bool SetObjectShapeVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the shape visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(62)]
        public virtual extern bool GetObjectShapeVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Toggles display of the name independently of the name text set by AddObject or
        /// SetObjectName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(63)]
        public virtual extern bool SetObjectNameVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the name visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(64)]
        public virtual extern bool GetObjectNameVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Replaces the object's name; the new value is marshalled as a BSTR just like AddObject's
        /// sName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(65)]
        public virtual extern bool SetObjectName(int nUID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string sName);


        /// <summary>
        /// The ref string is marshalled as an in/out BSTR. Whatever the caller passes in goes to
        /// the control and is replaced by the string it writes back, so it must be assigned before
        /// the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(66)]
        public virtual extern bool GetObjectName(int nUID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] ref string psName);


        /// <summary>
        /// Toggles the error ellipse, whose geometry is set separately by
        /// SetObjectErrorEllipseAttributes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(67)]
        public virtual extern bool SetObjectErrorEllipseVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the error ellipse visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(68)]
        public virtual extern bool GetObjectErrorEllipseVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// The argument order is angle, then minor, then major. Swapping the two axis values would
        /// still compile, because all three are doubles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(69)]
        public virtual extern bool SetObjectErrorEllipseAttributes(int nUID, double dTheta, double dMinor, double dMajor);


        /// <summary>
        /// Uses the same theta, minor, major order as the setter, with each value filled in through
        /// a ref double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(70)]
        public virtual extern bool GetObjectErrorEllipseAttributes(int nUID, ref double pdTheta, ref double pdMinor, ref double pdMajor);


        /// <summary>
        /// Position coordinates are doubles, unlike the int screen coordinates taken by
        /// HitTestScreen.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(71)]
        public virtual extern bool SetObjectPosition(int nUID, double dPositionX, double dPositionY);


        /// <summary>
        /// Despite the pn prefix, both outputs are ref doubles that receive the X and Y position.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(72)]
        public virtual extern bool GetObjectPosition(int nUID, ref double pnPositionX, ref double pnPositionY);


        /// <summary>
        /// Has no ref output, so the returned bool is the only thing the call gives back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(73)]
        public virtual extern bool IsObjectPositionValid(int nUID);


        /// <summary>
        /// Sets a double X and Y offset pair for the object, paired with the getter below.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(74)]
        public virtual extern bool SetObjectCRPtoCentre(int nUID, double dOffsetX, double dOffsetY);


        /// <summary>
        /// Returns the X and Y offsets through two ref doubles in the same order the setter takes
        /// them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(75)]
        public virtual extern bool GetObjectCRPtoCentre(int nUID, ref double pnOffsetX, ref double pnOffsetY);


        /// <summary>
        /// Sets the snail trail fading flag for one object by UID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(76)]
        public virtual extern bool SetObjectSnailTrailFading(int nUID, bool bFade);


        /// <summary>
        /// Reads the fading flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(77)]
        public virtual extern bool GetObjectSnailTrailFading(int nUID, ref bool pFading);


        /// <summary>
        /// Toggles snail trail visibility separately from the fading setting above.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(78)]
        public virtual extern bool SetObjectSnailTrailVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the snail trail visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(79)]
        public virtual extern bool GetObjectSnailTrailVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Takes no UID, so unlike the per-object snail trail setters above it cannot target a
        /// single object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(80)]
        public virtual extern bool ResetSnailTrails();


        /// <summary>
        /// Toggles display of course made good; its value and validity are set by the next calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(81)]
        public virtual extern bool SetObjectCourseMadeGoodVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the course made good visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(82)]
        public virtual extern bool GetObjectCourseMadeGoodVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Sets a validity flag kept apart from both the visibility flag and the double course
        /// value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(83)]
        public virtual extern bool SetObjectCourseMadeGoodValid(int nUID, bool bValid);


        /// <summary>
        /// Reads the course made good validity flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(84)]
        public virtual extern bool GetObjectCourseMadeGoodValid(int nUID, ref bool pValid);


        /// <summary>
        /// Passes the course as a double; nothing here checks or normalises its range before the
        /// call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(85)]
        public virtual extern bool SetObjectCourseMadeGood(int nUID, double dCourse);


        /// <summary>
        /// Returns the course through a ref double, which must be assigned before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(86)]
        public virtual extern bool GetObjectCourseMadeGood(int nUID, ref double pCourse);


        /// <summary>
        /// Heading uses the same valid, visible and value trio of calls as course made good.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(87)]
        public virtual extern bool SetObjectHeadingValid(int nUID, bool bValid);


        /// <summary>
        /// Reads the heading validity flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(88)]
        public virtual extern bool GetObjectHeadingValid(int nUID, ref bool pValid);


        /// <summary>
        /// Toggles heading display separately from its validity flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(89)]
        public virtual extern bool SetObjectHeadingVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the heading visibility flag through a ref bool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(90)]
        public virtual extern bool GetObjectHeadingVisible(int nUID, ref bool pVisible);


        /// <summary>
        /// Passes the heading as a double; no managed check of its range happens before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(91)]
        public virtual extern bool SetObjectHeading(int nUID, double dHeading);


        /// <summary>
        /// Returns the heading through a ref double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(92)]
        public virtual extern bool GetObjectHeading(int nUID, ref double pHeading);


        /// <summary>
        /// Writes one history entry at nHistoryIndex. No managed check compares the index with the
        /// length from GetObjectPositionHistoryLength before the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(93)]
        public virtual extern bool SetObjectPositionHistory(int nUID, int nHistoryIndex, double dHistoryPositionX, double dHistoryPositionY);


        /// <summary>
        /// Reads the X and Y of one history entry through two ref doubles, selected by the same
        /// index as the setter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(94)]
        public virtual extern bool GetObjectPositionHistory(int nUID, int nHistoryIndex, ref double pdHistoryPositionX, ref double pdHistoryPositionY);


        /// <summary>
        /// Returns the history length through a ref int, which callers can use to bound the index
        /// passed to the two calls above.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(95)]
        public virtual extern bool GetObjectPositionHistoryLength(int nUID, ref int pnLength);


        /// <summary>
        /// Sets the history length as an int, the counterpart of the getter above.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(96)]
        public virtual extern bool SetObjectPositionHistoryLength(int nUID, int nLength);


        /// <summary>
        /// Takes no arguments; its bool is the only result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(97)]
        public virtual extern bool AutoScaleNow();


        /// <summary>
        /// The range line gets its own nUID, separate from the source and destination object UIDs
        /// it connects. The colour is an int, like the watch circle colour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(98)]
        public virtual extern bool AddRangeLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour);


        /// <summary>
        /// Removes one range line by the UID given to AddRangeLine, not by either object UID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(99)]
        public virtual extern bool RemoveRangeLine(int nUID);


        /// <summary>
        /// Takes no arguments and acts on range lines only, apart from RemoveAllObjects and
        /// RemoveAllWayLines.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(100)]
        public virtual extern bool RemoveAllRangeLines();


        /// <summary>
        /// Toggles one range line's visibility by its line UID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(101)]
        public virtual extern bool SetRangeLineVisible(int nUID, bool bVisible);


        /// <summary>
        /// Reads the range line visibility through a ref bool named pnVisible.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(102)]
        public virtual extern bool GetRangeLineVisible(int nUID, ref bool pnVisible);


        /// <summary>
        /// Changes the int colour first given to AddRangeLine.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(103)]
        public virtual extern bool SetRangeLineColour(int nUID, int nColour);


        /// <summary>
        /// Returns the range line colour through a ref int.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(104)]
        public virtual extern bool GetRangeLineColour(int nUID, ref int pnColour);


        /// <summary>
        /// Takes the same line UID, source, destination and colour arguments as AddRangeLine, plus
        /// an int duration in milliseconds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(105)]
        public virtual extern bool PulseRangeLine(int nUID, int nObjectSourcdUID, int nObjectDestUID, int nColour, int nMilliseconds);


        /// <summary>
        /// Has the same arguments as AddRangeLine plus an int style. Way lines use their own UIDs
        /// and their own remove calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(106)]
        public virtual extern bool AddWayLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour, int nStyle);


        /// <summary>
        /// Removes one way line by the UID given to AddWayLine.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(107)]
        public virtual extern bool RemoveWayLine(int nUID);


        /// <summary>
        /// Takes no arguments and applies to way lines only, not to range lines or objects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(108)]
        public virtual extern bool RemoveAllWayLines();


        /// <summary>
        /// Takes int screen coordinates and returns an int rather than a bool status. That int must
        /// be read as a result, not as success or failure.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(109)]
        public virtual extern int HitTestScreen(int nScreenCoordX, int nScreenCoordY);


        /// <summary>
        /// Returns void, so with PreserveSig the caller gets no status value back from this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispId(110)]
        public virtual extern void UpdateSecondarySurface();
    }
}
