/*
 * Wraps a COM ActiveX displacement control for .NET. Reset and SetSurgeSway go to the control as
 * dispatch IDs 3 and 4, and right-button-down events come back through the _DDisplacementEvents
 * source interface. The event provider finds a connection point on the first subscription and
 * advises one sink helper per .NET handler. Each helper keeps its handler delegate and the cookie
 * needed to unadvise it. Adding and removing lock on the provider, and removing the last sink
 * releases the connection point, so the next add starts over.
 */
namespace DISPLACEMENTLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Threading;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
public sealed class _DDisplacementEvents_SinkHelper : _DDisplacementEvents
{
	/// <summary>
	/// The handler that runs when the control fires the event; while it is null, a fired event does
	/// nothing.
	/// </summary>
	public _DDisplacementEvents_FireRightButtonDownEventHandler m_FireRightButtonDownDelegate;

	/// <summary>
	/// Cookie returned by Advise, which Unadvise needs to detach this sink.
	/// </summary>
	public int m_dwCookie;

	public void FireRightButtonDown(int a, int b)
	{
		if (m_FireRightButtonDownDelegate != null)
		{
			m_FireRightButtonDownDelegate(a, b);
			return;
		}
	}

	internal _DDisplacementEvents_SinkHelper()
	{
		m_dwCookie = 0;
		m_FireRightButtonDownDelegate = null;
	}
}

internal sealed class _DDisplacementEvents_EventProvider : _DDisplacementEvents_Event, IDisposable
{
	private IConnectionPointContainer m_ConnectionPointContainer;

	private System.Collections.ArrayList m_aEventSinkHelpers;

	private IConnectionPoint m_ConnectionPoint;

	private void Init()
	{
		// Finds the container's connection point for the IID built from the byte table; the sink
		// list is created in the same step, so both fields become non-null together.
		IConnectionPoint result = null;
		Guid iIDSource = new Guid(new byte[]
		{
			77,
			50,
			76,
			33,
			29,
			67,
			47,
			66,
			173,
			229,
			194,
			220,
			43,
			128,
			19,
			91
		});
		m_ConnectionPointContainer.FindConnectionPoint(ref iIDSource, out result);
		m_ConnectionPoint = (IConnectionPoint)result;
		m_aEventSinkHelpers = new System.Collections.ArrayList();
	}

	public void add_FireRightButtonDown(_DDisplacementEvents_FireRightButtonDownEventHandler handler)
	{
		Monitor.Enter(this);
		try
		{
			// Init runs only on the first subscription or after the last handler was removed.
			if (m_ConnectionPoint == null)
			{
				Init();
			}

			var sinkHelper = new _DDisplacementEvents_SinkHelper();
			int cookie = 0;
			// The sink is advised before its handler is stored, and the returned cookie is kept
			// for removal.
			m_ConnectionPoint.Advise(sinkHelper, out cookie);
			sinkHelper.m_dwCookie = cookie;
			sinkHelper.m_FireRightButtonDownDelegate = handler;
			m_aEventSinkHelpers.Add(sinkHelper);
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	public void remove_FireRightButtonDown(_DDisplacementEvents_FireRightButtonDownEventHandler handler)
	{
		Monitor.Enter(this);
		try
		{
			if (m_aEventSinkHelpers == null)
			{
				return;
			}

			// count is the size before any removal; delegates match by Equals, and only the first
			// matching sink is removed per call.
			int count = m_aEventSinkHelpers.Count;
			for (int i = 0; i < count; i++)
			{
				var sinkHelper = (_DDisplacementEvents_SinkHelper)m_aEventSinkHelpers[i];
				if (sinkHelper.m_FireRightButtonDownDelegate == null || !sinkHelper.m_FireRightButtonDownDelegate.Equals(handler))
				{
					continue;
				}
				m_aEventSinkHelpers.RemoveAt(i);
				m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
				// If count was 1 the list is now empty, so the connection point is released and
				// both fields are nulled; a later add calls Init again.
				if (count <= 1)
				{
					Marshal.ReleaseComObject(m_ConnectionPoint);
					m_ConnectionPoint = null;
					m_aEventSinkHelpers = null;
				}
				break;
			}
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	public _DDisplacementEvents_EventProvider(object connectionPointContainer)
	{
		// The argument must implement IConnectionPointContainer, or this cast throws
		// InvalidCastException.
		m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
	}

	public void Dispose()
	{
		// Only suppresses finalization; advised sinks stay connected.
		GC.SuppressFinalize(this);
	}
}
    [ComImport, Guid("C61C17D0-C58A-4C90-A25E-1747A128819A"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed | TypeLibTypeFlags.FControl), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("DISPLACEMENTLib._DDisplacementEvents\0\0")]
    public partial class DisplacementClass : _DDisplacement, Displacement, _DDisplacementEvents_Event
    {
        /// <summary>
        /// These DispIds match the _DDisplacement entries, and calls reach the control through
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        public virtual extern void Reset();
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetSurgeSway(double dSurge, double dSway);
    }

    [Guid("2EA4520D-01CE-4FEF-941F-B5741A3F39AE"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public partial interface _DDisplacement
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)]
        void Reset();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)]
        void SetSurgeSway(double dSurge, double dSway);
    }

    [Guid("214C324D-431D-422F-ADE5-C2DC2B80135B"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DDisplacementEvents
    {
        /// <summary>
        /// DispId 1 identifies this event when the control calls its advised sinks.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        void FireRightButtonDown(int x, int y);
    }

    [ComVisible(false)]
    public delegate void _DDisplacementEvents_FireRightButtonDownEventHandler(int x, int y);
}
