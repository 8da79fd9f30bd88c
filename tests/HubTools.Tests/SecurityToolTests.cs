using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace HubTools.Tests
{
    public class SecurityToolTests
    {
        /// <summary>
        /// With the key library stand-in no key is attached: the tool starts (no error box blocks
        /// its constructor) and lists no key and no product.
        /// </summary>
        [Fact]
        public void FormStartsAndListsNoKey()
        {
            int keys = -1, products = -1;
            string version = null;
            var ui = new Thread(() =>
            {
                using (var form = new SecurityTool.Form1())
                {
                    keys = ((ComboBox)form.Controls.Find("SecurityKeyCB", true)[0]).Items.Count;
                    products = ((ListBox)form.Controls.Find("ApplicationListBox", true)[0]).Items.Count;
                    version = form.Controls.Find("DongleVersion", true)[0].Text;
                }
            });
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromSeconds(60)), "the form's start is blocked (a message box?)");
            Assert.Equal(0, keys);
            Assert.Equal(0, products);
            Assert.Equal("n/a", version);
        }
    }
}
