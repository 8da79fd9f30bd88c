/*
 * Passes right-button-down notifications to the owning AxDisplacement by wrapping each call's x
 * and y in an argument object and handing it to the owner's raise method.
 */
namespace AxDISPLACEMENTLib {
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using AxHost = System.Windows.Forms.AxHost;

  public class _DDisplacementEvents_FireRightButtonDownEvent {
    public int x;

    public int y;

    public _DDisplacementEvents_FireRightButtonDownEvent(int x, int y) {
      this.x = x;
      this.y = y;
    }
  }

  /// <summary>
  /// None generates no class interface, so COM reaches this object only through
  /// _DDisplacementEvents.
  /// </summary>
  [ClassInterfaceAttribute(ClassInterfaceType.None)]
  public class AxDisplacementEventMulticaster : DISPLACEMENTLib._DDisplacementEvents {

    /// <summary>
    /// Must not be null, since every fired event dereferences it.
    /// </summary>
    private AxDisplacement parent;

    public AxDisplacementEventMulticaster(AxDisplacement parent) {
      this.parent = parent;
    }

    public virtual void FireRightButtonDown(int x, int y) {
      _DDisplacementEvents_FireRightButtonDownEvent e = new _DDisplacementEvents_FireRightButtonDownEvent(x, y);
      this.parent.RaiseOnFireRightButtonDown(parent, e);
    }
  }
}
