/*
 * Hosts an ActiveX control in a Windows Forms AxHost so .NET code can read and set its Heave and
 * HeaveSpan values, call Reset and SetSurgeSway, and receive a right-button-down event.
 * AttachInterfaces stores the control's COM interface in ocx, and every property and method
 * forwards to it, throwing InvalidActiveXStateException while ocx is null. CreateSink connects an
 * event multicaster to the control's event connection point and DetachSink disconnects it.
 * RaiseOnFireRightButtonDown passes events to the handlers registered through FireRightButtonDown.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxDISPLACEMENTLib
{
    /// <summary>
    ///Displacement Class ActiveX Control module
    /// </summary>
    [DefaultEvent("FireRightButtonDown")]
    [DesignTimeVisible(true)]
    [System.Windows.Forms.AxHost.Clsid("{c61c17d0-c58a-4c90-a25e-1747a128819a}")]
    public class AxDisplacement : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds, so each member checks it before forwarding a
        /// call.
        /// </summary>
        private DISPLACEMENTLib._DDisplacement ocx;
        private AxDisplacementEventMulticaster eventMulticaster;
        /// <summary>
        /// Holds the connection made in CreateSink so that DetachSink can disconnect the same sink
        /// later.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        private _DDisplacementEvents_FireRightButtonDownEventHandler fireRightButtonDown;

        /// <summary>
        /// Passes the same class id as the Clsid attribute, written without braces.
        /// </summary>
        public AxDisplacement()
            : base("c61c17d0-c58a-4c90-a25e-1747a128819a")
        { }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(1)]
        public virtual double Heave
        {
            get { if (ocx == null) throw new AxHost.InvalidActiveXStateException("Heave", AxHost.ActiveXInvokeKind.PropertyGet); return (ocx.Heave); }
            set { if (ocx == null) throw new AxHost.InvalidActiveXStateException("Heave", AxHost.ActiveXInvokeKind.PropertySet); ocx.Heave = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual double HeaveSpan
        {
            get { if (ocx == null) throw new AxHost.InvalidActiveXStateException("HeaveSpan", AxHost.ActiveXInvokeKind.PropertyGet); return (ocx.HeaveSpan); }
            set { if (ocx == null) throw new AxHost.InvalidActiveXStateException("HeaveSpan", AxHost.ActiveXInvokeKind.PropertySet); ocx.HeaveSpan = value; }
        }

        public event _DDisplacementEvents_FireRightButtonDownEventHandler FireRightButtonDown
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add => fireRightButtonDown += value;
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove => fireRightButtonDown -= value;
        }

        public virtual void Reset()
        {
            if (ocx == null) throw new AxHost.InvalidActiveXStateException("Reset", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.Reset();
        }

        public virtual void SetSurgeSway(double dSurge, double dSway)
        {
            if (ocx == null) throw new AxHost.InvalidActiveXStateException("SetSurgeSway", AxHost.ActiveXInvokeKind.MethodInvoke);
            ocx.SetSurgeSway(dSurge, dSway);
        }

        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxDisplacementEventMulticaster(this);
                // Any exception here is swallowed, leaving the control usable but with no event
                // sink and with cookie possibly null.
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(DISPLACEMENTLib._DDisplacementEvents));
            }
            catch (Exception)
            {
            }
        }

        protected override void DetachSink()
        {
            try
            {
                // If CreateSink never set cookie, the exception from this call is caught and
                // ignored.
                cookie.Disconnect();
            }
            catch (Exception)
            {
            }
        }

        protected override void AttachInterfaces()
        {
            try
            {
                // If the cast throws, ocx stays null and later property or method calls throw
                // InvalidActiveXStateException.
                ocx = (DISPLACEMENTLib._DDisplacement)GetOcx();
            }
            catch (Exception)
            {
            }
        }

        internal void RaiseOnFireRightButtonDown(object sender, _DDisplacementEvents_FireRightButtonDownEvent e)
        {
            // Skips raising the event when no handler is subscribed.
            if (fireRightButtonDown != null)
            {
                fireRightButtonDown(sender, e);
            }
        }
    }

    public delegate void _DDisplacementEvents_FireRightButtonDownEventHandler(object sender, _DDisplacementEvents_FireRightButtonDownEvent e);
}
