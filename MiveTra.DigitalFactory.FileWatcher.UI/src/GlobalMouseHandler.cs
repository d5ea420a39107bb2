using System.Windows.Forms;

public class GlobalMouseHandler : IMessageFilter
{
    /// <summary>
    /// WM_MOUSEMOVE; fires once per mouse move message reaching this application's message loop.
    /// </summary>
    private const int WM_MOUSEMOVE = 0x0200;

    public event MouseMovedEvent TheMouseMoved;

    #region IMessageFilter Members

    public bool PreFilterMessage(ref Message m)
    {
        // The handler is raised only for mouse moves and only when something has subscribed.
        if (m.Msg == WM_MOUSEMOVE && this.TheMouseMoved != null)
        {
            this.TheMouseMoved();
        }

        // Always allow message to continue to the next filter control
        return false;
    }

    #endregion
}
