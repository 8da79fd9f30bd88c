/*
 * Hosts a COM ActiveX control in a Windows Forms AxHost so managed code can read and set its two
 * integer properties, call its three methods and receive its right-button event. AxHost drives the
 * lifecycle: AttachInterfaces stores the control's interface in ocx, and CreateSink and DetachSink
 * connect and disconnect the event sink. Every property accessor and method checks ocx first and
 * throws InvalidActiveXStateException when it is null, so callers must wait until the control has
 * been created. Incoming events go to an AxRollPitchEventMulticaster built with a reference to
 * this wrapper, and RaiseOnRightButtonDown invokes the handlers registered on RightButtonDown.
 */
namespace AxROLLPITCHLib
{
    /// <summary> 
    /// Support for binding events from the 'RollPitch' coclass.
    /// </summary>
    [System.ComponentModel.DefaultEvent("RightButtonDown")]
    [System.ComponentModel.DesignTimeVisible(true)]
    [System.Windows.Forms.AxHost.ClsidAttribute("{6a793680-31d2-46e7-a14d-95d6f1804186}")]
    public class AxRollPitch : System.Windows.Forms.AxHost
    {
        /// <summary> 
        /// Reference to the underlying control.
        /// </summary>
        private ROLLPITCHLib._DRollPitch ocx = null;
        
        /// <summary> 
        /// EventMulticaster for '_DRollPitchEvents'
        /// </summary>        
        private AxRollPitchEventMulticaster eventMulticaster;
        
        /// <summary> 
        /// ConnectionPointCookie for '_DRollPitchEvents'
        /// </summary>        
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;

        /// <summary> 
        /// Event delegate for '_DRollPitchEvents_RightButtonDownEvent'
        /// </summary>        
        private _DRollPitchEvents_RightButtonDownEventHandler _DRollPitchEvents_RightButtonDownEvent;



        /// <summary> 
        /// Creates a new AxRollPitch control.
        /// </summary>
        public AxRollPitch() : 
                base("6a793680-31d2-46e7-a14d-95d6f1804186")
        {
        }
        
        /// <summary> 
        /// The 'AutoScale' property of the underlying control.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute
         (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.DispId(1)]
        public virtual int AutoScale
        {
            get
            {
                // ocx stays null until AttachInterfaces succeeds, and a failed cast there is
                // swallowed, so this check is where callers first learn of it; the exception
                // reports the access as a property get.
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AutoScale", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.AutoScale;
            }
            set
            {
                // The same null guard as the getter, except the exception reports the access as a
                // property set.
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AutoScale", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.AutoScale = value;
            }
        }
        
        /// <summary> 
        /// The 'SnailTrail' property of the underlying control.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute
         (System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.Runtime.InteropServices.DispId(2)]
        public virtual int SnailTrail
        {
            get
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SnailTrail", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.SnailTrail;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("SnailTrail", System.Windows.Forms.AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.SnailTrail = value;
            }
        }
        
        /// <summary> 
        /// OnRightButtonDown Event delegate.
        /// </summary>        
        public event _DRollPitchEvents_RightButtonDownEventHandler RightButtonDown
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot both
            // read the old delegate and lose one of the two updates.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new delegate, and combining with a null field yields
                // value itself, so the first subscriber needs no special case.
                this._DRollPitchEvents_RightButtonDownEvent = ((_DRollPitchEvents_RightButtonDownEventHandler)(System.Delegate.Combine(this._DRollPitchEvents_RightButtonDownEvent, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops the last matching occurrence of value. Removing the only
                // handler leaves the field null, which RaiseOnRightButtonDown checks for.
                this._DRollPitchEvents_RightButtonDownEvent = ((_DRollPitchEvents_RightButtonDownEventHandler)(System.Delegate.Remove(this._DRollPitchEvents_RightButtonDownEvent, value)));
            }
        }

        /// <summary> 
        /// Calls 'UpdateRollPitch' on the underlying control.
        /// </summary>
        public virtual void UpdateRollPitch(double dRoll, double dPitch)
        {
            // The null guard reports the failure as a method invoke. Without it, the call on the
            // next line would fail with a NullReferenceException instead of an ActiveX state
            // error.
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateRollPitch", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRollPitch(dRoll, dPitch);
        }

        /// <summary> 
        /// Calls 'Reset' on the underlying control.
        /// </summary>
        public virtual void Reset()
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("Reset", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.Reset();
        }

        /// <summary> 
        /// Calls 'UpdateRollPitchFix' on the underlying control.
        /// </summary>
        public virtual void UpdateRollPitchFix(double dRoll, double dPitch)
        {
            if ((this.ocx == null))
            {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("UpdateRollPitchFix", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRollPitchFix(dRoll, dPitch);
        }
        
        /// <summary>
        /// Create and hook-up the events.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                // The multicaster is given this wrapper so it can forward COM events to it. It
                // must exist before the cookie, because the connection point is advised with it as
                // the sink.
                this.eventMulticaster = new AxRollPitchEventMulticaster(this);
                // The cookie advises the control's _DRollPitchEvents connection point. If this
                // throws, the exception is swallowed, cookie stays unset and RightButtonDown never
                // fires.
                this.cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(ROLLPITCHLib._DRollPitchEvents));
            }
            catch (System.Exception)
            {
            }
        }
        
        /// <summary>
        /// Disconnect the events.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                // Disconnect unadvises the sink. If CreateSink never set cookie, the resulting
                // exception is caught here along with any disconnect error.
                this.cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }
        
        /// <summary>
        /// Attach interface pointers.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                // GetOcx returns the underlying COM object. If the cast to _DRollPitch fails, ocx
                // stays null and every later member call throws InvalidActiveXStateException.
                this.ocx = ((ROLLPITCHLib._DRollPitch)(this.GetOcx()));
            }
            catch (System.Exception)
            {
            }
        }

        internal void RaiseOnRightButtonDown(object sender, _DRollPitchEvents_RightButtonDownEvent e)
        {
            // With no subscribers the field is null, and invoking it would throw, so the event is
            // simply dropped.
            if ((this._DRollPitchEvents_RightButtonDownEvent != null))
            {
                this._DRollPitchEvents_RightButtonDownEvent(sender, e);
            }
        }
    }
    
#pragma warning disable 1591    
    /// <summary>
    ///Stores event information
    ///</summary>
    public class _DRollPitchEvents_RightButtonDownEvent
    {
        /// <summary>
        /// Public mutable fields carry the two integers supplied with the event. Each handler in
        /// the chain receives the same object, so a change made by one handler is seen by the later
        /// ones.
        /// </summary>
        public int nX;
        public int nY;

        /// <summary>
        /// The values are stored exactly as passed, with no range check.
        /// </summary>
        public _DRollPitchEvents_RightButtonDownEvent(int nX, int nY)
        {
            this.nX = nX;
            this.nY = nY;
        }
    }
#pragma warning restore 1591
    
#pragma warning disable 1591    
    ///<summary>
    ///Delegate for _DRollPitchEvents_RightButtonDownEvent event.
    ///</summary>
    public delegate void _DRollPitchEvents_RightButtonDownEventHandler(object sender, _DRollPitchEvents_RightButtonDownEvent e);
#pragma warning restore 1591
    
}
