/*
 * Turns COM event callbacks from the NAVCHARTAXLib chart control into calls on the AxNavChartAX
 * wrapper, and turns off warning CS0169 from here to the end of the file. The control calls
 * AxNavChartAXEventMulticaster through the _DNavChartAXEvents interface. Each callback packs its
 * arguments into the matching _DNavChartAXEvents_*Event object, or into a new System.EventArgs
 * when it has none, and passes that object to the parent's RaiseOn method of the same name, with
 * the parent as sender. The argument classes only hold fields set in their constructors, and each
 * has a delegate type of the same stem at the end of the file. The multicaster's only state is the
 * parent reference it gets at construction.
 */
#pragma warning disable 0169

namespace AxNAVCHARTAXLib {

    /// <summary>
    /// Holds the argument of the OpenObjectProperties callback. nUID is copied unchanged from the
    /// COM call, so its meaning is whatever the control assigns.
    /// </summary>
    public class _DNavChartAXEvents_OpenObjectPropertiesEvent {
        public int nUID;
        public _DNavChartAXEvents_OpenObjectPropertiesEvent(int nUID) {
            this.nUID = nUID;
        }
    }

    /// <summary>
    /// dRange is stored exactly as received, with no range check, so zero or negative values reach
    /// handlers unchanged.
    /// </summary>
    public class _DNavChartAXEvents_ChartRangeChangedEvent {
        public double dRange;
        public _DNavChartAXEvents_ChartRangeChangedEvent(double dRange) {
            this.dRange = dRange;
        }
    }

    /// <summary>
    /// The field names dPoxX and dPosY are spelled as declared. The constructor assigns them in
    /// parameter order, so a call with the two doubles swapped also swaps the stored position.
    /// </summary>
    public class _DNavChartAXEvents_ObjectPositionChangedEvent {
        public int nUID;
        public double dPoxX;
        public double dPosY;
        public _DNavChartAXEvents_ObjectPositionChangedEvent(int nUID, double dPoxX, double dPosY) {
            this.nUID = nUID;
            this.dPoxX = dPoxX;
            this.dPosY = dPosY;
        }
    }

    /// <summary>
    /// dDelta is a double and is passed through without scaling or rounding.
    /// </summary>
    public class _DNavChartAXEvents_MouseWheelMovedEvent {
        public double dDelta;
        public _DNavChartAXEvents_MouseWheelMovedEvent(double dDelta) {
            this.dDelta = dDelta;
        }
    }

    /// <summary>
    /// The coordinates here are ints, while MouseMovedEvent carries doubles named in metres, and
    /// nothing in this file converts between the two.
    /// </summary>
    public class _DNavChartAXEvents_LeftButtonDownEvent {
        public int nX;
        public int nY;
        public _DNavChartAXEvents_LeftButtonDownEvent(int nX, int nY) {
            this.nX = nX;
            this.nY = nY;
        }
    }

    /// <summary>
    /// Has the same shape as LeftButtonDownEvent but is a separate type, so each has its own
    /// delegate and the two cannot be swapped.
    /// </summary>
    public class _DNavChartAXEvents_LeftButtonUpEvent {
        public int nX;
        public int nY;
        public _DNavChartAXEvents_LeftButtonUpEvent(int nX, int nY) {
            this.nX = nX;
            this.nY = nY;
        }
    }

    /// <summary>
    /// Holds the integer point of a right-click on the radar.
    /// </summary>
    public class _DNavChartAXEvents_RightClickOnRadarEvent {
        public int nX;
        public int nY;
        public _DNavChartAXEvents_RightClickOnRadarEvent(int nX, int nY) {
            this.nX = nX;
            this.nY = nY;
        }
    }

    /// <summary>
    /// Holds the same integer point pair as the radar right-click, as a separate type for the
    /// info-text right-click.
    /// </summary>
    public class _DNavChartAXEvents_RightClickOnInfoTextEvent {
        public int nX;
        public int nY;
        public _DNavChartAXEvents_RightClickOnInfoTextEvent(int nX, int nY) {
            this.nX = nX;
            this.nY = nY;
        }
    }

