/*
 * Serializable pair of a button name and its pushed flag, which defaults to an empty name and not
 * pushed.
 */
using System;
using System.Windows.Forms;
using Iocomp;

namespace Ixmebex.UIControls
{
  [Serializable]
  public class ButtonState
  {
    public ButtonState()
    {
      Name = string.Empty;
      Pushed = false;
    }

    public ButtonState(string name, bool bPushed)
    {
      Name = name;
      Pushed = bPushed;
    }

    public string Name { get; set; }

    public bool Pushed { get; set; }
  }
}
