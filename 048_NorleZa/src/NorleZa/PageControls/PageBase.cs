/*
 * Base page whose virtual hooks subclasses override; by default a page may close, reports success
 * from closing and saving, and ignores key events.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace NorleZa.PageControls
{
    public class PageBase : Page
    {
        public PageBase()
            : base()
        { }

        public virtual bool CanClose() { return true; }

        public virtual bool OnClose() { return true; }

        public virtual void HandleKeyDown(object sender, KeyEventArgs e) { }

        public virtual void HandleKeyUp(object sender, KeyEventArgs e) { }

        public virtual bool Save() { return true; }
    }
}
