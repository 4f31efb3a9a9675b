using System;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// TextBox that carries its own tool tip.
    /// </summary>
    public class MyTextBox : TextBox {
        public void SetToolTip(string text) {
            Util.SetToolTip(text, this);
        }
    }
}
