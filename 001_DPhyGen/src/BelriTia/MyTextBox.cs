using System;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// TextBox that carries its own tool tip.
    /// </summary>
    public class MyTextBox : TextBox {
        private ToolTip m_toolTip;

        public void SetToolTip(string text) {
            if (m_toolTip == null) {
                m_toolTip = new ToolTip();
            }
            m_toolTip.SetToolTip(this, text);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && m_toolTip != null) {
                m_toolTip.Dispose();
                m_toolTip = null;
            }
            base.Dispose(disposing);
        }
    }
}