    /// <summary>
    /// Adds nUID to the click point, so a handler gets both where the click landed and which object
    /// it hit.
    /// </summary>
    public class _DNavChartAXEvents_RightClickOnCentreObjectEvent {
        public int nX;
        public int nY;
        public int nUID;
        public _DNavChartAXEvents_RightClickOnCentreObjectEvent(int nX, int nY, int nUID) {
            this.nX = nX;
            this.nY = nY;
            this.nUID = nUID;
        }
    }

    /// <summary>
    /// Has the same three fields as RightClickOnCentreObjectEvent. Only the type and the callback
    /// that creates it differ.
    /// </summary>
    public class _DNavChartAXEvents_RightClickOnNonCentreObjectEvent {
        public int nX;
        public int nY;
        public int nUID;
        public _DNavChartAXEvents_RightClickOnNonCentreObjectEvent(int nX, int nY, int nUID) {
            this.nX = nX;
            this.nY = nY;
            this.nUID = nUID;
        }
    }

    /// <summary>
    /// Holds the two values from the MouseMoved callback as doubles, without any scaling or
    /// conversion.
    /// </summary>
    public class _DNavChartAXEvents_MouseMovedEvent {
        public double dXMetres;
        public double dYMetres;
        public _DNavChartAXEvents_MouseMovedEvent(double dXMetres, double dYMetres) {
            this.dXMetres = dXMetres;
            this.dYMetres = dYMetres;
        }
    }

    /// <summary>
    /// dX and dY come from the AddWayPoint callback as doubles and are stored unchanged.
    /// </summary>
    public class _DNavChartAXEvents_AddWayPointEvent {
        public double dX;
        public double dY;
        public _DNavChartAXEvents_AddWayPointEvent(double dX, double dY) {
            this.dX = dX;
            this.dY = dY;
        }
    }

    /// <summary>
    /// nFrom and nTo are stored in the order the control sends them, and no check here requires
    /// them to differ.
    /// </summary>
    public class _DNavChartAXEvents_LineAddedEvent {
        public int nFrom;
        public int nTo;
        public _DNavChartAXEvents_LineAddedEvent(int nFrom, int nTo) {
            this.nFrom = nFrom;
            this.nTo = nTo;
        }
    }

    /// <summary>
    /// Tells COM interop to expose no automatic class interface, so COM sees this object only
    /// through the interfaces it implements, here _DNavChartAXEvents.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxNavChartAXEventMulticaster : NAVCHARTAXLib._DNavChartAXEvents {
        
        /// <summary>
        /// Every callback dereferences parent without a null check, so a multicaster built with
        /// null throws NullReferenceException on its first callback.
        /// </summary>
        private AxNavChartAX parent;
        
        /// <summary>
        /// The parent is fixed here and never replaced, so one multicaster always reports to the
        /// same wrapper.
        /// </summary>
        public AxNavChartAXEventMulticaster(AxNavChartAX parent) {
            this.parent = parent;
        }
        
        /// <summary>
        /// Every callback follows this pattern: build a new argument object from the COM
        /// parameters, then pass it with parent as sender to the parent's RaiseOn method. Whether
        /// any handler runs is decided in that method.
        /// </summary>
        public virtual void OpenObjectProperties(int nUID) {
            _DNavChartAXEvents_OpenObjectPropertiesEvent e = new _DNavChartAXEvents_OpenObjectPropertiesEvent(nUID);
            parent.RaiseOnOpenObjectProperties(parent, e);
        }
        
