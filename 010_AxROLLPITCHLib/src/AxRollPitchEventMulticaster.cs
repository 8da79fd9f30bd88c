/*
 * Acts as a COM event sink, wrapping each right-button-down callback's coordinates in an event
 * object and raising it on the owning AxRollPitch.
 */
using ROLLPITCHLib;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace AxROLLPITCHLib
{
	[ClassInterface(ClassInterfaceType.None)]
	public class AxRollPitchEventMulticaster : _DRollPitchEvents
	{
		private AxRollPitch parent;

		public AxRollPitchEventMulticaster(AxRollPitch parent)
		{
			this.parent = parent;
		}

		public virtual void RightButtonDown(int nX, int nY)
		{
			_DRollPitchEvents_RightButtonDownEvent _DRollPitchEvents_RightButtonDownEvent = new _DRollPitchEvents_RightButtonDownEvent(nX, nY);
			// The parent is passed as sender, so handlers see the wrapper control rather than this
			// sink.
			this.parent.RaiseOnRightButtonDown(this.parent, _DRollPitchEvents_RightButtonDownEvent);
		}
	}
}
