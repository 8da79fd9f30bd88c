/*
 * Hosts a COM ActiveX control, chosen by its class GUID, as a Windows Forms control through
 * AxHost. AxHost calls AttachInterfaces to fetch the control's dispatch interface into ocx, then
 * CreateSink to connect an event sink, and DetachSink to disconnect it. Each public property and
 * method forwards its arguments unchanged to ocx after checking that ocx is set. The sink class
 * keeps a reference to its wrapper and declares no event handlers.
 */
namespace AxREALATTITUDELib
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using REALATTITUDELib;
    
    
    [ClsidAttribute("{d117a972-60f6-471c-afce-578be5cff0a8}")]
    [DesignTimeVisibleAttribute(true)]
    public class AxRealAttitude : AxHost
    {
        /// <summary>
        /// Null until AttachInterfaces succeeds; every forwarding member checks it before use.
        /// </summary>
        private REALATTITUDELib._DRealAttitude ocx;
        
        private AxRealAttitudeEventMulticaster eventMulticaster;
        
        private AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// AxHost uses this GUID string to create the COM object, so it must match the Clsid
        /// attribute on the class.
        /// </summary>
        public AxRealAttitude() : 
                base("d117a972-60f6-471c-afce-578be5cff0a8")
        {
        }
        
        /// <summary>
        /// DispId 1 ties the property to the control's dispatch member; Hidden keeps the designer
        /// from writing it into generated code, because reading it needs a live control.
        /// </summary>
        [DispIdAttribute(1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ModelType
        {
            get
            {
                // Turns a missing control into an AxHost exception that names the member and
                // whether it was a get, set or call.
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ModelType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.ModelType;
            }
            set
            {
                if ((this.ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ModelType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                this.ocx.ModelType = value;
            }
        }
        
        public virtual void UpdateRollPitch(double dRoll, double dPitch)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRollPitch", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRollPitch(dRoll, dPitch);
        }
        
        public virtual void UpdateYaw(double dYaw)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateYaw", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateYaw(dYaw);
        }
        
        public virtual void UpdateQuaternion(double q0, double q1, double q2, double q3)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateQuaternion", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateQuaternion(q0, q1, q2, q3);
        }
        
        public virtual void UpdateHeave(float fX, float fY, float fZ)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateHeave", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateHeave(fX, fY, fZ);
        }
        
        /// <summary>
        /// The nine values go to the control in the order a through i, with no reordering or checks
        /// here.
        /// </summary>
        public virtual void UpdateRotMatrix(float a, float b, float c, float d, float e, float f, float g, float h, float i)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRotMatrix", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRotMatrix(a, b, c, d, e, f, g, h, i);
        }
        
        public virtual void SetHeadingOffset(float fHeadingOffsetDegs)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetHeadingOffset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.SetHeadingOffset(fHeadingOffsetDegs);
        }
        
        public virtual void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading)
        {
            if ((this.ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateRollPitchHeading", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.UpdateRollPitchHeading(dRoll, dPitch, dHeading);
        }
        
        protected override void CreateSink()
        {
            try
            {
                this.eventMulticaster = new AxRealAttitudeEventMulticaster(this);
                // The cookie records the connection between ocx and the sink for the events
                // interface, so DetachSink can undo it. Exceptions are swallowed, so the control
                // still works without events and cookie stays null.
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(REALATTITUDELib._DRealAttitudeEvents));
            }
            catch (System.Exception )
            {
            }
        }
        
        protected override void DetachSink()
        {
            try
            {
                // If CreateSink failed, cookie is null and the resulting exception is caught here
                // too, so detaching never throws.
                this.cookie.Disconnect();
            }
            catch (System.Exception )
            {
            }
        }
        
        protected override void AttachInterfaces()
        {
            try
            {
                // A failed cast is caught and leaves ocx null, so later member calls throw
                // InvalidActiveXStateException instead of failing here.
                this.ocx = ((REALATTITUDELib._DRealAttitude)(this.GetOcx()));
            }
            catch (System.Exception )
            {
            }
        }
    }
    
    /// <summary>
    /// With no class interface generated, COM sees only the events interface this class implements.
    /// </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class AxRealAttitudeEventMulticaster : REALATTITUDELib._DRealAttitudeEvents
    {
        /// <summary>
        /// Back reference to the hosting wrapper, set once by the constructor.
        /// </summary>
        private AxRealAttitude parent;
        
        public AxRealAttitudeEventMulticaster(AxRealAttitude parent)
        {
            this.parent = parent;
        }
    }
}