        /// <summary>
        /// Callbacks without arguments create a new System.EventArgs on each call instead of
        /// sharing one instance.
        /// </summary>
        public virtual void OpenRadarProperties() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOpenRadarProperties(parent, e);
        }
        
        public virtual void OpenTextProperties() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnOpenTextProperties(parent, e);
        }
        
        public virtual void ChartRangeChanged(double dRange) {
            _DNavChartAXEvents_ChartRangeChangedEvent e = new _DNavChartAXEvents_ChartRangeChangedEvent(dRange);
            parent.RaiseOnChartRangeChanged(parent, e);
        }
        
        /// <summary>
        /// dPoxX is passed positionally into the constructor, so it ends up in the field of the
        /// same name.
        /// </summary>
        public virtual void ObjectPositionChanged(int nUID, double dPoxX, double dPosY) {
            _DNavChartAXEvents_ObjectPositionChangedEvent e = new _DNavChartAXEvents_ObjectPositionChangedEvent(nUID, dPoxX, dPosY);
            parent.RaiseOnObjectPositionChanged(parent, e);
        }
        
        /// <summary>
        /// The wheel delta goes into the argument object as received, with no accumulation across
        /// calls.
        /// </summary>
        public virtual void MouseWheelMoved(double dDelta) {
            _DNavChartAXEvents_MouseWheelMovedEvent e = new _DNavChartAXEvents_MouseWheelMovedEvent(dDelta);
            parent.RaiseOnMouseWheelMoved(parent, e);
        }
        
        public virtual void LeftButtonDown(int nX, int nY) {
            _DNavChartAXEvents_LeftButtonDownEvent e = new _DNavChartAXEvents_LeftButtonDownEvent(nX, nY);
            parent.RaiseOnLeftButtonDown(parent, e);
        }

        public virtual void LeftButtonUp(int nX, int nY) {
            _DNavChartAXEvents_LeftButtonUpEvent e = new _DNavChartAXEvents_LeftButtonUpEvent(nX, nY);
            parent.RaiseOnLeftButtonUp(parent, e);
        }
        
        public virtual void RightClickOnRadar(int nX, int nY) {
            _DNavChartAXEvents_RightClickOnRadarEvent e = new _DNavChartAXEvents_RightClickOnRadarEvent(nX, nY);
            parent.RaiseOnRightClickOnRadar(parent, e);
        }
        
        public virtual void RightClickOnInfoText(int nX, int nY) {
            _DNavChartAXEvents_RightClickOnInfoTextEvent e = new _DNavChartAXEvents_RightClickOnInfoTextEvent(nX, nY);
            parent.RaiseOnRightClickOnInfoText(parent, e);
        }
        
        /// <summary>
        /// Centre and non-centre right-clicks go to different RaiseOn methods, so they reach
        /// separate handlers even though their arguments match.
        /// </summary>
        public virtual void RightClickOnCentreObject(int nX, int nY, int nUID) {
            _DNavChartAXEvents_RightClickOnCentreObjectEvent e = new _DNavChartAXEvents_RightClickOnCentreObjectEvent(nX, nY, nUID);
            parent.RaiseOnRightClickOnCentreObject(parent, e);
        }
        
        public virtual void RightClickOnNonCentreObject(int nX, int nY, int nUID) {
            _DNavChartAXEvents_RightClickOnNonCentreObjectEvent e = new _DNavChartAXEvents_RightClickOnNonCentreObjectEvent(nX, nY, nUID);
            parent.RaiseOnRightClickOnNonCentreObject(parent, e);
        }
        
        /// <summary>
        /// The two metre values are forwarded in X, Y order as received.
        /// </summary>
        public virtual void MouseMoved(double dXMetres, double dYMetres) {
            _DNavChartAXEvents_MouseMovedEvent e = new _DNavChartAXEvents_MouseMovedEvent(dXMetres, dYMetres);
            parent.RaiseOnMouseMoved(parent, e);
        }
        
        /// <summary>
        /// ChartRecentred carries no data, so a handler that needs the new centre must get it
        /// somewhere other than this event.
        /// </summary>
        public virtual void ChartRecentred() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnChartRecentred(parent, e);
        }
        
        public virtual void AddWayPoint(double dX, double dY) {
            _DNavChartAXEvents_AddWayPointEvent e = new _DNavChartAXEvents_AddWayPointEvent(dX, dY);
            parent.RaiseOnAddWayPoint(parent, e);
        }
        
        /// <summary>
        /// Each Failed callback from here down carries no data, so a handler can tell which step
        /// failed only from which event fired.
        /// </summary>
        public virtual void FailedCreatingDirectDrawObject() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedCreatingDirectDrawObject(parent, e);
        }
        
        public virtual void FailedSettingCooperativeLevel() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedSettingCooperativeLevel(parent, e);
        }
        
        public virtual void FailedCreatingClipper() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedCreatingClipper(parent, e);
        }
        
        public virtual void FailedSettingHWnd() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedSettingHWnd(parent, e);
        }
        
        public virtual void FailedCreatingPrimarySurface() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedCreatingPrimarySurface(parent, e);
        }
        
        public virtual void FailedToSetClipper() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedToSetClipper(parent, e);
        }
        
        public virtual void FailedCreatingSecondarySurface() {
            System.EventArgs e = new System.EventArgs();
            parent.RaiseOnFailedCreatingSecondarySurface(parent, e);
        }
        
        /// <summary>
        /// LineAdded is the last callback and follows the same wrap-and-forward pattern as
        /// LeftButtonDown, with nFrom and nTo in place of the coordinates.
        /// </summary>
        public virtual void LineAdded(int nFrom, int nTo) {
            _DNavChartAXEvents_LineAddedEvent e = new _DNavChartAXEvents_LineAddedEvent(nFrom, nTo);
            parent.RaiseOnLineAdded(parent, e);
        }
    }
    
    /// <summary>
    /// Each delegate from here down takes the sender and the argument class of the same stem.
    /// Callbacks that pass System.EventArgs have no delegate declared here.
    /// </summary>
    public delegate void _DNavChartAXEvents_AddWayPointEventHandler(object sender, _DNavChartAXEvents_AddWayPointEvent e);
    
    public delegate void _DNavChartAXEvents_ChartRangeChangedEventHandler(object sender, _DNavChartAXEvents_ChartRangeChangedEvent e);
    
    public delegate void _DNavChartAXEvents_LeftButtonDownEventHandler(object sender, _DNavChartAXEvents_LeftButtonDownEvent e);
    
    public delegate void _DNavChartAXEvents_LeftButtonUpEventHandler(object sender, _DNavChartAXEvents_LeftButtonUpEvent e);
    
    public delegate void _DNavChartAXEvents_LineAddedEventHandler(object sender, _DNavChartAXEvents_LineAddedEvent e);
    
    public delegate void _DNavChartAXEvents_MouseMovedEventHandler(object sender, _DNavChartAXEvents_MouseMovedEvent e);
    
    public delegate void _DNavChartAXEvents_MouseWheelMovedEventHandler(object sender, _DNavChartAXEvents_MouseWheelMovedEvent e);
    
    public delegate void _DNavChartAXEvents_ObjectPositionChangedEventHandler(object sender, _DNavChartAXEvents_ObjectPositionChangedEvent e);
    
    public delegate void _DNavChartAXEvents_OpenObjectPropertiesEventHandler(object sender, _DNavChartAXEvents_OpenObjectPropertiesEvent e);
    
    public delegate void _DNavChartAXEvents_RightClickOnCentreObjectEventHandler(object sender, _DNavChartAXEvents_RightClickOnCentreObjectEvent e);
    
    public delegate void _DNavChartAXEvents_RightClickOnInfoTextEventHandler(object sender, _DNavChartAXEvents_RightClickOnInfoTextEvent e);
    
    public delegate void _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler(object sender, _DNavChartAXEvents_RightClickOnNonCentreObjectEvent e);
    
    public delegate void _DNavChartAXEvents_RightClickOnRadarEventHandler(object sender, _DNavChartAXEvents_RightClickOnRadarEvent e);
}
