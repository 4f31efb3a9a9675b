using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// ComboBox whose SelectedIndexChanged event can be held back, so code can set the selection
    /// or the item list without running the change handler.
    /// </summary>
    public class SafeComboBox : ComboBox {
        // false holds back SelectedIndexChanged
        public bool HandleSCEvent { get; set; } = true;

        // Set the selection with No Event.
        public int SelectedIndexNE {
            get { return SelectedIndex; }
            set {
                bool handle = HandleSCEvent;
                HandleSCEvent = false;
                try {
                    SelectedIndex = value;
                } finally {
                    HandleSCEvent = handle;
                }
            }
        }

        // The selection, never negative: no selection reads as 0.
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedIndexNN {
            get { return SelectedIndex < 0 ? 0 : SelectedIndex; }
        }

        // Replaces the item list without raising the change event; the selection is cleared.
        public void SetItems(object[] items) {
            bool handle = HandleSCEvent;
            HandleSCEvent = false;
            try {
                BeginUpdate();
                Items.Clear();
                Items.AddRange(items);
                EndUpdate();
            } finally {
                HandleSCEvent = handle;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e) {
            if (HandleSCEvent) {
                base.OnSelectedIndexChanged(e);
            }
        }
    }
}
