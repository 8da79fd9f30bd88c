using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Windows.Tests
{
    /// <summary>
    /// Finds controls of the forms under test and answers their modal dialogs.
    /// </summary>
    public static class Ui
    {
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        public static T Find<T>(Control root, string name = null) where T : Control
        {
            return All(root).OfType<T>().FirstOrDefault(c => name == null || c.Name == name);
        }

        public static ToolStripItem Tool(Control root, string name)
        {
            return All(root).OfType<ToolStrip>().SelectMany(t => t.Items.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name);
        }

        public static ToolStripItem Menu(Form fm, string name)
        {
            return fm.MainMenuStrip.Items.Cast<ToolStripItem>().OfType<ToolStripMenuItem>()
                .SelectMany(m => m.DropDownItems.Cast<ToolStripItem>()).FirstOrDefault(i => i.Name == name);
        }

        /// <summary>
        /// What a user's click or key does: the control's own On... handler.
        /// </summary>
        public static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(c, new object[] { e });
        }

        /// <summary>
        /// Answers the next modal form of type T (a dialog or a message box), or of that name, once
        /// it is shown.
        /// </summary>
        public static void Answer<T>(Action<T> answer, string name = null) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.Modal && (name == null || f.Name == name));
                if (dlg == null)
                    return;
                timer.Stop();
                timer.Dispose();
                answer(dlg);
            };
            timer.Start();
        }

        /// <summary>
        /// Presses OK on the next message box.
        /// </summary>
        public static void AnswerMessageBox()
        {
            Answer<Form>(f => f.DialogResult = DialogResult.OK);
        }
    }
}
