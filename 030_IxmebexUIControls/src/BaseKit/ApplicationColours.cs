// The application's day/night colour scheme: the current Scheme's colours, the SchemeChanged event
// and AssignColoursToTextBox.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.Colours
{
    /// <summary>The colours of one scheme.</summary>
    public class ColourScheme
    {
        public Color MainBackColor { get; set; } = Color.FromArgb(32, 32, 40);
        public Color ForeColor { get; set; } = Color.White;
        public Color BorderColor { get; set; } = Color.SteelBlue;
        public Color ButtonBorderNormalColor { get; set; } = Color.SteelBlue;
        public Color ButtonBorderSelectedColor { get; set; } = Color.FromArgb(255, 170, 0);
        public Color NormalTextBackColor { get; set; } = Color.Black;
        public Color NormalTextForeColor { get; set; } = Color.LightBlue;
        public Color ReadOnlyTextBackColor { get; set; } = Color.FromArgb(48, 48, 56);
        public Color PromptTextColor { get; set; } = Color.Gray;
    }

    public static class ApplicationColours
    {
        private static ColourScheme s_Scheme = new ColourScheme();

        /// <summary>The scheme in use; setting it tells every BaseUserControl to recolour.</summary>
        public static ColourScheme Scheme
        {
            get { return s_Scheme; }
            set
            {
                s_Scheme = value ?? new ColourScheme();
                SchemeChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        public static event EventHandler SchemeChanged;

        /// <summary>Gives a text box the scheme's text colours (read-only boxes the read-only back colour).</summary>
        public static void AssignColoursToTextBox(TextBox textBox)
        {
            if (textBox == null)
            {
                return;
            }
            textBox.BackColor = textBox.ReadOnly ? Scheme.ReadOnlyTextBackColor : Scheme.NormalTextBackColor;
            textBox.ForeColor = Scheme.NormalTextForeColor;
        }
    }
}
