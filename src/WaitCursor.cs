using System;
using System.Windows.Forms;

namespace CopyDesign
{
    /// <summary>
    /// Shows the wait cursor over a control until it is disposed, then restores the cursor it had.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        private Control m_control;
        private Cursor m_oldCursor;

        public WaitCursor(Control control)
        {
            m_control = control;
            if (m_control != null)
            {
                m_oldCursor = m_control.Cursor;
                m_control.Cursor = Cursors.WaitCursor;
            }
        }

        public void Dispose()
        {
            if (m_control != null)
            {
                m_control.Cursor = m_oldCursor;
            }
        }
    }
}
