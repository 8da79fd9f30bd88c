using System.Windows.Forms;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// KeyPress filters for number text boxes: control keys always pass; unsigned integers take
    /// digits only, unsigned decimals also one decimal point, signed decimals also a leading minus.
    /// </summary>
    internal static class TextBoxValidating
    {
        public static void Text_uInt_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar);
        }

        public static void Text_uDecimal_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !IsDecimalKey(sender as TextBox, e.KeyChar, false);
        }

        public static void Text_sDecimal_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !IsDecimalKey(sender as TextBox, e.KeyChar, true);
        }

        private static bool IsDecimalKey(TextBox tb, char c, bool signed)
        {
            if (char.IsControl(c) || char.IsDigit(c))
                return true;
            string text = tb?.Text ?? "";
            if (c == '.')
                return !text.Contains(".");
            if (c == '-' && signed)
                return tb == null || (tb.SelectionStart == 0 && !text.Contains("-"));
            return false;
        }
    }
}
