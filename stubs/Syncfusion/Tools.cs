// STAND-IN for the vendor's Syncfusion.Windows.Forms.Tools controls (they can't be had here), built
// on the Windows Forms controls they extend, with only the members RMDualVectorControl uses.
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SplitContainerAdv : SplitContainer
    {
    }

    public class ToolStripComboBoxEx : ToolStripComboBox
    {
    }

    /// <summary>
    /// One part of a tooltip: its text and whether it is hidden.
    /// </summary>
    public class ToolTipItem
    {
        public string Text { get; set; }
        public bool Hidden { get; set; }
    }

    /// <summary>
    /// A tooltip's body, header and footer, and whether a separator line is drawn; the stand-in
    /// shows the body's text alone.
    /// </summary>
    public class ToolTipInfo
    {
        public ToolTipItem Body { get; } = new ToolTipItem();
        public ToolTipItem Header { get; } = new ToolTipItem();
        public ToolTipItem Footer { get; } = new ToolTipItem();
        public bool Separator { get; set; }
    }

    /// <summary>
    /// Shows a ToolTipInfo's body text through a Windows Forms ToolTip.
    /// </summary>
    public class SuperToolTip : Component
    {
        ToolTip m_tip = new ToolTip();

        /// <summary>
        /// The owner is not used: the Windows Forms ToolTip needs none.
        /// </summary>
        public SuperToolTip(ContainerControl owner)
        {
        }

        /// <summary>
        /// How long a tooltip stays shown, in seconds.
        /// </summary>
        public int ToolTipDuration
        {
            get { return m_tip.AutoPopDelay / 1000; }
            set { m_tip.AutoPopDelay = value * 1000; }
        }

        public void SetToolTip(Control control, ToolTipInfo info)
        {
            m_tip.SetToolTip(control, info.Body.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
